/*
 * Builds the same scene data that SceneInfo reads from XML, but from an object definition's
 * components. Materials come from the clothing component, seats from furniture, lights from light,
 * and an arcade from game_spawner. Each method reads nested bags and lists by key and resolves
 * file references through SafeObjectAccess. Seats and arcades come back empty when their component
 * or data is absent. Lights and arcades also swallow any exception and return what was collected.
 */
using System;
using System.Collections.Generic;
using Home.Object;
using Localisation;
using System.Collections;
using Home.Core;

namespace Home.Dcc.Object
{
    public class SceneInfoFromObject
    {
        public static List<Material> GetMaterials(IObjectDef objectDef)
        {
            // Materials

            ObjectComponent objectComponent = objectDef.GetComponent("clothing");
            ObjectList modelList   = objectComponent.GetData("models") as ObjectList;
            ObjectBag  firstModel  = modelList[0] as ObjectBag;
            ObjectList materialList = firstModel["materials"] as ObjectList;

            var materials = new List<Material>();

            foreach (ObjectBag objectMaterial in materialList)
            {
                var material = new Material();
                material.ShaderType = SafeObjectAccess.SafeGetBagString(objectMaterial, "type", "");
                material.ShadingGroupName = SafeObjectAccess.SafeGetBagString(objectMaterial, "shadingGroup", "");

                ObjectList mapList = objectMaterial["maps"] as ObjectList;

                foreach (ObjectBag objectMap in mapList)
                {
                    string mapname = SafeObjectAccess.SafeGetBagString(objectMap, "name", "");

                    string source = SafeObjectAccess.SafeGetBagString(objectMap, "source", "");
                    // Only the exact value "generated" selects Generated; any other or missing
                    // value is Resource.
                    MapFormat format = (SafeObjectAccess.SafeGetBagString(objectMap, "format", "") == "generated") ? MapFormat.Generated : MapFormat.Resource;
                    // The file is resolved from the raw 'source' entry, while the Source property
                    // keeps the string-read copy, which defaults to empty.
                    string file = SafeObjectAccess.SafeGetResourceFile(objectDef, (objectMap["source"] as string), "");

                    // Dictionary keys must be unique

                    if (!material.TextureMaps.ContainsKey(mapname))
                    {
                        material.TextureMaps.Add(mapname, file);
                    }

                    var map = new Map();
                    map.Name = mapname;
                    map.Source = source;
                    map.Format = format;
                    map.File = file;
                    material.Maps.Add(map);
                }

                materials.Add(material);
            }

            return materials;
        }

        public static List<Seat> GetSeatsFromObject(IObjectDef objectDef)
        {
            var seats = new List<Seat>();

            ObjectComponent objectComponent = objectDef.GetComponent("furniture");
            if (objectComponent == null)
            {
                return seats;
            }

            ObjectList objectList = objectComponent.GetData("seats") as ObjectList; // list of seat bags
            if (objectList == null)
            {
                return seats;
            }

            foreach (ObjectBag seatBag in objectList)
            {
                ArrayList position = seatBag["position"] as ArrayList; // point_3d

                var seat = new Seat();
                // Convert.ToSingle accepts any convertible number in the position list, whereas
                // the casts below need angle and height to be boxed floats and recline a boxed
                // int.
                seat.Location.X = Convert.ToSingle(position[0]);
                seat.Location.Y = Convert.ToSingle(position[1]);
                seat.Location.Z = Convert.ToSingle(position[2]);
                seat.Angle = (float)seatBag["angle"];
                seat.Height = (float)seatBag["height"];
                seat.Recline = (int)seatBag["recline"];
                seats.Add(seat);
            }

            return seats;
        }

        public static List<Light> GetLightsFromObject(IObjectDef objectDef)
        {
            var lights = new List<Light>();
            
            // Any exception ends the loop and returns the lights built so far, so a bad entry is
            // dropped along with every entry after it.
            try
            {
                ObjectComponent objectComponent = objectDef.GetComponent("light");
                if (objectComponent == null)
                {
                    return lights;
                }

                ObjectList objectList = objectComponent.GetData("lights") as ObjectList; // list of light bags
                if (objectList == null)
                {
                    return lights;
                }

                foreach (ObjectBag lightBag in objectList)
                {
                    var light = new Light();

                    // Only location and mask are set; Transform stays the all-zero matrix that a
                    // new Light starts with.
                    var offset = lightBag["offset"] as ArrayList; // point_3d
                    light.Location.X = System.Convert.ToSingle(offset[0]);
                    light.Location.Y = System.Convert.ToSingle(offset[1]);
                    light.Location.Z = System.Convert.ToSingle(offset[2]);

                    string mask = lightBag["light_mask"] as string; // string file reference
                    // The mask is stored as a resolved resource file rather than as the raw
                    // reference.
                    light.Mask = SafeObjectAccess.SafeGetResourceFile(objectDef, mask, "");

                    lights.Add(light);
                }
            }
            catch (Exception) { }

            return lights;
        }

        /// <summary>
        /// Yields at most one arcade, since the component holds a single 'arcade' bag.
        /// </summary>
        internal static List<Arcade> GetArcadesFromObject(IObjectDef objectDef)
        {
            var arcades = new List<Arcade>();

            try
            {
                ObjectComponent objectComponent = objectDef.GetComponent("game_spawner");
                if (objectComponent == null)
                {
                    return arcades; // empty
                }

				// The key check comes before the indexer lookup, so an object without an arcade
				// entry returns an empty list.
				if (!objectComponent.GetData().ContainsKey("arcade")) return arcades;
				ObjectBag arcadeBag = objectComponent.GetData()["arcade"] as ObjectBag;
                if (arcadeBag == null)
                {
                    return arcades; // empty
                }

                var arcade = new Arcade();
                string defaultScreenTexture = arcadeBag["default_screen_texture"] as string;
                arcade.DefaultScreenTexture = SafeObjectAccess.SafeGetResourceFile(objectDef, defaultScreenTexture, "");
                // Each corner list must hold at least three boxed floats; a missing or malformed
                // list throws, and the catch returns the list still empty, because the arcade is
                // added only after all corners are built.
                arcade.ScreenTL = new Point3D(arcadeBag["screen_top_left_point"] as ArrayList);
                arcade.ScreenBL = new Point3D(arcadeBag["screen_bottom_left_point"] as ArrayList);
                arcade.ScreenBR = new Point3D(arcadeBag["screen_bottom_right_point"] as ArrayList);
                arcades.Add(arcade);

                return arcades;
            }
            catch (Exception)
            {
                return arcades;
            }
        }
    }
}
