/*
 * A DOM interface for a seat. It moves only vertically and shows one of a fixed set of model files
 * chosen by its height and recline attributes. CanAttach runs once per instance: it locks X and Z
 * translation, reads both attributes (defaulting to 0.5 and false) and resolves the model path.
 * OnAttributeChanged resolves it again whenever height or recline changes, turns recline off for
 * the highest height, and passes the path to the RenderModel interface. ModelAtgi exposes the
 * resolved path.
 */
using System;
using System.Collections.Generic;
using Pridaren.Dom;
using Home.Scene.Interfaces;
using System.IO;

namespace SceneEditor
{
    public class Seat : DomObjectInterface, IRenderableModel
    {
        #region Schema Declaration

        [DomComplexType("seatType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaAttribute("height", "seatType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute HeightAttribute = null;

        [DomMetaAttribute("recline", "seatType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute ReclineAttribute = null;

        #endregion

        /// <summary>
        /// The resolved model path. It is null until a height and recline pair matches the table,
        /// and it keeps its last value when a later pair does not match.
        /// </summary>
        private string m_atgiFile;
        /// <summary>
        /// Stops a repeated CanAttach from locking the axes and resolving the model again.
        /// </summary>
        private bool m_initialised = false;

        /*
                overrides the DomObjectInterface method
                is called when object is created for additing
       
                return true if it can initialise itself
       
                call back to initialise the seat
        */
        protected override bool CanAttach(DomObject domObject)
        {
            bool result = base.CanAttach(domObject);

            if (result && !m_initialised)
            {
                ILockableAxis lockableAxis = InternalObject.CreateInterface<ILockableAxis>();
                // With X and Z translation locked, the seat can only be moved along Y.
                lockableAxis.LockAxis(Axis.X, TransformType.Translation);
                lockableAxis.LockAxis(Axis.Z, TransformType.Translation);

                object height = InternalObject.GetAttribute(HeightAttribute);
                float heightValue = 0.5f; // mid default
                if (height != null)
                {
                    heightValue = float.Parse(height.ToString());
                }
                object recline = InternalObject.GetAttribute(ReclineAttribute);
                bool reclineValue = false;
                if (recline != null)
                {
                    reclineValue = bool.Parse(recline.ToString());
                }
                // At attach time only m_atgiFile is set; AtgiUri is assigned only in
                // OnAttributeChanged.
                UpdateModel(heightValue, reclineValue);
                m_initialised = true;
            }
            return result;
        }

        /*
        		For setting height and recline attributes
        */
        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            if (e.MetaAttribute.Name == HeightAttribute.Name || e.MetaAttribute.Name == ReclineAttribute.Name)
            {
                object heightValueAttribute = InternalObject.GetAttribute(HeightAttribute);
                float height = heightValueAttribute != null ? float.Parse(heightValueAttribute.ToString()) : 0.5f; // mid default

                object reclineAttribute = InternalObject.GetAttribute(ReclineAttribute);
                bool recline = reclineAttribute != null ? bool.Parse(reclineAttribute.ToString()) : false;

                // The table has no high, reclined entry, so at height 0.75 recline is written back
                // to false instead. That leaves the pair (0.75, false), which maps to seat_high.
                if (height == 0.75f && recline != false)
                {
                    InternalObject.SetAttribute(ReclineAttribute, false);
                }
                else
                {
                    // Example: height 0.4 has no table entry, so m_atgiFile keeps its previous
                    // path and AtgiUri is set to that old model again.
                    UpdateModel(height, recline);
                    RenderModel model = InternalObject.CreateInterface<RenderModel>();
                    // AtgiUri is left alone if no pair has matched yet.
                    if (m_atgiFile != null)
                        model.AtgiUri = new System.Uri(m_atgiFile);

                }

            }
            base.OnAttributeChanged(e);
        }

        /// <summary>
        /// Tuple keys compare by value, so a height matches only when it equals 0.35, 0.5 or 0.75
        /// exactly.
        /// </summary>
        private static Dictionary<Tuple<float, bool>, string> m_seatModels = new Dictionary<Tuple<float, bool>, string>()
        {
            {new Tuple<float, bool>(0.35f, false), "Atgi/seat_low.atgi"},
            {new Tuple<float, bool>(0.35f, true), "Atgi/seat_low_reclined.atgi"},
            {new Tuple<float, bool>(0.5f, false), "Atgi/seat_mid.atgi"},
            {new Tuple<float, bool>(0.5f, true), "Atgi/seat_mid_reclined.atgi"},
            {new Tuple<float, bool>(0.75f, false), "Atgi/seat_high.atgi"},
        };

        private void UpdateModel(float height, bool recline)
        {
            Tuple<float, bool> key = new Tuple<float, bool>(height, recline);
            if (!m_seatModels.ContainsKey(key))
            {
                return;
            }

            // The relative table path is joined to the scene editor resources folder, then
            // converted to a lowercased Windows path.
            var chairFile = Path.Combine(SceneEditor.PathUtilities.GetSceneEditorResources(), m_seatModels[key]);
            m_atgiFile = PathUtilities.ConvertToWindowsPath(chairFile).ToLower();
        }

        public string ModelAtgi
        {
            get { return m_atgiFile; }
        }

    }
}
