/*
 * Binds a DOM interface class to the catalogue entry complex type of the object catalogue schema.
 */
using System;
using Pridaren.Dom;
using Belravel.Atf;

using Home.Object;

namespace Home.Object.Dom
{
	public class DomCatalogueEntry : DomObjectInterface
	{
		[DomComplexType("catalogueEntryType", "http://home.soltaza.net/schema/objectcatalogue")]
		public static DomComplexType Type;
	}
}
