/*
 * Reads and writes the collision filter system description as XML through XmlSerializer.
 * SystemSetup is the root and holds a SystemFormat plus lists of SystemLayer and SystemPreset
 * entries, all stored as XML attributes. Layers and presets keep their bit strings reversed and
 * turn them into per-index arrays on request. UiAccess maps the per-bit mod characters to how a
 * WinForms control is shown.
 */
using Home.Core;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Home.Dcc.CollisionFilter
{

    public class SystemSetupIo
    {
        /// <summary>
        /// Writes a setup with two empty layers and two empty presets to CollisionFilterSystem2.xml
        /// under the tools config folder, then loads CollisionFilterSystem.xml from the same folder
        /// and discards the result.
        /// </summary>
        public static void TestIoDebuggingHelper()
        {
            string inPath = Path.Combine(PathUtils.GetToolsRoot(), "config\\CollisionFilterSystem.xml");
            string outPath = Path.Combine(PathUtils.GetToolsRoot(), "config\\CollisionFilterSystem2.xml");

            SystemSetup collisionFilterSystem = new SystemSetup();
            collisionFilterSystem.Layers.Add(new SystemLayer());
            collisionFilterSystem.Layers.Add(new SystemLayer());
            collisionFilterSystem.Presets.Add(new SystemPreset());
            collisionFilterSystem.Presets.Add(new SystemPreset());
            
            SaveToFile(collisionFilterSystem, outPath);
            LoadFromFile(inPath);
        }

        /// <summary>
        /// The reader is disposed before returning, so the file is closed afterwards. Returns null
        /// if the root cannot be cast to SystemSetup.
        /// </summary>
        public static SystemSetup LoadFromFile(string filePath)
        {
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(SystemSetup), new Type[] { typeof(SystemSetup) });
                return deserializer.Deserialize(reader) as SystemSetup;
            }
        }

        public static void SaveToFile(SystemSetup collisionFilterSystem, string file)
        {
            // A StreamWriter built from a path alone overwrites any existing file rather than
            // appending to it.
            TextWriter writer = new StreamWriter(file);
            XmlSerializer serializer = new XmlSerializer(typeof(SystemSetup), new Type[] { typeof(SystemSetup) });
            serializer.Serialize(writer, collisionFilterSystem);
            writer.Flush();
            writer.Close();
        }
    }

    /// <summary>
    /// The root element in the file is named CollisionFilterSystemSetup rather than after the
    /// class, so LoadFromFile expects that name.
    /// </summary>
    [XmlRoot("CollisionFilterSystemSetup")]
	public class SystemSetup
	{
	    public const int BITFIELD_INDEX_RAYCAST = 5;
    
        SystemFormat m_format = new SystemFormat();
        public SystemFormat Format
        {
            get { return m_format; }
            set { m_format = value; }
        }

        /// <summary>
        /// Each entry is written as a Layer element inside a Layers element; Presets below uses
        /// Preset elements the same way.
        /// </summary>
        [XmlArrayItem("Layer")]
        public System.Collections.Generic.List<SystemLayer> Layers
        {
            get { return m_layers; }
            set { m_layers = value; }
        }
        System.Collections.Generic.List<SystemLayer> m_layers = new System.Collections.Generic.List<SystemLayer>();

        [XmlArrayItem("Preset")]
        public System.Collections.Generic.List<SystemPreset> Presets
        {
            get { return m_presets; }
            set { m_presets = value; }
        }
        System.Collections.Generic.List<SystemPreset> m_presets = new System.Collections.Generic.List<SystemPreset>();
  
        public SystemPreset GetDefaultPreset()
        {
            // Returns the first preset in list order whose name matches "default" ignoring case.
            // With no match, or an empty list, it returns null, so callers must handle that.
            foreach (SystemPreset preset in Presets)
            {
                if (true == string.Equals(preset.Name, "default", StringComparison.InvariantCultureIgnoreCase))
                    return preset;
            }

            return null;
        }
    }

    /// <summary>
    /// Version and bitLayout come from XML attributes, but the offset and length getters below
    /// return fixed numbers and read neither of them.
    /// </summary>
    public class SystemFormat
    {
        int version;
        [XmlAttribute("version")]
        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        string bitLayout;
        [XmlAttribute("bitLayout")]
        public string BitLayout
        {
            get { return bitLayout; }
            set { bitLayout = value; }
        }

        /// <summary>
        /// Fixed ranges in the 32-bit value are bits 0 to 7 for L, 8 to 17 for B and 28 to 31 for
        /// V; bits 18 to 27 fall in none of them.
        /// </summary>
        public int GetOffsetL()
        {
            return 0;
        }
        public int GetLengthL()
        {
            return 8;
        }
        public int GetOffsetB()
        {
            return 8; 
        }
        public int GetLengthB()
        {
            return 10;
        }
        public int GetOffsetV()
        {
            return 28;
        }
        public int GetLengthV()
        {
            return 4;
        }
    }

    public class SystemLayer
    {
        int m_id;
        [XmlAttribute("id")]
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        bool m_layerMod;
        [XmlAttribute("layerMod")]
        public bool LayerMod
        {
            get { return m_layerMod; }
            set { m_layerMod = value; }
        }

        /// <summary>
        /// Both bit strings default to empty, so a layer with no bitMod attribute gives an empty
        /// array from GetBitfieldMods.
        /// </summary>
        string m_bitfieldModStringReverse = "";
        [XmlAttribute("bitMod")]
        public string BitfieldModStringReverse
        {
            get { return m_bitfieldModStringReverse; }
            set { m_bitfieldModStringReverse = value; }
        }

        string m_bitfieldDefaultStringReverse = "";
        [XmlAttribute("bitDefault")]
        public string BitfieldDefaultStringReverse
        {
            get { return m_bitfieldDefaultStringReverse; }
            set { m_bitfieldDefaultStringReverse = value; }
        }

        string m_name = "";
        [XmlAttribute("name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        string m_description = "";
        [XmlAttribute("description")]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }


        public bool[] GetBitfieldDefaults()
        {
            // note: reversal of the reversed barcodes! Ug...
            char[] lrMostOrder = BinaryUtils.GetReverseCharArray(m_bitfieldDefaultStringReverse);
            return BinaryUtils.GetBoolArray(lrMostOrder);
        }

        public UiAccessMode[] GetBitfieldMods()
        {
            // note: reversal of the reversed barcodes! Ug...
            char[] lrMostOrder = BinaryUtils.GetReverseCharArray(m_bitfieldModStringReverse);
            int barcodeLength = m_bitfieldModStringReverse.Length;
            UiAccessMode[] result = new UiAccessMode[barcodeLength];
            for (int i = 0; i < barcodeLength; i++)
            {
                // Each character maps through UiAccess.Get: '1' gives Enabled, 'D' gives Disabled,
                // 'H' gives Hidden, and any other character, such as '0', gives Enabled.
                result[i] = UiAccess.Get(lrMostOrder[i]);
            }
            return result;
        }
    }

    /// <summary>
    /// Maps mod characters to UiAccessMode and applies a mode to a WinForms control's Visible and
    /// Enabled flags.
    /// </summary>
    public class UiAccess
    {
        public static UiAccessMode Get(char c)
        {
            switch (c)
            {
                case '1':
                    return UiAccessMode.Enabled;
                case 'D':
                    return UiAccessMode.Disabled;
                case 'H':
                    return UiAccessMode.Hidden;
                // Unknown characters fall back to Enabled instead of failing, so a malformed mod
                // string leaves those bits editable.
                default:
                    return UiAccessMode.Enabled;
            }
        }

        public static void Apply(System.Windows.Forms.Control control, char c)
        {
            Apply(control, UiAccess.Get(c));
        }

        /// <summary>
        /// Disabled keeps the control shown but greyed out. Hidden also clears Enabled, so the
        /// control stays inert if something else makes it visible.
        /// </summary>
        public static void Apply(System.Windows.Forms.Control control, UiAccessMode uiAccessMode)
        {
            switch (uiAccessMode)
            {
                case UiAccessMode.Disabled:
                    control.Visible = true;
                    control.Enabled = false;
                    break;
                case UiAccessMode.Enabled:
                    control.Visible = true;
                    control.Enabled = true;
                    break;
                case UiAccessMode.Hidden:
                    control.Visible = false;
                    control.Enabled = false;
                    break;
            }
        }
    }

    /// <summary>
    /// A named starting point for a filter value: a layer id plus a reversed bit string, which
    /// GetBitfield reads into an array the same way SystemLayer reads its defaults.
    /// </summary>
    public class SystemPreset
    {
        string m_BitfieldString = "";
        [XmlAttribute("bitValue")]
        public string BitfieldStringReverse
        {
            get { return m_BitfieldString; }
            set { m_BitfieldString = value; }
        }

        int layerId;
        [XmlAttribute("layerId")]
        public int LayerId
        {
            get { return layerId; }
            set { layerId = value; }
        }

        string m_name = "";
        [XmlAttribute("name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        string m_description = "";
        [XmlAttribute("description")]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public bool[] GetBitfield()
        {
            char[] lrMostOrder = BinaryUtils.GetReverseCharArray(m_BitfieldString);
            return BinaryUtils.GetBoolArray(lrMostOrder);
        }
    }
}
