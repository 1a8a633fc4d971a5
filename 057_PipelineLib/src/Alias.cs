using System;
using System.Xml.Serialization;

namespace PipelineLib
{
    /// <summary>
    /// One alias of an AliasSet, e.g. key "$IN_FILE" with its value. Written as key and value
    /// attributes, like Param.
    /// </summary>
    [Serializable]
    public class Alias
    {
        public Alias()
        {
        }
        public Alias(string key, string value)
        {
            _key = key;
            _value = value;
        }
        [XmlAttribute("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        [XmlAttribute("value")]
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private string _key;
        private string _value;
    }
}
