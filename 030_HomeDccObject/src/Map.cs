/*
 * Holds one texture map entry of a material: its name, source, format and file. Every field is
 * freely settable, and nothing is checked or derived from another field.
 */
using System;

namespace Home.Dcc.Object
{
    public class Map
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _source;

        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        private MapFormat _format;

        public MapFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }
        private string _file;

        public string File
        {
            get { return _file; }
            set { _file = value; }
        }
    }
}
