/*
 * Base for packaging steps. It keeps the asset catalogue, the output folder and a named property
 * bag shared with subclasses, checks the bag against each subclass's required and optional names,
 * and finds nodes by type in the catalogue tree. Subclasses do their work in Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Home.Assets.Packaging.PackagePlugins
{
	public abstract class PackagePlugin
	{
		public PackagePlugin( AssetCatalogue catalogue,
			string outputFolder,
			Dictionary<string, object> properties )
		{
			m_catalogue = catalogue;
			m_outputFolder = outputFolder;
			m_properties = properties;
		}

		public string Name
		{
			get
			{
				return m_name;
			}
			protected set
			{
				m_name = value;
			}
		}

		public AssetCatalogue Catalogue
		{
			get
			{
				return m_catalogue;
			}
		}

		public string OutputFolder
		{
			get
			{
				return m_outputFolder;
			}
		}

		public delegate void OnProgressHandler( string msg );

		public event OnProgressHandler OnInfoProgress;
		public event OnProgressHandler OnErrorProgress;

		/// <summary>
		/// Raising does nothing when no handler is attached, so callers need not check.
		/// </summary>
		private void Error( string msg )
		{
			if ( OnErrorProgress != null )
			{
				OnErrorProgress( msg );
			}
		}

		private void Info( string msg )
		{
			if ( OnInfoProgress != null )
			{
				OnInfoProgress( msg );
			}
		}

		public delegate void OnCompletedHandler();

		public event OnCompletedHandler OnCompleted;

		private void Completed()
		{
			if ( OnCompleted != null )
			{
				OnCompleted();
			}
		}

		/// <summary>
		/// Each key must appear in one of the two lists, or an ArgumentException names it; after
		/// that only the first required name still unmatched is reported. A name listed twice in
		/// required is removed once per key, so it is reported missing.
		/// </summary>
		protected void ValidateProperties( string[] required, string[] optional )
		{
			List<string> requiredInfo = new List<string>( required );
			List<string> optionalInfo = new List<string>( optional );
			foreach ( string name in m_properties.Keys )
			{
				// Have to store isRequired and isOptional due to a bizarre bug
				// with inline !requiredInfo.Contains( name ) && !optional.Contains( name )
				// not working
				bool isRequired = requiredInfo.Contains( name );
				bool isOptional = optionalInfo.Contains( name );
				if ( !isRequired && !isOptional )
				{
					throw new ArgumentException( string.Format( "Property '{0}' found but not in required or optional list", name ) );
				}
				if ( isRequired )
				{
					requiredInfo.Remove( name );
				}
				if ( isOptional )
				{
					optionalInfo.Remove( name );
				}
			}
			if ( requiredInfo.Count > 0 )
			{
				throw new ArgumentException( string.Format( "Required property '{0}' not found in property list", requiredInfo[ 0 ] ) );
			}
		}

		/// <summary>
		/// Searches roots in catalogue order and each tree depth first, a node before its children,
		/// returning the first node of type T or null.
		/// </summary>
		protected T GetAsset<T>() where T : AssetNode
		{
			foreach ( AssetNode root in Catalogue.Assets )
			{
				T node = FindNode<T>( root );
				if ( node != null )
				{
					return node;
				}
			}
			return null;
		}

		private T FindNode<T>( AssetNode node ) where T : AssetNode
		{
			if ( node is T )
			{
				return node as T;
			}
			foreach ( AssetNode child in node.Children )
			{
				T childNode = FindNode<T>( child );
				if ( childNode != null )
				{
					return childNode;
				}
			}
			return null;
		}

		public abstract bool Run();

		private string m_name;
		private AssetCatalogue m_catalogue;
		private string m_outputFolder;
		/// <summary>
		/// Protected so that subclasses read their validated properties directly.
		/// </summary>
		protected Dictionary<string, object> m_properties;
	}
}
