/*
 * Tests the AgeRatingResources lookups and the AgeRatingForm dialog. The form test drives the
 * dialog only through its controls. All walks the control tree to find them, and buttons are
 * picked by their text. The test then inspects the SimpleAgeRatingData it passed in, after Save
 * and again after Cancel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AgeRating.Tests
{
    public class AgeRatingTests
    {
        // The lookups the scripting API makes for "PEGI_3+" style ratings and country checks.
        [Fact]
        public void ResourcesMapDisplayNamesToStoredNamesAndCodes()
        {
            RatingSystem pegi = AgeRatingResources.GetRatingSystemFromDisplayName("PEGI");
            // RatingSystems is keyed by the stored name, not the display name: "PEGI" as a key
            // throws below. Display-name lookup is case sensitive, so "pegi" gives null.
            Assert.Same(pegi, AgeRatingResources.RatingSystems[pegi.Name]);
            // The display name "3+" maps to the stored name "3". A rating PEGI lacks, such as "T",
            // gives null rather than throwing.
            Assert.Equal("3", AgeRatingResources.GetRatingFromDisplayName(pegi, "3+").Name);
            Assert.Null(AgeRatingResources.GetRatingFromDisplayName(pegi, "T"));
            Assert.Equal("bad_language", AgeRatingResources.GetCodeFromDescriptor(pegi, "Bad Language"));
            Assert.Null(AgeRatingResources.GetCodeFromDescriptor(pegi, "Blood"));
            Assert.Null(AgeRatingResources.GetRatingSystemFromDisplayName("pegi"));

            Assert.DoesNotContain(pegi, AgeRatingResources.GetCountryByCode("DE").RatingSystems);
            Assert.Contains(pegi, AgeRatingResources.GetCountryByCode("GB").RatingSystems);
            // An unknown country code gives null, while an unknown key in RatingSystems throws
            // KeyNotFoundException.
            Assert.Null(AgeRatingResources.GetCountryByCode("XX"));
            Assert.Throws<KeyNotFoundException>(() => AgeRatingResources.RatingSystems["PEGI"]);
        }

        /// <summary>
        /// Yields depth first, each control before its children, so controls nested in panels are
        /// found too.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in All(c))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// The GB item comes first and the default item second; the form test selects rows by these
        /// indexes.
        /// </summary>
        private static SimpleAgeRatingData MakeData(out AgeRatingDataItem gb, out AgeRatingDataItem def)
        {
            SimpleAgeRatingData data = new SimpleAgeRatingData();
            gb = new AgeRatingDataItem { CountryCode = "GB", RatingSystem = "pegi", Rating = "12", MinimumAge = 12, ParentalControlLevel = 5 };
            def = new AgeRatingDataItem { Default = true, RatingSystem = "esrb", Rating = "t", MinimumAge = 13, ParentalControlLevel = 3 };
            data.AgeRatingData.Add(gb);
            data.AgeRatingData.Add(def);
            return data;
        }

        // OK writes the edits into the items passed in (kept items stay the same objects, so the
        // object header finds its entries again), drops removed ones and adds new ones; Cancel
        // changes nothing.
        [Fact]
        public void FormWritesEditsBackOnOkOnly()
        {
            AgeRatingDataItem gb, def;
            SimpleAgeRatingData data = MakeData(out gb, out def);
            using (AgeRatingForm form = new AgeRatingForm(data, "Edit Scene Age Rating", "a.scene", "", "Save"))
            {
                form.Show();
                ListView list = All(form).OfType<ListView>().First();
                Button Find(string text) => All(form).OfType<Button>().First(b => b.Text == text);

                // The second row is the default item; it is selected and removed.
                list.Items[1].Selected = true;
                Find("Remove").PerformClick();
                list.Items[0].Selected = true;
                // The rating combo is the one whose items are Rating objects. Choosing 16+ with
                // the GB row selected later becomes the GB item's rating.
                ComboBox ratingCombo = All(form).OfType<ComboBox>().First(c => c.Items.OfType<Rating>().Any());
                ratingCombo.SelectedItem = ratingCombo.Items.OfType<Rating>().First(r => r.DisplayName == "16+");
                Find("Add").PerformClick();
                // Before Save, the object passed in still has its old rating, so edits stay inside
                // the form until then.
                Assert.Equal("12", gb.Rating);
                Find("Save").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal(2, data.AgeRatingData.Count);
            // The GB entry is the same object, changed in place to rating "16". The entry at index
            // 1 is a default entry whose MinimumAge is 0, not the 13 of the removed one.
            Assert.Same(gb, data.AgeRatingData[0]);
            Assert.Equal("16", gb.Rating);
            Assert.True(data.AgeRatingData[1].Default);
            Assert.Equal(0, data.AgeRatingData[1].MinimumAge);

            data = MakeData(out gb, out def);
            using (AgeRatingForm form = new AgeRatingForm(data, "t", "a.scene", "", "Save"))
            {
                form.Show();
                // Remove, then Cancel: afterwards the list still holds the same two objects in
                // their first order.
                All(form).OfType<Button>().First(b => b.Text == "Remove").PerformClick();
                All(form).OfType<Button>().First(b => b.Text == "Cancel").PerformClick();
            }
            Assert.Equal(new[] { gb, def }, data.AgeRatingData);
        }
    }
}
