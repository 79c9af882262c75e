/*
 * Tests that KTMP3System reads and writes the last-play index and version in a device firmware
 * info file, and keeps its defaults when the file is missing.
 */
using System;
using System.IO;
using Configuation;
using Xunit;

namespace Configuation.Tests
{
    public class KTMP3SystemTests
    {
        [Fact]
        public void LastPlayIndex_SurvivesAWriteAndARead()
        {
            String path = Path.Combine(Path.GetTempPath(), AppEnvironment.FirmInfoFileName);
            File.WriteAllBytes(path, new byte[] { 0x00, 0xC8, 0x05, 0x00, 0x42, 0x07 });

            KTMP3System device = new KTMP3System(path);
            Assert.Equal(200, device.LastPlayIndex);
            // 0x01C8 is 456, which needs two bytes. The round trip therefore checks that both
            // bytes of the index are written.
            device.LastPlayIndex = 0x01C8;
            device.UpdateInfo();

            KTMP3System again = new KTMP3System(path);
            Assert.Equal(0x01C8, again.LastPlayIndex);
            // Rewriting the index must leave the version bytes as they were.
            Assert.Equal("1.0.0.7", again.Version);
            File.Delete(path);
        }

        [Fact]
        public void MissingFile_KeepsTheDefaults()
        {
            KTMP3System device = new KTMP3System(Path.Combine(Path.GetTempPath(), "NoSuchDevice", AppEnvironment.FirmInfoFileName));

            // No exception is raised for a missing folder; the defaults stay.
            Assert.Equal(0, device.LastPlayIndex);
            Assert.Equal("1.0.0.6", device.Version);
        }
    }
}
