/*
 * Tests reading exported DCC scene data and round-tripping it through home objects. ContentProject
 * builds one temporary tools root the first time Root is read: it copies the repository's config
 * and schema files and starts the process-wide ObjectManager on that root, so facts that need
 * objects read Root first. SceneInfo parses an exported ObjectData XML into seats, lights, arcades
 * and materials, with paths made relative to the build folder. ObjectCompare matches seat and
 * light lists within a tolerance and describes the differences. The handlers find objects by asset
 * folder and name, and SceneInfoFromObject reads the same data back from stored objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Home.Core;
using Home.Core.FileUtils;
using Home.Dcc.Object;
using Home.Dcc.Object.Handlers;
using Home.Object;
using Xunit;

namespace Home.Dcc.Object.Tests
{
    /// <summary>
    /// One made tools root (bin/, config/ and schema/ from the repository, a content project
    /// "Project") with the process's ObjectManager started on it.
    /// </summary>
    public static class ContentProject
    {
        /// <summary>
        /// Null until Root is first read; later reads return the same path without repeating the
        /// setup.
        /// </summary>
        private static string ms_root;

        public static string Root
        {
            get
            {
                if (ms_root == null)
                {
                    // Priming with no argument first lets GetToolsRoot name the repository that is
                    // copied from.
                    Primer.Initialise();
                    string repo = PathUtils.GetToolsRoot();
                    ms_root = Path.Combine(Path.GetTempPath(), "dccobj_" + Path.GetRandomFileName());
                    Directory.CreateDirectory(Path.Combine(ms_root, "bin"));
                    Directory.CreateDirectory(Path.Combine(ms_root, "Project/build/objects"));
                    foreach (string dir in new[] { "config", "schema" })
                    {
                        // The pattern *.x* takes files whose extension starts with x, such as .xml
                        // and .xsd, at any depth.
                        foreach (string file in Directory.GetFiles(Path.Combine(repo, dir), "*.x*", SearchOption.AllDirectories))
                        {
                            // Keeps each file's path relative to the repository folder, so
                            // subfolders are recreated under the new root.
                            string target = Path.Combine(ms_root, dir, file.Substring(Path.Combine(repo, dir).Length + 1));
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            File.Copy(file, target);
                        }
                    }
                    // Unlike the copy step, this priming is given the Project folder. The cached
                    // tools root and Config are then cleared so they are read again from here.
                    Primer.Initialise(Path.Combine(ms_root, "Project"));
                    PathUtils.ResetToolsRoot();
                    Config.Instance = null;
                    // Every fact that reads Root afterwards shares this one
                    // ObjectManager.Instance.
                    ObjectManager.Create(false);
                }
                return ms_root;
            }
        }
    }

    public class DccObjectTests
    {
        [Fact]
        public void SceneInfoReadsExportedObjectData()
        {
            string root = ContentProject.Root;
            string build = PathUtils.GetBuildFolder();
            // Read in groups of four, the asserts expect ScreenTL.X to be 3, taken from the last
            // group, and ScreenBR.X to be 1, taken from the second.
            string quad = "0 0 0 1 1 0 0 1 2 0 0 1 3 3 3 1";
            string path = Path.Combine(root, "chair.xml");
            // Texture paths are written as absolute paths under the build folder and the project's
            // Build folder. The asserts show SceneInfo makes them relative and lower-cases the
            // arcade one: Screen.dds comes back as arcade/screen.dds.
            File.WriteAllText(path, "<ObjectData><SceneFolder>/Furniture/Female_Chair/</SceneFolder><SceneName>chair</SceneName>"
                + "<SceneExt>mb</SceneExt><ObjectType>Furniture</ObjectType>"
                + "<Seating><Seat location='1 2 3' angle='90.5' height='0.4' recline='1'/></Seating>"
                + "<Lights><Light light_offset='0 1 0' light_transform='1 0 0 0 0 1 0 0 0 0 1 0 0 0 0 1' light_mask='lights/mask.dds'/></Lights>"
                + "<Arcades><Arcade defaultScreenTexture='" + build + "/arcade/Screen.dds' screenQuad='" + quad + "'/></Arcades>"
                + "<Materials><Material><ShadingGroup>body</ShadingGroup><Type>lambert</Type><TextureMap><Name>diffuse</Name>"
                + "<File>" + PathUtils.GetProjectRoot() + "Build/tex/a.dds</File></TextureMap></Material></Materials></ObjectData>");

            SceneInfo info = new SceneInfo(path, ObjectType.Furniture);

            // The scene folder's leading slash is dropped, and the requested extension replaces
            // SceneExt.
            Assert.Equal("Furniture/Female_Chair/chair.mdl", info.GetRelativeFilename("mdl"));
            Assert.Equal(ObjectType.Furniture, info.ObjectType);
            Assert.Equal(90.5f, info.Seats[0].Angle);
            Assert.Equal(3f, info.Seats[0].Location.Z);
            Assert.Equal("lights/mask.dds", info.Lights[0].Mask);
            // Data[15] is the last of the sixteen light_transform values, which is 1 in the XML.
            Assert.Equal(1f, info.Lights[0].Transform.Data[15]);
            // "Female" is listed before "Male", which it contains.
            Assert.Equal("Female", info.Gender);
            Assert.Null(info.CharacterComponent);
            Assert.Equal("arcade/screen.dds", info.Arcades[0].DefaultScreenTexture);
            Assert.Equal(3f, info.Arcades[0].ScreenTL.X);
            Assert.Equal(1f, info.Arcades[0].ScreenBR.X);
            Assert.Equal("tex/a.dds", info.Materials[0].TextureMaps["diffuse"]);
            // A map read from a scene file has Unknown format, whereas one read back from an
            // object's resource has Resource format.
            Assert.Equal(MapFormat.Unknown, info.Materials[0].GetMap("diffuse").Format);
        }

        [Fact]
        public void ObjectCompareCountsChangedDeletedAndAddedItems()
        {
            Seat seat = new Seat();
            seat.Location = new Point3D(1, 2, 3);
            seat.Angle = 90f;
            Seat near = new Seat();
            near.Location = new Point3D(1, 2, 3.00005f);
            near.Angle = 90.00005f;
            Seat turned = new Seat();
            turned.Location = new Point3D(1, 2, 3);
            turned.Angle = 180f;
            // Differences of 0.00005 in location and angle still count as equivalent.
            Assert.True(ObjectCompare<Seat>.IsEquivalent(seat, near));

            List<Seat> before = new List<Seat> { seat, seat, seat };
            // Equivalent lists of the same length give an empty description.
            Assert.Equal("", ObjectCompare<Seat>.GetChangeDescription(before, new List<Seat> { near, near, near }, "seats"));
            // Compared item by item with three equal seats: near matches, turned differs in angle
            // and counts as changed, and the missing third seat counts as deleted.
            Assert.Equal("Changed 1 seats... Deleted 1 seats... ",
                ObjectCompare<Seat>.GetChangeDescription(before, new List<Seat> { near, turned }, "seats"));

            // Seats the object (with no furniture seats) lacks against the scene's.
            Assert.NotNull(ContentProject.Root);
            IObjectDef o = ObjectManager.Instance.CreateObject();
            o.AddComponent(o.CreateComponent("furniture"));
            // A new furniture component gives an empty seat list, so both scene seats are reported
            // as added.
            List<Seat> objectSeats = SceneInfoFromObject.GetSeatsFromObject(o);
            Assert.Equal("Added 2 seats... ", ObjectCompare<Seat>.GetChangeDescription(objectSeats, new List<Seat> { seat, turned }, "seats"));
            // A list of one light is not equivalent to an empty list.
            Assert.False(ObjectCompare<Light>.IsEquivalent(new List<Light> { new Light() }, new List<Light>()));
        }

        [Fact]
        public void FurnitureHandlerFindsTheObjectsMadeFromAnAsset()
        {
            Assert.NotNull(ContentProject.Root);
            ObjectManager om = ObjectManager.Instance;
            IObjectDef chair = om.CreateObject();
            om.SetDefaultHeaderData(chair, "Chair", "A chair", true);
            chair.AddComponent(chair.CreateComponent("furniture"));
            // Both models are in furniture/chair. Only Chair.mdl matches the asset name chair,
            // despite the case difference, so only the chair is found.
            chair.AddLocalResource(chair.CreateLocalResource("model", "furniture/chair/Chair.mdl"));
            chair.Write();
            IObjectDef table = om.CreateObject();
            om.SetDefaultHeaderData(table, "Table", "A table", true);
            table.AddComponent(table.CreateComponent("furniture"));
            table.AddLocalResource(table.CreateLocalResource("model", "furniture/chair/table.mdl"));
            table.Write();

            IObjectHandler handler = new FurnitureObjectHandler();
            List<Uuid> found = handler.GetObjects("furniture/chair", "chair");
            Assert.Equal(new[] { chair.Uuid.ToString() }, found.ConvertAll(u => u.ToString()).ToArray());
            // A folder holding no objects gives an empty list.
            Assert.Empty(handler.GetObjects("furniture/other", "chair"));
            // The id is the four parts joined by underscores and lower-cased.
            Assert.Equal("male01_lambert_body_diffuse", ClothingObjectHandler.GetGeneratedTextureMapId("Male01", "lambert", "body", "diffuse"));
        }

        [Fact]
        public void ClothingLodsAndFurnitureSeatsRoundTripAndAreFound()
        {
            Assert.NotNull(ContentProject.Root);
            ObjectManager om = ObjectManager.Instance;
            IObjectDef coat = om.CreateObject();
            om.SetDefaultHeaderData(coat, "Coat", "A coat", true);
            ObjectComponent clothing = coat.CreateComponent("clothing");
            coat.AddComponent(clothing);
            // A model entry in the clothing component's models list; its lods bag names, for lod1
            // to lod3, the model resources added in the loop.
            ObjectBag model = (ObjectBag)coat.CreateListItem((ObjectList)clothing.GetData("models"));
            for (int lod = 1; lod < 4; lod++)
            {
                coat.AddLocalResource(coat.CreateLocalResource("model", "clothing/coat/Coat_lod" + lod + ".mdl"));
                ((ObjectBag)model["lods"])["lod" + lod] = "Coat_lod" + lod + ".mdl";
            }
            coat.AddLocalResource(coat.CreateLocalResource("texture", "clothing/coat/coat.dds"));
            ObjectBag material = (ObjectBag)coat.CreateListItem((ObjectList)model["materials"]);
            material["type"] = "lambert";
            ObjectBag map = (ObjectBag)coat.CreateListItem((ObjectList)material["maps"]);
            map["name"] = "diffuse";
            // The source is a bare file name, yet it reads back below as the resource path
            // clothing/coat/coat.dds.
            map["source"] = "coat.dds";
            coat.Write();

            IObjectDef sofa = om.CreateObject();
            om.SetDefaultHeaderData(sofa, "Sofa", "A sofa", true);
            ObjectComponent furniture = sofa.CreateComponent("furniture");
            sofa.AddComponent(furniture);
            ObjectBag seat = (ObjectBag)sofa.CreateListItem((ObjectList)furniture.GetData("seats"));
            // Stored as three floats, the position reads back as a Location whose Z is 3.
            seat["position"] = new float[] { 1, 2, 3 };
            seat["angle"] = 90.5f;
            seat["recline"] = 2;
            ObjectComponent light = sofa.CreateComponent("light");
            sofa.AddComponent(light);
            ObjectBag lamp = (ObjectBag)sofa.CreateListItem((ObjectList)light.GetData("lights"));
            lamp["offset"] = new float[] { 0, 4, 0 };
            sofa.AddLocalResource(sofa.CreateLocalResource("texture", "furniture/sofa/mask.dds"));
            // The bare mask.dds reads back as the resource path furniture/sofa/mask.dds.
            lamp["light_mask"] = "mask.dds";
            sofa.Write();

            // Called before the objects are fetched by Uuid below, after both have been written.
            om.ClearCache();
            Assert.Equal(new[] { coat.Uuid.ToString() }, new ClothingObjectHandler().GetObjects("clothing/coat", "coat").ConvertAll(u => u.ToString()).ToArray());
            Material back = SceneInfoFromObject.GetMaterials(om.GetObject(coat.Uuid))[0];
            Assert.Equal("lambert", back.ShaderType);
            Assert.Equal("clothing/coat/coat.dds", back.TextureMaps["diffuse"]);
            Assert.Equal(MapFormat.Resource, back.Maps[0].Format);
            Seat seatBack = SceneInfoFromObject.GetSeatsFromObject(om.GetObject(sofa.Uuid))[0];
            Assert.Equal(3f, seatBack.Location.Z);
            Assert.Equal(90.5f, seatBack.Angle);
            Assert.Equal(2, seatBack.Recline);
            Light lightBack = SceneInfoFromObject.GetLightsFromObject(om.GetObject(sofa.Uuid))[0];
            Assert.Equal(4f, lightBack.Location.Y);
            Assert.Equal("furniture/sofa/mask.dds", lightBack.Mask);
        }
    }
}
