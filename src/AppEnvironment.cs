/*
 * Central static lookup for the application's configuration values, folder locations and process
 * and access-control helpers. Keys come from EnvironmentInfo.xml in the folder of the executing
 * assembly, which is loaded once on first use and then kept for the life of the process. Each
 * folder property combines a Windows special folder with CompanyName and DataFolder and creates
 * every missing level on each read, so callers always get back an existing directory. Some getters
 * have side effects: reading AppInstallFolder changes the process current directory, and
 * CurrentVersionInfoPath may copy a file. The process helpers match running processes only by
 * executable file name.
 */
using System;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.InteropServices;
using Logger;

namespace Configuation
{
    public class AppEnvironment
    {
        /// <summary>
        /// Cached reader that stays null until the first property needs a key. After that the same
        /// instance serves all reads, so edits to EnvironmentInfo.xml are not seen until the
        /// process restarts.
        /// </summary>
        private static EnvironmentInfo g_EnvironmentInfo;
        private static EnvironmentInfo EnvironmentInfo
        {
            get
            {
                if (g_EnvironmentInfo == null)
                { 
                    // Resolving EnvironmentInfoPath reads AppInstallFolder, which also sets the
                    // process current directory.
                    g_EnvironmentInfo = new EnvironmentInfo(EnvironmentInfoPath);
                }
                return g_EnvironmentInfo;
            }
        }
        public static String CompanyName
        {
            get { return EnvironmentInfo.GetValue("CompanyName"); }
        }
        public static String ProductName
        {
            get { return EnvironmentInfo.GetValue("ProductName"); }
        }
        public static String DeviceDetectVendor
        {
            // GetValue returns an empty string for a missing key, so Trim never sees null here.
            // Surrounding whitespace is removed only for the two device-detect keys.
            get { return EnvironmentInfo.GetValue("DeviceDetectVendor").Trim(); }
        }
        public static String DeviceDetectProduct
        {
            get { return EnvironmentInfo.GetValue("DeviceDetectProduct").Trim(); }
        }
        public static String MiddlewareName
        {
            get { return EnvironmentInfo.GetValue("MiddlewareName"); }
        }
        public static String MainAppName
        {
            // The key read is AppName. MainAppPath joins this value to the install folder, so it
            // is expected to be a file name.
            get { return EnvironmentInfo.GetValue("AppName"); }
        }
        public static String DeviceDescription
        {
            get { return EnvironmentInfo.GetValue("DeviceDescription"); }
        }
        public static String LibraryMusicFolder
        {
            get { return EnvironmentInfo.GetValue("LibraryMusicFolder"); }
        }
        public static String PlayerMusicFolder
        {
            get { return EnvironmentInfo.GetValue("PlayerMusicFolder"); }
        }
        public static String DataFolder
        {
            get { return EnvironmentInfo.GetValue("DataFolder"); }
        }
        public static SourceLevels LoggerLevel
        {
            get
            {
                String value = EnvironmentInfo.GetValue("LoggerLevel");
                // The value is a '|'-separated list of integers that are ORed into one
                // SourceLevels mask. Pieces that fail to parse are skipped, so an empty or missing
                // key yields Off. Example: "1|2|4" gives 7, which equals SourceLevels.Warning.
                String[] Levels = value.Split('|');
                SourceLevels LogLevel = SourceLevels.Off;
                foreach (String level in Levels)
                {
                    try
                    {
                        LogLevel |= (SourceLevels)Convert.ToInt32(level);
                    }
                    catch
                    { }
                }
                return LogLevel;
            }
        }
        public static String DownloadURLFormat
        {
            get
            {
                return String.Format("{0}?{1}&{2}",
                    EnvironmentInfo.GetValue("DownloadURL"),
                    "PID={0}",
                    "Version={1}");
            }
        }
        public static String AppInstallFolder
        {
            get 
            { 
                // Gives the directory of the executing assembly file. Every read also assigns it
                // to Environment.CurrentDirectory, so relative paths used elsewhere then resolve
                // against the install folder.
                Assembly asm = Assembly.GetExecutingAssembly();
                Environment.CurrentDirectory = Path.GetDirectoryName(asm.Location);
                return Environment.CurrentDirectory;
            }
        }
        public static String AppDataFolder
        {
            get 
            {
                // Roaming per-user location, <ApplicationData>\CompanyName\DataFolder, with each
                // level created if missing. If CompanyName or DataFolder is empty, Path.Combine
                // drops that level and the folder collapses onto its parent.
                String root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyName);
                CreateFolder(root);
                String folder = Path.Combine(root, DataFolder);
                CreateFolder(folder);
                return folder;
            }
        }
        public static String CommonAppDataFolder
        {
            get
            {
                // Machine-wide counterpart under CommonApplicationData. Temp, Update, UserInfo.xml
                // and Setting.txt all live below it, so every user of the machine shares them.
                String root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName);
                CreateFolder(root);
                String folder = Path.Combine(root, DataFolder);
                if (Directory.Exists(folder) == false)
                {
                    CreateFolder(folder);
                }
                return folder;
            }
        }
        public static String LocalApplicationData
        {
            get
            {
                // Per-user, non-roaming location that LogFolder builds on.
                String root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName);
                CreateFolder(root);

                String folder = Path.Combine(root, DataFolder);
                if (Directory.Exists(folder) == false)
                {
                    CreateFolder(folder);
                }
                return folder;
            }
        }
        public static String MusicFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic); }
        }
        public static String LogFolder
        {
            get 
            {
                // Logs go to <LocalApplicationData>\CompanyName\DataFolder\Logger.
                String folder = Path.Combine(LocalApplicationData, "Logger");
                CreateFolder(folder);
                return folder;
            }
        }
        public static String TempFolder
        {
            get
            {
                String folder = Path.Combine(CommonAppDataFolder, "Temp");
                CreateFolder(folder);
                return folder;
            }
        }
        public static String UpdateFolder
        {
            get
            {
                // Reading this creates CommonAppDataFolder and Update if needed. The Software,
                // Firmware and RestoreTool properties below nest one more folder under it and
                // create that folder too.
                String folder = Path.Combine(CommonAppDataFolder, "Update");
                CreateFolder(folder);

                return folder;
            }
        }
        public static String SoftwareUpdateFolder
        {
            get
            {
                String folder = Path.Combine(UpdateFolder, "Software");
                CreateFolder(folder);

                return folder;
            }
        }
        public static String FirewareUpdateFolder
        {
            get
            {
                String folder = Path.Combine(UpdateFolder, "Firmware");
                CreateFolder(folder);

                return folder;
            }
        }
        public static String RestoreToolUpdateFolder
        {
            get
            {
                String folder = Path.Combine(UpdateFolder, "RestoreTool");
                CreateFolder(folder);

                return folder;
            }
        }
        public static String UserInfoPath
        {
            get
            {
                // Only builds the path; UserManagement.AddUser is what writes the file.
                return Path.Combine(CommonAppDataFolder, "UserInfo.xml");
            }
        }
        public static String CurrentVersionInfoPath
        {
            get
            {
                String path = Path.Combine(UpdateFolder, "VersionInfo.xml");
                // On the first read, the installed VersionInfo.xml is copied into the update
                // folder, and that copy is the file later reads return. An existing copy is never
                // overwritten. File.Copy throws if the install folder has no VersionInfo.xml.
                if (File.Exists(path) == false)
                {
                    File.Copy(Path.Combine(AppInstallFolder, "VersionInfo.xml"), path);
                }
                return path;
            }
        }
        public static String NewtVersionInfoPath
        {
            get
            {
                // Only builds the path; nothing here creates or copies this file.
                return Path.Combine(UpdateFolder, "NewVersionInfo.xml");
            }
        }
        public static String EnvironmentInfoPath
        {
            get
            {
                // Lives beside the executing assembly, not in a data folder, so it comes from the
                // installation.
                return Path.Combine(AppInstallFolder, "EnvironmentInfo.xml");
            }
        }
        public static String MonitorXmlPath
        {
            get
            {
                return Path.Combine(AppDataFolder, "MonitorSetting.xml");
            }
        }
        public static String MainAppPath
        {
            get
            {
                return Path.Combine(AppInstallFolder, MainAppName);
            }
        }
        public static String MiddlewarePath
        {
            get
            {
                return Path.Combine(AppInstallFolder, MiddlewareName);
            }
        }
        public static String RestoreToolPath
        {
            get
            {
                return Path.Combine(AppInstallFolder, "RestoreTool.exe");
            }
        }
        public static String UpdateToolPath
        {
            get
            {
                return Path.Combine(AppInstallFolder, "UpdateTool.exe");
            }
        }
        public static String LockSettingFilePath
        {
            get
            {
                // LockSetting treats the application as unlocked only when the first line of this
                // file contains "unlocked".
                return Path.Combine(CommonAppDataFolder, "Setting.txt");
            }
        }

        public static String FirmInfoFileName
        {
            get { return "KTMP3 System.s"; }
        }

        public static String CreateFirmwareRecoveryFolder(String deviceRootPath)
        {
            return deviceRootPath;
        }
        public static void CreateFolder(String folder)
        {
            // Directory.CreateDirectory also creates any missing parent directories; an existing
            // folder is left as it is.
            if (Directory.Exists(folder) == false)
            {
                Directory.CreateDirectory(folder);
            }
        }
        public static void CreateFolder(String folder, DirectorySecurity dSecurity)
        {
            // The given security is applied only when the folder is newly created; an existing
            // folder keeps its current ACL.
            if (Directory.Exists(folder) == false)
            {
                Directory.CreateDirectory(folder, dSecurity);
            }
        }

        public static void ShareFolder(String folder)
        {
            try
            {
                // Grants BUILTIN\Users full control. InheritOnly with both inherit flags makes the
                // rule apply to files and subfolders inside, not to the folder itself. Any failure
                // is swallowed, and the folder's ACL is then left as it was.
                SecurityIdentifier userIdentity = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                FileSystemAccessRule usersRule = new FileSystemAccessRule(userIdentity, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);

                DirectorySecurity dSecurity = Directory.GetAccessControl(folder);
                dSecurity.AddAccessRule(usersRule);
                Directory.SetAccessControl(folder, dSecurity);
            }
            catch { }
        }

        public static DirectorySecurity CreateSecurity(String account, FileSystemRights rights, AccessControlType controlType)
        {
            // Holds a single allow or deny rule for the named account. The rule has no inheritance
            // flags, so it covers only the directory it is applied to, for example through the
            // CreateFolder overload that takes a DirectorySecurity.
            DirectorySecurity dSecurity = new DirectorySecurity();
            dSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

            return dSecurity;
        }
        public static void SetSecurity(String dirName, String account, FileSystemRights rights, AccessControlType controlType)
        {
            // Adds the same inherit-only rule as ShareFolder, but for any account, rights and
            // allow/deny type. Unlike ShareFolder, failures are logged.
            try
            {
                // Get a DirectorySecurity object that represents the current security settings.
                DirectorySecurity dSecurity = Directory.GetAccessControl(dirName);

                // Add the FileSystemAccessRule to the security settings.
                dSecurity.AddAccessRule(new FileSystemAccessRule(account,
                                                                    rights, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, controlType));

                // Set the new access settings.
                Directory.SetAccessControl(dirName, dSecurity);
            }
            catch (Exception ex)
            {
                Log.Error("Set security Error:{0}", ex);
            }
        }
        public static IntPtr GetMainFormHandle()
        {
            // Looks up the main player window by a fixed process name.
            return GetFormHandle("MelviNo Music Player");
        }
        public static IntPtr GetFormHandle(String processName)
        {
            IntPtr hWnd = IntPtr.Zero;
            // Returns the first non-zero main window handle among processes with this name (file
            // name without extension). Returns IntPtr.Zero when none is running or none has a main
            // window.
            Process[] processes = Process.GetProcessesByName(processName);
            foreach (Process process in processes)
            {
                hWnd = process.MainWindowHandle;
                if (hWnd != IntPtr.Zero)
                    break;
            }
            return hWnd;
        }
        public static void KillApplication(String appPath)
        {
            String appName = Path.GetFileNameWithoutExtension(appPath);
            // Kills every running process whose name matches, whatever path it was started from.
            // The using block disposes each Process object after the kill.
            Process[] processes = Process.GetProcessesByName(appName);
            foreach (Process p in processes)
            {
                using (p)
                {
                    p.Kill();
                }
            }
        }
        public static Boolean IsApplicationStart(String appPath)
        {
            String appName = Path.GetFileNameWithoutExtension(appPath);

            // Matches by executable name only, so a program with the same name from another folder
            // also counts as started.
            if (Process.GetProcessesByName(appName).Length > 0)
            {
                return true;
            }
            
            return false;
        }
        public static Boolean StartApplication(String appPath)
        {
            return StartApplication(appPath, String.Empty);
        }
        public static Boolean StartApplication(String appPath, String cmdline)
        {
            String appName = Path.GetFileName(appPath);
            Log.Information("Start application... {0}", appPath);
            String name=Path.GetFileNameWithoutExtension(appPath);
            // If an instance with the same name is already running, this returns false without
            // starting another. A false result therefore means either already running or failed to
            // start.
            if (Process.GetProcessesByName(name).Length>0)
            {
                return false;
            }

            Process process = new Process();
            process.StartInfo.FileName = appPath;
            if (String.IsNullOrEmpty(cmdline) == false)
            {
                process.StartInfo.Arguments = cmdline;
            }
            try
            {
                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                // When Process.Start returns false, a warning is logged with
                // Marshal.GetLastWin32Error.
                if (process.Start() == true)
                {
                    Log.Information("Application started.");
                    return true;
                }
                else
                {
                    Log.Warning("{0} failed to start {1}",
                                appName,
                                Marshal.GetLastWin32Error());
                }
            }
            catch (Exception ex)
            {
                Log.Critical("Exception when start Application: {0}", ex);
            }
            finally
            {
                // Dispose releases only this Process object; the started application keeps
                // running.
                process.Dispose();
            }
            return false;
        }
        public static Boolean IsAppLocked()
        {
            // Lock state comes from Setting.txt; a missing or unreadable file counts as locked.
            return LockSetting.IsLocked();
        }
        public static void AppUnlock()
        {
            LockSetting.Unlock();
        }
    }
}
