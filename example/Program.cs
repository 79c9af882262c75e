/*
 * A console demo that prints the settings and paths AppEnvironment exposes, then loads the current
 * version info and applies any downloaded update XML to the software and firmware items, saving
 * after each one. It then registers the current OS user if that user is not yet listed, reports
 * the lock state, and, when given a device folder, reads the device's firmware info file. If an
 * index is also given, it writes that index back to the device.
 */
using System;
using System.IO;
using Configuation;

namespace Example
{
    /// <summary>
    /// Uses the library as the main program does at start-up: Example.exe [DEVICE_DIR [INDEX]]
    /// </summary>
    class Program
    {
        static void Main(String[] args)
        {
            Console.WriteLine("CompanyName: {0}", AppEnvironment.CompanyName);
            Console.WriteLine("ProductName: {0}", AppEnvironment.ProductName);
            Console.WriteLine("MainAppName: {0}", AppEnvironment.MainAppName);
            Console.WriteLine("DeviceDetectVendor: {0}", AppEnvironment.DeviceDetectVendor);
            Console.WriteLine("DeviceDetectProduct: {0}", AppEnvironment.DeviceDetectProduct);
            Console.WriteLine("LoggerLevel: {0}", AppEnvironment.LoggerLevel);
            Console.WriteLine("DownloadURLFormat: {0}", AppEnvironment.DownloadURLFormat);
            Console.WriteLine("AppDataFolder: {0}", AppEnvironment.AppDataFolder);
            Console.WriteLine("CommonAppDataFolder: {0}", AppEnvironment.CommonAppDataFolder);
            Console.WriteLine("LogFolder: {0}", AppEnvironment.LogFolder);
            Console.WriteLine("SoftwareUpdateFolder: {0}", AppEnvironment.SoftwareUpdateFolder);
            Console.WriteLine("FirewareUpdateFolder: {0}", AppEnvironment.FirewareUpdateFolder);
            Console.WriteLine("UserInfoPath: {0}", AppEnvironment.UserInfoPath);
            Console.WriteLine("CurrentVersionInfoPath: {0}", AppEnvironment.CurrentVersionInfoPath);
            Console.WriteLine("LockSettingFilePath: {0}", AppEnvironment.LockSettingFilePath);
            Console.WriteLine("MainAppPath: {0}", AppEnvironment.MainAppPath);

            // Reading CurrentVersionInfoPath seeds the copy in the update folder from the install
            // folder's VersionInfo.xml when the copy is missing, so this load has a file to read
            // on first run.
            VersionInfo versionInfo = new VersionInfo(AppEnvironment.CurrentVersionInfoPath);
            foreach (ItemInfo item in new ItemInfo[] { versionInfo.SoftwareInfo, versionInfo.FirmwareInfo })
            {
                Console.WriteLine("PID: {0}, Version: {1}, VersionCheckingURL: {2}", item.PID, item.Version, item.VersionCheckingURL);
                // Only items whose downloaded update XML exists are touched. Update sets Version
                // and URL from that file and clears LocalPath.
                if (File.Exists(item.VersionXmlLocalPath))
                {
                    String oldVersion = item.Version;
                    item.Update();
                    Console.WriteLine("Updated {0} from {1} to {2}, CompareVersion: {3}", item.PID, oldVersion, item.Version, VersionInfo.CompareVersion(oldVersion, item.Version));
                    // Saving inside the loop rewrites the file once for each updated item.
                    versionInfo.SaveVersionInfo();
                }
            }
            Console.WriteLine("AutoUpdate: {0}", versionInfo.AutoUpdate);

            UserManagement users = new UserManagement();
            // A user counts as registered only when both name and domain match, so the same name
            // under another domain is added as a new entry.
            if (users.IsExist(Environment.UserName, Environment.UserDomainName))
            {
                Console.WriteLine("User {0}\\{1} is registered already", Environment.UserDomainName, Environment.UserName);
            }
            else
            {
                // AddUser stores the user in the file at UserInfoPath, so the next run finds it
                // with a new UserManagement.
                users.AddUser(Environment.UserName, Environment.UserDomainName);
                Console.WriteLine("User {0}\\{1} registered", Environment.UserDomainName, Environment.UserName);
            }
            // A lock file that is missing or empty counts as locked.
            Console.WriteLine("IsAppLocked: {0}", AppEnvironment.IsAppLocked());

            if (args.Length > 0)
            {
                // A device folder without this file leaves the defaults: index 0 and version
                // 1.0.0.6.
                KTMP3System device = new KTMP3System(Path.Combine(args[0], AppEnvironment.FirmInfoFileName));
                Console.WriteLine("LastPlayIndex: {0}, Version: {1}", device.LastPlayIndex, device.Version);
                if (args.Length > 1)
                {
                    // Convert.ToInt16 throws for text that is not a number or lies outside -32768
                    // to 32767, for example 40000. UpdateInfo then writes the new index into the
                    // device file.
                    device.LastPlayIndex = Convert.ToInt16(args[1]);
                    device.UpdateInfo();
                    Console.WriteLine("LastPlayIndex set to {0}", device.LastPlayIndex);
                }
            }
        }
    }
}
