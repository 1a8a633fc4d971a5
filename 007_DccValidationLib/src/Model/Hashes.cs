/*
 * Defines material and texture categories as int-backed enums with explicit values. Lookup tables
 * used by the validators map material and texture names or hashes onto these values.
 */
namespace DccValidationLib.Model
{
  public class Hashes
  {
    public enum MatType : int
    {
      def = 0,
      glass = 1,
      skin = 2,
      water = 3,
      hair = 4,
      emissive = 5,
      fog = 6,
      unknown = 7,
      prelit_default = 8,
      prelit_glass = 9,
    };

    public enum TexType : int
    {
      colourMap = 0,
      normalMap = 1,
      specularMap = 2,
      lighting0Map = 3,
      lighting1Map = 4,
      lighting2Map = 5,
      envMap = 6,
      skinEnvMap = 7,
      emissiveMap = 8,
      alphaMap = 9,
      reflectMap = 10,
      colour2dMap = 11,
      unknown = 12, // To be used for textures in models which don't have recognised names
    };
  }
}
