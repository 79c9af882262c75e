using System;
using System.IO;
using Configuation;
using Xunit;

namespace Configuation.Tests
{
    /// <summary>
    /// Tests that write under the per-user and machine folders share this collection, so they run
    /// one after another; at the end the company folders the library created are removed.
    /// </summary>
    [CollectionDefinition("Machine folders")]
    public class MachineFolders : ICollectionFixture<MachineFolders>, IDisposable
    {
        public void Dispose()
        {
            foreach (String folder in new String[] { AppEnvironment.AppDataFolder, AppEnvironment.CommonAppDataFolder, AppEnvironment.LocalApplicationData })
            {
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }
    }
}
