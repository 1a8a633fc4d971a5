/*
 * Round-trip tests for SceneDescription's load and save of .sdc files. One test checks
 * per-language data, archives, pre-downloads and age ratings, and that a value equal to the first
 * language's is not written again. The other checks that this dropping of repeated text leaves a
 * later language's own archives in place.
 */
using System.IO;
using Home.Scene.Interfaces;
using Xunit;

namespace Home.Scene.Tests
{
    public class SceneDescriptionTests
    {
        [Fact]
        public void SceneDescriptionRoundTrips()
        {
            // Primer is initialised only when no earlier test in the process has done so already.
            if (!Home.Core.FileUtils.Primer.IsInitialised)
            {
                Home.Core.FileUtils.Primer.Initialise();
            }
            string sdc = Path.Combine(Path.GetTempPath(), "scene_description_test.sdc");
            // en-GB carries everything; fr-FR repeats the same description, which is the value the
            // save should leave out.
            File.WriteAllText(sdc,
                "<XML lanvalio_version=\"1.0.0\"><SDC_VERSION>2</SDC_VERSION>" +
                "<LANGUAGE REGION=\"en-GB\"><NAME>Room</NAME><DESCRIPTION>A room</DESCRIPTION><SMALL_IMAGE>[BUILD_ROOT]scenes/small.png</SMALL_IMAGE>" +
                "<ARCHIVES><ARCHIVE size=\"1234\">room.bar</ARCHIVE></ARCHIVES><PREDOWNLOAD><OBJECT>00000001-00000002-00000003-00000004</OBJECT></PREDOWNLOAD></LANGUAGE>" +
                "<LANGUAGE REGION=\"fr-FR\"><NAME>Salle</NAME><DESCRIPTION>A room</DESCRIPTION></LANGUAGE>" +
                "<age_rating country=\"GB\" rating_system=\"PEGI\" rating_value=\"3\" minimum_age=\"3\" parental_control_level=\"2\"/></XML>");

            // The second argument replaces [BUILD_ROOT], so "[BUILD_ROOT]scenes/small.png" becomes
            // "/tmp/build/scenes/small.png".
            SceneDescription desc = SceneDescription.LoadFromFile(sdc, "/tmp/build");
            // The supported language missing from the file (de-DE) is added.
            Assert.Equal(3, desc.Data.Count);
            SdcData en = desc.GetData("en-GB");
            Assert.Equal("/tmp/build/scenes/small.png", en.SmallImage);
            Assert.Equal(1234, en.Archives.Archives[0].Size);
            Assert.Equal("PEGI", desc.Legal[0].RatingSystem);

            desc.Save(sdc);
            SceneDescription again = SceneDescription.LoadFromFile(sdc, "/tmp/build");
            Assert.Equal("2", again.Version);
            Assert.Equal("Salle", again.GetData("fr-FR").Name);
            // A value the same as the first language's is not written again.
            Assert.Null(again.GetData("fr-FR").Description);
            // The first language's archives and pre-downloads must survive the save and reload.
            Assert.Equal("room.bar", again.GetDefaultData().Archives.Archives[0].Value);
            Assert.Equal("00000001-00000002-00000003-00000004", again.GetDefaultData().PreDownloads.PreDownloads[0].Value);
            Assert.Equal(2, again.Legal[0].ParentalControlLevel);
            File.Delete(sdc);
        }

        [Fact]
        public void LaterLanguageKeepsItsArchivesWhenItsTextMatchesTheFirst()
        {
            if (!Home.Core.FileUtils.Primer.IsInitialised)
            {
                Home.Core.FileUtils.Primer.Initialise();
            }
            string sdc = Path.Combine(Path.GetTempPath(), "scene_description_archives_test.sdc");
            // fr-FR has the same Name as en-GB but an archive of its own, which the save must
            // keep.
            File.WriteAllText(sdc,
                "<XML lanvalio_version=\"1.0.0\"><LANGUAGE REGION=\"en-GB\"><NAME>Room</NAME></LANGUAGE>" +
                "<LANGUAGE REGION=\"fr-FR\"><NAME>Room</NAME><ARCHIVES><ARCHIVE size=\"5\">room_fr.bar</ARCHIVE></ARCHIVES></LANGUAGE></XML>");

            SceneDescription.LoadFromFile(sdc, "/tmp/build").Save(sdc);
            SceneDescription again = SceneDescription.LoadFromFile(sdc, "/tmp/build");
            Assert.Equal("room_fr.bar", again.GetData("fr-FR").Archives.Archives[0].Value);
            File.Delete(sdc);
        }
    }
}
