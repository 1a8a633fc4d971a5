/*
 * Plain holders for search input: SearchParam pairs a value with a flag saying it must match, and
 * SearchQuery carries one term or several, plus switches for which parts of an object to search.
 */
using System;

namespace Home.Object.Database
{
	public class SearchParam
	{
		public object m_value;

		public bool m_required;

		public SearchParam( object value, bool required )
		{
			m_value = value;
			m_required = required;
		}
	}


	public class SearchQuery
	{
		/// <summary>
		/// Searchterm, if we have only one
		/// </summary>
		public String Term;
		/// <summary>
		/// Searchterms): String array
		/// </summary>
		public String[] Terms;
		public bool UUID;
		public bool Object;
		public bool Resources;
		public bool MetaData;
		public bool Localization;
		public bool Components;

		/// <summary>
		/// Sets all six part switches to onOff and leaves Term and Terms untouched.
		/// </summary>
		public void SetAll( bool onOff )
		{
			UUID = onOff;
			Object = onOff;
			Resources = onOff;
			MetaData = onOff;
			Localization = onOff;
			Components = onOff;
		}
 }
}
