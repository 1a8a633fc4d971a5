/*
 * Serializable record pairing a validation id with the value of its requires attribute.
 */
using System;
using System.Xml.Serialization;

namespace PipelineLib
{
    [Serializable]
    public class Validation
    {
        [XmlAttribute("id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        [XmlAttribute("requires")]
        public string Requires
        {
            get { return _requires; }
            set { _requires = value; }
        }

        private string _id;
        private string _requires;
    }
}
