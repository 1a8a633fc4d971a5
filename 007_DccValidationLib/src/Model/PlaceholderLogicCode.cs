/*
 * Collects an object's clothing textures by walking the clothing component's models, then each
 * model's materials, then each material's maps, and builds one Texture record per map tagged with
 * its material and texture type. GetSourceTexturePairs reduces that list to source path and DDS
 * pairs, the shape that the resource validators' ValidateResources overload accepts.
 */
using System;
using System.Collections.Generic;
using Home.Core;
using Home.Object;
using DccValidationLib.Validations;

namespace DccValidationLib.Model
{
  /// <summary>
  /// Helpful methods to assist during the coding of new validations.
  /// </summary>
  public class PlaceholderLogicCode
  {
    public static List<KeyValuePair<string, ResourceType>> GetSourceTexturePairs(IObjectDef objectDef)
    {
      List<KeyValuePair<string, ResourceType>> sourceTexturePairs = new List<KeyValuePair<string, ResourceType>>();

      foreach (Texture texture in GetTextures(objectDef))
        sourceTexturePairs.Add(new KeyValuePair<string, ResourceType>(texture.Source, ResourceType.DDS));

      return sourceTexturePairs;
    }
   
    public static List<Texture> GetTextures(IObjectDef objectDef)
    {
      List<Texture> textures = new List<Texture>();

      ObjectComponent clothingComponent = objectDef.Components["clothing"];
      foreach (ObjectBag model in clothingComponent.GetData("models") as ObjectList)
      {
        foreach (ObjectBag material in model["materials"] as ObjectList)
        {
          // The material type is looked up once per material and shared by all of its maps.
          Hashes.MatType matType = MatIds.Lut.Get(material["type"] as string).MatType;
          foreach (ObjectBag map in material["maps"] as ObjectList)
          {
            Texture texture = new Texture();
            texture.MatType = matType;
            texture.TexType = TexIds.Lut.Get(map["name"] as string).TexType;
            texture.RelativeFile = SafeObjectAccess.SafeGetResourceFile(objectDef, map["source"] as string, null);
            // The comparison ignores case; any other value, including a missing format, counts as
            // resource, and only resource maps are returned.
            texture.Format = (!String.Equals(map["format"] as string, "generated", StringComparison.InvariantCultureIgnoreCase)) ? Format.resource : Format.generated;
            texture.Source = map["source"] as string;

            if (texture.Format == Format.resource)
              textures.Add(texture);
          }
        }
      }

      return textures;
    }
  }
}
