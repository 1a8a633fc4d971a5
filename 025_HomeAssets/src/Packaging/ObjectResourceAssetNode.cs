/*
 * Reads an object's resource list and adds each listed file as a child, taking its type and
 * protect flag from the list entry rather than from the extension.
 */
using System;
using System.IO;

using Home.Core;
using Home.Object;

namespace Home.Assets.Packaging
{
	public class ObjectResourceAssetNode : ObjectFileAssetNode
	{
		internal ObjectResourceAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal ObjectResourceAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		protected override void CalculateChildren()
		{
			base.CalculateChildren();

			Utilities.ResourceDetails[] pathDetailsList = Utilities.GetObjectResourceDetailsList( FullPath );

			foreach ( Utilities.ResourceDetails pathDetails in pathDetailsList )
			{
				// This is a suffix test: for example FullPath c:/res/obj/resources.xml and an
				// entry obj/resources.xml match, and the whole calculation is aborted because the
				// list names itself.
				if ( FullPath.EndsWith( pathDetails.Path ) )
				{
					throw new Exception( "The object must not contain its own resources.xml file as a resource." );
				}
				AssetNode child = AssetNode.Create( pathDetails.Path, pathDetails.Type, m_resourceRoot, m_repath, pathDetails.Protected );
				AddChild( child );
			}
		}
	}

	/// <summary>
	/// Represents source art uses by an object
	/// </summary>
	class ObjectSourceAssetNode : ObjectFileAssetNode
	{
		internal ObjectSourceAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal ObjectSourceAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}
	}
}
