/*
 * Supplies embedded XSLT stylesheets and runs them as scene update steps. Transformations creates
 * one ResourceManager for the assembly's Transformations resources on first use and returns each
 * stylesheet as a string by key. XsltConverter holds one such string and, on each DoConvert,
 * compiles it and transforms the input file into the output file. SceneUpdater builds its
 * converters from these strings, and Converter051to080 inherits DoConvert and only adds a
 * PreConvert step.
 */
using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace Home.Scene.Updater
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Transformations
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Transformations()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and then reused by every stylesheet
                // property.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Home.Scene.Updater.Transformations", typeof(Transformations).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // Null, the initial value, makes GetString use the current UI culture.
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each su_ property returns the stylesheet text stored under its key; SceneUpdater hands
        /// these strings to its converters.
        /// </summary>
        internal static string su_0_1_0_to_0_5_0
        {
            get
            {
                return ResourceManager.GetString("su_0_1_0_to_0_5_0", resourceCulture);
            }
        }

        internal static string su_0_5_0_to_0_5_1
        {
            get
            {
                return ResourceManager.GetString("su_0_5_0_to_0_5_1", resourceCulture);
            }
        }

        internal static string su_0_5_1_to_0_8_0
        {
            get
            {
                return ResourceManager.GetString("su_0_5_1_to_0_8_0", resourceCulture);
            }
        }

        internal static string su_0_8_0_to_0_8_1
        {
            get
            {
                return ResourceManager.GetString("su_0_8_0_to_0_8_1", resourceCulture);
            }
        }

        internal static string su_0_8_1_to_1_1_0
        {
            get
            {
                return ResourceManager.GetString("su_0_8_1_to_1_1_0", resourceCulture);
            }
        }
    }

    class XsltConverter : Converter
    {
        protected string m_transformation;

        public XsltConverter(string transformation)
            : base()
        {
            m_transformation = transformation;
        }

        public override void DoConvert(string infile, string outfile)
        {
            XsltArgumentList args = new XsltArgumentList();
            // The stylesheet reaches XsltStringExtensions.Replace through a prefix bound to the
            // namespace URI "StringExtensions".
            args.AddExtensionObject("StringExtensions", new XsltStringExtensions());

            XPathDocument oldscene = new XPathDocument(infile);
            XslCompiledTransform xsl = new XslCompiledTransform();
            XmlReader x = new XmlTextReader(new StringReader(m_transformation));
            // Loads with default settings, so embedded script and the document() function are off;
            // the stylesheet is parsed again on every call.
            xsl.Load(x);
            // The writer takes the stylesheet's xsl:output settings, such as indentation and
            // encoding.
            XmlWriter writer = XmlWriter.Create(outfile, xsl.OutputSettings);

            xsl.Transform(oldscene, args, writer);

            // Closing flushes the output; until then the file may be incomplete.
            writer.Close();
        }
    }
}
