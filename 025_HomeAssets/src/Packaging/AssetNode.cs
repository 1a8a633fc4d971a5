using System;
using System.Collections.Generic;
using System.IO;

using Home.Core;
using Home.Object;
using Home.Scene;

namespace Home.Assets.Packaging
{
	/// <summary>
	/// One file of a package, named by its path relative to a resource root, with the files it
	/// depends on as children. Create picks the node type from the file and works out the
	/// children straight away.
	/// </summary>
	public class AssetNode
	{
		public AssetNode( string filePath, string resourceRoot, string repath, bool protect )
		{
			m_filePath = PathUtils.GetNormalizedPath( filePath ).TrimStart( '/' );
			m_resourceRoot = resourceRoot;
			m_repath = repath ?? "";
			m_protected = protect;
			m_children = new List<AssetNode>();
		}

		#region Create

		public static AssetNode Create( string filePath, string resourceRoot, bool protect )
		{
			return Create( filePath, null, resourceRoot, "", protect );
		}

		public static AssetNode Create( string filePath, string resourceRoot, string repath, bool protect )
		{
			return Create( filePath, null, resourceRoot, repath, protect );
		}

		/// <summary>
		/// The type is the resource type the file was listed with ("lua", "model", ...); only
		/// "lua" changes the node chosen, every other file is typed by its name.
		/// </summary>
		public static AssetNode Create( string filePath, string type, string resourceRoot, string repath, bool protect )
		{
			AssetNode node;
			string name = Path.GetFileName( filePath ).ToLower();
			string ext = Path.GetExtension( filePath ).ToLower();

			if ( type == "lua" || ext == ".lua" || ext == ".luac" )
			{
				node = new LuaAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == ".oxml" )
			{
				node = new ObjectAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( name == ObjectManager.ResourcesFilename )
			{
				node = new ObjectResourceAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == ".odc" )
			{
				node = new OdcAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ObjectManager.IsObjectFilename( name ) )
			{
				node = new ObjectFileAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == SceneConverter.SceneExtension )
			{
				node = new SceneAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == SceneConverter.SceneProjectExtension )
			{
				node = new SceneProjectAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == ".sdc" )
			{
				node = new SdcAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == ".mdl" )
			{
				node = new MdlAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == ".ma" || ext == ".mb" )
			{
				node = new MayaAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == ".efx" )
			{
				node = new ParticleAssetNode( filePath, resourceRoot, repath, protect );
			}
			else if ( ext == ".repertoire" )
			{
				node = new RepertoireAssetNode( filePath, resourceRoot, repath, protect );
			}
			else
			{
				node = new AssetNode( filePath, resourceRoot, repath, protect );
			}

			node.CalculateChildren();
			return node;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Path relative to the resource root, with '/' separators.
		/// </summary>
		public string FilePath
		{
			get
			{
				return m_filePath;
			}
		}

		public string FullPath
		{
			get
			{
				return PathUtils.SimplifyPath( Path.Combine( m_resourceRoot, m_filePath ) );
			}
		}

		public string ResourceRoot
		{
			get
			{
				return m_resourceRoot;
			}
		}

		public string Repath
		{
			get
			{
				return m_repath;
			}
		}

		public bool Protected
		{
			get
			{
				return m_protected;
			}
		}

		/// <summary>
		/// Where the file goes inside the archive: under the repath folder, if any.
		/// </summary>
		public virtual string PackagePath
		{
			get
			{
				return PathUtils.GetNormalizedPath( Path.Combine( m_repath, m_filePath ) ).TrimStart( '/' );
			}
		}

		/// <summary>
		/// The file this one is built from, or null when it has none.
		/// </summary>
		public virtual string FullIntermediatePath
		{
			get
			{
				return null;
			}
		}

		public List<AssetNode> Children
		{
			get
			{
				return m_children;
			}
		}

		/// <summary>
		/// Leaves .dds textures of models out of the tree.
		/// </summary>
		public static bool IgnoreModelDds
		{
			get
			{
				return ms_ignoreModelDds;
			}
			set
			{
				ms_ignoreModelDds = value;
			}
		}

		#endregion

		#region Children

		public void AddChild( AssetNode child )
		{
			m_children.Add( child );
		}

		public void RemoveChild( AssetNode child )
		{
			m_children.Remove( child );
		}

		/// <summary>
		/// A plain file has no dependencies.
		/// </summary>
		protected virtual void CalculateChildren()
		{
		}

		#endregion

		public override string ToString()
		{
			return m_filePath;
		}

		private string m_filePath;
		private bool m_protected;
		private List<AssetNode> m_children;
		private static bool ms_ignoreModelDds = false;

		protected string m_resourceRoot;
		protected string m_repath;
	}
}
