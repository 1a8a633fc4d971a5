using System;
using System.IO;
using Pridaren.Dom.Editors;
using Pridaren.Dom;

namespace Home.Scene.Interfaces
{
	/// <summary>
	/// Adapter over an "assetType" node: a file the scene uses, by name and source, and whether it
	/// goes into the export.
	/// </summary>
	public class Asset : DomObjectInterface, IAsset
	{
		[DomComplexType("assetType", "gap")]
		public static DomComplexType Type;

		[DomMetaAttribute("name", "assetType", "gap")]
		public static DomMetaAttribute NameAttribute;

		[DomMetaAttribute("source", "assetType", "gap")]
		public static DomMetaAttribute SourceAttribute;

		[DomMetaAttribute("export", "assetType", "gap")]
		public static DomMetaAttribute ExportAttribute;

		public string Name
		{
			get { return InternalObject.GetAttribute(NameAttribute) as string; }
			set { InternalObject.SetAttribute(NameAttribute, value); }
		}

		/// <summary>
		/// The asset's file, as the "source" attribute holds it.
		/// </summary>
		public virtual DomUri SourceUri
		{
			get
			{
				string source = Source;
				return string.IsNullOrEmpty(source) ? null : new DomUri(source);
			}
			set { InternalObject.SetAttribute(SourceAttribute, value == null ? null : value.InternalUri.OriginalString); }
		}

		Uri IAsset.SourceUri
		{
			get { return SourceUri == null ? null : SourceUri.InternalUri; }
			set { SourceUri = value == null ? null : new DomUri(value); }
		}

		/// <summary>
		/// The local path of the asset's file.
		/// </summary>
		public string FilePath
		{
			get
			{
				DomUri uri = SourceUri;
				return uri == null ? null : uri.LocalPath;
			}
		}

		public string Source
		{
			get
			{
				object source = InternalObject.GetAttribute(SourceAttribute);
				return source == null ? null : source.ToString();
			}
		}

		/// <summary>
		/// The kind of file, from the source's extension (e.g. ".mdl").
		/// </summary>
		public string ContentType
		{
			get
			{
				string source = Source;
				return string.IsNullOrEmpty(source) ? string.Empty : Path.GetExtension(source).ToLowerInvariant();
			}
		}
	}
}
