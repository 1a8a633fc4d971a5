/*
 * Turns one reflected type into a TypeData documentation record and registers itself for attribute
 * validation. Parse drops delegates and types not marked for Release access. It then fills in the
 * name, namespace, inheritance chain and fields, and sends each type-level attribute to a handler
 * from a table keyed by exact attribute type. Constructors, methods, properties, events and nested
 * delegates go to their own parsers. Handlers record their attribute type in ProvidedTypes (the
 * example handler only when its resource is found), and the validator later checks that table
 * against RequiredTypes, so its results depend on Parse having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.IO;
using Home.Scripting.Documentation.Data;
using Home.Scripting.Data;
using Home.Scripting.Attributes;
using Home.Scripting.Validation;
using Home.Scripting.Parser;
using Home.Core.Embedded;


// Reflects across each type and hands off methods,properties etc to the other parsers
namespace Home.Scripting.Parser
{
    /// <summary>
    /// Implements IValidatable through RequiredTypes, ProvidedTypes and Identifier, which
    /// DocumentationValidator reads after Parse has added this parser to it.
    /// </summary>
    public class TypeParser:IValidatable
    {
        /// <summary>
        /// The reflected type; its assembly is where the example, test and data-stylesheet
        /// resources are searched.
        /// </summary>
        private Type m_type;
        /// <summary>
        /// Attribute types the validator expects this type to carry; the constructor fills it with
        /// seven entries.
        /// </summary>
        private List<Type>m_requiredTypes;
        /// <summary>
        /// Maps an attribute's exact runtime type to the handler that copies its data into
        /// TypeData; Parse looks up by GetType() only, so a subclass of a listed attribute gets no
        /// handler.
        /// </summary>
        private Dictionary<Type, TypeAttributeHandler> m_attributeHandlers;
        /// <summary>
        /// Starts empty and is filled as handlers run during Parse; the validator reports any
        /// required type absent from it as missing.
        /// </summary>
        private Dictionary<Type, bool> m_providedTypes;

        /// <summary>
        /// Builds the dispatch table and the required list. A new attribute needs a handler entry
        /// to be read at all, and needs a RequiredTypes entry only if its absence should be
        /// reported.
        /// </summary>
        public TypeParser(Type type)
        {
            m_type = type;

            m_attributeHandlers = new Dictionary<Type, TypeAttributeHandler>();

            //Add new handlers in this statement
            m_attributeHandlers[typeof(LanvalioAccessAttribute)] = HandleAccessAttribute;
            m_attributeHandlers[typeof(LanvalioAuthorAttribute)] = HandleAuthorAttribute;
            m_attributeHandlers[typeof(LanvalioSeeAlsoAttribute)] = HandleSeeAlsoAttribute;
            m_attributeHandlers[typeof(LanvalioTestAttribute)] = HandleTestAttribute;
            m_attributeHandlers[typeof(LanvalioExampleAttribute)] = HandleExampleAttribute;
            m_attributeHandlers[typeof(LanvalioClassDocAttribute)] = HandleDocumentAttribute;
            m_attributeHandlers[typeof(LanvalioVersionAttribute)] = HandleVersionAttribute;
            m_attributeHandlers[typeof(LANVALIOLibraryAttribute)] = HandleLibraryAttribute;
            m_attributeHandlers[typeof(LanvalioDelegateDocAttribute)] = HandleDelegateAttribute;
            m_attributeHandlers[typeof(LanvalioEnumDocAttribute)] = HandleEnumAttribute;
            m_attributeHandlers[typeof(LanvalioRemarkAttribute)] = HandleRemarkAttribute;
            m_attributeHandlers[typeof(LanvalioEmbeddedDataAttribute)] = HandleEmbeddedDataAttribute;
            m_attributeHandlers[typeof(LanvalioExternalDataAttribute)] = HandleExternalDataAttribute;


            //same for validation
            m_requiredTypes = new List<Type>();
            // Remark, SeeAlso, delegate-doc, enum-doc, embedded-data and external-data attributes
            // have handlers but no entry here, so lacking them is never reported. An enum also
            // cannot satisfy the ClassDoc requirement with its enum-doc attribute, since that
            // handler marks a different type.
            m_requiredTypes.Add(typeof(LanvalioAccessAttribute));
            m_requiredTypes.Add(typeof(LanvalioAuthorAttribute));
            m_requiredTypes.Add(typeof(LanvalioTestAttribute));
            m_requiredTypes.Add(typeof(LanvalioExampleAttribute));
            m_requiredTypes.Add(typeof(LanvalioClassDocAttribute));
            m_requiredTypes.Add(typeof(LanvalioVersionAttribute));
            m_requiredTypes.Add(typeof(LANVALIOLibraryAttribute));
            m_providedTypes = new Dictionary<Type, bool>();
        }

        /// <summary>
        /// Transforms an XML file on disk with an XSLT stylesheet embedded in the reflected type's
        /// assembly, and stores the output as raw markup under the attribute's Identifier. Nothing
        /// is stored if the stylesheet resource or the file is missing, but the attribute is still
        /// marked provided.
        /// </summary>
        public void HandleExternalDataAttribute(Attribute attribute, TypeData type)
        {
            LanvalioExternalDataAttribute externalDataAttribute = (attribute as LanvalioExternalDataAttribute);

            // Paths are written with slashes but embedded resource names use dots, hence the
            // Replace before matching; for example "Styles/table.xsl" becomes "Styles.table.xsl".
            string xslFile = EmbeddedHelper.ResolveResourceOfName(m_type.Assembly, externalDataAttribute.Stylesheet.Replace("/","."));

            if (string.IsNullOrEmpty(xslFile) == false && string.IsNullOrEmpty(externalDataAttribute.Filepath) == false &&
                File.Exists(externalDataAttribute.Filepath))
            {
                Stream source = EmbeddedHelper.GetEmbeddedResourceStream(m_type.Assembly, xslFile);
                
                if (source != null)
                {
                    XslCompiledTransform transform = new XslCompiledTransform();

                    transform.Load(XmlReader.Create(source));

                    StringBuilder extraHtml = new StringBuilder();
                    XmlWriterSettings settings = new XmlWriterSettings();

                    // Fragment conformance lets the stylesheet emit text or several top-level
                    // elements without a single root, which a document-level writer would reject.
                    settings.ConformanceLevel = ConformanceLevel.Fragment;

                    transform.Transform(externalDataAttribute.Filepath, XmlWriter.Create(extraHtml, settings));

                    // Wrapped in RawString so that XML serialization writes the markup verbatim
                    // instead of escaping it as text.
                    RawString externalDataString = new RawString();
                    externalDataString.Value = extraHtml.ToString();

                    // Uses indexer assignment, so a second attribute with the same Identifier
                    // replaces the first one's output.
                    type.ExternalData.Data[externalDataAttribute.Identifier] = externalDataString;

                    //Now fill in the help
                    if (externalDataAttribute.HelpStylesheet != null)
                    {
                        //This is a huge kluge.  
                        Assembly executingAssembly = Assembly.GetExecutingAssembly();

                        //Find the matching assymbly
                        string helpStylesheet = EmbeddedHelper.ResolveResourceOfName(executingAssembly, externalDataAttribute.HelpStylesheet.Replace("/", "."));

                        //Feed the help for display

                        if (helpStylesheet != null)
                        {
                            // Stores the resolved resource name, not the stylesheet's contents;
                            // the lookup searches the executing assembly, the one containing this
                            // parser, not the reflected type's assembly.
                            type.ExternalDataTransform[externalDataAttribute.Identifier] = helpStylesheet;
                        }
                    }
                }
            }

            m_providedTypes[externalDataAttribute.GetType()] = true;
        }

        /// <summary>
        /// Works like the external-data handler, but the XML comes from an embedded resource in a
        /// second assembly named by the attribute, while the stylesheet is still searched in the
        /// reflected type's assembly. The output lands in the same ExternalData table, so the two
        /// attribute kinds share one Identifier space.
        /// </summary>
        public void HandleEmbeddedDataAttribute(Attribute attribute, TypeData type)
        {
            LanvalioEmbeddedDataAttribute embeddedDataAttribute = (attribute as LanvalioEmbeddedDataAttribute);

            // LoadFrom throws when the assembly cannot be loaded, so this null check does not
            // catch a missing file. The name is taken beside the reflected type's assembly (bin/),
            // not the working folder the program was started from.
            Assembly assembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(m_type.Assembly.Location), embeddedDataAttribute.AssemblyName));

            if (assembly != null)
            {
                string xmlFile = EmbeddedHelper.ResolveResourceOfName(assembly, embeddedDataAttribute.Filepath.Replace("/", "."));
                string xslFile = EmbeddedHelper.ResolveResourceOfName(m_type.Assembly, embeddedDataAttribute.Stylesheet.Replace("/", "."));

                if ((string.IsNullOrEmpty(xmlFile) == false) && (string.IsNullOrEmpty(xslFile) == false))
                {
                    Stream source = EmbeddedHelper.GetEmbeddedResourceStream(assembly, xmlFile);
                    Stream transformStream = EmbeddedHelper.GetEmbeddedResourceStream(m_type.Assembly, xslFile);

                    // Both streams must resolve; if either is missing, nothing is stored, but the
                    // attribute is still marked provided below.
                    if ((source != null) && (transformStream != null))
                    {
                        StringBuilder extraHtml = new StringBuilder();

                        XslCompiledTransform transform = new XslCompiledTransform();
                        transform.Load(XmlReader.Create(transformStream));

                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.ConformanceLevel = ConformanceLevel.Fragment;
                        
                        // Unlike the external-data handler, the source here is an XmlReader over
                        // the embedded stream rather than a file path.
                        transform.Transform(XmlReader.Create(source), XmlWriter.Create(extraHtml, settings));

                        RawString extraData = new RawString();
                        extraData.Value = extraHtml.ToString();
                        type.ExternalData.Data[embeddedDataAttribute.Identifier] = extraData;

                        //Now fill in the help
                        if (embeddedDataAttribute.HelpStylesheet != null)
                        {
                            //This is a huge kluge.  
                            Assembly executingAssembly = Assembly.GetExecutingAssembly();

                            //Find the matching assymbly
                            string helpStylesheet = EmbeddedHelper.ResolveResourceOfName(executingAssembly, embeddedDataAttribute.HelpStylesheet.Replace("/", "."));

                            //Feed the help for display
                            if (helpStylesheet != null)
                            {
                                type.ExternalDataTransform[embeddedDataAttribute.Identifier] = helpStylesheet;
                            }
                        }
                    }
                }
            }

            m_providedTypes[embeddedDataAttribute.GetType()] = true;
        }
        /// <summary>
        /// Appends one RemarkData for each remark attribute dispatched, so several remarks
        /// accumulate instead of replacing each other.
        /// </summary>
        public void HandleRemarkAttribute(Attribute attribute, TypeData type)
        {
            LanvalioRemarkAttribute remarkAttribute = (attribute as LanvalioRemarkAttribute);
            
            // Enum.GetName on the value's own enum type yields the member name, so a member named
            // Warning would give "Warning"; a value that matches no named member yields null.
            string severity = Enum.GetName(remarkAttribute.Severity.GetType(), remarkAttribute.Severity);

            type.Remarks.Add(new RemarkData(severity, remarkAttribute.Remark));
            
            m_providedTypes[remarkAttribute.GetType()] = true;
        }

        public void HandleAccessAttribute(Attribute attribute, TypeData type)
        {
            LanvalioAccessAttribute accessAttribute = (attribute as LanvalioAccessAttribute);
            // Status holds the access level's enum name, for example "Release".
            type.Status = Enum.GetName(typeof(LanvalioAccessType), accessAttribute.ScriptAccessType);
            m_providedTypes[accessAttribute.GetType()] = true;
        }

        public void HandleLibraryAttribute(Attribute attribute, TypeData type)
        {
            LANVALIOLibraryAttribute libraryAttribute = (attribute as LANVALIOLibraryAttribute);
            type.Library = libraryAttribute.LibraryName;
            m_providedTypes[libraryAttribute.GetType()] = true;
        }

        public void HandleAuthorAttribute(Attribute attribute, TypeData type)
        {
            LanvalioAuthorAttribute authorAttribute = (attribute as LanvalioAuthorAttribute);
            // Copies Email into a new list, so later changes to the attribute's collection do not
            // reach TypeData.
            type.Author = new List<string>(authorAttribute.Email);
            m_providedTypes[authorAttribute.GetType()] = true;
        }

        public void HandleSeeAlsoAttribute(Attribute attribute, TypeData type)
        {
            LanvalioSeeAlsoAttribute seeAlsoAttribute = (attribute as LanvalioSeeAlsoAttribute);

            List<string> list = new List<string>();
            // Stores full names with the namespace, for example "Ns.Widget" rather than "Widget";
            // a second SeeAlso attribute would replace this list.
            foreach (Type declaringType in seeAlsoAttribute.AssociatedTypes)
            {
                list.Add(declaringType.FullName);
            }

            type.AssociatedTypes = list;
            m_providedTypes[seeAlsoAttribute.GetType()] = true;
        }

        /// <summary>
        /// Reads the embedded test script into TypeData and marks the attribute provided whether or
        /// not the resource name resolved.
        /// </summary>
        public void HandleTestAttribute(Attribute attribute, TypeData type)
        {
           
            LanvalioTestAttribute testAttribute = (attribute as LanvalioTestAttribute);
            string resourceName = EmbeddedHelper.ResolveResourceOfName(m_type.Assembly, testAttribute.Filepath.Replace("/", "."));
            type.Test =  EmbeddedHelper.ReadEmbeddedContents(m_type.Assembly, resourceName);
            m_providedTypes[testAttribute.GetType()] = true;
        }

        public void HandleExampleAttribute(Attribute attribute, TypeData type)
        {
            
            LanvalioExampleAttribute exampleAttribute = (attribute as LanvalioExampleAttribute);
            string resourceName = EmbeddedHelper.ResolveResourceOfName(m_type.Assembly, exampleAttribute.Filepath.Replace("/", "."));
            // Returns before marking the attribute provided, so when the resource cannot be found
            // the validator reports the example attribute as missing even though the type carries
            // it.
            if (string.IsNullOrEmpty(resourceName))
            {
                return;
            }
            
            type.Example = EmbeddedHelper.ReadEmbeddedContents(m_type.Assembly, resourceName);
            m_providedTypes[exampleAttribute.GetType()] = true;
        }

        public void HandleEnumAttribute(Attribute attribute, TypeData type)
        {
            LanvalioEnumDocAttribute enumAttribute = (attribute as LanvalioEnumDocAttribute);
            type.Details = enumAttribute.Description;
            m_providedTypes[enumAttribute.GetType()] = true;
        }

        public void HandleDocumentAttribute(Attribute attribute, TypeData type)
        {
            LanvalioClassDocAttribute documentAttribute = (attribute as LanvalioClassDocAttribute);
            // Enum, class and delegate doc attributes all write Details, so if a type carried more
            // than one, the last one dispatched wins.
            type.Details = documentAttribute.Description;
            m_providedTypes[documentAttribute.GetType()] = true;
        }

        public void HandleVersionAttribute(Attribute attribute, TypeData type)
        {
            LanvalioVersionAttribute versionAttribute = (attribute as LanvalioVersionAttribute);
            type.Version = versionAttribute.Version.ToString();
            m_providedTypes[versionAttribute.GetType()] = true;
        }

        public void HandleDelegateAttribute(Attribute attribute, TypeData type)
        {
            LanvalioDelegateDocAttribute delegateAttribut = (attribute as LanvalioDelegateDocAttribute);
            type.Details = delegateAttribut.Description;
            m_providedTypes[delegateAttribut.GetType()] = true;
        }

        /// <summary>
        /// Returns null, and registers nothing, for delegates, for types without their own access
        /// attribute, and for access levels other than Release. Otherwise it registers this parser
        /// with the validator before any handler runs and returns the filled TypeData; member
        /// parsers receive the same validator.
        /// </summary>
        public TypeData Parse(DocumentationValidator documentationValidator)
        {
            if (m_type.BaseType == typeof(MulticastDelegate))
            {
                return null;
            }

            // inherit is false here, so an access attribute on a base class does not qualify a
            // derived type; the dispatch loop below passes true.
            object[] o = m_type.GetCustomAttributes(typeof(LanvalioAccessAttribute), false);

            if (o.Length == 0)
            {
                return null;
            }

            LanvalioAccessAttribute accessAttribute = (o[0] as LanvalioAccessAttribute);

            if (accessAttribute.ScriptAccessType != LanvalioAccessType.Release)
            {
                return null;
            }
            
            //If we got this far, add this thing so that it will be built.
            documentationValidator.Add(this);

            TypeData typeData = new TypeData();
            // Strips the namespace from FullName but keeps nesting markers; for example
            // "Ns.Outer+Inner" becomes "Outer+Inner".
            typeData.Name = m_type.FullName.Replace(m_type.Namespace + ".", "");
            
            //Remove a "generic identifier" from the type name
            if (m_type.ContainsGenericParameters)
            {
                int genericArgCount = m_type.GetGenericArguments().Length;
                string identifier = "`" + genericArgCount.ToString();
                // An open generic type named "Cache`2" with two arguments gives the identifier
                // "`2", and its name becomes "Cache". EndsWith leaves the name unchanged when the
                // suffix differs, as for a nested type whose argument count includes the outer
                // type's parameters.
                if (typeData.Name.EndsWith(identifier))
                {
                    typeData.Name = typeData.Name.Substring(0, typeData.Name.Length - identifier.Length);
                }
            }

            typeData.Namespace = m_type.Namespace;
            // Reflection shows a static class as both abstract and sealed, and no other class can
            // be both.
            typeData.IsStatic = (m_type.IsAbstract && m_type.IsSealed);

            //Build the class inheritance
            if (m_type.IsClass)
            {
                List<string> hierarchy = new List<string>();
                // Walks BaseType up to null and then reverses, so the root comes first: a class
                // Widget deriving from Base gives [System.Object, Ns.Base, Ns.Widget].
                for (Type scan = m_type; scan != null; scan = scan.BaseType)
                {
                    hierarchy.Add(scan.FullName);
                }
                hierarchy.Reverse();
                typeData.InheritHierarchy = hierarchy;
            }
            
            //Check for fields
            if (m_type.IsEnum || m_type.IsClass)
            {
                // Parameterless GetFields returns public fields only; for an enum these include
                // its named values.
                foreach (FieldInfo field in m_type.GetFields())
                {
                    FieldParser parser = new FieldParser(m_type, field);
                    FieldData data = parser.Parse(documentationValidator);
                    if (data != null)
                    {
                        typeData.Fields.Add(data);
                    }
                }
            }

            //GetCustomAttribute of the type and act if we have a handler
            foreach (Attribute attribute in m_type.GetCustomAttributes(typeof(Attribute), true))
            {
                // Passing true can also yield attributes inherited from base classes, so a derived
                // type may pick up a base's author or doc attributes; dispatch matches the exact
                // runtime type.
                if (m_attributeHandlers.ContainsKey(attribute.GetType()))
                {
                    m_attributeHandlers[attribute.GetType()](attribute, typeData);
                }
            }
            
            //Get the constructors
            if (m_type.IsClass)
            {
                // GetConstructors with no flags returns public instance constructors only.
                foreach (ConstructorInfo constructor in m_type.GetConstructors())
                {
                    ConstructorParser parser = new ConstructorParser(m_type, constructor);
                    ConstructorData data = parser.Parse(documentationValidator);
                    if (data != null)
                    {
                        typeData.Constructors.Add(data);
                    }
                }

                //Go through public methods
                Dictionary<Type, List<MethodInfo>> methods = new Dictionary<Type, List<MethodInfo>>();
                //The MethodInfo vector for instance methods
                methods[m_type] = new List<MethodInfo>(m_type.GetMethods(BindingFlags.Public | BindingFlags.Instance));
                //Add the Methodinfo vector for static methods
                methods[m_type].AddRange(m_type.GetMethods(BindingFlags.Public | BindingFlags.Static));
                
                //Get the properties
                Dictionary<Type, List<PropertyInfo>> properties = new Dictionary<Type, List<PropertyInfo>>();
                // Each of these dictionaries holds a single key, the reflected type, which every
                // member parser receives as the declaring type; inherited public instance members
                // are included by these reflection calls.
                properties[m_type] = new List<PropertyInfo>(m_type.GetProperties(BindingFlags.Public | BindingFlags.Instance));
                properties[m_type].AddRange(m_type.GetProperties(BindingFlags.Public | BindingFlags.Static));

                Dictionary<Type, List<EventInfo>> events = new Dictionary<Type, List<EventInfo>>();
                //Get the events
                events[m_type] = new List<EventInfo>(m_type.GetEvents(BindingFlags.Public | BindingFlags.Instance));
                events[m_type].AddRange(m_type.GetEvents(BindingFlags.Public | BindingFlags.Static));

                foreach (KeyValuePair<Type, List<MethodInfo>> methodPair in methods)
                {
                    foreach (MethodInfo method in methodPair.Value)
                    {
                        MethodParser parser = new MethodParser(methodPair.Key, method);
                        MethodData data = parser.Parse(documentationValidator);
                        if (data != null)
                        {
                            typeData.Methods.Add(data);
                        }
                    }
                }

                foreach (KeyValuePair<Type, List<PropertyInfo>> propertyPair in properties)
                {
                    foreach (PropertyInfo property in propertyPair.Value)
                    {
                        PropertyParser parser = new PropertyParser(propertyPair.Key, property);
                        PropertyData data = parser.Parse(documentationValidator);
                        if (data != null)
                        {
                            typeData.Properties.Add(data);
                        }
                    }
                }

                foreach (KeyValuePair<Type, List<EventInfo>> eventPair in events)
                {
                    foreach (EventInfo eventInfo in eventPair.Value)
                    {
                        EventParser parser = new EventParser(eventPair.Key, eventInfo);
                        EventData data = parser.Parse(documentationValidator);
                        typeData.Events.Add(data);
                    }
                }
            }
            //Get the delegates
            foreach (Type type in m_type.GetNestedTypes())
            {
                // Only nested delegate types are documented here, for any kind of outer type; this
                // loop skips other nested types.
                if (type.BaseType == typeof(MulticastDelegate))
                {
                    // The outer type is passed as the declaring type, in the same way the other
                    // member parsers receive m_type.
                    DelegateParser parser = new DelegateParser(m_type, type);
                    DelegateData data = parser.Parse(documentationValidator);
                    if (data != null)
                    {
                        typeData.Delegates.Add(data);
                    }
                }
            }

            return typeData;
        }
        public List<Type> RequiredTypes
        {
            get { return m_requiredTypes; }
        }

        public Dictionary<Type, bool> ProvidedTypes
        {
            get { return m_providedTypes; }
        }

        /// <summary>
        /// Used in the validator's messages, for example "type Widget"; it uses Name, so generic
        /// types keep their backtick suffix, such as "Cache`2".
        /// </summary>
        public string Identifier
        {
            get { return string.Format("type {0}", m_type.Name); }
        }


    }
}
