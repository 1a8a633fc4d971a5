/*
 * Runs the asset packager ap.exe in-process with console output captured, and feeds it an object
 * whose texture resource points at a missing file. The test checks that ap returns 1, prints the
 * validation error, writes validations.xml next to the input, and creates no Packages folder. It
 * then checks the same result when the internal-only "-U" option is given. Run resets the
 * ObjectManager singleton first, so ap sets up its own instance for the input's project.
 */
using System;
using System.IO;
using System.Reflection;
using Home.Assets.Tests;
using Home.Object;
using Xunit;

namespace ap.Tests
{
    public class ApTests
    {
        private static int Run(out string output, params string[] args)
        {
            // ap starts its own ObjectManager on the input's project.
            ObjectManager.Instance = null;
            TextWriter before = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                // ap.exe is loaded from the folder of the assembly that holds ObjectManager, so
                // the two must be deployed side by side.
                Assembly program = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(ObjectManager).Assembly.Location), "ap.exe"));
                return (int)program.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Console output is restored and the captured text handed back in finally, so both
                // happen even if the entry point throws.
                Console.SetOut(before);
                output = writer.ToString();
            }
        }

        // An object whose texture resource names a file that is not there.
        private static string MakeBrokenObject()
        {
            // A content project must already exist, because the object is created and written
            // inside it.
            Assert.NotNull(ContentProject.Uuid);
            IObjectDef broken = ObjectManager.Instance.CreateObject();
            ObjectManager.Instance.SetDefaultHeaderData(broken, "Broken", "A broken object", true);
            broken.AddLocalResource(broken.CreateLocalResource("texture", "textures/missing.dds"));
            broken.Write();
            // The returned path is the object's editor file under build/objects/<uuid>, the input
            // ap is given.
            return Path.Combine(ContentProject.Build, "objects", broken.Uuid.ToString(), ObjectManager.EditorFilename);
        }

        [Fact]
        public void ObjectThatFailsValidationIsRefusedWithItsMessages()
        {
            string input = MakeBrokenObject();
            Assert.Equal(1, Run(out string output, input));
            Assert.Contains("ERROR - Resource 'missing.dds' (texture) refers to a missing file 'textures/missing.dds'", output);
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(input), "validations.xml")));
            Assert.False(Directory.Exists(Path.Combine(ContentProject.Build, "Packages")));

            // Skipping validation is an internal option; the external profile refuses it even
            // when the framework would take it as a custom option.
            Assert.Equal(1, Run(out output, input, "-U", "x"));
            Assert.Contains("only available in the internal profile", output);
            Assert.False(Directory.Exists(Path.Combine(ContentProject.Build, "Packages")));
        }
    }
}
