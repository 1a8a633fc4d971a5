using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace Home.Scripting
{
    //This class is used for text blobs of Xml that we want to be ignored by the xmlserializer
    public class RawString:IXmlSerializable
    {
        public RawString()
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        //Fill in the string
        public void ReadXml(System.Xml.XmlReader reader)
        {
            Value = reader.ReadInnerXml();
        }

        //Seriously, don't mess with anything, just write the string
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // WriteRaw does no escaping or checking; Value must already be well-formed XML.
            writer.WriteRaw(Value);
        }

        public string Value { get { return m_value; } set { m_value = value; } }
        private string m_value;

    }
}
