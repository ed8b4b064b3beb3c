/*
 * Checks that HttpTool's asynchronous download of a 22 MiB file raises state-change events whose
 * Percent stays within 0 to 100, ending with a Complete state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarvoTec;
using OAServer;
using Xunit;

namespace miniAlert.Tests
{
    public class HttpToolTests
    {
        [Fact]
        public void AsyncDownloadOfALargeFileReportsProgressUpTo100()
        {
            using (Env env = new Env())
            {
                // 22 << 20 is 23,068,672 zero bytes, served at /big.bin.
                lock (env.Server.Sync) env.Server.UpdateFiles.Add(new UpdateFile { Path = "/big.bin", Data = new byte[22 << 20] });
                List<int> percents = new List<int>();
                bool done = false;
                HttpTool http = Ui.Run(() => new HttpTool());
                // The list is locked because events may arrive off the test thread; done is set
                // with |=, so a later non-Complete event cannot clear it.
                http.OnHttpStateChange += (s, e) => { lock (percents) percents.Add(e.Percent); done |= e.State == WinHttpState.Complete; };
                Ui.Run(() => http.DownloadFileAsync(env.Server.BaseUrl + "/big.bin", Path.Combine(env.Home, "big.bin"), "", "", null, null));
                // Up to 30 seconds are allowed for the large transfer.
                Assert.True(Ui.WaitFor(() => done, 30000));
                lock (percents) Assert.True(percents.All(p => p >= 0 && p <= 100));
            }
        }
    }
}
