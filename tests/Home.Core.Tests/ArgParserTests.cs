/*
 * Tests ArgParser. Switches on the command line are matched by their short names, each value is
 * converted to its descriptor's declared type, and any descriptor not given keeps its default.
 * GetArgument finds a descriptor by either its long or its short name. A missing required
 * argument, an unknown switch, or a value that cannot be converted makes Run throw
 * ArgParserException.
 */
using System;
using Home.Core.Args;
using Xunit;

namespace Home.Core.Tests
{
    public class ArgParserTests
    {
        [Fact]
        public void ParsesTypedValuesFlagsAndDefaults()
        {
            ArgParser parser = new ArgParser();
            parser.AddArgument(new ArgDescriptor("SourceFile", "sf", typeof(string), true, string.Empty, "source"));
            parser.AddArgument(new ArgDescriptor("Zip", "z", typeof(bool), false, false, "zip"));
            parser.AddArgument(new ArgDescriptor("gamma", "g", typeof(float), false, 1f, "gamma"));
            parser.AddArgument(new ArgDescriptor("level", "l", typeof(int), false, 100, "level"));

            // -z is followed by another switch, not by a value, and its bool descriptor reads
            // true.
            parser.Run(new[] { "-sf", "/tmp/a.atgi", "-z", "-g", "2.5" });

            Assert.Equal("/tmp/a.atgi", parser.GetArgument("SourceFile").Value);
            Assert.Equal(true, parser.GetArgument("z").Value);
            Assert.Equal(2.5f, parser.GetArgument("gamma").Value);
            Assert.Equal(100, parser.GetArgument("level").Value);
        }

        [Fact]
        public void MissingRequiredUnknownAndMalformedArgumentsThrow()
        {
            ArgParser parser = new ArgParser();
            parser.AddArgument(new ArgDescriptor("SourceFile", "sf", typeof(string), true, string.Empty, "source"));
            parser.AddArgument(new ArgDescriptor("gamma", "g", typeof(float), false, 1f, "gamma"));

            // gamma is given, but SourceFile, which is marked required, is not.
            Assert.Throws<ArgParserException>(() => parser.Run(new[] { "-g", "2" }));
            Assert.Throws<ArgParserException>(() => parser.Run(new[] { "-sf", "a", "-nope" }));
            Assert.Throws<ArgParserException>(() => parser.Run(new[] { "-sf", "a", "-g", "x" }));
            // Usage lines name each argument by its long name with a leading dash.
            Assert.Contains(parser.GetUsage(), line => line.Contains("-SourceFile"));
        }
    }
}
