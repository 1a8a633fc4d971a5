/*
 * Tests ObjectRepository over a real SQLite database in a temp folder. Objects with components,
 * bag entries, resources, localisations, images and file stamps are stored, then found by name,
 * component and resource. They are also read back, localised, labelled, deleted in bulk, and
 * re-initialised under another version. All tests share one repository through the class fixture,
 * so each test uses objects with its own names and checks only those.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Castle.ActiveRecord;
using Home.Object.Database;
using Home.Object.Database.Objects;
using Xunit;

namespace Home.Object.Database.Tests
{
    /// <summary>
    /// ActiveRecord is configured once per process, so every test shares one object folder.
    /// </summary>
    public class ObjectRepositoryFixture : IDisposable
    {
        /// <summary>
        /// Initialised once per class; every test gets this same instance.
        /// </summary>
        public ObjectRepository Repository;
        /// <summary>
        /// A new GUID-named folder under the temp path, deleted with all its contents when the
        /// fixture is disposed.
        /// </summary>
        public string Folder = Path.Combine(Path.GetTempPath(), "objectdb_" + Guid.NewGuid().ToString("N"));

        public ObjectRepositoryFixture()
        {
            Repository = new ObjectRepository(Folder);
            // Sets up the database in Folder before any test runs; the raw SQL test reads
            // object.db from that folder.
            Repository.InitalizeDatabase();
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    public class ObjectRepositoryTests : IClassFixture<ObjectRepositoryFixture>
    {
        private readonly ObjectRepository m_repository;
        private readonly string m_folder;

        public ObjectRepositoryTests(ObjectRepositoryFixture fixture)
        {
            m_repository = fixture.Repository;
            m_folder = fixture.Folder;
        }

        /// <summary>
        /// Builds an unsaved object with one row of each child kind, filled from name, so tests can
        /// check that each kind is written and read.
        /// </summary>
        private static ObjectDb MakeObject(string name, params string[] components)
        {
            ObjectDb obj = new ObjectDb { Uuid = Guid.NewGuid().ToString().ToUpper(), Name = name };
            foreach (string component in components)
            {
                obj.Components.Add(new ComponentDb(component, Guid.Empty));
            }
            obj.DefaultBag.Add(new EntryDb("colour", "crimson", "string", Guid.Empty));
            obj.Resources.Add(new ResourceDb("model", "objects/" + name + "/model.mdl", "model", Guid.Empty));
            obj.Localization.Add(new LocalizationDb("kName", "fr-FR", name + " (fr)", Guid.Empty));
            obj.Images.Add(new ImagesDb("en-GB", "small_en.png", "maker.png", "large.png", Guid.Empty));
            // The object file path embeds the uuid, which is what ListOfFiles is later checked
            // for.
            obj.PhysicalFiles.Add("/objects/" + obj.Uuid + "/object.xml", new DateTime(2020, 1, 2, 3, 4, 5));
            return obj;
        }

        [Fact]
        public void IndexedObjectsAreFoundByNameAndByComponent()
        {
            ObjectDb lamp = MakeObject("Desk Lamp", "furniture", "light");
            ObjectDb chair = MakeObject("Swivel Chair", "furniture");
            m_repository.UpdateBulk(new List<ObjectDb> { lamp, chair });

            // The term is lower-case while the name is 'Desk Lamp', so this also checks that name
            // search ignores case.
            SearchQuery byName = new SearchQuery { Terms = new[] { "desk lamp" }, Object = true };
            List<ObjectDb> found = m_repository.Find(byName);
            Assert.Single(found);
            Assert.Equal(lamp.Uuid, found[0].Uuid);

            SearchQuery byComponent = new SearchQuery { Terms = new[] { "light" }, Components = true };
            found = m_repository.Find(byComponent);
            // Only lamp has the light component; chair has only furniture.
            Assert.Equal(new[] { lamp.Uuid }, found.ConvertAll(o => o.Uuid));

            // Required components must be there, the others must not.
            found = m_repository.FindComponent(new List<KeyValuePair<string, SearchParam>>
            {
                new KeyValuePair<string, SearchParam>("c", new SearchParam("furniture", true)),
            });
            // Furniture objects from other tests can match too, so only that these two are
            // contained is asserted.
            Assert.Contains(found, o => o.Uuid == chair.Uuid);
            Assert.Contains(found, o => o.Uuid == lamp.Uuid);

            // The term is only part of the resource path objects/Desk Lamp/model.mdl, so resource
            // search must match on a substring.
            Assert.Equal(lamp.Uuid, Assert.Single(m_repository.FindByResource("Desk Lamp/model.mdl")).Uuid);

            m_repository.LocalizeObjectDbList(found, "fr-FR");
            ObjectDb localized = found.Find(o => o.Uuid == chair.Uuid);
            Assert.Equal("Swivel Chair (fr)", localized.NameLocalized);
            // The name comes from the fr-FR localisation row, but the only image row is en-GB, and
            // the thumbnail is still expected from it.
            Assert.Equal("small_en.png", localized.ThumbLocalized);
        }

        [Fact]
        public void UpdateBulkStoresTheComponentTypeOfEachEntry()
        {
            ObjectDb rug = MakeObject("Woven Rug", "furniture");
            rug.DefaultBag[0].ComponentType = "furniture";
            m_repository.UpdateBulk(new List<ObjectDb> { rug });

            // Queries the database file directly, outside the repository, so the stored column
            // value itself is checked.
            using (var cn = new SQLiteConnection("Data Source=" + Path.Combine(m_folder, "object.db") + ";Version=3"))
            using (SQLiteCommand select = cn.CreateCommand())
            {
                cn.Open();
                select.CommandText = "SELECT e.ComponentType FROM EntryDb e JOIN ObjectDb o ON e.ObjectId = o.ObjectId WHERE o.Uuid = ?";
                select.Parameters.Add(new SQLiteParameter { Value = rug.Uuid });
                Assert.Equal("furniture", select.ExecuteScalar());
            }
        }

        [Fact]
        public void ReadObjectCarriesItsRowsAndUpdateSavesAnAddedOne()
        {
            ObjectDb shelf = MakeObject("Book Shelf", "furniture");
            m_repository.UpdateBulk(new List<ObjectDb> { shelf });

            ObjectDb read = m_repository.Read(shelf.Uuid);
            Assert.Equal("furniture", Assert.Single(read.Components).Name);
            Assert.Equal("crimson", Assert.Single(read.DefaultBag).Value);
            Assert.Equal("model", Assert.Single(read.Resources).Name);
            Assert.Equal("Book Shelf (fr)", Assert.Single(read.Localization).Phrase);
            Assert.Equal("small_en.png", Assert.Single(read.Images).Small);

            // The new row is tied to the stored object through the ObjectId it was read with.
            read.MetaData.Add(new MetaDataDb("oak", "material", read.ObjectId));
            m_repository.Update(read);
            Assert.Equal("oak", Assert.Single(m_repository.Read(shelf.Uuid).MetaData).Name);
        }

        [Fact]
        public void LabelsOfAnObjectAreSavedAndRead()
        {
            LabelDb kitchen = new LabelDb { Name = "Kitchen" };
            // The label is saved on its own first, so both objects refer to a stored row.
            ActiveRecordMediator.CreateAndFlush(kitchen);
            ObjectDb sink = MakeObject("Deep Sink");
            ObjectDb kettle = MakeObject("Steel Kettle");
            sink.Labels.Add(kitchen);
            kettle.Labels.Add(kitchen);
            m_repository.Create(sink);
            m_repository.Create(kettle);
            // Deleting one of the two carriers must leave the label with only the other.
            m_repository.DeleteBulk(new List<string> { kettle.Uuid });

            LabelDb read = Assert.Single(m_repository.Read(sink.Uuid).Labels);
            Assert.Equal("Kitchen", read.Name);
            Assert.Equal(sink.Uuid, Assert.Single(read.Objects).Uuid);
        }

        [Fact]
        public void LabelHasObjectsOnlyOnceAnObjectCarriesIt()
        {
            LabelDb garden = new LabelDb { Name = "Garden" };
            ActiveRecordMediator.CreateAndFlush(garden);
            Assert.True(m_repository.LabelExists("Garden"));
            // A label can exist with no object carrying it.
            Assert.False(m_repository.LabelHasObjects("Garden"));

            ObjectDb bench = MakeObject("Park Bench");
            bench.Labels.Add(garden);
            m_repository.Create(bench);
            Assert.True(m_repository.LabelHasObjects("Garden"));
        }

        [Fact]
        public void DeleteBulkRemovesTheObjectAndItsRows()
        {
            ObjectDb vase = MakeObject("Tall Vase", "decoration");
            ObjectDb bowl = MakeObject("Round Bowl", "decoration");
            m_repository.UpdateBulk(new List<ObjectDb> { vase, bowl });
            // ListOfFiles keys are lower-case paths, so the expected key is lower-cased too.
            Assert.True(m_repository.ListOfFiles(null).ContainsKey(("/objects/" + vase.Uuid + "/object.xml").ToLower()));

            // An unknown uuid is passed alongside a stored one, and the stored one must still be
            // deleted.
            m_repository.DeleteBulk(new List<string> { vase.Uuid, "NOT-STORED" });

            Assert.False(m_repository.Exists(vase.Uuid));
            Assert.True(m_repository.Exists(bowl.Uuid));
            Assert.Empty(m_repository.FindByResource("Tall Vase"));
            Assert.DoesNotContain(("/objects/" + vase.Uuid + "/object.xml").ToLower(), m_repository.ListOfFiles(null).Keys);
        }

        [Fact]
        public void InitalizeDatabaseKeepsTheSameVersionAndWipesAnOtherOne()
        {
            ObjectDb stool = MakeObject("Bar Stool");
            m_repository.UpdateBulk(new List<ObjectDb> { stool });

            // A second repository on the same folder with the same required version must keep the
            // existing data.
            ObjectRepository reopened = new ObjectRepository(m_folder);
            reopened.InitalizeDatabase();
            Assert.False(reopened.IsBlankDatabase);
            Assert.True(reopened.Exists(stool.Uuid));

            // A different required version makes InitalizeDatabase start a blank database stamped
            // with that version.
            reopened.RequiredDatabaseVersion = "9.9.9";
            reopened.InitalizeDatabase();
            Assert.True(reopened.IsBlankDatabase);
            Assert.Empty(reopened.FindAll());
            Assert.Equal("9.9.9", reopened.DatabaseVersionNumber());
        }
    }
}
