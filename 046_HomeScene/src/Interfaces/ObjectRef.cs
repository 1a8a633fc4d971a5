/*
 * Implements a DOM object reference whose allowed targets depend on the element the reference sits
 * under in its parent, and sometimes on the parent's type. CanReference picks a rule by that
 * element name; most rules require the target to expose IAsset and then check its content type or
 * source file extension. The actuate attribute decides whether the reference resolves on load:
 * "onLoad" means yes, and any other value means no. For tree display, the target fills in the item
 * info, and then the reference sets its own icon, which is the override style when it sits inside
 * a prefab that belongs to a prefab override.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using Belravel.Atf.Applications;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Internal;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;

namespace Home.Scene.Interfaces
{
	public class ObjectRef : DomObjectReference<IDomObjectInterface>, IListable
	{
		[DomComplexType("objectRefType", "gap", Mandatory = true)]
		internal static DomComplexType Type;
		
		[DomMetaAttribute("ref", "objectRefType", "gap")]
		internal static DomMetaAttribute RefAttribute;
		
		[DomMetaAttribute("actuate", "objectRefType", "gap")]
		internal static DomMetaAttribute ActuateAttribute;
		
		protected override DomMetaAttribute GetRefAttribute()
		{
			return RefAttribute;
		}
		
		#region ObjectReference Members

        /// <inheritdoc/>
		public override bool CanReference(DomObject target)
		{
			// The meta element is the slot this reference occupies in its parent, for example
			// "texture" or "file", not the target's type.
			DomMetaElement metaElement = (DomMetaElement)this.InternalObject.MetaElement;
			IAsset asset;
			
			if (metaElement != null)
			{
				switch (metaElement.Name)
				{
					case "asset":
						asset = target.CreateInterface<IAsset>();
						return asset != null;
					case "geometry":
						asset = target.CreateInterface<IAsset>();
						return asset != null && (asset.ContentType == "geometry");
					case "texture":
					case "screen_texture":
						asset = target.CreateInterface<IAsset>();
						return asset != null && (asset.ContentType == "image");
					case "skeleton":
						asset = target.CreateInterface<IAsset>();
						return asset != null && (asset.ContentType == "skeleton");
					case "animation":
						asset = target.CreateInterface<IAsset>();
						return asset != null && (asset.ContentType == "animation");
					case "zone":
						// A zone is matched by the target's type name alone; no IAsset is needed.
						return (target.Type as DomType).Name.Name == "soundZone2Type";
					case "collision":
						asset = target.CreateInterface<IAsset>();
						// The extension is compared exactly as written, so a file ending in ".HKX"
						// does not match ".hkx".
						return asset != null && (System.IO.Path.GetExtension(asset.SourceUri.LocalPath) == ".hkx");
					case "file":
						// A "file" slot is checked against the parent's type name. If the parent
						// matches none of the four known types, the switch breaks and the base
						// rule decides.
						if (CompareParentTypeName("collisionFileType"))
						{
							asset = target.CreateInterface<IAsset>();
							return asset != null && (System.IO.Path.GetExtension(asset.SourceUri.LocalPath) == ".hkx");
						}
						else if (CompareParentTypeName("envMapFileType"))
						{
							asset = target.CreateInterface<IAsset>();
							return asset != null && (asset.ContentType == "image");
						}
						else if (CompareParentTypeName("probeFileType"))
						{
							asset = target.CreateInterface<IAsset>();
							return asset != null && (System.IO.Path.GetExtension(asset.SourceUri.LocalPath) == ".probe");
						}
						else if (CompareParentTypeName("atmosFileType"))
						{
							asset = target.CreateInterface<IAsset>();
							return asset != null && (System.IO.Path.GetExtension(asset.SourceUri.LocalPath) == ".atmos");
						}
						break;
					case "snapToObject":
					case "gameObject":					
						return target.CanCreateInterface<IGameObject>();
				}
			}

			// Reached when there is no meta element, when the element name is not listed above, or
			// when a "file" parent is not recognised.
			return base.CanReference(target);
		}
		
		/// <inheritdoc/>
		public override bool ResolveOnLoad(DomMetaAttribute uriMeta)
		{
			// The uriMeta argument is not used. The answer depends only on whether the actuate
			// attribute equals "onLoad", so a missing attribute means false.
			var result = InternalObject.GetAttribute(ActuateAttribute) as string;
			return result == "onLoad";
		}
		
		public void SetResolveOnLoad(bool value)
		{
			// Writes one of the two strings that ResolveOnLoad checks; only "onLoad" reads back as
			// true.
			var val = value ? "onLoad" : "onRequest";
			InternalObject.SetAttribute(ActuateAttribute, val);
		}
		
		#endregion
		
		#region IListable Members

		/// <inheritdoc/>
		public void GetInfo(ItemInfo info)
		{
			var dobj = this.InternalReference;
			if(dobj != null){
				// Every IListable on the resolved target gets to fill in the info, so the label
				// comes from the target. An unresolved reference leaves the label unset.
				var listables = dobj.CreateInterfaces<IListable>();
				foreach(IListable listable in listables){
					listable.GetInfo(info);
				}
			}
			
			// The icon chosen here is set after the target's GetInfo calls, so it always replaces
			// any icon the target chose.
			if(InternalObject.Parent != null && InternalObject.Parent.CanCreateInterface<IPrefab>()
			   && InternalObject.Parent.Parent != null && InternalObject.Parent.Parent.CanCreateInterface<IPrefabOverride>())
			{
				info.ImageIndex = info.ImageList.Images.IndexOfKey(Pridaren.Dom.Resources.ReferenceOverrideImage);
				info.FontStyle = FontStyle.Bold;
			}
			else
			{
				info.ImageIndex = info.ImageList.Images.IndexOfKey(Pridaren.Dom.Resources.ReferenceImage);
			}
		}
		
		#endregion

		#region Helpers

		private bool CompareParentTypeName(string name)
		{
			// Returns false when there is no parent, so every branch that depends on the parent's
			// type fails and falls through.
			return this.InternalObject.Parent != null && (InternalObject.Parent.Type as DomType).Name.Name == name;
		}

		#endregion

	}
}
