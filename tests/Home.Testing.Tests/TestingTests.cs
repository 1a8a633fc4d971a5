/*
 * Checks that Resources switches Config.Instance.ProjectPath to the unit-test content project and
 * back, and how CommandLine.Tokenise splits text.
 */
using Home.Core;
using Xunit;

namespace Home.Testing.Tests
{
    public class TestingTests
    {
        [Fact]
        public void TestContentIsSwitchedInAndBack()
        {
            string original = Config.Instance.ProjectPath;
            Resources.SwitchToTestContent();
            Assert.Equal(Resources.GetContentProjectRoot(), Config.Instance.ProjectPath);
            Assert.Contains("UnitTests/LANVALIO/", Config.Instance.ProjectPath.Replace('\\', '/'));
            Assert.StartsWith(PathUtils.GetToolsRoot(), Config.Instance.ProjectPath);
            Assert.NotNull(Pridaren.Dom.DomSchemaRegistry.SchemaResolver);
            Resources.SwitchToOriginalContent();
            Assert.Equal(original, Config.Instance.ProjectPath);
        }

        [Fact]
        public void TokeniseKeepsQuotedSpacesAndEscapedQuotes()
        {
            // Runs of spaces and a tab split tokens, quotes keep "b c" together, \" gives a
            // literal quote, and a backslash before any other character stays.
            Assert.Equal(new[] { "a", "b c", "d\"e", @"x\y" }, CommandLine.Tokenise("a  \"b c\"\td\\\"e x\\y"));
        }
    }
}
