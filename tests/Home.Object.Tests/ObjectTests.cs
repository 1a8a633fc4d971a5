/*
 * Round trips against the shared ObjectManager. A full object (header, furniture component, local
 * resource, French name) is written, read back after clearing the cache, cloned and deleted. Two
 * headers with different minimum ages go through the age rating form's conversions in both
 * directions. A resource override with parental level 0 is written and read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Home.Core;
using Home.Object;
using Home.Object.AgeRating;
using Xunit;

namespace Home.Object.Tests
{
    [Collection("ContentProject")]
    public class ObjectTests
    {
        [Fact]
        public void ObjectIsWrittenReloadedClonedAndDeleted()
        {
            ObjectManager om = ObjectManager.Instance;

            IObjectDef o = om.CreateObject();
            om.SetDefaultHeaderData(o, "Chair", "A chair", true);
            ObjectComponent furniture = o.CreateComponent("furniture");
            o.AddComponent(furniture);
            furniture.SetValue("model", "chair.mdl", true);
            o.AddLocalResource(o.CreateLocalResource("model", "models/chair.mdl"));
            ObjectLocalisedItem name = o.GetLocalisedItem("kName");
            name.SetLocalisedPhrase("fr-FR", "Chaise");
            o.Write();

            Uuid uuid = o.Uuid;
            // Cleared so that GetObject reads the object again rather than returning the instance
            // just built.
            om.ClearCache();
            IObjectDef back = om.GetObject(uuid);
            Assert.NotNull(back);
            // The header's name holds the key kName, not "Chair". The text lives in the localised
            // item under that key, which is why GetName("fr-FR") gives Chaise.
            Assert.Equal("kName", back.GetComponent("header").GetData("name"));
            Assert.Equal("chair.mdl", back.GetComponent("furniture").GetData("model"));
            // The single resource is looked up again by its name and cast to read File, the
            // relative path given to CreateLocalResource.
            Assert.Equal("models/chair.mdl", ((ObjectLocalResource)back.GetResource(back.Resources[0].Name)).File);
            Assert.Equal("model", back.Resources[0].Type);
            Assert.Equal("Chaise", back.GetLocalisedItem("kName").GetLocalisedPhrase("fr-FR"));
            Assert.Equal("Chaise", back.GetName("fr-FR"));

            // The clone is written on its own. It must have a new Uuid yet keep the furniture
            // component's model value when read from disk.
            IObjectDef clone = om.Clone(back);
            clone.Write();
            Assert.NotEqual(uuid, clone.Uuid);
            Assert.True(om.DoesObjectExist(clone.Uuid));
            om.ClearCache();
            Assert.Equal("chair.mdl", om.GetObject(clone.Uuid).GetComponent("furniture").GetData("model"));

            // Deleting removes the object's folder under ObjectFolder, named by its Uuid, and
            // GetObject then returns null. The clone is left in place.
            om.DeleteObject(uuid);
            Assert.False(om.DoesObjectExist(uuid));
            Assert.False(Directory.Exists(Path.Combine(ObjectManager.ObjectFolder, uuid.ToString())));
            Assert.Null(om.GetObject(uuid));
        }

        [Fact]
        public void EditingTwoHeadersKeepsTheirDifferingAges()
        {
            ObjectManager om = ObjectManager.Instance;
            List<ObjectComponent> headers = new List<ObjectComponent>();
            // Both headers get rating 12 under pegi for GB with parental level 5. Only MinimumAge
            // differs, 12 versus 16.
            foreach (int age in new[] { 12, 16 })
            {
                IObjectDef o = om.CreateObject();
                om.SetDefaultHeaderData(o, "Chair", "A chair", true);
                headers.Add(o.GetComponent("header"));
                // global:: is needed because, inside this namespace, AgeRating resolves to
                // Home.Object.AgeRating rather than the top-level AgeRating namespace.
                Converters.UpdateAgeRating("GB", new global::AgeRating.AgeRatingDataItem { CountryCode = "GB", RatingSystem = "pegi", Rating = "12", MinimumAge = age, ParentalControlLevel = 5 }, headers[headers.Count - 1]);
            }

            // the age rating form's round trip with nothing changed
            global::AgeRating.SimpleAgeRatingData data = new global::AgeRating.SimpleAgeRatingData();
            Converters.ObjectHeaderToAgeRatingData(headers, data);
            global::AgeRating.SimpleAgeRatingData original = new global::AgeRating.SimpleAgeRatingData();
            // original is a copy of the data collected from both headers, so writing back compares
            // identical lists and nothing counts as changed.
            original.AgeRatingData.AddRange(data.AgeRatingData);
            foreach (ObjectComponent header in headers)
            {
                Converters.AgeRatingDataToObjectHeader(data, original, header);
            }

            // Each header's first legal bag must keep its own minimum_age, 12 and 16, rather than
            // one value written over both.
            Assert.Equal(new object[] { 12, 16 }, headers.Select(h => ((ObjectBag)((ObjectList)h.GetData("legal"))[0])["minimum_age"]).ToArray());
        }

        [Fact]
        public void AResourceOverrideKeepsParentalLevelZero()
        {
            ObjectManager om = ObjectManager.Instance;

            IObjectDef o = om.CreateObject();
            om.SetDefaultHeaderData(o, "Lamp", "A lamp", true);
            ObjectLocalResource model = o.CreateLocalResource("model", "models/lamp.mdl");
            o.AddLocalResource(model);
            // as the override form makes it by default: minimum age and parental level 0
            model.AddResourceOverride("fr-FR", "models/lamp_fr.mdl", 0, 0);
            o.Write();

            om.ClearCache();
            // Read from disk after the cache is cleared. Overrides[0] is the single fr-FR override
            // added above.
            ResourceOverride back = om.GetObject(o.Uuid).Resources[0].Overrides[0];
            Assert.Equal("models/lamp_fr.mdl", back.Filename);
            Assert.Equal(0, back.ParentalControlLevel);
            // Removed at the end because the object folder is shared by every test in the
            // collection.
            om.DeleteObject(o.Uuid);
        }
    }
}
