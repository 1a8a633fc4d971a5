/*
 * Converts objects of type T to and from XML text with XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace ExportConfigRunner
{
	/// <summary>
	/// Used to serialize/de-serialize classes.
	/// </summary>
	class Serialize<T>
	{
	
		public static T StringToObj(string xml)
		{
			try
			{
				XmlSerializer xs = new XmlSerializer(typeof(T));
				TextReader tr = new StringReader(xml);
				T obj = (T)xs.Deserialize(tr);
				tr.Close();
				return obj;
			}
			catch (System.InvalidOperationException e)
			{
				string msg = e.Message;
				// Bad or mismatched XML surfaces as InvalidOperationException, so callers get
				// default(T), null for reference types, instead of an exception.
				return default(T);
			}
		}
		
		public static string ObjToString(T obj)
		{
			XmlSerializer xs = new XmlSerializer(typeof(T));
			StringWriter xw = new StringWriter();
			xs.Serialize(xw, obj);

			string s = xw.GetStringBuilder().ToString();
			// Line breaks and tabs are removed so the XML comes back as one line.
			s = s.Replace("\r\n", "");
			s = s.Replace("\t", "");
			s = s.Replace("\n", "");
			return s;
		}
	}
}
