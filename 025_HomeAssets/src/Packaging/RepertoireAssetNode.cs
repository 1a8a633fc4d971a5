/*
 * Names the intermediate file as the same path with the extension .repertoire_circuit, without
 * checking that it exists; for example c:/r/a.rep becomes c:/r/a.repertoire_circuit.
 */
using System.IO;

using Home.Core;

namespace Home.Assets.Packaging
{
	public class RepertoireAssetNode : AssetNode
	{
		internal RepertoireAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal RepertoireAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}
		public override string FullIntermediatePath
		{
			get
			{
				string circuitPath = Path.ChangeExtension( FullPath, ".repertoire_circuit" );
				return PathUtils.SimplifyPath( circuitPath );
			}
		}
	}
}
