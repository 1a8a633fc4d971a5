/*
 * Holds a content rating record that XmlSerializer reads and writes, with each property mapped to
 * an XML attribute under the snake_case name given in its XmlAttribute. The string fields stay
 * null until set. MinimumAge and ParentalControlLevel start at 0, so either one read from XML that
 * lacks its attribute comes back as 0 rather than as a missing value.
 */
using System.Xml.Serialization;

namespace Home.Scene.Interfaces
{
	public class LegalData
	{
		private string m_rating_system;
		[XmlAttribute("rating_system")]
		public string RatingSystem
		{
			get { return m_rating_system; }
			set { m_rating_system = value; }
		}

		private string m_rating_value;
		[XmlAttribute("rating_value")]
		public string RatingValue
		{
			get { return m_rating_value; }
			set { m_rating_value = value; }
		}

		private string m_country;
		[XmlAttribute("country")]
		public string Country
		{
			get { return m_country; }
			set { m_country = value; }
		}

		private int m_minimum_age = 0;
		[XmlAttribute("minimum_age")]
		public int MinimumAge
		{
			get { return m_minimum_age; }
			set { m_minimum_age = value; }
		}

		private int m_parental_control_level = 0;
		[XmlAttribute("parental_control_level")]
		public int ParentalControlLevel
		{
			get { return m_parental_control_level; }
			set { m_parental_control_level = value; }
		}

		private string m_content_type;
		[XmlAttribute("content_type")]
		public string ContentType
		{
			get { return m_content_type; }
			set { m_content_type = value; }
		}
		private string m_additional_data;
		[XmlAttribute("additional_data")]
		public string AdditionalData
		{
			get { return m_additional_data; }
			set { m_additional_data = value; }
		}
	}
}
