/*
 * Lets a compiled Lua script point back to its source: FullIntermediatePath yields the .lua file
 * beside it under ResourceRoot. It yields null when the script is not compiled or no such file
 * exists.
 */
using System.IO;

using Home.Core;
using Home.Object;

namespace Home.Assets.Packaging
{
	public class LuaAssetNode : AssetNode
	{
		internal LuaAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal LuaAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		public override string FullIntermediatePath
		{
			get
			{
				if ( LuaCompilerUtils.IsLuaScriptCompiled( FullPath ) )
				{
					// For example FilePath scripts/a.luac becomes scripts/a.lua before being
					// joined to ResourceRoot.
					string lua = Path.ChangeExtension( FilePath, ".lua" );
					lua = Path.Combine( ResourceRoot, lua );
					lua = PathUtils.SimplifyPath( lua );
					if ( File.Exists( lua ) )
					{
						return lua;
					}
				}
				return null;
			}
		}
	}
}
