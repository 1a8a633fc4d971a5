using System;

using Home.Core.Hash;
using Home.Scene;
using Home.Assets.Packaging;
using Home.Core;
using ICSharpCode.SharpZipLib.Zip;
using Home.Object;
using Home.Object.ObjectCatalogue;

namespace Home.Assets
{
	/// <summary>
	/// Defines the target destination for an asset (but not neccesarily how we should get
	/// there).
	/// </summary>
	public enum PackageAssetType
	{
		/// <summary>
		/// Chosen by Manifest from the source file extension; Unknown when nothing matches.
		/// </summary>
		Scene,
		Object,
		Gamelaunching,
		Script,
		Unknown
	}

	public enum PackageMethod
	{
		Single,
		BarPerModel,
		Multiple,
		Dual
	}
}
