using System;
using System.Collections.Generic;
using System.IO;

using Home.Core;

namespace Home.Assets.Packaging
{
	/// <summary>
	/// The asset tree found from one root file. Find, written by each catalogue, adds the root
	/// node; Files and IntermediateFiles list every file of the tree.
	/// </summary>
	public abstract class AssetCatalogue
	{
		public AssetCatalogue( string file, string build )
			: this( file, build, "" )
		{
		}

		public AssetCatalogue( string file, string build, string repath )
		{
			m_fullPath = PathUtils.SimplifyPath( file );
			m_resourceRoot = PathUtils.SimplifyPath( build );
			m_repath = repath ?? "";
			m_assets = new List<AssetNode>();
		}

		public abstract void Find();

		#region Properties

		public string FullPath
		{
			get
			{
				return m_fullPath;
			}
		}

		/// <summary>
		/// The resource root the node paths are relative to.
		/// </summary>
		public string Root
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

		public AssetNode[] Assets
		{
			get
			{
				return m_assets.ToArray();
			}
		}

		/// <summary>
		/// Every file of the tree once, keyed by its path relative to its root, with that root as
		/// the value.
		/// </summary>
		public Dictionary<string, string> Files
		{
			get
			{
				Dictionary<string, string> files = new Dictionary<string, string>();
				foreach ( AssetNode node in AllNodes() )
				{
					if ( !files.ContainsKey( node.FilePath ) )
					{
						files.Add( node.FilePath, node.ResourceRoot );
					}
				}
				return files;
			}
		}

		/// <summary>
		/// The full paths of the files the tree's files are built from, where they exist.
		/// </summary>
		public string[] IntermediateFiles
		{
			get
			{
				List<string> files = new List<string>();
				foreach ( AssetNode node in AllNodes() )
				{
					string intermediate = node.FullIntermediatePath;
					if ( intermediate != null && intermediate != node.FullPath && File.Exists( intermediate ) && !files.Contains( intermediate ) )
					{
						files.Add( intermediate );
					}
				}
				return files.ToArray();
			}
		}

		#endregion

		#region Nodes

		protected void AddNode( AssetNode node )
		{
			m_assets.Add( node );
			// Messages carry their own line end, as the catalogues' errors do.
			Info( string.Format( "Found {0} files for {1}\n", Flatten( node ).Count, node.FilePath ) );
		}

		/// <summary>
		/// Every node of the tree, depth first, a parent before its children.
		/// </summary>
		public List<AssetNode> AllNodes()
		{
			List<AssetNode> nodes = new List<AssetNode>();
			foreach ( AssetNode node in m_assets )
			{
				nodes.AddRange( Flatten( node ) );
			}
			return nodes;
		}

		private static List<AssetNode> Flatten( AssetNode node )
		{
			List<AssetNode> nodes = new List<AssetNode>();
			nodes.Add( node );
			foreach ( AssetNode child in node.Children )
			{
				nodes.AddRange( Flatten( child ) );
			}
			return nodes;
		}

		#endregion

		#region Events

		public event Events.ProgressHandler OnInfoProgress;
		public event Events.ProgressHandler OnErrorProgress;
		public event Events.CompletedHandler OnCompleted;

		protected void Info( string msg )
		{
			if ( OnInfoProgress != null )
			{
				OnInfoProgress( msg );
			}
		}

		protected void Error( string msg )
		{
			if ( OnErrorProgress != null )
			{
				OnErrorProgress( msg );
			}
		}

		protected void Completed()
		{
			if ( OnCompleted != null )
			{
				OnCompleted();
			}
		}

		#endregion

		private string m_fullPath;
		private string m_repath;
		private List<AssetNode> m_assets;

		protected string m_resourceRoot;
	}
}
