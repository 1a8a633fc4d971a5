/*
 * Extends a game object into an instance of a prefab. The link to the prefab lives in a single
 * "override" child, which attaching the node always creates. Reading or setting Prefab goes
 * through that override child, and the instance's references are taken from the override rather
 * than from the instance's own elements. The tree view shows the override child as the instance's
 * only child.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Belravel.Atf.Applications;
using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace Home.Scene.Interfaces
{
	public class PrefabInstance : GameObject, IPrefabInstance, ITreeListable
	{
		[Pridaren.Dom.DomComplexType("prefabInstanceType", "gap", Mandatory = true)]
		public new static DomComplexType Type;

		[Pridaren.Dom.DomMetaElement("override", "prefabInstanceType", "gap")]
		internal static DomMetaElement OverrideElement;
		
		#region IPrefabInstance Members
		
		public IPrefab Prefab
		{
			get
			{
				IPrefab prefab = null;
				
				// Returns null when there is no override child, or when that child has no prefab.
				PrefabOverride _override = GetChild<PrefabOverride>(OverrideElement);
				if(_override != null)
					prefab = _override.Prefab;
				
				return prefab;
			}
			set
			{
				// Setting a prefab creates the override child if it does not exist yet.
				PrefabOverride _override = GetOrCreateChild<PrefabOverride>(OverrideElement);
				_override.Prefab = value;
			}
		}
		
		public IPrefabOverride Override
		{
			get { return GetChild<IPrefabOverride>(OverrideElement); }
		}

		#endregion

		#region DomNodeAdapter Members

		protected override void OnAfterAttach()
		{
			// Every PrefabInstance has an override child, a new one too.
			InternalObject.GetOrCreateChild(OverrideElement);
			base.OnAfterAttach();
		}

		public override IEnumerable<DomObject> GetChildren()
		{
			return GetObjectRefs();
		}
		
		#endregion
		
		#region ITreeListable Members
		
		public IEnumerable<DomObject> GetListableChildren()
		{
			var children = new List<DomObject>();
			// The list always has exactly one entry: the override child, which OnAfterAttach
			// guarantees.
			children.Add(InternalObject.GetChild(OverrideElement));
			return children;
		}
		
		#endregion
		
		#region IGameObject Members

		protected override List<DomObject> GetObjectRefs()
		{
			// GetObjectRefs depends on OnAfterAttach having created the override child, because
			// the result is dereferenced without a null check.
			var overrideNode = GetChild<PrefabOverride>(OverrideElement);
			// This is safe because every PrefabInstance must have a child node of type Override.
			return overrideNode.GetAllReferences();
		}
		
		#endregion
	}
}
