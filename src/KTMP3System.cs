/*
 * Reads and writes a small binary header in a device file. Bytes 0-1 hold the last played index,
 * high byte first, followed by volume, sleep and two version bytes. The constructor sets the
 * version to 'B' and 6 before loading, so a missing file keeps those values with index, volume and
 * sleep at zero. UpdateInfo writes back only the index.
 */
using System;
using System.IO;
using System.Text;

namespace Configuation
{
    public class KTMP3System
    {
        private short m_LastPlayIndex;
        private byte m_Volume;
        private byte m_Sleep;
        private char m_VersionLarge;
        private byte m_VersionSmall;
        private String m_FirmVersionPath;
        public KTMP3System(String firmVersionPath)
        {
            m_FirmVersionPath = firmVersionPath;
            m_VersionLarge = 'B';
            m_VersionSmall = 06;
            LoadInfo();
        }
        public void UpdateInfo()
        {
            if (File.Exists(m_FirmVersionPath) == false)
                return;
            // FileMode.Open does not truncate and starts at offset 0, so only the first two bytes
            // are overwritten and the rest of the file is kept. Example: index 300 is written as
            // 0x01, 0x2C.
            using (FileStream stream = new FileStream(m_FirmVersionPath, FileMode.Open))
            {
                // High byte, then low byte, as LoadInfo reads them.
                stream.WriteByte((byte)(m_LastPlayIndex >> 8));
                stream.WriteByte((byte)(m_LastPlayIndex & 0xFF));
                stream.Flush();
            }
        }
        private void LoadInfo()
        {
            if (File.Exists(m_FirmVersionPath) == false)
                return;
            using (StreamReader reader = new StreamReader(m_FirmVersionPath, Encoding.GetEncoding(28591), false))
            {
                // Six bytes are read: index high, index low, volume, sleep, version character and
                // version number. Example: 0x01 0x2C decodes to index 300, while a pair above 0x7F
                // 0xFF wraps negative in the short cast.
                char[] chars = new char[6];
                // Latin-1 gives each byte as the char of the same value; a short file leaves zero
                // characters.
                reader.Read(chars, 0, chars.Length);
                // The first two bytes hold the index, high byte first.
                m_LastPlayIndex = (short)(chars[0] * 256 + chars[1]);
                m_Volume = (byte)chars[2];
                m_Sleep = (byte)chars[3];
                m_VersionLarge = chars[4];
                m_VersionSmall = (byte)chars[5];
                reader.Close();
            }
        }
        public short LastPlayIndex
        {
            get { return m_LastPlayIndex; }
            set { m_LastPlayIndex = value; }
        }
        public String Version
        {
            get
            {
                return String.Format("1.0.0.{0}", m_VersionSmall);
            }
        }
    }
}
