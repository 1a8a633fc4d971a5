/*
 * Exposes a DOM layer node through the editor's layer, listing and export interfaces. A layer
 * nests in two ways: object references stored under the "ref" element and sub-layers stored under
 * the "layer" element. Name, visibility and export state are read from and written to the node's
 * attributes on every access, so nothing is cached here. A write to the export attribute is caught
 * in OnAttributeChanged and pushed down to every reference target and sub-layer. Each sub-layer
 * then repeats the same step, so the flag spreads through the whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;

namespace Home.Scene.Interfaces
{
	public class Layer : DomObjectInterface, ILayer, IListable, IExportable
	{
		[DomComplexType("layerType", "gap", Mandatory = true)]
		internal static DomComplexType Type;

		[DomMetaAttribute("visibility", "layerType", "gap")]
		internal static DomMetaAttribute VisibilityAttribute;
		
		[DomMetaAttribute("name", "layerType", "gap")]
		internal static DomMetaAttribute NameAttribute;
		
		[DomMetaElement("layer", "layerType", "gap")]
		internal static DomMetaElement LayerElement;
		
		[DomMetaElement("ref", "layerType", "gap")]
		internal static DomMetaElement RefElement;

		[DomMetaAttribute("export", "layerType", "gap")]
		internal static DomMetaAttribute ExportAttribute;
		
		#region INameable Members

		public string Name
		{
			get { return InternalObject.GetAttribute(NameAttribute) as string; }
			set { InternalObject.SetAttribute(NameAttribute, value); }
		}

		#endregion

		#region ILayer Members

		/// <summary>
		/// Adds an ObjectRef child under the "ref" element and sets its actuate attribute to
		/// "onLoad". That makes the reference resolve when the document is loaded, not on first
		/// use.
		/// </summary>
		public IDomObjectReference<IDomObjectInterface> CreateReference()
		{
			var result = CreateChild<ObjectRef>(RefElement);
			result.SetResolveOnLoad(true);
			return result;
		}

		public IList<IDomObjectReference> References
		{
			get { return GetChildren<IDomObjectReference>(RefElement); }
		}

		/// <summary>
		/// Adds a Layer child under the "layer" element. The new layer is named with the
		/// description annotated on the layer type rather than left unnamed.
		/// </summary>
		public ILayer CreateLayer()
		{
			Layer result = CreateChild<Layer>(LayerElement);
			result.Name = Annotations.GetDescription(Type);
			return result;
		}

		public IList<ILayer> Layers
		{
			get { return GetChildren<ILayer>(LayerElement); }
		}

		public bool Visible
		{
			get
			{
				// Unboxes the stored attribute directly, so the attribute must hold a bool.
				return (bool)InternalObject.GetAttribute(VisibilityAttribute);
			}

			set
			{
				InternalObject.SetAttribute(VisibilityAttribute, value);
			}
		}

		#endregion

		#region DomChildren Members

		/// <summary>
		/// Returns every reference first and then every sub-layer, so callers walking this list see
		/// them in that order.
		/// </summary>
		public override IEnumerable<DomObject> GetChildren()
		{
			var children = new List<DomObject>();
			children.AddRange(InternalObject.GetChildren(RefElement));
			children.AddRange(InternalObject.GetChildren(LayerElement));
			return children;
		}
		
		#endregion
		
		#region IListable Members
		
		public void GetInfo(ItemInfo info)
		{
			// The label is the raw Name attribute, so a layer without a name gets a null label.
			info.Label = Name;
			info.ImageIndex = info.ImageList.Images.IndexOfKey(Pridaren.Dom.Resources.LayerImage);
		}		
		
		#endregion
		
		#region IExportable Members
		
		public bool IsExported
		{
			get
			{
				object val = InternalObject.GetAttribute(ExportAttribute);
				// Going through ToString and bool.Parse accepts either a stored bool or its text
				// form, such as "True" or "false".
				return bool.Parse(val.ToString());
			}
			set
			{
				// When the new value equals the current one, the attribute is first set to the
				// opposite value. This makes the final write an actual change, so
				// OnAttributeChanged runs again and re-applies the flag to the whole subtree.
				if (IsExported == value)
					InternalObject.SetAttribute(ExportAttribute, !value);
				InternalObject.SetAttribute(ExportAttribute, value);
			}
		}
		
		#endregion
		
		#region DomObjectInterface Members

		protected override void OnAttributeChanged(AttributeEventArgs e)
		{
			// Only changes to the export attribute are handled; every other attribute goes
			// straight to the base handler.
			if (e.MetaAttribute.Name == ExportAttribute.Name)
			{
				bool newValue = bool.Parse(e.NewValue.ToString());
				foreach (var reference in References)
				{
					var export = reference.InternalReference.CreateInterface<IExportable>();
					if (export != null)					
						export.IsExported = newValue;
				}

				// Setting IsExported on a child layer fires that layer's own OnAttributeChanged,
				// which is what carries the flag down through deeper levels.
				foreach (Layer layer in Layers)
				{
					layer.IsExported = newValue;
				}
			}

			base.OnAttributeChanged(e);
		}
		
		/// <summary>
		/// Does the same walk as the export branch of OnAttributeChanged, but for a given parent:
		/// it sets the flag on each reference target that exposes IExportable and on each child
		/// layer.
		/// </summary>
		private static void UpdateIsExportedChildren(Layer parent, bool newValue)
		{
			foreach (var reference in parent.References)
			{
				var export = reference.InternalReference.CreateInterface<IExportable>();
				if (export != null)					
					export.IsExported = newValue;
			}

			foreach (Layer layer in parent.Layers)
			{
				layer.IsExported = newValue;
			}
		}
		
		#endregion
		
		private bool m_updating;
		
	}
}
