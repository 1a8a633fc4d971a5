/*
 * Runs an XSLT template file over an XML file and writes the result to an output file, passing the
 * stylesheet a boolean "internal" parameter.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.IO;

namespace Home.Scripting
{
    public class Transform
    {
        public Transform(string template)
        {
            m_template = template;
        }

        public void Write(string inFilepath, string outFilepath, bool internalStyle)
        {
            XslCompiledTransform transform = new XslCompiledTransform();
            
            transform.Load(m_template);
            
            XsltArgumentList list = new XsltArgumentList();
            
            list.AddParam("internal", "", internalStyle);
            
            FileStream fs = File.OpenWrite(outFilepath);
            // OpenWrite does not truncate an existing file, so without this a shorter result would
            // leave the old file's trailing bytes after it.
            fs.SetLength(0);

            transform.Transform(inFilepath, list, fs);
            fs.Close();

        }

        private string m_template;
    }
}
