using System;
using System.Xml;
using System.Security.AccessControl;
using System.Security.Principal;

using Logger;

namespace Configuation
{
    public class VersionInfo
    {
        private XmlDocument m_VersionInfoXml;
        private ItemInfo m_SoftwareInfo;
        private ItemInfo m_FirmwareInfo;
        private String m_Path;
        public VersionInfo(String path)
        {
            m_Path = path;
            LoadInfo();
        }
        protected void LoadInfo()
        {
            Log.Information("Load Version Info: {0}", m_Path);
            try
            {
                m_VersionInfoXml = new XmlDocument();
                m_VersionInfoXml.Load(m_Path);
            }
            catch (Exception ex)
            {
                Log.Error("Load Version Info Error: {0}", ex.Message);
                // A save failure inside CreateVersionInfo is only logged, and the default document
                // is still used in memory.
                m_VersionInfoXml = CreateVersionInfo();
            }
            // Both elements must exist: a loaded file without a Software or Firmware child passes
            // null to ItemInfo, whose constructor then throws outside the try. Reading the
            // update-folder properties also creates those folders.
            m_SoftwareInfo = new ItemInfo(SoftwareNode, AppEnvironment.SoftwareUpdateFolder);
            m_FirmwareInfo = new ItemInfo(FirmwareNode, AppEnvironment.FirewareUpdateFolder);
        }
        protected XmlDocument CreateVersionInfo()
        {
            XmlDocument xmlDoc = new XmlDocument();
            String strXml = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
                            "<VersionInfo AutoUpdate=\"False\">" +
                            "<Software PID=\"202913-1\"  Version=\"1.0.0.0\" URL=\"\"  LocalPath=\"\"/>" +
                            "<Firmware PID=\"202913-2\"  Version=\"1.0.0.0\" URL=\"\"  LocalPath=\"\"/>" +
                            "</VersionInfo>";

            xmlDoc.LoadXml(strXml);
            try
            {
                xmlDoc.Save(m_Path);
            }
            catch (Exception ex)
            {
                Log.Error("Save Version Info Error: {0}", ex.Message);
            }
            return xmlDoc;
        }
        protected XmlNode RootNode
        {
            get { return m_VersionInfoXml.DocumentElement; }
        }
        protected XmlNode SoftwareNode
        {
            get { return RootNode.SelectSingleNode("Software"); }
        }
        protected XmlNode FirmwareNode
        {
            get { return RootNode.SelectSingleNode("Firmware"); }
        }
        public Boolean AutoUpdate
        {
            get
            {
                try
                {
                    // A missing attribute, or a value Convert.ToBoolean cannot parse (it accepts
                    // True or False in any case), is logged and read as false.
                    String value = RootNode.Attributes["AutoUpdate"].Value;
                    return Convert.ToBoolean(value);
                }
                catch (Exception ex)
                {
                    Log.Error("Get AutoUpdate Attribute Error: {0}", ex.Message);
                    return false;
                }
            }
            // Changes only the in-memory document; SaveVersionInfo writes it to disk.
            set
            {
                ((XmlElement)RootNode).SetAttribute("AutoUpdate", value ? "True" : "False");
            }
        }
        public void Refresh()
        {
            // Replaces the document and both ItemInfo objects and drops unsaved changes. ItemInfo
            // references obtained earlier still point into the old document.
            LoadInfo();
        }
        public ItemInfo SoftwareInfo
        {
            get { return m_SoftwareInfo; }
        }
        public ItemInfo FirmwareInfo
        {
            get { return m_FirmwareInfo; }
        }
        public void SaveVersionInfo()
        {
            try
            {
                m_VersionInfoXml.Save(m_Path);
            }
            catch (Exception ex)
            {
                Log.Error("Save Version Info Error: {0}", ex.Message);
            }
        }
        public void SaveVersionInfo(String path)
        {
            try
            {
                // Writes to another path without changing m_Path, so later saves and Refresh still
                // use the original file.
                m_VersionInfoXml.Save(path);
            }
            catch (Exception ex)
            {
                Log.Error("Save Version Info Error: {0}", ex.Message);
            }
        }
        public static int CompareVersion(String version1, String version2)
        {
            if (String.IsNullOrEmpty(version1))
                version1 = "0.0";
            if (String.IsNullOrEmpty(version2))
                version2 = "0.0";

            try
            {
                Version v1 = new Version(version1);
                Version v2 = new Version(version2);

                return v1.CompareTo(v2);
            }
            catch
            {
                // When either string is not a valid version, falls back to a culture-sensitive
                // string comparison, which is not numeric.
                return String.Compare(version1, version2);
            }
        }
    }
}
