using System.Collections.Generic;
using Pridaren.Dom.Editors;
using Pridaren.Dom;
using Pridaren.Games.Editors;
using Pridaren.Games.Editors.Linears;

namespace Home.Scene.Interfaces
{
	/// <summary>
	/// Adapter over an "assetFolderType" node: a named folder of assets and sub-folders.
	/// </summary>
	public class AssetFolder : DomObjectInterface, IAssetFolder
	{
		[DomComplexType("assetFolderType", "gap")]
		public static DomComplexType Type;

		[DomMetaAttribute("name", "assetFolderType", "gap")]
		public static DomMetaAttribute NameAttribute;

		[DomMetaElement("asset", "assetFolderType", "gap")]
		public static DomMetaElement AssetElement;

		[DomMetaElement("assetFolder", "assetFolderType", "gap")]
		public static DomMetaElement FolderElement;

		public string Name
		{
			get { return InternalObject.GetAttribute(NameAttribute) as string; }
			set { InternalObject.SetAttribute(NameAttribute, value); }
		}

		public IList<IAsset> Assets
		{
			get { return GetChildren<IAsset>(AssetElement); }
		}

		/// <summary>
		/// The asset of the folder, or of its sub-folders, whose source is the given asset's, or
		/// null.
		/// </summary>
		public static IAsset FindAsset(IAsset asset, IAssetFolder folder)
		{
			foreach (IAsset candidate in folder.Assets)
			{
				if (candidate.Source == asset.Source)
				{
					return candidate;
				}
			}
			foreach (DomObject child in folder.InternalObject.Children)
			{
				IAssetFolder subFolder = child.CreateInterface<IAssetFolder>();
				IAsset found = subFolder == null ? null : FindAsset(asset, subFolder);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Adapter over a "bookmarkType" node: a named bookmark holding bookmarks below it.
	/// </summary>
	public class Bookmark : DomObjectInterface, IBookmark
	{
		[DomComplexType("bookmarkType", "gap")]
		public static DomComplexType Type;

		[DomMetaAttribute("name", "bookmarkType", "gap")]
		public static DomMetaAttribute NameAttribute;

		public string Name
		{
			get { return InternalObject.GetAttribute(NameAttribute) as string; }
			set { InternalObject.SetAttribute(NameAttribute, value); }
		}
	}

	/// <summary>
	/// A point of a poly line: a game object placed by its translation.
	/// </summary>
	public class ControlPoint : GameObject, IControlPoint
	{
		[DomComplexType("controlPointType", "gap")]
		public static new DomComplexType Type;
	}
}
