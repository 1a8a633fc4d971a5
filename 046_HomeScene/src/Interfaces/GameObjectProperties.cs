/*
 * Builds the property-grid entries for a game object's transform, with display names and
 * categories taken from localised phrases. The node's TransformationType flags decide which
 * entries are built: translation, rotation, scale and the two pivots each get one descriptor when
 * their flag is set. Rotation values are shown in degrees while stored in radians, and rotation
 * axes locked through ILockableAxis become read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Belravel.Atf;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Rendering;
using Pridaren.Controls.PropertyEditing;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Games.Viewers;
using Home.Localisation;
using Home.Object.PropertyEditing;
using NumericTupleEditor = Pridaren.Controls.PropertyEditing.NumericTupleEditor;

namespace Home.Scene.Interfaces
{
    /// <summary>
    /// Provides a localised set of transform property descriptors
    /// for DomObjects of type gameObjectType </summary>
    [DomObjectInterface(Stateless = true)]
	public class GameObjectProperties : DomTypeDescriptorInterface
	{
		/// <summary>
		/// Attaches only to gameObjectType or types derived from it.
		/// </summary>
		protected override bool CanAttach(DomObject domObject)
		{
            return GameObject.Type.IsAssignableFrom(domObject.Type);
		}


        /// <summary>
        /// The list is built fresh on each call, so a change to the transformation flags or axis
        /// locks shows up the next time descriptors are requested.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> GetPropertyDescriptors()
        {
            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            IRenderableNode node = InternalObject.CreateInterface<IRenderableNode>();

            #region setup editors and converters
            TransformationTypes transformations = node.TransformationType;
            Type type = typeof(float);
            // The same tuple editor and converter instances are shared by translation, 3D scale
            // and both pivots.
            NumericTupleEditor ntuple = new NumericTupleEditor(type, new[] { "x", "y", "z" });
            NumericTupleEditor radntuple = new NumericTupleEditor(type, new[] { "x", "y", "z" });
            // 57.29577951308232 is 180/π, so rotations stored in radians are shown in degrees; the
            // converter below uses the same factor so text and editor agree.
            radntuple.ScaleFactor = 57.29577951308232;
            FloatArrayConverter arrayToString = new FloatArrayConverter();
            FloatArrayConverter radarrayToString = new FloatArrayConverter();
            radarrayToString.ScaleFactor = 57.29577951308232;

            Home.Localisation.Localisation localisation = ApplicationLocalisation.Localisation;
            // Localisations are loaded from the resource on every call before any phrase lookup.
            localisation.LoadLocalisationsFromResource(Scene.Properties.Resources.localisation);

            string currentLanguage = localisation.CurrentLanguage;
            // Phrases missing in the current language fall back to en-US.
            string defaultLanguage = "en-US";

            #endregion /* setup editors and converters */

            #region TransformationTypes.Translation
           
            // Each section tests its own flag bit. For example, flags Translation|Rotation produce
            // exactly two descriptors, translation then rotation.
            if ((transformations & TransformationTypes.Translation) != TransformationTypes.None)
                propertyDescriptors.Add(new ChildValuePropertyDescriptor(
                                            localisation.GetPhrase("Game Object Translation", currentLanguage, defaultLanguage),
                                            GameObject.TranslateElement,
                                            localisation.GetPhrase("Transform", currentLanguage, defaultLanguage),
                                            localisation.GetPhrase("Translation", currentLanguage, defaultLanguage), false,
                                            ntuple, arrayToString));
            #endregion /* TransformationTypes.Translation */

            #region TransformationTypes.Rotation
            // Rotation uses the degree-scaled editor unless some axis is locked.
            if ((transformations & TransformationTypes.Rotation) != TransformationTypes.None)
            {
                object rotationEditor = radntuple;

                // Locked axes map to component indices x=0, y=1, z=2; with X and Z locked this
                // holds [0, 2].
                List<int> lockedIndices = new List<int>();
                ILockableAxis lockAxis = InternalObject.CreateInterface<ILockableAxis>();
                if (lockAxis != null)
                {
                    if (lockAxis.IsAxisLocked(Axis.X, TransformType.Rotation))
                        lockedIndices.Add(0);
                    if (lockAxis.IsAxisLocked(Axis.Y, TransformType.Rotation))
                        lockedIndices.Add(1);
                    if (lockAxis.IsAxisLocked(Axis.Z, TransformType.Rotation))
                        lockedIndices.Add(2);
                }

                // When any axis is locked, a read-only array editor replaces the tuple editor and
                // is given the same degree scale factor.
                if (lockedIndices.Count > 0)
                {
                    ReadOnlyArrayEditor<float> editor = new ReadOnlyArrayEditor<float>(new[] { "x", "y", "z" },
                                                                                  lockedIndices.ToArray());
                    editor.ScaleFactor = 57.29577951308232;
                    rotationEditor = editor;
                }



                propertyDescriptors.Add(new ChildValuePropertyDescriptor(
                                            localisation.GetPhrase("Game Object Rotation", currentLanguage, defaultLanguage),
                                            GameObject.RotateElement,
                                            localisation.GetPhrase("Transform", currentLanguage, defaultLanguage),
                                            localisation.GetPhrase("Rotation", currentLanguage, defaultLanguage), false,
                                            rotationEditor, radarrayToString));
            }
            #endregion /* TransformationTypes.Rotation */

            #region TransformationTypes.Scale

            // Scale editors are chosen by priority: uniform first, then 2D, then the full
            // three-component tuple.
            if ((transformations & TransformationTypes.Scale) != TransformationTypes.None)
            {
                if ((transformations & TransformationTypes.UniformScale) != TransformationTypes.None)
                    propertyDescriptors.Add(new ChildValuePropertyDescriptor(
                                                localisation.GetPhrase("Game Object Scale", currentLanguage, defaultLanguage),
                                                GameObject.ScaleElement,
                                                localisation.GetPhrase("Transform", currentLanguage, defaultLanguage),
                                                localisation.GetPhrase("Scale", currentLanguage, defaultLanguage),
                                                false,
                                                new UniformArrayEditor<float>(),
                                                new UniformFloatArrayConverter()));
                else if ((transformations & TransformationTypes.Scale2D) != TransformationTypes.None)
                {
                    // The 2D editor shows only x and y components.
                    RestrictedArrayEditor<float> arrayEditor = new RestrictedArrayEditor<float>(new[] { "x", "y" });
                    arrayEditor.RestrictComponents(2,0);

                    propertyDescriptors.Add(new ChildValuePropertyDescriptor(
                                                localisation.GetPhrase("Game Object Scale", currentLanguage, defaultLanguage),
                                                GameObject.ScaleElement,
                                                localisation.GetPhrase("Transform", currentLanguage, defaultLanguage),
                                                localisation.GetPhrase("Scale", currentLanguage, defaultLanguage),
                                                false,
                                                arrayEditor,
                                                arrayToString));
                }
                else
                    propertyDescriptors.Add(new ChildValuePropertyDescriptor(
                                                localisation.GetPhrase("Game Object Scale", currentLanguage, defaultLanguage),
                                                GameObject.ScaleElement,
                                                localisation.GetPhrase("Transform", currentLanguage, defaultLanguage),
                                                localisation.GetPhrase("Scale", currentLanguage, defaultLanguage), false,
                                                ntuple, arrayToString));
            }
            #endregion  /* TransformationTypes.Scale */


            #region TransformationTypes.Pivot

            // Pivots go in their own localised "Pivots" category, separate from Transform.
            if ((transformations & TransformationTypes.RotatePivot) != TransformationTypes.None)
                propertyDescriptors.Add(new ChildValuePropertyDescriptor(
                                            localisation.GetPhrase("Rotate Pivot", currentLanguage, defaultLanguage),
                                            GameObject.RotatePivotElement,
                                            localisation.GetPhrase("Pivots", currentLanguage, defaultLanguage),
                                            localisation.GetPhrase("Rotate Pivot", currentLanguage, defaultLanguage), false,
                                            ntuple, arrayToString));
            if ((transformations & TransformationTypes.ScalePivot) != TransformationTypes.None)
                propertyDescriptors.Add(new ChildValuePropertyDescriptor(
                                            localisation.GetPhrase("Scale Pivot", currentLanguage, defaultLanguage),
                                            GameObject.ScalePivotElement,
                                            localisation.GetPhrase("Pivots", currentLanguage, defaultLanguage),
                                            localisation.GetPhrase("Scale Pivot", currentLanguage, defaultLanguage), false,
                                            ntuple, arrayToString));

            #endregion  /* TransformationTypes.Pivot */


            // Returns an empty list when no transformation flag is set.
            return propertyDescriptors;
        }


    }
}
