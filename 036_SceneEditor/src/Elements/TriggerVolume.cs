/*
 * Keeps a trigger volume's displayed shape and its scale in step with its shape attribute. On
 * attach and on each shape change, a display proxy shape is built from the shape name. On change,
 * the scale is also forced to suit the shape. The scale manipulator and the current selection are
 * then registered again so the gizmos pick up the new axes.
 */
using System;
using System.Collections.Generic;

using Belravel.Atf;
using Belravel.Atf.VectorMath;

using Home.Scene.Interfaces;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Games.Editors;
using Pridaren.Games.Editors.DisplayProxies;
using Pridaren.Games.Viewers;
using Belravel.Atf.Rendering;

namespace SceneEditor.Elements
{
	public class TriggerVolume : GameObject
	{
		[DomComplexType("triggerVolumeType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomComplexType Type;

		[DomMetaAttribute("callback", "triggerVolumeType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute CallbackAttribute;

		[DomMetaAttribute("shape", "triggerVolumeType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute ShapeAttribute;


		protected override void OnAfterAttach()
		{
			object shapeObject = base.InternalObject.GetAttribute(ShapeAttribute);
			SetTriggerShape(shapeObject.ToString());
			base.OnAfterAttach();
		}

		protected override void OnAttributeChanged(AttributeEventArgs e)
		{
			if (e.MetaAttribute.Name == "shape")
			{
				string shapeName = e.NewValue.ToString();

				// Set trigger volume shape
				SetTriggerShape(shapeName);

				var transformComponent = InternalObject.CreateInterface<IRenderableNode>();
				// Both scale axis flags are cleared first, so a shape other than sphere or
				// cylinder is left with neither flag set.
				transformComponent.TransformationType &= ~TransformationTypes.TransformScaleX;
				transformComponent.TransformationType &= ~TransformationTypes.TransformScaleZ;

				// Set the scale values to match the shape
				if (shapeName == "sphere")
				{
					transformComponent.TransformationType |= TransformationTypes.TransformScaleX;
					// True when any two scale components differ; a uniform scale is left
					// unchanged.
					bool scaleArbitary = transformComponent.Scale.X != transformComponent.Scale.Y
						|| transformComponent.Scale.X != transformComponent.Scale.Z
						|| transformComponent.Scale.Y != transformComponent.Scale.Z;
					// We need to scale the trigger to be a sphere. 
					// Always keep the largest dimension
					if (scaleArbitary)
					{
						// Starting at 1 means the result is never below 1: (0.5, 0.3, 0.2) becomes
						// (1, 1, 1), while (2, 3, 1) becomes (3, 3, 3).
						float largestScale = 1;
						for (int i = 0; i <= 2; i++)
						{
							if (transformComponent.Scale[i] > largestScale)
							{
								largestScale = transformComponent.Scale[i];
							}
						}

						transformComponent.Scale = new Vec3F(largestScale, largestScale, largestScale);
					}
				}
				else if (shapeName == "cylinder")
				{
					transformComponent.TransformationType |= TransformationTypes.TransformScaleZ;
					// Only X and Z are made equal, using the larger one, and Y is kept, so (2, 5,
					// 4) becomes (4, 5, 4).
					if (transformComponent.Scale.X != transformComponent.Scale.Z)
					{
						float scale = transformComponent.Scale.X;
						if (transformComponent.Scale.Z > scale)
						{
							scale = transformComponent.Scale.Z;
						}

						transformComponent.Scale = new Vec3F(scale, transformComponent.Scale.Y, scale);
					}
				}

				var ds = LevelEditorApplication.Plugins.GetPlugin<DesignView>();
				var manipulator = ds.ActiveManipulator;
				// The manipulator is compared as a type, so it is registered again only when the
				// scale tool is the active one.
				if (manipulator == typeof(ScaleManipulator))
				{
					// Need to inialise the new Gizmos to reset the control points
					ds.UnregisterManipulator();
					ds.RegisterManipulator(manipulator);
				}

				var dp = LevelEditorApplication.Plugins.GetPlugin<Pridaren.Dom.Editors.DomPropertyEditor>();
				// Reholster the selection to reset the gizmos
				Selection<Path<DomObject>> s = dp.Context.Selection;
				// Copying to an array first keeps the paths after Clear empties the selection;
				// they are added back in their original order.
				Path<DomObject>[] items = new Path<DomObject>[s.Count];
				s.CopyTo(items, 0);
				s.Clear();
				foreach (Path<DomObject> item in items)
				{
					s.Add(item);
				}
			}
		}

		/// <summary>
		/// When the factory returns null for a shape name, the proxy keeps its previous shape.
		/// </summary>
		private void SetTriggerShape(string shape)
		{
			var disp = InternalObject.CreateInterface<DisplayProxy>();
			var shapeProxy = DisplayProxyShapeFactory.TryCreateShape(InternalObject, shape);
			if (shapeProxy != null)
			{
				disp.Shape = shapeProxy;
			}
		}
	}
}
