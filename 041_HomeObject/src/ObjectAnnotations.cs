/*
 * Builds a per-type lookup of editing and catalogue rules from the XML annotation nodes attached
 * to a DomComplexType. The constructor does all the work: it walks the annotation nodes once and
 * sorts each recognised node, by node name, into a list or dictionary keyed mostly by element
 * (property) name, and after that the query methods only read those collections. UI editors and
 * type converters are created by reflection when the constructor runs. Display names resolve in
 * three steps: an explicit displayname, then a reflected MethodSpec, then a generated "Capitals
 * And Spaces" form. Keys of the form "name : suffix" are cut back to "name" by the category,
 * description and converter lookups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Pridaren.Dom;
using Pridaren.Dom.Internal;
using System.ComponentModel;
using System.Drawing.Design;

namespace Home.Object
{
    public class ObjectAnnotations
    {
        /// <summary>
        /// All collections are filled here and nothing else adds to them, so a type's rules are
        /// fixed once it is built. Dictionaries filled with Add throw ArgumentException when one
        /// element is annotated twice for the same kind of rule (uieditor, converter, enum,
        /// warning, list, custom_cat_entry, display_name_converter). objecteditor.property keeps
        /// the first occurrence and objecteditor.object keeps the last.
        /// </summary>
        public ObjectAnnotations(DomComplexType type)
        {
            // lists
            m_localised = new List<string>();
            m_readOnly = new List<string>();
            m_sequential = new List<string>();
            m_uiEditors = new Dictionary<string, UITypeEditor>();
            m_converters = new Dictionary<string, TypeConverter>();
            m_warningMessages = new Dictionary<string, PropertyWarningMessage>();
            m_enumerations =  new Dictionary<string, string[]>();
            m_propertyDetails = new Dictionary<string, PropertyDetails>();
            m_filenames  = new List<string>();
            m_metadata = new List<string>();
            m_customCatEntryNames = new Dictionary<string, string>();
            m_displayNameConverters = new Dictionary<string, MethodSpec>();
            m_resources = new List<string>();
            m_odcData = new List<string>();
            m_object = new Dictionary<string, string>();
            m_excludeFromCatalogue = new List<string>();
            m_removeEmpty = new List<string>();
            m_listTypes = new Dictionary<string, char>();
            m_duplicate = new List<DuplicateProperty>();
            m_excludeIfMissing = new List<string>();
            m_propertyDescriptions = new Dictionary<string, Dictionary<string, string>>();
            m_enumtypes = new Dictionary<string, string>();
            m_maxLength = new Dictionary<string, string>();

            // create the lists
            m_types = new Dictionary<string, DomComplexType>();

            // m_types maps each child's reference name to that child's complex type, which
            // GetComplexType later returns. It comes from the type's children, not from its
            // annotations.
            foreach (DomMetaElement child in type.Children)
            {
                DomMetaRef r = child as Pridaren.Dom.Internal.DomMetaRef;
                m_types.Add(r.Name, child.Type);
            }

            // Each node's Name picks the bucket it goes into. Names matching no branch are
            // ignored, and a node lacking a required attribute is skipped without error.
            foreach (XmlNode entryNode in ((Pridaren.Dom.Internal.DomAnnotated)type).Annotation)
            {
                if (entryNode.Name == "objecteditor.localised")
                {
                    // get the attribute which describes the element
                    if (entryNode.Attributes["element"] != null)
                    {
                        m_localised.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "objecteditor.readonly")
                {
                    if (entryNode.Attributes["element"] != null)
                    {
                        m_readOnly.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "objecteditor.sequential")
                {
                    if (entryNode.Attributes["element"] != null)
                    {
                        m_sequential.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "objecteditor.property.uieditor")
                {
                    if ((entryNode.Attributes["element"] != null) && (entryNode.Attributes["uieditor"] != null))
                    {
                        object instance = null;
                        string[] args = null;
                        string argsString = entryNode.Attributes["uieditor"].Value;
                        // The uieditor value has the form "TypeName" or "TypeName:arg1,arg2". For
                        // example, "My.Editor:a,b" gives the type name "My.Editor" and the args
                        // ["a","b"], while "My.Editor:" leaves args null, so the parameterless
                        // constructor is used.
                        int i = argsString.IndexOf(":");
                        if (i >= 0)
                        {
                            string argsValue = argsString.Substring(i + 1);
                            argsString = argsString.Remove(i);
                            if (argsValue != string.Empty)
                            {
                                args = argsValue.Split(new char[] { ',' });
                            }
                        }

                        // If the type name cannot be resolved, the exception ends the constructor,
                        // so one bad editor annotation stops the whole type from loading.
                        Type editorType = Type.GetType(argsString);
                        if (editorType == null)
                        {
                            throw new Exception("Failed to find uieditor type '" + argsString + "' for element '" + entryNode.Attributes["element"].Value + "'");
                        }
                        if (args != null)
                        {
                            // The arguments are passed as strings, so the editor type needs a
                            // constructor taking that many string parameters.
                            instance = Activator.CreateInstance(editorType, (object[])args);
                        }
                        else
                        {
                            instance = Activator.CreateInstance(editorType);
                        }

                        // An instance that is not a UITypeEditor is dropped without being
                        // recorded.
                        if ((instance != null) && (instance is UITypeEditor))
                        {
                            UITypeEditor editor = instance as UITypeEditor;
                            m_uiEditors.Add(entryNode.Attributes["element"].Value, editor);
                        }
                    }
                }
                else if (entryNode.Name == "objecteditor.property.converter")
                {
                    if ((entryNode.Attributes["element"] != null) && (entryNode.Attributes["converter"] != null))
                    {
                        object instance = null;
                        string[] args = null;
                        string argsString = entryNode.Attributes["converter"].Value;
                        // The parsing rules are the same as for uieditor: a type name, optionally
                        // followed by ':' and comma-separated string constructor arguments.
                        int i = argsString.IndexOf(":");
                        if (i >= 0)
                        {
                            string argsValue = argsString.Substring(i + 1);
                            argsString = argsString.Remove(i);
                            if (argsValue != string.Empty)
                            {
                                args = argsValue.Split(new char[] { ',' });
                            }
                        }

                        Type converterType = Type.GetType(argsString);
                        if (converterType == null)
                        {
                            // An unresolved converter type aborts construction in the same way as
                            // an unresolved editor type.
                            throw new Exception("Failed to find converter type '" + argsString + "' for element '" + entryNode.Attributes["element"].Value + "'");
                        }
                        if (args != null)
                        {
                            instance = Activator.CreateInstance(converterType, (object[])args);
                        }
                        else
                        {
                            instance = Activator.CreateInstance(converterType);
                        }

                        // A created object that is not a TypeConverter is discarded without being
                        // recorded.
                        if ((instance != null) && (instance is TypeConverter))
                        {
                            TypeConverter converter = instance as TypeConverter;
                            m_converters.Add(entryNode.Attributes["element"].Value, converter);
                        }
                    }
                }
                else if (entryNode.Name == "objecteditor.enum")
                {
                    // Both element and values are required. The optional type and maxLength
                    // attributes are recorded only alongside a valid enum.
                    if ((entryNode.Attributes["element"] != null)
                        && (entryNode.Attributes["values"] != null))
                    {
                        // alias the list, for convenient comma delimited values from a single string
                        string[] values = entryNode.Attributes["values"].Value.Split(
                            new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                        m_enumerations.Add(entryNode.Attributes["element"].Value, values);
                        // The value of type is stored, but IsFloatDropDown tests only whether the
                        // key exists, so the presence of this attribute alone makes it return
                        // true.
                        if (entryNode.Attributes["type"] != null)
                        {
                            m_enumtypes.Add(entryNode.Attributes["element"].Value, entryNode.Attributes["type"].Value);
                        }

                        if (entryNode.Attributes["maxLength"] != null)
                        {
                            // maxLength is kept as text and converted only when MaxLength is
                            // called.
                            m_maxLength.Add(entryNode.Attributes["element"].Value, entryNode.Attributes["maxLength"].Value);
                        }
                    }
                }
                else if (entryNode.Name == "objecteditor.warning")
                {
                    // and things that are <objecteditor.warnings>
                    // have <element=""> and <trigger_value=""> and <message="">
                    // and are given to a new PropertyWarningMessage instance, which is then added to m_warningMessages
                    if ((entryNode.Attributes["element"] != null)
                        && (entryNode.Attributes["trigger_value"] != null)
                        && (entryNode.Attributes["message"] != null))
                    {
                        string triggerValue = entryNode.Attributes["trigger_value"].Value;
                        string warningMessage = entryNode.Attributes["message"].Value;

                        // One warning is kept per element. A second warning node for the same
                        // element throws from Add.
                        PropertyWarningMessage propertyWarningMessage = new PropertyWarningMessage(triggerValue, warningMessage);
                        m_warningMessages.Add(entryNode.Attributes["element"].Value, propertyWarningMessage);
                    }


                }
                else if (entryNode.Name == "objecteditor.list")
                {
                    if (entryNode.Attributes["element"] != null)
                    {
                        string name = entryNode.Attributes["element"].Value;
                        if (!String.IsNullOrEmpty(name))
                        {
                            // The delimiter defaults to a space. Only the first character of a
                            // delimiter attribute is used, so ";;" gives ';', and an empty
                            // attribute keeps the space.
                            char delimiter = ' ';
                            if (entryNode.Attributes["delimiter"] != null)
                            {
                                string delimiterValue = entryNode.Attributes["delimiter"].Value;
                                if (!String.IsNullOrEmpty(delimiterValue))
                                {
                                    delimiter = delimiterValue[0];
                                }
                            }
                            m_listTypes.Add(name, delimiter);
                        }

                    }
                }
                else if (entryNode.Name == "objecteditor.path")
                {
                    if (entryNode.Attributes["element"] != null)
                    {
                        m_filenames.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "objecteditor.metadata")
                {
                    // This entry is keyed by its category attribute, not by an element, and is
                    // exposed through the Metadata list.
                    if (entryNode.Attributes["category"] != null)
                    {
                        m_metadata.Add(entryNode.Attributes["category"].Value);
                    }
                }
                else if (entryNode.Name == "objecteditor.custom_cat_entry")
                {
                    if ((entryNode.Attributes["metadata_item"] != null)
                        && (entryNode.Attributes["catalogue_entry"] != null))
                    {
                        string metadataItem = entryNode.Attributes["metadata_item"].Value;
                        string catEntry = entryNode.Attributes["catalogue_entry"].Value;

                        // The name mapping is read by GetCatalogueEntryName when catalogue entries
                        // are built.
                        m_customCatEntryNames.Add(metadataItem, catEntry);
                    }

                }
                else if (entryNode.Name == "objecteditor.display_name_converter")
                {
                    // All four attributes are required. The args string is split on commas later,
                    // in the MethodSpec constructor.
                    if ((entryNode.Attributes["element"] != null)
                        && (entryNode.Attributes["type"] != null)
                        && (entryNode.Attributes["method"] != null)
                        && (entryNode.Attributes["args"] != null))
                    {
                        string element = entryNode.Attributes["element"].Value;
                        string type2 = entryNode.Attributes["type"].Value;
                        string method = entryNode.Attributes["method"].Value;
                        string args = entryNode.Attributes["args"].Value;

                        m_displayNameConverters.Add(element, new MethodSpec(type2, method, args));
                    }

                }
                else if (entryNode.Name == "objecteditor.duplicate")
                {
                    // Repeats are allowed because this is a list. A duplicate with no target or an
                    // empty target points at itself, so name "size" gives
                    // DuplicateProperty("size","size").
                    XmlAttribute name = entryNode.Attributes["name"];
                    if ((name != null) && !String.IsNullOrEmpty(name.Value))
                    {
                        XmlAttribute target = entryNode.Attributes["target"];
                        if ((target != null) && !String.IsNullOrEmpty(target.Value))
                        {
                            m_duplicate.Add(new DuplicateProperty(name.Value, target.Value));
                        }
                        else
                        {
                            m_duplicate.Add(new DuplicateProperty(name.Value, name.Value));
                        }
                    }
                }
                else
                if (entryNode.Name == "objecteditor.property")
                {
                    // The first property node for an element wins and later ones are skipped.
                    // Category and display name may each stay null.
                    if (entryNode.Attributes["element"] != null && !m_propertyDetails.ContainsKey(entryNode.Attributes["element"].Value))
                    {
                        string category = null;
                        if (entryNode.Attributes["category"] != null) category = entryNode.Attributes["category"].Value;
                        string display = null;
                        if (entryNode.Attributes["displayname"] != null) display = entryNode.Attributes["displayname"].Value;

                        PropertyDetails properties = new PropertyDetails();
                        properties.Category = category;
                        properties.DisplayName = display;
                        
                        m_propertyDetails.Add(entryNode.Attributes["element"].Value, properties);
                    }
                }
                else if (entryNode.Name == "objecteditor.property.description")
                {
                    // Descriptions are grouped first by category, then by element. Once category
                    // is present, the element and description attributes are read without further
                    // checks, so both must be there.
                    XmlAttribute category = entryNode.Attributes["category"];
                    if (category != null)
                    {
                        XmlAttribute element = entryNode.Attributes["element"];
                        XmlAttribute description = entryNode.Attributes["description"];

                        if (!m_propertyDescriptions.ContainsKey(category.Value))
                        {
                            m_propertyDescriptions.Add(category.Value, new Dictionary<string, string>());
                        }

                        // A second description for the same element in the same category throws
                        // from Add.
                        m_propertyDescriptions[category.Value].Add(element.Value, description.Value);
                    }
                }
                else if (entryNode.Name == "objecteditor.resource")
                {
                    if (entryNode.Attributes["element"] != null)
                    {
                        m_resources.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "objecteditor.object")
                {
                    if ((entryNode.Attributes["element"] != null)
                        && (entryNode.Attributes["type"] != null))
                    {
                        // The indexer assignment replaces any earlier entry, so the last
                        // objecteditor.object node for an element wins.
                        m_object[entryNode.Attributes["element"].Value] = entryNode.Attributes["type"].Value;
                    }
                }
                else if (entryNode.Name == "home.objed.remove_empty")
                {
                    if (entryNode.Attributes["element"] != null)
                    {
                        m_removeEmpty.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "home.objed.exclude")
                {
                    // Only exclusions with file="catalogue" are recorded. Nodes with any other
                    // file value are ignored.
                    if ((entryNode.Attributes["element"] != null) &&
                        (entryNode.Attributes["file"] != null) &&
                        (entryNode.Attributes["file"].Value == "catalogue"))
                    {
                        m_excludeFromCatalogue.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "home.objed.odcdata")
                {
                    if (entryNode.Attributes["element"] != null)
                    {
                        m_odcData.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "home.objed.excludeifmissing")
                {
                    if (entryNode.Attributes["element"] != null)
                    {
                        m_excludeIfMissing.Add(entryNode.Attributes["element"].Value);
                    }
                }
                else if (entryNode.Name == "home.objed.delete_message")
                {
                    if (entryNode.Attributes["message"] != null)
                    {
                        // There is one message per type, so the last delete_message node wins. The
                        // value stays null if no such node exists.
                        m_deleteMessage = entryNode.Attributes["message"].Value;
                    }
                }
            }
        }

        public bool IsLocalised(string name)
        {
            return m_localised.Contains(name);
        }

        public bool IsReadOnly(string name)
        {
            return m_readOnly.Contains(name);
        }

        /// <summary>
        /// Returns a value only for elements whose enum annotation carried maxLength, so "32"
        /// becomes 32. Text that is not numeric makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public int? MaxLength(string name)
        {
            if (m_maxLength.ContainsKey(name))
            {
                return Convert.ToInt32(m_maxLength[name]);
            }
            return null;
        }

        public bool IsSequential(string name)
        {
            return m_sequential.Contains(name);
        }

        public bool HasCustomConverter(string name)
        {
            return m_converters.ContainsKey(name);
        }

        /// <summary>
        /// Returns null when no converter is registered. The editor and warning getters below
        /// follow the same check-then-read pattern.
        /// </summary>
        public TypeConverter GetCustomConverter(string name)
        {
            if (HasCustomConverter(name))
            {
                return m_converters[name];
            }

            return null;
        }

        public bool HasCustomUiTypeEditor(string name)
        {
            return m_uiEditors.ContainsKey(name);
        }

        public UITypeEditor GetCustomUiTypeEditor(string name)
        {
            if (HasCustomUiTypeEditor(name))
            {
                return m_uiEditors[name];
            }

            return null;
        }

        public bool HasWarningMessage(string name)
        {
            return m_warningMessages.ContainsKey(name);
        }

        public PropertyWarningMessage GetWarningMessage(string name)
        {
            if (HasWarningMessage(name))
            {
                return m_warningMessages[name];
            }

            return null;
        }

        public bool IsEnumeration(string name)
        {
            return m_enumerations.ContainsKey(name);
        }

        /// <summary>
        /// Returns the internal dictionary itself, so any change a caller makes alters this
        /// object's state.
        /// </summary>
        public Dictionary<string, string[]> Enumerations
        {
            get { return m_enumerations; }
        }

        public bool IsListType(string name)
        {
            return m_listTypes.ContainsKey(name);
        }

        public bool IsFilename(string name)
        {
            return m_filenames.Contains(name);
        }

        public List<string> Metadata
        {
            get { return m_metadata; }
        }

        /// <summary>
        /// Uses a linear scan over the duplicate list, matching on the source name.
        /// </summary>
        public bool IsDuplicated(string propertyName)
        {
            foreach (DuplicateProperty pair in m_duplicate)
            {
                if (pair.Name == propertyName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches on Target rather than Name and returns the first hit, or null if nothing
        /// matches.
        /// </summary>
        internal DuplicateProperty GetDuplicateProperty(string targetMetadataItem)
        {
            foreach (DuplicateProperty pair in m_duplicate)
            {
                if (pair.Target == targetMetadataItem)
                {
                    return pair;
                }
            }
            return null;
        }

        public bool ShouldBeExcludedIfMissing(string name)
        {
            return m_excludeIfMissing.Contains(name);
        }

        public List<string> ExcludeIfMissing
        {
            get { return m_excludeIfMissing; }
        }

        /// <summary>
        /// An unmapped item keeps its own name, so the catalogue element name is the metadata item
        /// name by default.
        /// </summary>
        public string GetCatalogueEntryName(string metadataItem)
        {
            if (m_customCatEntryNames.ContainsKey(metadataItem))
            {
                return m_customCatEntryNames[metadataItem];
            }
            else
            {
                return metadataItem;
            }
        }

        /// <summary>
        /// The key is cleaned before lookup, so "Speed : 2" finds the converter registered for
        /// "Speed".
        /// </summary>
        public MethodSpec GetDisplayNameConverter(string element)
        {
            element = GetCleanKey(element);
            if (m_displayNameConverters.ContainsKey(element))
                return m_displayNameConverters[element];

            return null;
        }

        public bool IsResource(string name)
        {
            return m_resources.Contains(name);
        }

        public List<string> Resources
        {
            get { return m_resources; }
        }

        public List<string> OdcData
        {
            get { return m_odcData; }
        }

        public bool IsFloatDropDown(string name)
        {
            return m_enumtypes.ContainsKey(name);
        }

        public bool IsObject(string name)
        {
            return m_object.ContainsKey(name);
        }

        /// <summary>
        /// This reads the dictionary directly and throws KeyNotFoundException for an unannotated
        /// name, so callers check IsObject first.
        /// </summary>
        public string GetObjectComponents(string name)
        {
            return m_object[name];
        }

        public Dictionary<string, char> ListTypes
        {
            get { return m_listTypes; }
        }

        public bool RemoveEmpty(string name)
        {
            return m_removeEmpty.Contains(name);
        }

        public bool ExcludeFromCatalogue(string name)
        {
            return m_excludeFromCatalogue.Contains(name);
        }

        public string GetCategory(string element)
        {
            // Only the text before the first " : " is used, so "Colour : 1" looks up "Colour". The
            // result may be null when the property node had no category, and it is "Misc" only
            // when no property node exists.
            string[] parts = element.Split(new string[] { " : " }, StringSplitOptions.RemoveEmptyEntries);
            if ( m_propertyDetails.ContainsKey(parts[0]) )
                return m_propertyDetails[parts[0]].Category;

            return "Misc";
        }

        /// <summary>
        /// Splits on " : " and keeps the first piece, so "Colour : 1" becomes "Colour" and a key
        /// without the separator is returned unchanged.
        /// </summary>
        public static string GetCleanKey(String key)
        {
            return key.ToString().Split(new string[] { " : " }, StringSplitOptions.RemoveEmptyEntries)[0];
        }


        /// <summary>
        /// The explicit-name lookup uses the element exactly as given, while the converter lookup
        /// cleans it first. When the fallback is reached, "max_speed" becomes "Max Speed".
        /// </summary>
        public string GetDisplayName(string element)
        {
            if (m_propertyDetails.ContainsKey(element))
            {
                string display = m_propertyDetails[element].DisplayName;
                if (display != null)
                    return display;

            }

            MethodSpec converter = GetDisplayNameConverter(element);
            if (converter != null)
            {
                // %element% in the converter's argument templates is replaced with the element as
                // passed in, including any " : " suffix.
                Dictionary<string, string> vars = new Dictionary<string, string>() { { "%element%", element } };
                object o = converter.StaticInvoke(vars);
                // A null or non-string result from the reflected method falls through to the
                // generated name.
                if (o is string)
                {
                    return o as string;
                }
            }

            return StringConverters.CapitalsAndSpaces(element);
        }

        /// <summary>
        /// The category must match exactly, and the element is cut at the first " : ". A missing
        /// category or element gives an empty string, not null.
        /// </summary>
        public string GetDescription(string category, string element)
        {
            string[] parts = element.Split(new string[] { " : " }, StringSplitOptions.RemoveEmptyEntries);

            if (m_propertyDescriptions.ContainsKey(category) && m_propertyDescriptions[category].ContainsKey(parts[0]))
                 return m_propertyDescriptions[category][parts[0]];

            return "";
        }

        public string DeleteMessage
        {
            get
            {
                return m_deleteMessage;
            }
        }

        /// <summary>
        /// The space default matches the default stored for a list annotation that has no
        /// delimiter.
        /// </summary>
        public char GetDelimiter(string name)
        {
            if (IsListType(name))
            {
                return m_listTypes[name];
            }
            return ' ';
        }

        
        /// <summary>
        /// Builds a new list on each call holding every target recorded for the name, in annotation
        /// order. The list is empty when the name is not duplicated.
        /// </summary>
        public List<string> GetTargetMetadata(string propertyName)
        {
            List<string> targetMetadataItems = new List<string>();
            foreach (DuplicateProperty pair in m_duplicate)
            {
                if (pair.Name == propertyName)
                {
                    targetMetadataItems.Add(pair.Target);
                }
            }
            return targetMetadataItems;
        }

        /// <summary>
        /// The element must be the reference name of one of the type's children, or the dictionary
        /// lookup throws.
        /// </summary>
        public DomComplexType GetComplexType(string element)
        {
            return m_types[element];
        }



        // the elements, objects of this type are annotated
        private List<string> m_localised;
        private List<string> m_readOnly;
        private List<string> m_sequential;
        private Dictionary<string, UITypeEditor> m_uiEditors;
        private Dictionary<string, TypeConverter> m_converters;
        private Dictionary<string, PropertyWarningMessage> m_warningMessages;
        private Dictionary<string, string[]> m_enumerations;
        /// <summary>
        /// Holds the category and display name taken from objecteditor.property nodes, keyed by
        /// element.
        /// </summary>
        private Dictionary<string, PropertyDetails> m_propertyDetails;
        private List<string> m_filenames;
        private List<string> m_metadata;
        /// <summary>
        /// Maps a metadata item name to the element name used for it in catalogue entries.
        /// </summary>
        private Dictionary<string, string> m_customCatEntryNames;
        private Dictionary<string, MethodSpec> m_displayNameConverters;
        private List<string> m_resources;
        private Dictionary<string, string> m_object;
        private List<string> m_excludeFromCatalogue;
        private List<string> m_removeEmpty;
        private List<string> m_odcData;
        private List<DuplicateProperty> m_duplicate;
        private Dictionary<string, char> m_listTypes;
        private string m_deleteMessage;
        private Dictionary<string, DomComplexType> m_types;
        /// <summary>
        /// The outer key is the category and the inner dictionary maps element to description.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_propertyDescriptions;
        private List<string> m_excludeIfMissing;
        /// <summary>
        /// Keys record enum elements that had a type attribute. The values are not read by any
        /// member of this class.
        /// </summary>
        private Dictionary<string, string> m_enumtypes;
        private Dictionary<string, string> m_maxLength;


    }

    /// <summary>
    /// Holds a property's category and display name. Either one may be null when its attribute was
    /// absent.
    /// </summary>
    class PropertyDetails
    {
        internal string Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        internal string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }

        private string m_category;
        private string m_displayName;
    }

    /// <summary>
    /// Name is the source property and Target is the metadata item it is copied to. The two are
    /// equal when no target was given.
    /// </summary>
    class DuplicateProperty
    {
        public DuplicateProperty(string name, string target)
        {
            Name = name;
            Target = target;
        }
        public string Name;
        public string Target;
    }

    /// <summary>
    /// Describes a static method by type name, method name and comma-separated argument templates,
    /// and calls it later through reflection.
    /// </summary>
    public class MethodSpec
    {
        public MethodSpec(string type, string method, string args)
        {
            _typeName = type;
            _methodName = method;
            // The template count follows the commas: "a,b" gives two templates, and an empty
            // string gives one empty template.
            _args = args.Split(new char[] { ',' });
        }

        /// <summary>
        /// Resolves the type and a public method by name, and takes one template per declared
        /// parameter. Each template has every vars key replaced, is converted with
        /// Convert.ChangeType to the parameter type, and the method is invoked with a null target,
        /// so it must be static. For example, templates "%element%,3" against (string, int) with
        /// element "Speed" give ("Speed", 3). Extra templates are ignored. Any exception, such as
        /// too few templates, an unresolved type or a failed conversion, makes the result null.
        /// </summary>
        public object StaticInvoke(Dictionary<string, string> vars)
        {
            try
            {
                Type t = Type.GetType(_typeName);
                System.Reflection.MethodInfo m = t.GetMethod(_methodName);
                System.Reflection.ParameterInfo[] p = m.GetParameters();
                int count = p.Length;
                object[] args = new object[count];
                for (int i = 0; i < count; ++i)
                {
                    string arg = _args[i];
                    foreach (string key in vars.Keys)
                    {
                        arg = arg.Replace(key, vars[key]);
                    }
                    args[i] = Convert.ChangeType(arg, p[i].ParameterType);
                }

                return m.Invoke(null, args);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string _typeName;
        private string _methodName;
        private string[] _args;
    }

    class StringConverters
    {
        /// <summary>
        /// Uppercases the first letter of the first num space-separated words, so ("big red box",
        /// 2) gives "Big Red box". Null or empty input is returned as it is.
        /// </summary>
        public static string CapitaliseFirst(string input, int num)
        {
            if (String.IsNullOrEmpty(input))
                return input;

            string[] parts = input.Split(" ".ToCharArray());
            for (int i = 0; i < parts.Length; i++)
            {
                if (i >= num)
                    break;

                StringBuilder sb = new StringBuilder(parts[i]);
                sb[0] = Char.ToUpper(sb[0]);
                parts[i] = sb.ToString();
            }
            return string.Join(" ", parts);
        }

        /// <summary>
        /// Turns an identifier into spaced title text. Underscores become spaces and the first
        /// letter of each word is uppercased. A space goes before a capital unless the previous
        /// character was a space or a capital, and before a digit unless the previous character was
        /// a digit or '('. For example, "fooBar2" becomes "Foo Bar 2", while "ABC" and "(2" are
        /// left unchanged.
        /// </summary>
        public static string CapitalsAndSpaces(string s)
        {
            StringBuilder newString = new StringBuilder();

            s = s.Replace('_', ' ');

            // The flags describe the previous character. isSpace starts true so that the very
            // first character is capitalised.
            bool isSpace = true, isNum = false, isLeftBracket = false, wasUpper = false;

            foreach (char ch in s)
            {
                bool inputIsSpace = ch == ' ', inputIsNumeric = char.IsNumber(ch), inputIsLeftBracket = ch == '(', inputIsUpper = char.IsUpper(ch);

                // The wasUpper check keeps runs of capitals such as acronyms together instead of
                // spacing every letter.
                if (!isSpace && !wasUpper)
                {
                    if (inputIsUpper)
                        newString.Append(' ');

                }

                if (!isNum && !isLeftBracket)
                {
                    if (inputIsNumeric)
                        newString.Append(' ');
                }

                // Only the letter right after a space is uppercased, and all other characters keep
                // their case.
                if (isSpace)
                    newString.Append(char.ToUpper(ch));
                else
                    newString.Append(ch);

                isSpace = inputIsSpace;
                isNum = inputIsNumeric;
                isLeftBracket = inputIsLeftBracket;
                wasUpper = inputIsUpper;
            }

            return newString.ToString();
        }
    }



    /// <summary>
    /// Carries a name, a child name and a value, which are set once in the constructor and exposed
    /// read-only.
    /// </summary>
    public class ObjectBagEventArgs : EventArgs
    {
        private string m_name;
        private string m_child;
        private object m_value;

        public ObjectBagEventArgs(string name, string child, object value)
        {
            m_name = name;
            m_child = child;
            m_value = value;
        }

        public string Name
        {
            get { return m_name; }
        }

        public object Value
        {
            get { return m_value; }
        }

        public string Child
        {
            get { return m_child; }
        }
    }
}
