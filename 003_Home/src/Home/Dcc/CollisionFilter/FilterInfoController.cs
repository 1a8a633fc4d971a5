/*
 * Sits between the view and the model: each Request method changes the model and then runs
 * Changed, which pushes the current layer's description, per-bit access and highlights to the view
 * when one is set, and then has the model notify its observers. SetModel and InitSystemSetup must
 * come before any request, since every request uses the model and reaches FindLayer, which reads
 * the setup's layers; SetView may be skipped.
 */
namespace Home.Dcc.CollisionFilter
{
    /// <summary>
    /// Applies each request to the model, then sets the layer's access rules and highlights on
    /// the view and has the model notify its observers.
    /// </summary>
    public class FilterInfoController : IFilterInfoController
    {
        SystemSetup m_systemSetup;
        IFilterInfoModel m_model;
        IFilterInfoView m_view;

        public void InitSystemSetup(SystemSetup systemSetup)
        {
            m_systemSetup = systemSetup;
        }

        public void RequestSetPreset(SystemPreset preset)
        {
            // A null preset, as when nothing is chosen in the combo, changes nothing and notifies
            // no one.
            if (preset == null)
                return;
            m_model.SetToPreset(preset);
            Changed();
        }

        public void RequestSet32BitValue(uint value)
        {
            m_model.Set32BitValue(value);
            Changed();
        }

        public void RequestSetVersion(int version)
        {
            m_model.Version = version;
            Changed();
        }

        public void RequestSetLayerId(int layerId, bool applyBitfieldDefault)
        {
            m_model.LayerId = layerId;
            SystemLayer layer = FindLayer(layerId);
            // With the flag set and the layer known, the bits are replaced by that layer's
            // defaults; an unknown id is still stored, but the bits are kept.
            if (applyBitfieldDefault && layer != null)
            {
                m_model.SetBitfield(layer.GetBitfieldDefaults());
            }
            Changed();
        }

        public void RequestSetBitfield(int index, bool value)
        {
            m_model.SetBitfield(index, value);
            Changed();
        }

        public void SetModel(IFilterInfoModel model)
        {
            m_model = model;
        }

        public void SetView(IFilterInfoView view)
        {
            m_view = view;
        }

        /// <summary>
        /// Linear search; with duplicate ids the first in the setup's order wins, and null means no
        /// layer has the id.
        /// </summary>
        SystemLayer FindLayer(int layerId)
        {
            foreach (SystemLayer layer in m_systemSetup.Layers)
            {
                if (layer.Id == layerId)
                    return layer;
            }
            return null;
        }

        /// <summary>
        /// Bits the layer's bitMod string leaves out are enabled; a bit is highlighted where it
        /// differs from the layer's default.
        /// </summary>
        void Changed()
        {
            if (m_view != null)
            {
                SystemLayer layer = FindLayer(m_model.LayerId);
                UiAccessMode[] mods = layer != null ? layer.GetBitfieldMods() : new UiAccessMode[0];
                bool[] defaults = layer != null ? layer.GetBitfieldDefaults() : new bool[0];

                m_view.EditLayerDescription(layer != null ? layer.Description : "");
                // Runs over the model's bits, not the layer's arrays, so entries past the mods or
                // defaults fall back to Enabled and a clear default; with no layer found every bit
                // is Enabled and none is highlighted.
                for (int i = 0; i < m_model.GetBitfieldLength(); i++)
                {
                    m_view.EditBitfieldAccess(i, i < mods.Length ? mods[i] : UiAccessMode.Enabled);
                    bool defaultBit = i < defaults.Length && defaults[i];
                    // With defaults {true,false} and model bits {true,true,true}, bit 0 stays
                    // plain and bits 1 and 2 are highlighted.
                    m_view.EditBitfieldHighlight(i, layer != null && m_model.GetBitfield(i) != defaultBit);
                }
            }
            // Runs after the view edits, and even when no view is set, so observers such as the
            // view's Update see the new state.
            m_model.NotifyObservers();
        }
    }
}
