/*
 * Exposes a prefab node, meaning a named template that can hold sub-prefabs and object references
 * in any child element whose type derives from the ObjectRef type. On attach, it creates each
 * required single child that is not a reference, so the prefab's fixed parts always exist.
 * CreateInstance builds a fresh PrefabInstance node and links it back to this prefab through the
 * instance's Prefab setter.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Belravel.Atf.Applications;
using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace Home.Scene.Interfaces
{
	public class Prefab : DomObjectInterface, IPrefab
	{
		[DomComplexType("prefabType", "gap", Mandatory = true)]
		public static DomComplexType Type;

		[Pridaren.Dom.DomMetaAttribute("name", "prefabType", "gap")]
		internal static DomMetaAttribute NameAttribute;
			
		[DomMetaElement("subPrefab", "prefabType", "gap")]
		internal static DomMetaElement SubPrefabElement;
		
		protected override void OnAfterAttach()
		{
			foreach (var element in InternalObject.Type.Children)
			{
				// Only elements with exactly one required occurrence are created, and reference
				// elements are skipped. This leaves references empty until they are set.
				if (!ObjectRef.Type.IsAssignableFrom(element.Type) && element.MinOccurs == 1 && element.MaxOccurs == 1)
					InternalObject.GetOrCreateChild(element);
			}
		}


		#region INameable Members

		public string Name
		{
			get { return InternalObject.GetAttribute(NameAttribute) as string; }
			set { InternalObject.SetAttribute(NameAttribute, value); }
		}
		
		#endregion

		#region Prefab Members
		
		public IList<IPrefab> Children
		{
			get { return GetChildren<IPrefab>(SubPrefabElement); }
		}
		
		public IPrefabInstance CreateInstance()
		{
			// The instance is a new, separate DOM object of the PrefabInstance type; it is not
			// added as a child of this prefab.
			DomObject CreateInstance = new DomObject(PrefabInstance.Type);
			PrefabInstance instance = CreateInstance.CreateInterface<PrefabInstance>();
			instance.Name = Name;
			// The PrefabInstance.Prefab setter stores this link in the instance's override child,
			// creating that child if needed.
			instance.Prefab = this;
			return instance;
		}

		#endregion

		#region DomChildren Members

		public override IEnumerable<DomObject> GetChildren()
		{
			var children = new List<DomObject>();
			// Returns sub-prefabs first and then references gathered from every reference-typed
			// element.
			children.AddRange(InternalObject.GetChildren(SubPrefabElement));
			children.AddRange(GetObjectRefs());
			return children;
		}
		
		private List<DomObject> GetObjectRefs()
		{
			var refs = new List<DomObject>();
			
			foreach (DomMetaElement metaElement in InternalObject.Type.Children)
			{
				// Selects elements by type, not by name, so any element whose type derives from
				// the ObjectRef type counts. Only children that actually expose
				// IDomObjectReference are kept.
				if (ObjectRef.Type.IsAssignableFrom(metaElement.Type))
				{
					IList<DomObject> children = InternalObject.GetChildren(metaElement);
					
					foreach (var obj in children)
					{
						var r = obj.CreateInterface<IDomObjectReference>();
						if (r != null)
						{
							refs.Add(obj);
						}
					}
				}
			}
			
			return refs;
		}
		#endregion
		
	}
}
