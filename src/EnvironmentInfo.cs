using System;
using System.Xml;
using System.Windows.Forms;

namespace Configuation
{
    public class EnvironmentInfo
    {
        /// <summary>
        /// Loaded once in the constructor; a failed load only shows a message box, leaving an empty
        /// document, so later GetValue calls throw.
        /// </summary>
        private XmlDocument m_EnvironmentInfoXml;
        public EnvironmentInfo(string path)
        {
            m_EnvironmentInfoXml = new XmlDocument();
            try
            {
                m_EnvironmentInfoXml.Load(path);
            }
            catch (Exception ex)
            {
                String msg = String.Format("{0}\r\nPlease re-install application!", ex.Message);
                MessageBox.Show(msg, "Application Environment Error");
            }
        }
        protected XmlNode RootNode
        {
            get { return m_EnvironmentInfoXml.DocumentElement; }
        }
        public String GetValue(String key)
        {
            // The key is inserted unescaped, so a key containing a single quote breaks the XPath.
            String xPath = String.Format("add[@key='{0}']", key);
            XmlNode node = RootNode.SelectSingleNode(xPath);
            if (node != null)
               return node.Attributes["value"].Value;
            // A missing key yields an empty string, never null, but a matched node without a
            // "value" attribute throws.
            return String.Empty;
        }
    }
}
