/*
 * Gives a named locator node access to its name attribute and to a single asset reference stored
 * under the "asset" element. The reference is kept as the first child of that element.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Pridaren.Dom.Editors;
using Pridaren.Dom;
using Pridaren.Games.Editors;

namespace Home.Scene.Interfaces
{
	public class Locator : DomObjectInterface, ILocator
	{
		[DomComplexType("locatorType", "gap", Mandatory = true)]
		public static DomComplexType Type;

		[Pridaren.Dom.DomMetaAttribute("name", "locatorType", "gap")]
		internal static DomMetaAttribute NameAttribute;
		
		[DomMetaElement("asset", "locatorType", "gap")]
		internal static DomMetaElement AssetRefElement;
		
		#region INameable Members

		public string Name
		{
			get { return InternalObject.GetAttribute(NameAttribute) as string; }
			set { InternalObject.SetAttribute(NameAttribute, value); }
		}
		
		#endregion

		#region ILocator Members
		
		public IDomObjectReference AssetRef
		{
			get
			{
				// Reading this property creates the asset reference child if it does not exist, so
				// even a plain get can change the document.
				return GetOrCreateChild<IDomObjectReference>(AssetRefElement);
			}
			set
			{
				// Only the first child under "asset" is ever replaced, which keeps the locator at
				// one asset reference. An empty list gets the new value appended instead.
				IList<DomObject> children = InternalObject.GetChildren(AssetRefElement);
				if (children.Count == 0)
				{
					children.Add(value.InternalObject);
				}
				else
				{
					children[0] = value.InternalObject;
				}
			}
		}
		
		#endregion
		
	}
}
