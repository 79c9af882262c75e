/*
 * Checks that an information entry reaches Configuation.log in the log folder.
 */
using System;
using System.IO;
using Configuation;
using Logger;
using Xunit;

namespace Configuation.Tests
{
    [Collection("Machine folders")]
    public class LogTests
    {
        [Fact]
        public void Information_LandsInTheLogFile()
        {
            // A fresh GUID makes sure the text found was written by this run.
            String entry = Guid.NewGuid().ToString();

            Log.Information("Log test {0}", entry);

            // FileShare.ReadWrite is needed because the trace listener keeps the file open for
            // writing.
            using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(AppEnvironment.LogFolder, "Configuation.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Assert.Contains("Log test " + entry, reader.ReadToEnd());
            }
        }
    }
}
