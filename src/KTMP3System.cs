using System;
using System.IO;

namespace Configuation
{
    /// <summary>
    /// Reads the device status file; when the file is missing the defaults B/06 remain and other
    /// fields stay zero.
    /// </summary>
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
            using (FileStream stream = new FileStream(m_FirmVersionPath, FileMode.Open))
            {
                // These masks keep only nibbles of the low byte, so they do not mirror the *255
                // decoding in LoadInfo.
                stream.WriteByte((byte)(m_LastPlayIndex & 0xF0));
                stream.WriteByte((byte)(m_LastPlayIndex & 0x0F));
                stream.Flush();
            }
        }
        private void LoadInfo()
        {
            if (File.Exists(m_FirmVersionPath) == false)
                return;
            using (StreamReader reader = new StreamReader(m_FirmVersionPath))
            {
                char[] chars = new char[6];
                // StreamReader decodes text, so bytes above 0x7F may not arrive as the same
                // values; a short file leaves zero characters.
                reader.Read(chars, 0, 6);
                // Bytes 2 and 3 give 2*255+3 = 513; the multiplier is 255, not 256.
                m_LastPlayIndex = (short)((byte)chars[0] * 255 + (byte)chars[1]);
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
                String strVersion = String.Format("1.0.0.{0}", m_VersionSmall);
                return strVersion;
            }
        }
    }
}
