/*
 * Checks that Profiler.Write puts one command per line in the output file. The enable and
 * clear-panels lines always come first, followed by a CreatePanel line for each flag set in
 * EnabledPanels and a SetObject line when ObjectId is set.
 */
using System.IO;
using Home.Profile;
using Xunit;

namespace Home.Profile.Tests
{
    public class ProfilerTests
    {
        [Fact]
        public void WritesEnabledPanelsAndObject()
        {
            string path = Path.GetTempFileName();
            Profiler profiler = new Profiler();
            profiler.EnabledPanels = Profiler.Panels.kInfo | Profiler.Panels.kCpu;
            profiler.ObjectId = "0A1B2C3D-00000000-00000000-00000001";
            profiler.Write(path);

            Assert.Equal(new[] { "ProfileGui.Enable true", "ProfileGui.ClearPanels", "ProfileGui.CreatePanel info",
                "ProfileGui.CreatePanel cpu", "ProfileGui.SetObject 0A1B2C3D-00000000-00000000-00000001" }, File.ReadAllLines(path));

            // A new Profiler has no panels and no object, so it writes only the two fixed lines
            // and replaces the file's earlier content.
            new Profiler().Write(path);
            Assert.Equal(new[] { "ProfileGui.Enable true", "ProfileGui.ClearPanels" }, File.ReadAllLines(path));
            File.Delete(path);
        }
    }
}
