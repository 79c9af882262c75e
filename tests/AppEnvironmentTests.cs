/*
 * xUnit tests that check AppEnvironment's settings, folder creation, version-file seeding, lock
 * file and process helpers against the real machine folders. The collection attribute makes them
 * run one after another with the other tests that delete and recreate files in those folders.
 */
using System;
using System.IO;
using System.Diagnostics;
using Configuation;
using Xunit;

namespace Configuation.Tests
{
    [Collection("Machine folders")]
    public class AppEnvironmentTests
    {
        [Fact]
        public void Settings_AreReadFromEnvironmentInfo()
        {
            Assert.Equal("ExampleCompany", AppEnvironment.CompanyName);
            Assert.Equal("MusicManager.exe", AppEnvironment.MainAppName);
            Assert.Equal("VENDOR", AppEnvironment.DeviceDetectVendor);
            Assert.Equal("MUSIC PLAYER", AppEnvironment.DeviceDetectProduct);
            Assert.Equal(SourceLevels.Critical | SourceLevels.Error | SourceLevels.Warning | SourceLevels.Information, AppEnvironment.LoggerLevel);
            Assert.Equal("http://localhost/update/version?PID={0}&Version={1}", AppEnvironment.DownloadURLFormat);
            // A key absent from the file yields an empty string rather than null.
            Assert.Equal(String.Empty, new EnvironmentInfo(AppEnvironment.EnvironmentInfoPath).GetValue("NoSuchKey"));

            String path = Path.Combine(Path.GetTempPath(), "EnvironmentInfoTest.xml");
            // One add element is enough for GetValue to read a file at any path, independent of
            // the shipped settings file.
            File.WriteAllText(path, "<EnvironmentInfo><add key=\"AppName\" value=\"Other.exe\" /></EnvironmentInfo>");
            Assert.Equal("Other.exe", new EnvironmentInfo(path).GetValue("AppName"));
            File.Delete(path);
        }

        [Fact]
        public void Folders_AreCreatedOnRead()
        {
            String root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ExampleCompany");
            // Deleting the whole company folder first shows that reading the property alone
            // rebuilds the full folder chain.
            if (Directory.Exists(root))
                Directory.Delete(root, true);

            Assert.Equal(Path.Combine(root, "MusicManager", "Update", "Firmware"), AppEnvironment.FirewareUpdateFolder);
            Assert.True(Directory.Exists(AppEnvironment.FirewareUpdateFolder));
            Assert.True(Directory.Exists(AppEnvironment.TempFolder));
            Assert.True(Directory.Exists(AppEnvironment.LogFolder));
            Assert.Equal(Path.Combine(AppEnvironment.CommonAppDataFolder, "UserInfo.xml"), AppEnvironment.UserInfoPath);
        }

        [Fact]
        public void CurrentVersionInfoPath_SeedsTheUpdateCopy()
        {
            String path = Path.Combine(AppEnvironment.UpdateFolder, "VersionInfo.xml");
            // Removing the copy forces the property to seed it again from the install folder.
            File.Delete(path);

            Assert.Equal(path, AppEnvironment.CurrentVersionInfoPath);
            Assert.Equal(File.ReadAllText(Path.Combine(AppEnvironment.AppInstallFolder, "VersionInfo.xml")), File.ReadAllText(path));
        }

        [Fact]
        public void Lock_MissingOrEmptyFileIsLocked_UnlockUnlocks()
        {
            String path = AppEnvironment.LockSettingFilePath;
            File.Delete(path);
            // A missing file and an empty file both count as locked.
            Assert.True(AppEnvironment.IsAppLocked());
            File.WriteAllText(path, String.Empty);
            Assert.True(AppEnvironment.IsAppLocked());

            // AppUnlock writes content that makes the app read as unlocked.
            AppEnvironment.AppUnlock();

            Assert.False(AppEnvironment.IsAppLocked());
            File.Delete(path);
        }

        [Fact]
        public void Application_StartsOnceAndIsKilled()
        {
            // The test needs a Unix-like system with /bin/sleep. The 30-second argument keeps the
            // process alive while it is checked.
            String appPath = "/bin/sleep";
            Assert.False(AppEnvironment.IsApplicationStart(appPath));

            Assert.True(AppEnvironment.StartApplication(appPath, "30"));
            Assert.True(AppEnvironment.IsApplicationStart(appPath));
            // A second start is refused while the first process still runs.
            Assert.False(AppEnvironment.StartApplication(appPath, "30"));

            // The handle is taken before killing, so the test can wait up to 5000 ms for the exit
            // before checking again.
            Process sleep = Process.GetProcessesByName("sleep")[0];
            AppEnvironment.KillApplication(appPath);
            sleep.WaitForExit(5000);
            Assert.False(AppEnvironment.IsApplicationStart(appPath));
        }
    }
}
