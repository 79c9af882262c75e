/*
 * Wraps one version entry element (Software or Firmware) of the version-info XML, together with
 * the folder that holds its Update.xml. PID, Version, URL and LocalPath read and write attributes
 * directly on the shared node. Changes therefore land in the owning XmlDocument and persist only
 * when VersionInfo saves it. A missing attribute makes these accessors throw
 * NullReferenceException. Update copies the new version and URL from Update.xml into the node.
 */
using System;
using System.IO;
using System.Xml;

using Logger;

namespace Configuation
{
    public class ItemInfo
    {
        private XmlNode m_Node;
        private String m_UpdateFolder;
        private String m_VersionCheckingURL;
        private String m_VersionXmlLocalPath;
        public String UpdateFolder
        {
            get { return m_UpdateFolder; }
        }
        public String PID
        {
            get { return m_Node.Attributes["PID"].Value; }
            set { m_Node.Attributes["PID"].Value = value; }
        }
        public String Version
        {
            get { return m_Node.Attributes["Version"].Value; }
            set { m_Node.Attributes["Version"].Value = value; }
        }
        public String URL
        {
            get { return m_Node.Attributes["URL"].Value; }
            set { m_Node.Attributes["URL"].Value = value; }
        }
        public String LocalPath
        {
            get { return m_Node.Attributes["LocalPath"].Value; }
            set { m_Node.Attributes["LocalPath"].Value = value; }
        }
        public String VersionCheckingURL
        {
            get { return m_VersionCheckingURL; }
        }
        public String VersionXmlLocalPath
        {
            get { return m_VersionXmlLocalPath; }
        }
        /// <summary>
        /// ItemInfo Constructor
        /// </summary>
        /// <param name="node">xml node</param>
        /// <param name="updateFolder">Update.xml located folder, it also used to compute VersionXmlLocalPath</param>
        public ItemInfo(XmlNode node, String updateFolder)
        {
            m_Node = node;
            m_UpdateFolder = updateFolder;
            m_VersionCheckingURL = String.Format(AppEnvironment.DownloadURLFormat, PID, Version);
            m_VersionXmlLocalPath = Path.Combine(updateFolder, "Update.xml");
        }
        public void Update()
        {
            Log.Information("Update Version Info: {0}", m_VersionXmlLocalPath);
            try
            {
                XmlDocument updateDoc = new XmlDocument();
                // The root element of Update.xml must carry NewVersion and URL attributes. They
                // are assigned in order, so if URL is missing, Version has already changed by the
                // time the exception is caught and logged.
                updateDoc.Load(m_VersionXmlLocalPath);
                XmlNode updateNode = updateDoc.DocumentElement;
                Version = updateNode.Attributes["NewVersion"].Value;
                URL = updateNode.Attributes["URL"].Value;
                LocalPath = String.Empty;
            }
            catch (Exception ex)
            {
                Log.Error("Update Version Info Error: {0}", ex.Message);
            }
        }
    }
}
