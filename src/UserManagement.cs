/*
 * Keeps a list of user name and domain pairs in UserInfo.xml in the machine-wide data folder, as
 * add elements under a UserInfo root. The constructor loads the file or starts an empty list.
 * AddUser appends an entry and rewrites the file at once. IsExist searches only the in-memory
 * document, so entries another instance adds after loading are not seen.
 */
using System;
using System.IO;
using System.Xml;
using System.Security.AccessControl;

namespace Configuation
{
    public class UserManagement
    {
        private XmlDocument m_UserInfoXml;
        public UserManagement()
        {
            m_UserInfoXml = new XmlDocument();
            try
            {
                m_UserInfoXml.Load(AppEnvironment.UserInfoPath);
            }
            catch (Exception ex)
            {
                // A file that exists but cannot be read now (locked, access denied) is not replaced.
                if (ex is UnauthorizedAccessException || (ex is IOException && File.Exists(AppEnvironment.UserInfoPath)))
                    throw;
                String xml="<?xml version=\"1.0\" encoding=\"utf-8\" ?><UserInfo></UserInfo>";
                // A missing or malformed file starts an empty list that is written on the first
                // AddUser, replacing the old file.
                m_UserInfoXml.LoadXml(xml);
            }
        }
        protected XmlNode RootNode
        {
            get { return m_UserInfoXml.DocumentElement; }
        }
        public void AddUser(String userName, String userDomain)
        {
            // No duplicate check is made here; IsExist can be called first to avoid repeated
            // entries.
            XmlNode node = m_UserInfoXml.CreateNode(XmlNodeType.Element, "add", null);
            XmlAttribute userNameAttribute = m_UserInfoXml.CreateAttribute("UserName");
            userNameAttribute.Value = userName;
            XmlAttribute userDomainAttribute = m_UserInfoXml.CreateAttribute("UserDomain");
            userDomainAttribute.Value = userDomain;

            node.Attributes.Append(userNameAttribute);
            node.Attributes.Append(userDomainAttribute);
            RootNode.AppendChild(node);
            // The whole document is saved on every call, replacing any changes others made to the
            // file since loading. Save errors propagate to the caller.
            m_UserInfoXml.Save(AppEnvironment.UserInfoPath);
            FileInfo fileInfo = new FileInfo(AppEnvironment.UserInfoPath);
            try
            {
                // Grants the local Users group full control on the file. A failure to change the
                // ACL is ignored, and the saved entry stays.
                FileSecurity fileSecurity = fileInfo.GetAccessControl();
                fileSecurity.AddAccessRule(new FileSystemAccessRule("Users", FileSystemRights.FullControl, AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
            }
            catch
            {
            }
        }
        public Boolean IsExist(String userName, String userDomain)
        {
            // Null arguments match stored empty values. Comparison uses string equality, so it is
            // case-sensitive, and entries missing either attribute never match. Example: a stored
            // UserName "a" with UserDomain "" matches IsExist("a", null).
            String name = userName ?? String.Empty;
            String domain = userDomain ?? String.Empty;
            foreach (XmlNode node in RootNode.SelectNodes("add"))
            {
                XmlAttribute nameAttribute = node.Attributes["UserName"];
                XmlAttribute domainAttribute = node.Attributes["UserDomain"];
                if (nameAttribute != null && domainAttribute != null &&
                    nameAttribute.Value == name && domainAttribute.Value == domain)
                    return true;
            }
            return false;
        }
    }
}
