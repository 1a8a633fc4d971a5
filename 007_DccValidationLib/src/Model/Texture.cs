/*
 * Describes one texture map by material type, texture type, relative file, source and format, and
 * decides whether the map is generated rather than authored. IsGenerated checks the format first,
 * then the material, then the texture type, and finally placeholder substrings in the lowercased
 * relative path. It returns its reason through its out parameter.
 */
using Home.Core;

namespace DccValidationLib.Model
{
    public class Texture
    {
        public Hashes.MatType MatType
        {
            get
            {
                return m_matType;
            }
            set
            {
                m_matType = value;
            }
        }

        public Hashes.TexType TexType
        {
            get
            {
                return m_texType;
            }
            set
            {
                m_texType = value;
            }
        }

        public string RelativeFile
        {
            get
            {
                return m_relativeFile;
            }
            set
            {
                m_relativeFile = value;
            }
        }

        public string Source
        {
            get
            {
                return m_source;
            }
            set
            {
                m_source = value;
            }
        }

        public Format Format
        {
            get
            {
                return m_format;
            }
            set
            {
                m_format = value;
            }
        }

        /// <summary>
        /// A generated format overrides every other rule. RelativeFile is lowercased before the
        /// material switch, so it must be non-null even for water or skin, where the path is not
        /// used.
        /// </summary>
        public bool IsGenerated(out string whyGenerated)
        {
            // Fundamental

            if (m_format == Format.generated)
            {
                whyGenerated = "Texture map set to generated in Object.";
                return true;
            }

            // This reason stays in place when the result is false for skin maps other than colour
            // or specular, and for colourMap or emissiveMap on other materials.
            whyGenerated = string.Format("This is a {0} {1} texture. ", m_matType, m_texType);

            // Backed up by my research

            string filepath = m_relativeFile.ToLower();

            switch (m_matType)
            {
                case Hashes.MatType.water:
                    whyGenerated = string.Format("Water texture maps are generated.");
                    // Every water texture type is treated as generated.
                    return true;

                case Hashes.MatType.skin:
                    switch (m_texType)
                    {
                        case Hashes.TexType.colourMap: whyGenerated = "Skin colourMaps are generated."; return true;
                        case Hashes.TexType.specularMap: whyGenerated = "Skin specularMaps are generated."; return true;
                    }
                    return false;

                default:
                    switch (m_texType)
                    {
                        case Hashes.TexType.colourMap: return false;
                        case Hashes.TexType.emissiveMap: return false;

                        // The reason is set before the test, so it describes the rule whether or
                        // not the test passes. E.g. "tex/Placeholder_N.dds" lowercases to a match,
                        // while "placeholder_s.dds" does not match for a normalMap.
                        case Hashes.TexType.normalMap:
                            whyGenerated = "Non-water/skin normalMaps with 'placeholder_n' substring are generated.";
                            return filepath.Contains("placeholder_n");

                        case Hashes.TexType.specularMap:
                            whyGenerated = "Non-water/skin specularMaps with 'placeholder_s' substring are generated.";
                            return filepath.Contains("placeholder_s");

                        case Hashes.TexType.envMap:
                            whyGenerated = "Non-water/skin envMaps with 'placeholder_env' substring are generated.";
                            return filepath.Contains("placeholder_env");

                        // Covers every remaining type, such as alphaMap or lighting0Map, with the
                        // looser "placeholder" substring.
                        default:
                            whyGenerated = "Non-water/skin non-colour/emissive/normal/specular/envMaps with 'placeholder' substring are generated.";
                            return filepath.Contains("placeholder");
                    }
            }
        }

        private Hashes.MatType m_matType;
        private Hashes.TexType m_texType;

        private string m_relativeFile;
        private string m_source;
        private Format m_format;
    }
}
