// The DOM metadata of the repertoire circuit schema (schema/RepertoireEditor/repertoire_circuit.xsd):
// one class per node type, holding its DomNodeType and the AttributeInfo/ChildInfo of its attributes
// and children. Initialize fills them from the loaded type collection.
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// Static state shared by the whole editor: every field is null until Initialize runs, so code
    /// that reads a Type or an AttributeInfo earlier gets null. Initialize overwrites the fields on
    /// each call, so the last type collection passed in wins.
    /// </summary>
    public static class Schema
    {
        /// <summary>
        /// Namespace of the schema's types; Initialize looks types up by local name only and does
        /// not read it.
        /// </summary>
        public const string NS = "http://belravel/atf/diagrams/1_0";

        /// <summary>
        /// Each block fetches a node type by its schema name and then asks that type for its
        /// attributes and children, so the Type line must stay first in its block. The names are
        /// the XSD names and must match them exactly, since XML names are case-sensitive. Nothing
        /// here checks for a missing type or attribute; what a lookup returns for an unknown name
        /// is up to the type collection.
        /// </summary>
        public static void Initialize(XmlSchemaTypeCollection typeCollection)
        {
            // A module keeps its position as two attributes, x and y, the same pair that
            // annotationType and customSubCircuitInstanceType carry, next to name, label and a
            // filter child.
            moduleType.Type = typeCollection.GetNodeType("moduleType");
            moduleType.nameAttribute = moduleType.Type.GetAttributeInfo("name");
            moduleType.labelAttribute = moduleType.Type.GetAttributeInfo("label");
            moduleType.xAttribute = moduleType.Type.GetAttributeInfo("x");
            moduleType.yAttribute = moduleType.Type.GetAttributeInfo("y");
            moduleType.filterChild = moduleType.Type.GetChildInfo("filter");

            // A connection names both ends by attribute: the module and pin on the output side and
            // on the input side. No ChildInfo is fetched for it, so only these four values are
            // reachable through Schema.
            connectionType.Type = typeCollection.GetNodeType("connectionType");
            connectionType.outputModuleAttribute = connectionType.Type.GetAttributeInfo("outputModule");
            connectionType.outputPinAttribute = connectionType.Type.GetAttributeInfo("outputPin");
            connectionType.inputModuleAttribute = connectionType.Type.GetAttributeInfo("inputModule");
            connectionType.inputPinAttribute = connectionType.Type.GetAttributeInfo("inputPin");

            // Annotations are text placed at x and y, with no name, label or children fetched.
            annotationType.Type = typeCollection.GetNodeType("annotationType");
            annotationType.textAttribute = annotationType.Type.GetAttributeInfo("text");
            annotationType.xAttribute = annotationType.Type.GetAttributeInfo("x");
            annotationType.yAttribute = annotationType.Type.GetAttributeInfo("y");

            // circuitType, subCircuitType and circuitDocumentType are each asked for their own
            // module, connection and annotation children; the fields are kept apart, so code
            // adding a child picks the field belonging to the parent node's type.
            circuitType.Type = typeCollection.GetNodeType("circuitType");
            circuitType.moduleChild = circuitType.Type.GetChildInfo("module");
            circuitType.connectionChild = circuitType.Type.GetChildInfo("connection");
            circuitType.annotationChild = circuitType.Type.GetChildInfo("annotation");

            // A sub-circuit adds name, root and facade attributes to the same three child lists as
            // a circuit.
            subCircuitType.Type = typeCollection.GetNodeType("subCircuitType");
            subCircuitType.nameAttribute = subCircuitType.Type.GetAttributeInfo("name");
            subCircuitType.rootAttribute = subCircuitType.Type.GetAttributeInfo("root");
            subCircuitType.facadeAttribute = subCircuitType.Type.GetAttributeInfo("facade");
            subCircuitType.moduleChild = subCircuitType.Type.GetChildInfo("module");
            subCircuitType.connectionChild = subCircuitType.Type.GetChildInfo("connection");
            subCircuitType.annotationChild = subCircuitType.Type.GetChildInfo("annotation");

            // A custom sub-circuit instance is placed like a module, with name, label, x, y and a
            // filter child, and also holds a node reference in subCircuit.
            customSubCircuitInstanceType.Type = typeCollection.GetNodeType("customSubCircuitInstanceType");
            customSubCircuitInstanceType.nameAttribute = customSubCircuitInstanceType.Type.GetAttributeInfo("name");
            customSubCircuitInstanceType.labelAttribute = customSubCircuitInstanceType.Type.GetAttributeInfo("label");
            customSubCircuitInstanceType.xAttribute = customSubCircuitInstanceType.Type.GetAttributeInfo("x");
            customSubCircuitInstanceType.yAttribute = customSubCircuitInstanceType.Type.GetAttributeInfo("y");
            // Not on the schema type itself: SubCircuitModuleType.RegisterType defines it on each
            // sub-circuit module type it registers.
            customSubCircuitInstanceType.subCircuitAttribute = new AttributeInfo("subCircuit", AttributeType.DomNodeRefType);
            // filter, unlike subCircuit just above, is read from the loaded type as usual.
            customSubCircuitInstanceType.filterChild = customSubCircuitInstanceType.Type.GetChildInfo("filter");

            // pinType and groupPinType both carry name and type; groupPinType adds module and pin
            // attributes.
            pinType.Type = typeCollection.GetNodeType("pinType");
            pinType.nameAttribute = pinType.Type.GetAttributeInfo("name");
            pinType.typeAttribute = pinType.Type.GetAttributeInfo("type");

            groupPinType.Type = typeCollection.GetNodeType("groupPinType");
            groupPinType.nameAttribute = groupPinType.Type.GetAttributeInfo("name");
            groupPinType.typeAttribute = groupPinType.Type.GetAttributeInfo("type");
            groupPinType.moduleAttribute = groupPinType.Type.GetAttributeInfo("module");
            groupPinType.pinAttribute = groupPinType.Type.GetAttributeInfo("pin");

            // moduleRefType holds a single attribute, ref.
            moduleRefType.Type = typeCollection.GetNodeType("moduleRefType");
            moduleRefType.refAttribute = moduleRefType.Type.GetAttributeInfo("ref");

            // A prototype has module and connection children, but unlike the circuit types no
            // annotation child is fetched for it.
            prototypeType.Type = typeCollection.GetNodeType("prototypeType");
            prototypeType.nameAttribute = prototypeType.Type.GetAttributeInfo("name");
            prototypeType.moduleChild = prototypeType.Type.GetChildInfo("module");
            prototypeType.connectionChild = prototypeType.Type.GetChildInfo("connection");

            // Folders nest: a folder holds further folders through prototypeFolderChild and
            // prototypes through prototypeChild, and circuitDocumentType holds the top-level
            // folders.
            prototypeFolderType.Type = typeCollection.GetNodeType("prototypeFolderType");
            prototypeFolderType.nameAttribute = prototypeFolderType.Type.GetAttributeInfo("name");
            prototypeFolderType.prototypeFolderChild = prototypeFolderType.Type.GetChildInfo("prototypeFolder");
            prototypeFolderType.prototypeChild = prototypeFolderType.Type.GetChildInfo("prototype");

            // The value types follow one pattern: each, the base repertoireValueType included,
            // fetches its own name attribute; single values and selections add value, ranges add
            // min and max.
            repertoireValueType.Type = typeCollection.GetNodeType("repertoireValueType");
            repertoireValueType.nameAttribute = repertoireValueType.Type.GetAttributeInfo("name");

            intValueType.Type = typeCollection.GetNodeType("intValueType");
            intValueType.nameAttribute = intValueType.Type.GetAttributeInfo("name");
            intValueType.valueAttribute = intValueType.Type.GetAttributeInfo("value");

            numberValueType.Type = typeCollection.GetNodeType("numberValueType");
            numberValueType.nameAttribute = numberValueType.Type.GetAttributeInfo("name");
            numberValueType.valueAttribute = numberValueType.Type.GetAttributeInfo("value");

            stringValueType.Type = typeCollection.GetNodeType("stringValueType");
            stringValueType.nameAttribute = stringValueType.Type.GetAttributeInfo("name");
            stringValueType.valueAttribute = stringValueType.Type.GetAttributeInfo("value");

            booleanValueType.Type = typeCollection.GetNodeType("booleanValueType");
            booleanValueType.nameAttribute = booleanValueType.Type.GetAttributeInfo("name");
            booleanValueType.valueAttribute = booleanValueType.Type.GetAttributeInfo("value");

            intRangeValueType.Type = typeCollection.GetNodeType("intRangeValueType");
            intRangeValueType.nameAttribute = intRangeValueType.Type.GetAttributeInfo("name");
            intRangeValueType.minAttribute = intRangeValueType.Type.GetAttributeInfo("min");
            intRangeValueType.maxAttribute = intRangeValueType.Type.GetAttributeInfo("max");

            numberRangeValueType.Type = typeCollection.GetNodeType("numberRangeValueType");
            numberRangeValueType.nameAttribute = numberRangeValueType.Type.GetAttributeInfo("name");
            numberRangeValueType.minAttribute = numberRangeValueType.Type.GetAttributeInfo("min");
            numberRangeValueType.maxAttribute = numberRangeValueType.Type.GetAttributeInfo("max");

            // These min and max infos are the ones StringRangeValueType's Min and Max properties
            // read and write.
            stringRangeValueType.Type = typeCollection.GetNodeType("stringRangeValueType");
            stringRangeValueType.nameAttribute = stringRangeValueType.Type.GetAttributeInfo("name");
            stringRangeValueType.minAttribute = stringRangeValueType.Type.GetAttributeInfo("min");
            stringRangeValueType.maxAttribute = stringRangeValueType.Type.GetAttributeInfo("max");

            intSelectionValueType.Type = typeCollection.GetNodeType("intSelectionValueType");
            intSelectionValueType.nameAttribute = intSelectionValueType.Type.GetAttributeInfo("name");
            intSelectionValueType.valueAttribute = intSelectionValueType.Type.GetAttributeInfo("value");

            numberSelectionValueType.Type = typeCollection.GetNodeType("numberSelectionValueType");
            numberSelectionValueType.nameAttribute = numberSelectionValueType.Type.GetAttributeInfo("name");
            numberSelectionValueType.valueAttribute = numberSelectionValueType.Type.GetAttributeInfo("value");

            stringSelectionValueType.Type = typeCollection.GetNodeType("stringSelectionValueType");
            stringSelectionValueType.nameAttribute = stringSelectionValueType.Type.GetAttributeInfo("name");
            stringSelectionValueType.valueAttribute = stringSelectionValueType.Type.GetAttributeInfo("value");

            booleanSelectionValueType.Type = typeCollection.GetNodeType("booleanSelectionValueType");
            booleanSelectionValueType.nameAttribute = booleanSelectionValueType.Type.GetAttributeInfo("name");
            booleanSelectionValueType.valueAttribute = booleanSelectionValueType.Type.GetAttributeInfo("value");

            // Registers and events have the same shape: a name, a typeName attribute and a value
            // child.
            registerType.Type = typeCollection.GetNodeType("registerType");
            registerType.nameAttribute = registerType.Type.GetAttributeInfo("name");
            registerType.typeNameAttribute = registerType.Type.GetAttributeInfo("typeName");
            registerType.valueChild = registerType.Type.GetChildInfo("value");

            eventType.Type = typeCollection.GetNodeType("eventType");
            eventType.nameAttribute = eventType.Type.GetAttributeInfo("name");
            eventType.typeNameAttribute = eventType.Type.GetAttributeInfo("typeName");
            eventType.valueChild = eventType.Type.GetChildInfo("value");

            // Ease-in/out has curve and direction attributes, while duration is fetched as a child
            // rather than an attribute.
            easeInOutType.Type = typeCollection.GetNodeType("easeInOutType");
            easeInOutType.curveAttribute = easeInOutType.Type.GetAttributeInfo("curve");
            easeInOutType.directionAttribute = easeInOutType.Type.GetAttributeInfo("direction");
            easeInOutType.durationChild = easeInOutType.Type.GetChildInfo("duration");

            // Three comparison shapes share a comparisonType attribute: comparisonType against one
            // value child, compareValueType between lhValue and rhValue children, and
            // compareRegisterType between a register child and a value child.
            comparisonType.Type = typeCollection.GetNodeType("comparisonType");
            comparisonType.comparisonTypeAttribute = comparisonType.Type.GetAttributeInfo("comparisonType");
            comparisonType.valueChild = comparisonType.Type.GetChildInfo("value");

            compareValueType.Type = typeCollection.GetNodeType("compareValueType");
            compareValueType.comparisonTypeAttribute = compareValueType.Type.GetAttributeInfo("comparisonType");
            compareValueType.lhValueChild = compareValueType.Type.GetChildInfo("lhValue");
            compareValueType.rhValueChild = compareValueType.Type.GetChildInfo("rhValue");

            compareRegisterType.Type = typeCollection.GetNodeType("compareRegisterType");
            compareRegisterType.comparisonTypeAttribute = compareRegisterType.Type.GetAttributeInfo("comparisonType");
            compareRegisterType.registerChild = compareRegisterType.Type.GetChildInfo("register");
            compareRegisterType.valueChild = compareRegisterType.Type.GetChildInfo("value");

            // The repertoire attribute types mirror the value pattern: a base with only name, then
            // boolean, int, string and float kinds that each add value.
            repertoireAttributeType.Type = typeCollection.GetNodeType("repertoireAttributeType");
            repertoireAttributeType.nameAttribute = repertoireAttributeType.Type.GetAttributeInfo("name");

            booleanRepertoireAttributeType.Type = typeCollection.GetNodeType("booleanRepertoireAttributeType");
            booleanRepertoireAttributeType.nameAttribute = booleanRepertoireAttributeType.Type.GetAttributeInfo("name");
            booleanRepertoireAttributeType.valueAttribute = booleanRepertoireAttributeType.Type.GetAttributeInfo("value");

            intRepertoireAttributeType.Type = typeCollection.GetNodeType("intRepertoireAttributeType");
            intRepertoireAttributeType.nameAttribute = intRepertoireAttributeType.Type.GetAttributeInfo("name");
            intRepertoireAttributeType.valueAttribute = intRepertoireAttributeType.Type.GetAttributeInfo("value");

            stringRepertoireAttributeType.Type = typeCollection.GetNodeType("stringRepertoireAttributeType");
            stringRepertoireAttributeType.nameAttribute = stringRepertoireAttributeType.Type.GetAttributeInfo("name");
            stringRepertoireAttributeType.valueAttribute = stringRepertoireAttributeType.Type.GetAttributeInfo("value");

            floatRepertoireAttributeType.Type = typeCollection.GetNodeType("floatRepertoireAttributeType");
            floatRepertoireAttributeType.nameAttribute = floatRepertoireAttributeType.Type.GetAttributeInfo("name");
            floatRepertoireAttributeType.valueAttribute = floatRepertoireAttributeType.Type.GetAttributeInfo("value");

            // Sequences nest four deep: sequenceType holds tracks, a track with identifier and
            // index holds markers, and a marker with start and end holds sub-markers with index,
            // start and end. They are read from the innermost out, but blocks can be reordered,
            // since each block reads only from its own type.
            sequenceSubMarkerType.Type = typeCollection.GetNodeType("sequenceSubMarkerType");
            sequenceSubMarkerType.indexAttribute = sequenceSubMarkerType.Type.GetAttributeInfo("index");
            sequenceSubMarkerType.startAttribute = sequenceSubMarkerType.Type.GetAttributeInfo("start");
            sequenceSubMarkerType.endAttribute = sequenceSubMarkerType.Type.GetAttributeInfo("end");

            sequenceMarkerType.Type = typeCollection.GetNodeType("sequenceMarkerType");
            sequenceMarkerType.startAttribute = sequenceMarkerType.Type.GetAttributeInfo("start");
            sequenceMarkerType.endAttribute = sequenceMarkerType.Type.GetAttributeInfo("end");
            sequenceMarkerType.subMarkerChild = sequenceMarkerType.Type.GetChildInfo("subMarker");

            sequenceTrackType.Type = typeCollection.GetNodeType("sequenceTrackType");
            sequenceTrackType.identifierAttribute = sequenceTrackType.Type.GetAttributeInfo("identifier");
            sequenceTrackType.indexAttribute = sequenceTrackType.Type.GetAttributeInfo("index");
            sequenceTrackType.markerChild = sequenceTrackType.Type.GetChildInfo("marker");

            sequenceType.Type = typeCollection.GetNodeType("sequenceType");
            sequenceType.trackChild = sequenceType.Type.GetChildInfo("track");

            // The document root type: the three circuit children plus subCircuit and
            // prototypeFolder. RuntimeImport builds its root DomNode from this Type together with
            // circuitRootElement, so both must be set before any import.
            circuitDocumentType.Type = typeCollection.GetNodeType("circuitDocumentType");
            circuitDocumentType.moduleChild = circuitDocumentType.Type.GetChildInfo("module");
            circuitDocumentType.connectionChild = circuitDocumentType.Type.GetChildInfo("connection");
            circuitDocumentType.annotationChild = circuitDocumentType.Type.GetChildInfo("annotation");
            circuitDocumentType.subCircuitChild = circuitDocumentType.Type.GetChildInfo("subCircuit");
            circuitDocumentType.prototypeFolderChild = circuitDocumentType.Type.GetChildInfo("prototypeFolder");

            // The root element named circuit, read from the collection's root elements rather than
            // from any node type.
            circuitRootElement = typeCollection.GetRootElement("circuit");
        }

        /// <summary>
        /// One nested static class per schema type, named exactly as the type in the XSD; each
        /// holds only the fields Initialize sets.
        /// </summary>
        public static class moduleType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo labelAttribute;
            public static AttributeInfo xAttribute;
            public static AttributeInfo yAttribute;
            public static ChildInfo filterChild;
        }

        /// <summary>
        /// Both ends of a connection are stored as attributes of the connection itself, not as
        /// child nodes.
        /// </summary>
        public static class connectionType
        {
            public static DomNodeType Type;
            public static AttributeInfo outputModuleAttribute;
            public static AttributeInfo outputPinAttribute;
            public static AttributeInfo inputModuleAttribute;
            public static AttributeInfo inputPinAttribute;
        }

        public static class annotationType
        {
            public static DomNodeType Type;
            public static AttributeInfo textAttribute;
            public static AttributeInfo xAttribute;
            public static AttributeInfo yAttribute;
        }

        public static class circuitType
        {
            public static DomNodeType Type;
            public static ChildInfo moduleChild;
            public static ChildInfo connectionChild;
            public static ChildInfo annotationChild;
        }

        public static class subCircuitType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo rootAttribute;
            public static AttributeInfo facadeAttribute;
            public static ChildInfo moduleChild;
            public static ChildInfo connectionChild;
            public static ChildInfo annotationChild;
        }

        public static class customSubCircuitInstanceType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo labelAttribute;
            public static AttributeInfo xAttribute;
            public static AttributeInfo yAttribute;
            /// <summary>
            /// Built in Initialize as a DomNodeRefType AttributeInfo rather than read from Type.
            /// </summary>
            public static AttributeInfo subCircuitAttribute;
            public static ChildInfo filterChild;
        }

        public static class pinType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo typeAttribute;
        }

        /// <summary>
        /// The two extra fields, moduleAttribute and pinAttribute, are the only difference from
        /// pinType.
        /// </summary>
        public static class groupPinType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo typeAttribute;
            public static AttributeInfo moduleAttribute;
            public static AttributeInfo pinAttribute;
        }

        public static class moduleRefType
        {
            public static DomNodeType Type;
            public static AttributeInfo refAttribute;
        }

        public static class prototypeType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static ChildInfo moduleChild;
            public static ChildInfo connectionChild;
        }

        /// <summary>
        /// Folder fields: a name plus two child lists, one for nested folders and one for
        /// prototypes.
        /// </summary>
        public static class prototypeFolderType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static ChildInfo prototypeFolderChild;
            public static ChildInfo prototypeChild;
        }

        /// <summary>
        /// The base value type carries only a name; each derived value type keeps its own
        /// nameAttribute field as well.
        /// </summary>
        public static class repertoireValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
        }

        public static class intValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class numberValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class stringValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class booleanValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class intRangeValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo minAttribute;
            public static AttributeInfo maxAttribute;
        }

        public static class numberRangeValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo minAttribute;
            public static AttributeInfo maxAttribute;
        }

        public static class stringRangeValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo minAttribute;
            public static AttributeInfo maxAttribute;
        }

        public static class intSelectionValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class numberSelectionValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class stringSelectionValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class booleanSelectionValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class registerType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo typeNameAttribute;
            public static ChildInfo valueChild;
        }

        public static class eventType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo typeNameAttribute;
            public static ChildInfo valueChild;
        }

        /// <summary>
        /// curve and direction are attributes, duration a child, as fetched in Initialize.
        /// </summary>
        public static class easeInOutType
        {
            public static DomNodeType Type;
            public static AttributeInfo curveAttribute;
            public static AttributeInfo directionAttribute;
            public static ChildInfo durationChild;
        }

        public static class comparisonType
        {
            public static DomNodeType Type;
            public static AttributeInfo comparisonTypeAttribute;
            public static ChildInfo valueChild;
        }

        /// <summary>
        /// Two child slots, lhValue and rhValue, for the two sides being compared.
        /// </summary>
        public static class compareValueType
        {
            public static DomNodeType Type;
            public static AttributeInfo comparisonTypeAttribute;
            public static ChildInfo lhValueChild;
            public static ChildInfo rhValueChild;
        }

        public static class compareRegisterType
        {
            public static DomNodeType Type;
            public static AttributeInfo comparisonTypeAttribute;
            public static ChildInfo registerChild;
            public static ChildInfo valueChild;
        }

        public static class repertoireAttributeType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
        }

        public static class booleanRepertoireAttributeType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class intRepertoireAttributeType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class stringRepertoireAttributeType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class floatRepertoireAttributeType
        {
            public static DomNodeType Type;
            public static AttributeInfo nameAttribute;
            public static AttributeInfo valueAttribute;
        }

        public static class sequenceSubMarkerType
        {
            public static DomNodeType Type;
            public static AttributeInfo indexAttribute;
            public static AttributeInfo startAttribute;
            public static AttributeInfo endAttribute;
        }

        /// <summary>
        /// A marker's start and end are attributes; its sub-markers are children.
        /// </summary>
        public static class sequenceMarkerType
        {
            public static DomNodeType Type;
            public static AttributeInfo startAttribute;
            public static AttributeInfo endAttribute;
            public static ChildInfo subMarkerChild;
        }

        public static class sequenceTrackType
        {
            public static DomNodeType Type;
            public static AttributeInfo identifierAttribute;
            public static AttributeInfo indexAttribute;
            public static ChildInfo markerChild;
        }

        /// <summary>
        /// The outermost sequence type has only a track child list.
        /// </summary>
        public static class sequenceType
        {
            public static DomNodeType Type;
            public static ChildInfo trackChild;
        }

        public static class circuitDocumentType
        {
            public static DomNodeType Type;
            public static ChildInfo moduleChild;
            public static ChildInfo connectionChild;
            public static ChildInfo annotationChild;
            public static ChildInfo subCircuitChild;
            public static ChildInfo prototypeFolderChild;
        }

        /// <summary>
        /// Kept as a ChildInfo; RuntimeImport passes it to the DomNode constructor alongside
        /// circuitDocumentType.Type.
        /// </summary>
        public static ChildInfo circuitRootElement;
    }
}
