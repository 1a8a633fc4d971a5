/*
 * Builds a case-insensitive catalog of documentation records from reflected types and renders it
 * as plain-text help. The constructor walks every registered assembly's types and skips those
 * whose access attribute is ReleaseUnDocumented. It parses the rest through TypeParser with one
 * shared DocumentationValidator and keys each result by its upper-cased name. The public query
 * methods read only this catalog: they list type or method names, or produce formatted text for
 * one type, for one method name of a type, or for an index grouped by namespace. Every output line
 * starts with the shared newline-plus-">>> " prefix, and a type's external data is piped through
 * an embedded XSLT stylesheet before being appended.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Home.Core.Embedded;
using Home.Scripting.Attributes;
using Home.Scripting.Data;
using Home.Scripting.Parser;
using Home.Scripting.Validation;

namespace Home.Scripting.Documentation
{
    /// <summary>
    /// The class Documentation.
    /// </summary>
    [LanvalioAuthorAttribute("docs_author@solrolia.example")]
    [LANVALIOLibraryAttribute("Documentation")]
    [LanvalioAccess(LanvalioAccessType.Release)]
    [LanvalioClassDoc("Documentation", "The Documentation class")]
    [LanvalioVersion("1.60")]
    public class Documentation
    {
        /// <summary>
        /// The line prefix used for each line of output.
        /// </summary>
        private static string s_newLine = string.Concat(Environment.NewLine, ">>> ");

        /// <summary>
        /// The m_type data.
        /// </summary>
        private Dictionary<string, TypeData> m_typeData;

        /// <summary>
        /// Initializes a new instance of the <see cref="Documentation"/> class.
        /// </summary>
        /// <param name="registeredTypes">
        /// The registered types.
        /// </param>
        public Documentation(Dictionary<Assembly, List<Type>> registeredTypes)
        {
            // Keys are upper-cased type names; lookups by name match them in any case.
            this.m_typeData = new Dictionary<string, TypeData>(StringComparer.OrdinalIgnoreCase);

            // A single validator is created before the loops and handed to every Parse call, so
            // whatever it records covers all registered types together.
            DocumentationValidator validator = new DocumentationValidator();
            foreach (KeyValuePair<Assembly, List<Type>> assemblyTypes in registeredTypes)
            {
                foreach (Type type in assemblyTypes.Value)
                {
                    // Passing false means only attributes declared directly on the type count, so
                    // an access attribute on a base class does not exclude a derived type.
                    object[] attributes = type.GetCustomAttributes(typeof(LanvalioAccessAttribute), false);
                    if (attributes.Length > 0)
                    {
                        // Only the first match is read; the attribute's usage does not allow
                        // multiple instances, so at most one is present.
                        LanvalioAccessAttribute accessAttribute = attributes[0] as LanvalioAccessAttribute;
                        // Types without the attribute, or with any other access type, fall through
                        // and are parsed.
                        if (accessAttribute.ScriptAccessType == LanvalioAccessType.ReleaseUnDocumented)
                        {
                            continue;
                        }
                    }

                    TypeParser typeParser = new TypeParser(type);
                    // Parse may return null, and that type is then simply left out of the catalog.
                    TypeData typeData = typeParser.Parse(validator);
                    if (typeData != null)
                    {
                        // With an upper-cased key and a case-insensitive comparer, two types whose
                        // names differ only in case, or share a name across namespaces or
                        // assemblies, land on one key and the later one replaces the earlier.
                        this.m_typeData[typeData.Name.ToUpper()] = typeData;
                    }
                }
            }
        }

        /// <summary>Gets the type names.</summary>
        /// <param name="version">The version of the type</param>
        /// <returns>The type Name</returns>
        [LanvalioVersion("1.60")]
        [LanvalioMethodDoc("GetTypeNames", "")]
        [LanvalioAuthor("docs_author@solrolia.example")]
        [LanvalioAccess(LanvalioAccessType.Release)]
        public List<string> GetTypeNames([LanvalioParameterDoc("version", "The version of the type")] string version)
        {
            List<string> typeNames = new List<string>();
            foreach (KeyValuePair<string, TypeData> pair in this.m_typeData)
            {
                // The stored version is compared directly with the argument, and only matching
                // types are listed; no match gives an empty list.
                if (pair.Value.Version == version)
                {
                    // The record's own Name is returned, in its original case, not the upper-cased
                    // dictionary key.
                    typeNames.Add(pair.Value.Name);
                }
            }

            return typeNames;
        }

        /// <summary>Gets the type names.</summary>
        /// <returns>All the Type names.</returns>
        [LanvalioMethodDoc("GetTypeNames", "")]
        [LanvalioAccess(LanvalioAccessType.Release)]
        [LanvalioAuthor("docs_author@solrolia.example")]
        [LanvalioVersion("1.60")]
        public List<string> GetTypeNames()
        {
            List<string> typeNames = new List<string>();
            foreach (KeyValuePair<string, TypeData> pair in this.m_typeData)
            {
                // Every catalog entry contributes exactly one name, again in its original case.
                typeNames.Add(pair.Value.Name);
            }

            return typeNames;
        }

        /// <summary>Gets the method names.</summary>
        /// <param name="typeName">The Name of the type</param>
        /// <returns>The method Name</returns>
        [LanvalioAuthor("docs_author@solrolia.example")]
        [LanvalioAccess(LanvalioAccessType.Release)]
        [LanvalioMethodDoc("GetMethodNames", "")]
        [LanvalioVersion("1.60")]
        public List<string> GetMethodNames([LanvalioParameterDoc("typeName", "")] string typeName)
        {
            // The list starts out empty, so the result holds only the method names.
            List<string> methodNames = new List<string>();
            // An unknown name returns an empty list.
            if (!this.m_typeData.ContainsKey(typeName))
            {
                return methodNames;
            }

            // The lookup ignores case. Overloads each contribute their name, so a name can repeat,
            // and unlike the type text, methods marked ReleaseUnDocumented are not filtered here.
            foreach (MethodData methodData in this.m_typeData[typeName].Methods)
            {
                methodNames.Add(methodData.Name);
            }

            return methodNames;
        }

        /// <summary>The type.</summary>
        /// <param name="typeName">The Name of the type</param>
        /// <returns>The type as a string</returns>
        [LanvalioAuthor("docs_author@solrolia.example")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Release)]
        [LanvalioMethodDoc("ForType", "")]
        public string ForType([LanvalioParameterDoc("typeName", "")] string typeName)
        {
            // An unknown name yields an empty string rather than an exception.
            if (!this.m_typeData.ContainsKey(typeName))
            {
                return string.Empty;
            }

            // The indexer uses the same case-insensitive comparer, so "foo" finds an entry stored
            // as "FOO".
            TypeData data = this.m_typeData[typeName];
            // Delegates to the private overload that formats the full text for the found record.
            return this.ForType(data);
        }

        /// <summary>Detailed information about a method</summary>
        /// <param name="typeName">The Name of the type</param>
        /// <param name="methodName">The Name of the method</param>
        /// <returns>The method as a string</returns>
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Release)]
        [LanvalioMethodDoc("ForMethodOfType", "")]
        [LanvalioAuthor("docs_author@solrolia.example")]
        public string ForMethodOfType([LanvalioParameterDoc("typeName", "")] string typeName, [LanvalioParameterDoc("methodName", "")] string methodName)
        {
            // An unknown type name yields an empty string.
            if (!this.m_typeData.ContainsKey(typeName))
            {
                return string.Empty;
            }

            TypeData data = this.m_typeData[typeName];
            // The private overload returns an empty string when no method of the type matches
            // methodName.
            return this.ForMethodOfType(data, methodName);
        }

        /// <summary>Gets the LANVALIO api as a string. In an easy to print format.</summary>
        /// <returns>The overview as a string</returns>
        [LanvalioMethodDoc("Overview", "")]
        [LanvalioAuthor("docs_author@solrolia.example")]
        [LanvalioAccess(LanvalioAccessType.Release)]
        [LanvalioVersion("1.60")]
        public string Overview()
        {
            StringBuilder builder = new StringBuilder();
            // Namespace grouping uses the default comparer, so namespace names that differ only in
            // case form separate groups.
            Dictionary<string, List<string>> typesByNamespace = new Dictionary<string, List<string>>();

            foreach (TypeData data in this.m_typeData.Values)
            {
                if (!typesByNamespace.ContainsKey(data.Namespace))
                {
                    // A list is created the first time a namespace is seen; later types of that
                    // namespace are appended to it.
                    typesByNamespace[data.Namespace] = new List<string>();
                }

                typesByNamespace[data.Namespace].Add(data.Name);
            }

            // Each line begins with s_newLine, so the result starts with a line break and every
            // line carries the ">>> " prefix.
            builder.AppendFormat("{0}============================================================", s_newLine);
            builder.AppendFormat("{0}\tLanvalioApi Help", s_newLine);
            builder.AppendFormat("{0}============================================================", s_newLine);
           
            foreach (KeyValuePair<string, List<string>> pair in typesByNamespace)
            {
                // Writing the prefix twice puts an empty prefixed line before each namespace
                // heading.
                builder.AppendFormat("{0}{0}\t{1}:", s_newLine, pair.Key);
                foreach (string type in pair.Value)
                {
                    // Type names are indented one level deeper than their namespace heading.
                    builder.AppendFormat("{0}\t\t{1}", s_newLine, type);
                }
            }
            builder.AppendFormat("{0}============================================================", s_newLine);

            return builder.ToString();
        }

        /// <summary>The for remarks.</summary>
        /// <param name="remarks">The remarks.</param>
        /// <returns>The remarks as a string</returns>
        private string ForRemarks(List<Home.Scripting.Documentation.Data.RemarkData> remarks)
        {
            StringBuilder builder = new StringBuilder();
            // The heading is followed by one indented line per remark in the form "severity :
            // text".
            builder.AppendFormat("{0}Remarks:", s_newLine);
            foreach (Home.Scripting.Documentation.Data.RemarkData remark in remarks)
            {
                builder.AppendFormat("{0}         \t{1} : {2}", s_newLine, remark.Severity, remark.Remark);
            }

            return builder.ToString();
        }

        /// <summary>The for type.</summary>
        /// <param name="typeData">
        /// The type data.
        /// </param>
        /// <returns>
        /// The type as a string
        /// </returns>
        private string ForType(TypeData typeData)
        {
            StringBuilder builder = new StringBuilder();

            // The sections follow a fixed order: header, constructors, remarks, methods,
            // properties, events, delegates, fields, then transformed external data, with a rule
            // line closing the whole block.
            builder.AppendFormat("{0}============================================================", s_newLine);
            builder.AppendFormat("{0}Name: \t{1}", s_newLine, typeData.Name);
            builder.AppendFormat("{0}Released: \t{1}", s_newLine, typeData.Version);
            builder.AppendFormat("{0}Details: \t{1}", s_newLine, typeData.Details);

            if (typeData.HasConstructors)
            {
                builder.AppendFormat("{0}Constructors:", s_newLine);
                foreach (ConstructorData constructorData in typeData.Constructors)
                {
                    builder.AppendFormat("{0}\t\t{1}", s_newLine, constructorData.Syntax);
                }
            }

            // Unlike the other sections, remarks are gated on the list's count rather than on a
            // Has flag.
            if (typeData.Remarks.Count > 0)
            {
                builder.Append(this.ForRemarks(typeData.Remarks));
            }

            if (typeData.HasMethods)
            {
                builder.AppendFormat("{0}Methods:", s_newLine);
                // Overloads share a name, so this records which names have been printed. Each name
                // appears once, and only the first printed overload's remarks are shown.
                Dictionary<string, bool> shownMethods = new Dictionary<string, bool>();
                foreach (MethodData methodData in typeData.Methods)
                {
                    // An undocumented overload does not record its name, so a later documented
                    // overload with the same name is still listed. For example, with overloads Run
                    // (undocumented) then Run (release), the second prints "Run".
                    if (!methodData.IsSetToStatus(LanvalioAccessType.ReleaseUnDocumented) && !shownMethods.ContainsKey(methodData.Name))
                    {
                        builder.AppendFormat("{0}\t\t{1}", s_newLine, methodData.Name);
                        if (methodData.Remarks.Count > 0)
                        {
                            foreach (Home.Scripting.Documentation.Data.RemarkData remark in methodData.Remarks)
                            {
                                // Remarks go on the same line as the method name, each as a
                                // bracketed "[severity:text]" pair.
                                builder.AppendFormat(" [{0}:{1}]", remark.Severity, remark.Remark);
                            }
                        }

                        shownMethods[methodData.Name] = true;
                    }
                }
            }

            if (typeData.HasProperties)
            {
                builder.AppendFormat("{0}Properties:", s_newLine);
                foreach (PropertyData propertyData in typeData.Properties)
                {
                    // Properties are listed with their details and inline remarks; no access
                    // filter is applied to them.
                    builder.AppendFormat("{0}\t\t{1} : {2}", s_newLine, propertyData.Name, propertyData.Details);
                    if (propertyData.Remarks.Count > 0)
                    {
                        foreach (Home.Scripting.Documentation.Data.RemarkData remark in propertyData.Remarks)
                        {
                            builder.AppendFormat(" [{0}:{1}]", remark.Severity, remark.Remark);
                        }
                    }
                }
            }

            if (typeData.HasEvents)
            {
                builder.AppendFormat("{0}Events:", s_newLine);
                foreach (EventData eventData in typeData.Events)
                {
                    builder.AppendFormat("{0}\t\t{1} : {2}", s_newLine, eventData.Name, eventData.Details);
                }
            }

            if (typeData.HasDelegates)
            {
                builder.AppendFormat("{0}Delegates:", s_newLine);
                foreach (DelegateData delegateData in typeData.Delegates)
                {
                    builder.AppendFormat("{0}\t\t{1}", s_newLine, delegateData.Name);
                }
            }

            if (typeData.HasFields)
            {
                builder.AppendFormat("{0}Fields:", s_newLine);
                foreach (Home.Scripting.Documentation.Data.FieldData fieldData in typeData.Fields)
                {
                    builder.AppendFormat("{0}\t\t{1} : {2}", s_newLine, fieldData.Name, fieldData.Description);
                }
            }

            // formatting of external data 
            foreach (string identifier in typeData.ExternalData.Data.Keys)
            {
                // determine if we have a stylesheet for this external data
                if (typeData.ExternalDataTransform.ContainsKey(identifier))
                {
                    // Only identifiers with a stylesheet entry get here; external data without one
                    // is left out of the output.
                    string transformFilename = typeData.ExternalDataTransform[identifier];             
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // The stylesheet is looked up by the stored filename among the embedded
                    // resources of the executing assembly. It is loaded and compiled again for
                    // each identifier on each call.
                    Stream stylesheetStream = EmbeddedHelper.GetEmbeddedResourceStream(assembly, transformFilename);
                   
                    XslCompiledTransform xslt = new XslCompiledTransform();
                    XmlReader reader = XmlReader.Create(stylesheetStream);
                    xslt.Load(reader);

                    // The stored value is raw XML text for this identifier, which becomes the
                    // transform's input.
                    string externalDataXml = typeData.ExternalData.Data[identifier].Value;

                    // parse the xml in
                    XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                    // Fragment conformance lets the data have several top-level elements or loose
                    // text instead of a single root.
                    settings.ConformanceLevel = ConformanceLevel.Fragment;

                    // write the document out
                    byte[] encodedString = new UTF8Encoding(true).GetBytes(externalDataXml.ToCharArray());
                    // The text is turned into UTF-8 bytes so the reader can parse it from a
                    // stream. GetBytes adds no byte-order mark, and the reader infers UTF-8 from
                    // the bytes themselves.
                    MemoryStream ms = new MemoryStream(encodedString);

                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                    // Fragment output lets the stylesheet emit plain text or several elements
                    // without a single root.
                    xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
                    xmlWriterSettings.Indent = false;
                    // With character checking off, characters that are not valid in XML pass
                    // through to the output instead of raising an error.
                    xmlWriterSettings.CheckCharacters = false;
                    // No XML declaration is written, so the transformed text joins the help output
                    // directly.
                    xmlWriterSettings.OmitXmlDeclaration = true;
                    xmlWriterSettings.Encoding = System.Text.Encoding.UTF8;

                    // pipe the xml through the transformer
                    StringBuilder outputXml = new StringBuilder();
                    // The reader consumes the memory stream, and the writer appends into
                    // outputXml, which is then merged into the main builder.
                    using (XmlReader xmlReader = XmlReader.Create(ms, settings))
                    {
                        using (XmlWriter xmlWriter = XmlWriter.Create(outputXml, xmlWriterSettings))
                        {
                            // The compiled stylesheet reads the entire input fragment and writes
                            // its result before the prefix fix-up below runs.
                            xslt.Transform(xmlReader, xmlWriter);

                            // The writer escapes ">" in text, so a ">>> " prefix produced by the
                            // stylesheet would come out as "&gt;&gt;&gt;"; this puts the line
                            // prefix back.
                            outputXml = outputXml.Replace("&gt;&gt;&gt;", ">>>");

                            // add the parsed content to the stringBuilder
                            builder.Append(outputXml.ToString());
                        }
                    }

                    // The memory stream is closed once the reader that read it has been disposed.
                    ms.Close();
                }
            }

            // A closing rule ends the type block whether or not any optional sections were
            // written.
            builder.AppendFormat("{0}============================================================", Documentation.s_newLine);
            return builder.ToString();
        }

        /// <summary>The for method of type.</summary>
        /// <param name="typeData">
        /// The type data.
        /// </param>
        /// <param name="methodName">
        /// The method name.
        /// </param>
        /// <returns>
        /// The method as a string
        /// </returns>
        private string ForMethodOfType(TypeData typeData, string methodName)
        {
            // The public entry point passes only records it found, but this guard turns a null
            // record into an empty string.
            if (typeData == null)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();

            // All entries the type returns for this name are printed, so each overload gets its
            // own block.
            List<MethodData> methodDatas = typeData.GetMethods(methodName);
            // When nothing matches, the result is empty, with no header line.
            if (methodDatas.Count > 0)
            {
                builder.AppendFormat("{0}============================================================", s_newLine);
                builder.AppendFormat("{0}Type       : {1}", s_newLine, typeData.Name);

                foreach (MethodData methodData in methodDatas)
                {
                    // A dashed rule separates one overload's block from the next, while the solid
                    // rules wrap the whole set.
                    builder.AppendFormat("{0}------------------------------------------------------------", s_newLine);
                    builder.AppendFormat("{0}Name       : {1}", s_newLine, methodData.Name);
                    builder.AppendFormat("{0}Released   : {1}", s_newLine, methodData.Version);
                    builder.AppendFormat("{0}Details    : {1}", s_newLine, methodData.Details);
                    builder.AppendFormat("{0}Syntax     : {1}", s_newLine, methodData.Syntax);
                    if (methodData.Remarks.Count > 0)
                    {
                        builder.AppendFormat("{0}Remarks    :", s_newLine);
                        foreach (Home.Scripting.Documentation.Data.RemarkData remark in methodData.Remarks)
                        {
                            // Method remarks go on their own indented lines, unlike the inline
                            // brackets in the type listing.
                            builder.AppendFormat("{0}             {1} : {2}", s_newLine, remark.Severity, remark.Remark);
                        }
                    }

                    foreach (ParameterData parameterData in methodData.Parameters)
                    {
                        // Each parameter line reads "Parameter index: type || name || description"
                        // in the order the method record holds them.
                        builder.AppendFormat("{0}Parameter {1}: {2} || {3} || {4}", s_newLine, parameterData.Index, parameterData.Type, parameterData.Name, parameterData.Description);
                    }

                    // The Returns line is written only when the method reports a return value.
                    if (methodData.HasReturnValue)
                    {
                        builder.AppendFormat("{0}Returns    : {1} || {2}", s_newLine, methodData.ReturnValue.Type, methodData.ReturnValue.Description);
                    }
                }

                builder.AppendFormat("{0}============================================================", s_newLine);
            }

            return builder.ToString();
        }
    }
}
