/*
 * Exposes a named prefab folder whose "prefab" children are prefabs and whose "folder" children
 * are nested folders, so folders form a tree. Hierarchical traversal sees prefabs before folders.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Belravel.Atf.Applications;
using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace Home.Scene.Interfaces
{
	public class PrefabFolder : DomObjectInterface, IPrefabFolder
	{
		[DomComplexType("prefabFolderType", "gap", Mandatory = true)]
		public static DomComplexType Type;

		[Pridaren.Dom.DomMetaAttribute("name", "prefabFolderType", "gap")]
		internal static DomMetaAttribute NameAttribute;

		[Pridaren.Dom.DomMetaElement("prefab", "prefabFolderType", "gap")]
		internal static DomMetaElement PrefabElement;
		
		[Pridaren.Dom.DomMetaElement("folder", "prefabFolderType", "gap")]
		internal static DomMetaElement FolderElement;
			
		#region INameable Members

		public string Name
		{
			get { return InternalObject.GetAttribute(NameAttribute) as string; }
			set { InternalObject.SetAttribute(NameAttribute, value); }
		}
		
		#endregion

		#region IPrefabFolder Members
		
		public IList<IPrefab> Prefabs
		{
			get { return GetChildren<IPrefab>(PrefabElement); }
		}
		
		public IList<IPrefabFolder> Folders
		{
			get { return GetChildren<IPrefabFolder>(FolderElement); }
		}
		
		#endregion

		#region IHierarchical Members
		
		/// <summary>
		/// Because this is an explicit interface implementation, the method can only be called
		/// through an IHierarchical reference and not through the class itself.
		/// </summary>
		IEnumerable<DomObject> IHierarchical.GetChildren()
		{
			var children = new List<DomObject>();
			children.AddRange(InternalObject.GetChildren(PrefabElement));
			children.AddRange(InternalObject.GetChildren(FolderElement));
			return children;
		}
		
		#endregion
	}
}
