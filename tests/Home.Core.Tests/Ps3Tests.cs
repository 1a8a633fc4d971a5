using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Home.Core.Target;
using Xunit;

namespace Home.Core.Tests
{
    public class Ps3Tests
    {
        /// <summary>
        /// The target-run tool is bin/ps3run.exe of the SN installation that SN_PS3_PATH names.
        /// Without it Launch throws InvalidOperationException (the callers' "Could not find SN
        /// installation"); with it the tool gets "-r" with the build folder's HomeDeveloper.self,
        /// then the switches in order. A recording script stands in for the tool here.
        /// </summary>
        [Fact]
        public void LaunchRunsTheSnInstallationsToolAndThrowsWithoutIt()
        {
            string sn = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string record = Path.Combine(sn, "args.txt");
            string previous = Environment.GetEnvironmentVariable("SN_PS3_PATH");
            Ps3 ps3 = new Ps3(new Dictionary<string, string> { { "--game", "G1" }, { "--profile", null } });
            try
            {
                Environment.SetEnvironmentVariable("SN_PS3_PATH", sn);
                Assert.Throws<InvalidOperationException>(() => ps3.Launch());

                string tool = Path.Combine(sn, "bin", "ps3run.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(tool));
                File.WriteAllText(tool, "#!/bin/sh\necho \"$@\" > \"" + record + ".tmp\" && mv \"" + record + ".tmp\" \"" + record + "\"\n");
                System.Diagnostics.Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
                ps3.Launch();
                for (int i = 0; i < 100 && !File.Exists(record); i++)
                {
                    Thread.Sleep(100);
                }

                string line = File.ReadAllText(record).Trim();
                Assert.StartsWith("-r ", line);
                Assert.EndsWith("/build/HomeDeveloper.self --game G1 --profile", line);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SN_PS3_PATH", previous);
                Directory.Delete(sn, true);
            }
        }
    }
}
