/*
 * Tests VersionInfo's default file, AutoUpdate saving, loading files with a comment or declaration
 * before the root, Update from a downloaded update XML, and CompareVersion ordering.
 */
using System;
using System.IO;
using Configuation;
using Xunit;

namespace Configuation.Tests
{
    [Collection("Machine folders")]
    public class VersionInfoTests
    {
        [Fact]
        public void MissingFile_WritesTheDefault_AutoUpdateIsSaved()
        {
            String path = Path.Combine(AppEnvironment.TempFolder, "VersionInfoTest.xml");
            // Deleting first makes the constructor take the missing-file path that writes
            // defaults.
            File.Delete(path);

            VersionInfo versionInfo = new VersionInfo(path);
            Assert.True(File.Exists(path));
            Assert.False(versionInfo.AutoUpdate);
            Assert.Equal("1.0.0.0", versionInfo.FirmwareInfo.Version);
            Assert.Equal("http://localhost/update/version?PID=202913-1&Version=1.0.0.0", versionInfo.SoftwareInfo.VersionCheckingURL);

            versionInfo.AutoUpdate = true;
            versionInfo.SaveVersionInfo();
            // A new instance reads the saved value, proving SaveVersionInfo wrote it to disk.
            Assert.True(new VersionInfo(path).AutoUpdate);
            File.Delete(path);
        }

        [Fact]
        public void FileWithACommentBeforeTheRoot_IsLoaded()
        {
            String path = Path.Combine(AppEnvironment.TempFolder, "VersionInfoTest.xml");
            // The comment node between the declaration and the root must not stop the loader from
            // finding the VersionInfo element.
            File.WriteAllText(path, "<?xml version=\"1.0\"?><!-- saved by hand --><VersionInfo AutoUpdate=\"True\"><Software PID=\"202913-1\" Version=\"1.0.0.3\" URL=\"\" LocalPath=\"\" /><Firmware PID=\"202913-2\" Version=\"1.0.0.4\" URL=\"\" LocalPath=\"\" /></VersionInfo>");

            VersionInfo versionInfo = new VersionInfo(path);
            Assert.True(versionInfo.AutoUpdate);
            Assert.Equal("1.0.0.3", versionInfo.SoftwareInfo.Version);
            Assert.Equal("1.0.0.4", versionInfo.FirmwareInfo.Version);
            File.Delete(path);
        }

        [Fact]
        public void Update_AppliesTheDownloadedUpdateXml()
        {
            VersionInfo versionInfo = new VersionInfo(AppEnvironment.CurrentVersionInfoPath);
            ItemInfo firmware = versionInfo.FirmwareInfo;
            // A non-empty LocalPath lets the test show that Update clears it.
            firmware.LocalPath = "old.bin";
            File.WriteAllText(firmware.VersionXmlLocalPath, "<Update NewVersion=\"1.0.0.7\" URL=\"http://localhost/firmware.bin\" />");

            firmware.Update();

            Assert.Equal("1.0.0.7", firmware.Version);
            Assert.Equal("http://localhost/firmware.bin", firmware.URL);
            Assert.Equal(String.Empty, firmware.LocalPath);

            // The second file adds an XML declaration, so update files are accepted with or
            // without one.
            File.WriteAllText(firmware.VersionXmlLocalPath, "<?xml version=\"1.0\" encoding=\"utf-8\" ?><Update NewVersion=\"1.0.0.8\" URL=\"http://localhost/firmware.bin\" />");
            firmware.Update();
            Assert.Equal("1.0.0.8", firmware.Version);
            File.Delete(firmware.VersionXmlLocalPath);
        }

        [Fact]
        public void CompareVersion_ComparesNumbers_ElseStrings()
        {
            // Numbers are compared as numbers, so 2 < 10 even though "1.2" sorts after "1.10" as
            // text. "1.10a" is not numeric, so the comparison falls back to strings, where '2' >
            // '1'. A null version compares equal to "0.0".
            Assert.True(VersionInfo.CompareVersion("1.2", "1.10") < 0);
            Assert.True(VersionInfo.CompareVersion("1.2", "1.10a") > 0);
            Assert.Equal(0, VersionInfo.CompareVersion(null, "0.0"));
        }
    }
}
