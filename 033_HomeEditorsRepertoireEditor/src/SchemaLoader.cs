/*
 * Locates the repertoire circuit XSD, loads it, and once the schema set is loaded builds a type
 * collection for the schema's namespace, initializes Schema from it and attaches adapter classes
 * to each node type through Define(ExtensionInfo<T>). The constructor chooses the path and calls
 * Load; OnSchemaSetLoaded then stores m_typeCollection, which TypeCollection hands to callers.
 * Because the part is exported with a shared creation policy, every importer in a composition
 * container receives the same instance.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Validation;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// Loads the repertoire circuit schema (schema/RepertoireEditor/repertoire_circuit.xsd beside the
    /// bin folder), fills Schema from it and defines the DOM adapters on its node types. Module
    /// types are added later by ModulePlugin through AddNodeType.
    /// </summary>
    [Export(typeof(SchemaLoader))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SchemaLoader : XmlSchemaTypeLoader
    {
        /// <summary>
        /// The first candidate is relative to the current working directory, so with a working
        /// directory of X/bin it checks X/schema/RepertoireEditor/repertoire_circuit.xsd; only when
        /// that file is absent is the assembly's own folder used as the base.
        /// </summary>
        public SchemaLoader()
        {
            // Like the editor config, the schema is looked for beside the working directory first,
            // then beside the folder this assembly runs from.
            string schemaPath = Path.Combine("..", "schema", "RepertoireEditor", "repertoire_circuit.xsd");
            if (!File.Exists(schemaPath))
            {
                string binPath = Path.GetDirectoryName(typeof(SchemaLoader).Assembly.Location);
                // The fallback is not checked for existence; if neither file exists, Load receives
                // this path anyway.
                schemaPath = Path.Combine(binPath, "..", "schema", "RepertoireEditor", "repertoire_circuit.xsd");
            }
            // Resolves the ".." segments so Load gets an absolute path that no longer depends on
            // the working directory.
            schemaPath = Path.GetFullPath(schemaPath);
            Load(schemaPath);
        }

        /// <summary>
        /// Stays null until OnSchemaSetLoaded has run and assigned m_typeCollection.
        /// </summary>
        public XmlSchemaTypeCollection TypeCollection
        {
            get { return m_typeCollection; }
        }

        /// <summary>
        /// Runs with the loaded schema set; every Define call below relies on Schema having been
        /// initialized first in this method.
        /// </summary>
        protected override void OnSchemaSetLoaded(System.Xml.Schema.XmlSchemaSet schemaSet)
        {
            // Takes only the types declared in the schema's own namespace (Schema.NS) from the
            // loaded set.
            m_typeCollection = GetTypeCollection(Schema.NS);
            // Must come before the Define calls, because each of them reads a Schema.*Type.Type
            // field that this initialization fills.
            Schema.Initialize(m_typeCollection);

            // Base type extensions are made first, so the contexts and validators, which visit the
            // whole tree when set, are defined after Document on each circuit type.
            Schema.circuitType.Type.Define(new ExtensionInfo<Circuit>());

            // The document type gets the most adapters: the document itself, editing and viewing
            // contexts, and four validators that are attached to the same node.
            Schema.circuitDocumentType.Type.Define(new ExtensionInfo<Document>());
            Schema.circuitDocumentType.Type.Define(new ExtensionInfo<EditingContext>());
            Schema.circuitDocumentType.Type.Define(new ExtensionInfo<ViewingContext>());
            Schema.circuitDocumentType.Type.Define(new ExtensionInfo<RepertoireValidator>());
            Schema.circuitDocumentType.Type.Define(new ExtensionInfo<SubCircuitValidator>());
            Schema.circuitDocumentType.Type.Define(new ExtensionInfo<RepertoireScriptingValidator>());
            Schema.circuitDocumentType.Type.Define(new ExtensionInfo<RepertoireIdValidator>());

            // A sub-circuit gets its own editing and viewing contexts but no Document or
            // validators; SubCircuit is defined before its contexts, in the same base-first order.
            Schema.subCircuitType.Type.Define(new ExtensionInfo<SubCircuit>());
            Schema.subCircuitType.Type.Define(new ExtensionInfo<EditingContext>());
            Schema.subCircuitType.Type.Define(new ExtensionInfo<ViewingContext>());

            // One adapter per graph element, so nodes of these types can be adapted to Connection,
            // Pin, Prototype and the rest.
            Schema.customSubCircuitInstanceType.Type.Define(new ExtensionInfo<CustomSubCircuitInstance>());
            Schema.connectionType.Type.Define(new ExtensionInfo<Connection>());
            Schema.annotationType.Type.Define(new ExtensionInfo<Annotation>());
            Schema.pinType.Type.Define(new ExtensionInfo<Pin>());
            Schema.groupPinType.Type.Define(new ExtensionInfo<GroupPin>());
            Schema.moduleRefType.Type.Define(new ExtensionInfo<ModuleRef>());
            Schema.prototypeType.Type.Define(new ExtensionInfo<Prototype>());
            Schema.prototypeFolderType.Type.Define(new ExtensionInfo<PrototypeFolder>());

            // Value, range and selection types each get their own adapter class from
            // Repertoire.SchemaTypes.
            Schema.repertoireValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.RepertoireValueType>());
            Schema.intValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.IntValueType>());
            Schema.numberValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.NumberValueType>());
            Schema.stringValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.StringValueType>());
            Schema.booleanValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.BooleanValueType>());
            Schema.intRangeValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.IntRangeValueType>());
            Schema.numberRangeValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.NumberRangeValueType>());
            Schema.stringRangeValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.StringRangeValueType>());
            Schema.intSelectionValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.IntSelectionValueType>());
            Schema.numberSelectionValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.NumberSelectionValueType>());
            Schema.stringSelectionValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.StringSelectionValueType>());
            Schema.booleanSelectionValueType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.BooleanSelectionValueType>());

            Schema.registerType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.RegisterType>());
            Schema.eventType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.EventType>());
            Schema.easeInOutType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.EaseInOutType>());
            // The comparison adapters come from the Custom.Repertoire.SchemaTypes namespace rather
            // than Repertoire.SchemaTypes.
            Schema.comparisonType.Type.Define(new ExtensionInfo<Custom.Repertoire.SchemaTypes.CompareType>());
            Schema.compareValueType.Type.Define(new ExtensionInfo<Custom.Repertoire.SchemaTypes.CompareValueType>());
            Schema.compareRegisterType.Type.Define(new ExtensionInfo<Custom.Repertoire.SchemaTypes.CompareRegisterType>());

            Schema.repertoireAttributeType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.RepertoireAttributeType>());
            Schema.booleanRepertoireAttributeType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.BooleanRepertoireAttributeType>());
            Schema.intRepertoireAttributeType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.IntRepertoireAttributeType>());
            Schema.stringRepertoireAttributeType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.StringRepertoireAttributeType>());
            Schema.floatRepertoireAttributeType.Type.Define(new ExtensionInfo<Repertoire.SchemaTypes.FloatRepertoireAttributeType>());

            // Sequence nodes map to the SequenceData, SequenceTrackData, SequenceMarkerData and
            // SequenceSubMarkerData adapters, whose properties read these same node types'
            // attributes and children.
            Schema.sequenceType.Type.Define(new ExtensionInfo<schemas.SchemaTypes.SequenceData>());
            Schema.sequenceTrackType.Type.Define(new ExtensionInfo<schemas.SchemaTypes.SequenceTrackData>());
            Schema.sequenceMarkerType.Type.Define(new ExtensionInfo<schemas.SchemaTypes.SequenceMarkerData>());
            Schema.sequenceSubMarkerType.Type.Define(new ExtensionInfo<schemas.SchemaTypes.SequenceSubMarkerData>());
        }

        /// <summary>
        /// Set only in OnSchemaSetLoaded.
        /// </summary>
        private XmlSchemaTypeCollection m_typeCollection;
    }
}
