/*
 * Holds one mesh's collision filter settings and turns them into display strings. The constructor
 * parses a decimal string into a 32-bit value and loads it into a filter model, falling back to
 * the setup's default preset when parsing fails. The getters combine that model with the shared
 * system setup to produce the short name, layer name, a collides-with pattern and a preset name or
 * "Custom".
 */
using System;
using System.Linq;
using System.Drawing;

namespace Home.Dcc.CollisionFilter
{
    public class MeshInfo
    {
        #region Members

        IFilterInfoModel m_model;
        SystemSetup m_systemSetup;
        string m_fullMeshName;

        #endregion

        // ctor
        public MeshInfo(string fullMeshName, string valueString, SystemSetup systemSetup)
        {
            m_systemSetup = systemSetup;
            m_model = new FilterInfoModel();
            m_model.SetSystemSetup(systemSetup);
            m_fullMeshName = fullMeshName;
            try
            {
                // Convert.ToUInt32 throws on text that is not a number, on negative values, and on
                // values above uint.MaxValue (e.g. "4294967296"), and all of these land in the
                // catch below.
                uint val32bit = Convert.ToUInt32(valueString);

                m_model.Set32BitValue(val32bit);
            }
            catch
            {
                m_model.SetToPreset(m_systemSetup.GetDefaultPreset());
            }
        }

        public UInt32 Get32BitValue()
        {
            return m_model.Get32BitValue();
        }

        public bool HasSame32BitValue(MeshInfo meshInfo)
        {
            // Compares the packed values directly, so two meshes match only when all 32 bits are
            // equal.
            return (meshInfo.Get32BitValue() == Get32BitValue());
        }

        public int GetLayer()
        {
            if (m_model == null) return -1;

            return m_model.LayerId;
        }

        public bool GetBitField(int index)
        {
            if (m_model == null) return false;

            return m_model.GetBitfield(index);
        }

        public string GetShortName()
        {
            // The full name is split on '|' with empty segments dropped, e.g. "|root|body|" gives
            // "body", while "" or "|||" gives "".
            string[] parts = m_fullMeshName.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return "";
            }
            return parts[parts.Length - 1];
        }

        public string GetLayerString()
        {
            // Only the upper bound is checked; an id past the configured layers shows a
            // placeholder.
            if(m_model.LayerId>=m_systemSetup.Layers.Count)
            {
                return "??????";
            }

            return m_systemSetup.Layers[m_model.LayerId].Name;
        }

        public string GetBitfieldString()
        {
            string ret = "";
            // Writes one character per bit ("O" set, "-" clear) and skips the raycast bit; e.g.
            // length 4, raycast at 1, bits 0 and 2 set gives "OO-".
            for(int i=0; i<m_model.GetBitfieldLength(); ++i)
            {
                if (i == SystemSetup.BITFIELD_INDEX_RAYCAST)
                    continue;

                ret += m_model.GetBitfield(i) ? "O" : "-";
            }
            return ret ?? "";
        }

        public string GetDescription()
        {
            // Presets are tried in list order, so the first equivalent one names the mesh.
            foreach (SystemPreset preset in m_systemSetup.Presets)
            {
                if (m_model.IsEquivalent(preset))
                {
                    return preset.Name;
                }
            }
            return "Custom";
        }

        public Image Icon
        {
            get { return CollisionFilterInfoEditor.Properties.Resources.Mesh; }
        }

        public String ShortName
        {
            get { return GetShortName(); }
        }

        public String FullName
        {
            get { return m_fullMeshName; }
        }

        public String Description
        {
            get { return GetDescription(); }
        }

        public String Layer
        {
            get { return GetLayerString(); }
        }

        public String CollidesWith
        {
            get { return GetBitfieldString(); }
        }
    }
}
