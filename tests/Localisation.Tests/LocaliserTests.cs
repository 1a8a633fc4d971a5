/*
 * Builds a localisation file with English and French regions that share one page layout, then
 * checks GetStrings for each language. Init with only a path gives English here, and Init with a
 * region name switches to that region. Passing true returns the phrases' semantic names instead of
 * their text, and a page name that does not exist gives an empty result.
 */
using System.IO;
using Xunit;

namespace Localisation.Tests
{
    public class LocaliserTests
    {
        [Fact]
        public void GetStringsReadsOnePageOfOneToolInTheChosenLanguage()
        {
            string path = Path.GetTempFileName();
            string page = "<Tool name='ObjectOptions'><Dictionary><Page name='Rig'><Phrases>"
                + "<Phrase semantic='male'><Text>{0}</Text></Phrase><Phrase semantic='female'><Text>{1}</Text></Phrase>"
                + "</Phrases></Page><Page name='Component'><Phrases><Phrase semantic='hat'><Text>Hat</Text></Phrase></Phrases></Page></Dictionary></Tool>";
            // string.Format fills the page's {0} and {1} with each region's words, so the two
            // regions differ only in phrase text.
            File.WriteAllText(path, "<Localisation><Regions>"
                + "<Region name='English'><Tools>" + string.Format(page, "Male", "Female") + "</Tools></Region>"
                + "<Region name='French'><Tools>" + string.Format(page, "Homme", "Femme") + "</Tools></Region></Regions></Localisation>");

            Localiser.Init(path);
            Assert.Equal(new[] { "Male", "Female" }, Localiser.GetStrings("ObjectOptions", "Rig", false));
            Localiser.Init(path, "French");
            Assert.Equal(new[] { "Homme", "Femme" }, Localiser.GetStrings("ObjectOptions", "Rig", false));
            Assert.Equal(new[] { "male", "female" }, Localiser.GetStrings("ObjectOptions", "Rig", true));
            Assert.Empty(Localiser.GetStrings("ObjectOptions", "Gender", false));
            File.Delete(path);
        }
    }
}
