/*
 * Stores an unlock flag in Setting.txt under the machine-wide data folder. IsLocked reports locked
 * unless the first line contains "unlocked"; Unlock writes that word and marks the file hidden.
 */
using System;
using System.IO;
using Logger;
namespace Configuation
{
    class LockSetting
    {
        public static Boolean IsLocked()
        {
            String path = AppEnvironment.LockSettingFilePath;
            Log.Information("Read lock info:{0}", path);
            Boolean locked = true;
            try
            {
                using (System.IO.TextReader reader = new StreamReader(path))
                {
                    String content = reader.ReadLine();
                    Log.Information("Read lock info:{0}", content);
                    // An empty file makes ReadLine return null, and the resulting exception is
                    // caught, so it counts as locked just like a missing file.
                    if (content.IndexOf("unlocked") > -1)
                        locked = false;
                }

            }
            catch (Exception ex)
            {
                locked = true;
                Log.Error("Read lock info Error: {0}", ex.Message);
            }
            return locked;
        }
        public static void Unlock()
        {
            try
            {
                String path = AppEnvironment.LockSettingFilePath;
                Log.Information("Unlock info:{0}", path);
                // OpenOrCreate does not truncate, so "unlocked" overwrites the start of any
                // existing content and any longer old text remains after it.
                using (System.IO.Stream stream = new FileStream(path, FileMode.OpenOrCreate))
                {
                    using (System.IO.TextWriter writer = new StreamWriter(stream))
                    {
                        writer.WriteLine("unlocked");
                    }
                    stream.Close();
                }

                // Hidden - set file attributes
                System.IO.FileInfo fileInfo = new FileInfo(path);
                // Assigning Hidden alone replaces every other attribute the file had, such as
                // ReadOnly.
                fileInfo.Attributes = System.IO.FileAttributes.Hidden;
            }
            catch (Exception ex)
            {
                Log.Error("Unlock Error: {0}", ex.Message);
            }
        }
    }
}
