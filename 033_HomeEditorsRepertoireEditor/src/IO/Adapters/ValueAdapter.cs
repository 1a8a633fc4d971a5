using System;
using System.Collections.Generic;

using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Home.Object;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using BooleanRepertoireValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.BooleanValueType;
using IntegerRepertoireValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.IntValueType;
using IntegerRepertoireRangeValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.IntRangeValueType;
using IntegerRepertoireSelectionValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.IntSelectionValueType;
using BooleanRuntimeValueType = Home.Editors.RepertoireEditor.Runtime.BooleanValue;
using IntegerRuntimeValueType = Home.Editors.RepertoireEditor.Runtime.IntegerValue;
using IntegerRuntimeRangeValueType = Home.Editors.RepertoireEditor.Runtime.IntegerRangeValue;
using IntegerRuntimeSelectionValueType = Home.Editors.RepertoireEditor.Runtime.IntegerSelectionValue;
using StringRepertoireValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.StringValueType;
using StringRuntimeValueType = Home.Editors.RepertoireEditor.Runtime.StringValue;
using StringRepertoireRangeValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.StringRangeValueType;
using StringRuntimeRangeValueType = Home.Editors.RepertoireEditor.Runtime.StringRangeValue;
using StringRepertoireSelectionValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.StringSelectionValueType;
using StringRuntimeSelectionValueType = Home.Editors.RepertoireEditor.Runtime.StringSelectionValue;
using NumberRepertoireValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.NumberValueType;
using NumberRuntimeValueType = Home.Editors.RepertoireEditor.Runtime.NumberValue;
using NumberRepertoireRangeValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.NumberRangeValueType;
using NumberRuntimeRangeValueType = Home.Editors.RepertoireEditor.Runtime.NumberRangeValue;
using BooleanRepertoireSelectionValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.BooleanSelectionValueType;
using BooleanRuntimeSelectionValueType = Home.Editors.RepertoireEditor.Runtime.BooleanSelectionValue;
using NumberRepertoireSelectionValueType = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.NumberSelectionValueType;
using NumberRuntimeSelectionValueType = Home.Editors.RepertoireEditor.Runtime.NumberSelectionValue;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    /// <summary>
    /// Static class used to translate between XML and runtime forms of repertoire values
    /// </summary>
    internal static class ValueAdapter
    {
        #region Import


        /// <summary>
        /// The import table is keyed by the exact runtime CLR type, so a subclass of a registered
        /// type will not be found.
        /// </summary>
        private static Dictionary<Type, ImportFunction> s_importDictionary = new Dictionary<Type, ImportFunction>();
        /// <summary>
        /// The export table is keyed by the DOM node type, so the schema type decides which
        /// converter runs, not the adapter class.
        /// </summary>
        private static Dictionary<DomNodeType, ExportFunction> s_exportDictionary = new Dictionary<DomNodeType, ExportFunction>();
        private static Dictionary<DomNodeType, Type> s_uiToRuntime;
        private static Dictionary<Type, DomNodeType> s_runtimeToUI;

        static ValueAdapter()
        {
            s_importDictionary[typeof(IntegerRuntimeValueType)] = new ImportFunction(ImportIntValue);
            s_importDictionary[typeof(StringRuntimeValueType)] = new ImportFunction(ImportStringValue);
            s_importDictionary[typeof(NumberRuntimeValueType)] = new ImportFunction(ImportNumberValue);
            s_importDictionary[typeof(BooleanRuntimeValueType)] = new ImportFunction(ImportBooleanValue);
            s_importDictionary[typeof(IntegerRuntimeRangeValueType)] = new ImportFunction(ImportIntRangeValue);
            s_importDictionary[typeof(NumberRuntimeRangeValueType)] = new ImportFunction(ImportNumberRangeValue);
            s_importDictionary[typeof(StringRuntimeSelectionValueType)] = new ImportFunction(ImportStringSelectionValue);
            s_importDictionary[typeof(IntegerRuntimeSelectionValueType)] = new ImportFunction(ImportIntSelectionValue);
            s_importDictionary[typeof(BooleanRuntimeSelectionValueType)] = new ImportFunction(ImportBooleanSelectionValue);

            // Every runtime type registered for import needs a matching schema type here, or a
            // value will import but fail to export.
            s_exportDictionary[Schema.intValueType.Type] = new ExportFunction(ExportIntValue);
            s_exportDictionary[Schema.stringValueType.Type] = new ExportFunction(ExportStringValue);
            s_exportDictionary[Schema.numberValueType.Type] = new ExportFunction(ExportNumberValue);
            s_exportDictionary[Schema.booleanValueType.Type] = new ExportFunction(ExportBooleanValue);
            s_exportDictionary[Schema.intRangeValueType.Type] = new ExportFunction(ExportIntRangeValue);
            s_exportDictionary[Schema.numberRangeValueType.Type] = new ExportFunction(ExportNumberRangeValue);
            s_exportDictionary[Schema.stringSelectionValueType.Type] = new ExportFunction(ExportStringSelectionValue);
            s_exportDictionary[Schema.intSelectionValueType.Type] = new ExportFunction(ExportIntSelectionValue);
            s_exportDictionary[Schema.booleanSelectionValueType.Type] = new ExportFunction(ExportBooleanSelectionValue);

            // The UI mapping is a separate table and is not complete: number range and string
            // range have no entry, so lookups for those types through RuntimeToUI or UIToRuntime
            // come back empty.
            s_runtimeToUI = new Dictionary<Type, DomNodeType>();
            s_runtimeToUI[typeof(IntegerRuntimeValueType)] = Schema.intValueType.Type;
            s_runtimeToUI[typeof(StringRuntimeValueType)] = Schema.stringValueType.Type;
            s_runtimeToUI[typeof(NumberRuntimeValueType)] = Schema.numberValueType.Type;
            s_runtimeToUI[typeof(BooleanRuntimeValueType)] = Schema.booleanValueType.Type;
            s_runtimeToUI[typeof(IntegerRuntimeRangeValueType)] = Schema.intRangeValueType.Type;
            s_runtimeToUI[typeof(StringRuntimeSelectionValueType)] = Schema.stringSelectionValueType.Type;
            s_runtimeToUI[typeof(IntegerRuntimeSelectionValueType)] = Schema.intSelectionValueType.Type;
            s_runtimeToUI[typeof(BooleanRuntimeSelectionValueType)] = Schema.booleanSelectionValueType.Type;

            // reverse lookup of the runtime to UI mapping
            s_uiToRuntime = new Dictionary<DomNodeType, Type>();
            // The reverse table depends on each schema type appearing only once in s_runtimeToUI;
            // with a duplicate, the last pair read would win.
            foreach (KeyValuePair<Type, DomNodeType> pair in s_runtimeToUI)
            {
                s_uiToRuntime[pair.Value] = pair.Key;
            }
        }

        /// <summary>
        /// Maps XML value types to their runtime value types
        /// </summary>
        public static Dictionary<DomNodeType, Type> UIToRuntime
        {
            // The live dictionary is returned, so any change a caller makes affects every user of
            // this mapping.
            get { return s_uiToRuntime; }
        }

        /// <summary>
        /// Maps runtime value types to their XML value types
        /// </summary>
        public static Dictionary<Type, DomNodeType> RuntimeToUI
        {
            get { return s_runtimeToUI; }
        }

        /// <summary>
        /// Converts a RepertoireValue (runtime representation) into RepertoireValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        public static RepertoireValueType Import(IObjectDef objectDef, RepertoireValue value)
        {
            // A value type without a registered importer throws instead of being dropped, which
            // stops the whole import.
            if (!s_importDictionary.ContainsKey(value.GetType()))
            {
                throw new Exception("Unknown value type " + value.Name + " failed to import");
            }

            // defer value creation to appropriate import method based on type
            return s_importDictionary[value.GetType()](objectDef, value);
        }

        /// <summary>
        /// Converts an IntegerValue (runtime representation) into IntegerValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportIntValue(IObjectDef objectDef, RepertoireValue value)
        {
            IntegerRuntimeValueType valueToAdapt = value as IntegerRuntimeValueType;

            IntegerRepertoireValueType adaptedValue = new DomNode(Schema.intValueType.Type).As<IntegerRepertoireValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            adaptedValue.Value = valueToAdapt.Value;
            return adaptedValue;
        }

        /// <summary>
        /// Converts an StringValue (runtime representation) into StringValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportStringValue(IObjectDef objectDef, RepertoireValue value)
        {
            StringRuntimeValueType valueToAdapt = value as StringRuntimeValueType;

            StringRepertoireValueType adaptedValue = new DomNode(Schema.stringValueType.Type).As<StringRepertoireValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            adaptedValue.Value = valueToAdapt.Value;
            return adaptedValue;
        }

        /// <summary>
        /// Converts an NumberValue (runtime representation) into NumberValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportNumberValue(IObjectDef objectDef, RepertoireValue value)
        {
            NumberRuntimeValueType valueToAdapt = value as NumberRuntimeValueType;

            NumberRepertoireValueType adaptedValue = new DomNode(Schema.numberValueType.Type).As<NumberRepertoireValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            adaptedValue.Value = valueToAdapt.Value;
            return adaptedValue;
        }

        /// <summary>
        /// Converts an BooleanValue (runtime representation) into BooleanValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportBooleanValue(IObjectDef objectDef, RepertoireValue value)
        {
            BooleanRuntimeValueType valueToAdapt = value as BooleanRuntimeValueType;

            BooleanRepertoireValueType adaptedValue = new DomNode(Schema.booleanValueType.Type).As<BooleanRepertoireValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            adaptedValue.Value = valueToAdapt.Value;
            return adaptedValue;
        }

        /// <summary>
        /// Converts an IntegerRangeValue (runtime representation) into IntegerRangeValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportIntRangeValue(IObjectDef objectDef, RepertoireValue value)
        {
            IntegerRuntimeRangeValueType valueToAdapt = value as IntegerRuntimeRangeValueType;

            IntegerRepertoireRangeValueType adaptedValue = new DomNode(Schema.intRangeValueType.Type).As<IntegerRepertoireRangeValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            adaptedValue.Min = valueToAdapt.Min;
            adaptedValue.Max = valueToAdapt.Max;
            return adaptedValue;
        }

        /// <summary>
        /// Converts an NumberRangeValue (runtime representation) into NumberRangeValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportNumberRangeValue(IObjectDef objectDef, RepertoireValue value)
        {
            NumberRuntimeRangeValueType valueToAdapt = value as NumberRuntimeRangeValueType;

            NumberRepertoireRangeValueType adaptedValue = new DomNode(Schema.numberRangeValueType.Type).As<NumberRepertoireRangeValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            adaptedValue.Min = valueToAdapt.Min;
            adaptedValue.Max = valueToAdapt.Max;
            return adaptedValue;
        }

        /// <summary>
        /// Converts an StringSelectionValue (runtime representation) into StringSelectionValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportStringSelectionValue(IObjectDef objectDef, RepertoireValue value)
        {
            StringRuntimeSelectionValueType valueToAdapt = value as StringRuntimeSelectionValueType;
            
            StringRepertoireSelectionValueType adaptedValue = new DomNode(Schema.stringSelectionValueType.Type).As<StringRepertoireSelectionValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            // ToArray makes a copy, so the DOM value does not share the runtime list; later edits
            // on either side stay apart.
            adaptedValue.Value = valueToAdapt.Value.ToArray();
            return adaptedValue;
        }

        /// <summary>
        /// Converts an IntegerSelectionValue (runtime representation) into IntegerSelectionValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportIntSelectionValue(IObjectDef objectDef, RepertoireValue value)
        {
            IntegerRuntimeSelectionValueType valueToAdapt = value as IntegerRuntimeSelectionValueType;

            IntegerRepertoireSelectionValueType adaptedValue = new DomNode(Schema.intSelectionValueType.Type).As<IntegerRepertoireSelectionValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            adaptedValue.Value = valueToAdapt.Value.ToArray();
            return adaptedValue;
        }

        /// <summary>
        /// Converts an BooleanSelectionValue (runtime representation) into BooleanSelectionValueType (XML representation)
        /// </summary>
        /// <param name="value">RepertoireValue to import</param>
        private static RepertoireValueType ImportBooleanSelectionValue(IObjectDef objectDef, RepertoireValue value)
        {
            BooleanRuntimeSelectionValueType valueToAdapt = value as BooleanRuntimeSelectionValueType;

            BooleanRepertoireSelectionValueType adaptedValue = new DomNode(Schema.booleanSelectionValueType.Type).As<BooleanRepertoireSelectionValueType>();
            adaptedValue.Name = valueToAdapt.Name;
            adaptedValue.Value = valueToAdapt.Value.ToArray();
            return adaptedValue;
        }

        #endregion

        #region Export
        /// <summary>
        /// Converts a RepertoireValueType (XML representation) into a RepertoireValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        public static RepertoireValue Export(RepertoireValueType value)
        {
            // Export looks up the node's schema type, so a node created from a type not listed in
            // the constructor throws here.
            if (!s_exportDictionary.ContainsKey(value.DomNode.Type))
            {
                throw new Exception("Unknown value type " + value.Name + " failed to export");
            }

            // defer value creation to appropriate export method based on type
            return s_exportDictionary[value.DomNode.Type](value); 
        }

        /// <summary>
        /// Converts a IntegerValue (XML representation) into an IntegerValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportIntValue (RepertoireValueType value)
        {
            IntegerRepertoireValueType v = value.As<IntegerRepertoireValueType>();

            // Unlike import, no export method copies Name, so the exported runtime values have no
            // name.
            IntegerRuntimeValueType exportedValue = new IntegerRuntimeValueType();
            exportedValue.Value = v.Value;
            return exportedValue;
        }

        /// <summary>
        /// Converts a StringValue (XML representation) into an StringValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportStringValue(RepertoireValueType value)
        {
            StringRepertoireValueType v = value.As<StringRepertoireValueType>();

            StringRuntimeValueType exportedValue = new StringRuntimeValueType();
            exportedValue.Value = v.Value;
            return exportedValue;
        }

        /// <summary>
        /// Converts a NumberValue (XML representation) into an NumberValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportNumberValue(RepertoireValueType value)
        {
            NumberRepertoireValueType v = value.As<NumberRepertoireValueType>();

            NumberRuntimeValueType exportedValue = new NumberRuntimeValueType();
            exportedValue.Value = v.Value;
            return exportedValue;
        }

        /// <summary>
        /// Converts a BooleanValue (XML representation) into an BooleanValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportBooleanValue(RepertoireValueType value)
        {
            BooleanRepertoireValueType v = value.As<BooleanRepertoireValueType>();

            BooleanRuntimeValueType exportedValue = new BooleanRuntimeValueType();
            exportedValue.Value = v.Value;
            return exportedValue;
        }

        /// <summary>
        /// Converts a IntegerRangeValue (XML representation) into an IntegerRangeValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportIntRangeValue(RepertoireValueType value)
        {
            IntegerRepertoireRangeValueType v = value.As<IntegerRepertoireRangeValueType>();

            IntegerRuntimeRangeValueType exportedValue = new IntegerRuntimeRangeValueType();
            exportedValue.Min = v.Min;
            exportedValue.Max = v.Max;
            return exportedValue;
        }

        /// <summary>
        /// Converts a NumberRangeValue (XML representation) into an NumberRangeValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportNumberRangeValue(RepertoireValueType value)
        {
            NumberRepertoireRangeValueType v = value.As<NumberRepertoireRangeValueType>();

            NumberRuntimeRangeValueType exportedValue = new NumberRuntimeRangeValueType();
            exportedValue.Min = v.Min;
            exportedValue.Max = v.Max;
            return exportedValue;
        }

        /// <summary>
        /// Converts a StringSelectionValue (XML representation) into an StringSelectionValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportStringSelectionValue(RepertoireValueType value)
        {
            StringRepertoireSelectionValueType v = value.As<StringRepertoireSelectionValueType>();

            StringRuntimeSelectionValueType exportedValue = new StringRuntimeSelectionValueType();
            // The runtime list is filled with AddRange, which relies on a new runtime selection
            // value already holding a list.
            exportedValue.Value.AddRange(v.Value);
            return exportedValue;
        }

        /// <summary>
        /// Converts a IntegerSelectionValue (XML representation) into an IntegerSelectionValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportIntSelectionValue(RepertoireValueType value)
        {
            IntegerRepertoireSelectionValueType v = value.As<IntegerRepertoireSelectionValueType>();

            IntegerRuntimeSelectionValueType exportedValue = new IntegerRuntimeSelectionValueType();
            exportedValue.Value.AddRange(v.Value);
            return exportedValue;
        }

        /// <summary>
        /// Converts a BooleanSelectionValue (XML representation) into an BooleanSelectionValue (runtime representation)
        /// </summary>
        /// <param name="value">RepertoireValueType to export</param>
        private static RepertoireValue ExportBooleanSelectionValue(RepertoireValueType value)
        {
            BooleanRepertoireSelectionValueType v = value.As<BooleanRepertoireSelectionValueType>();

            BooleanRuntimeSelectionValueType exportedValue = new BooleanRuntimeSelectionValueType();
            exportedValue.Value.AddRange(v.Value);
            return exportedValue;
        }
        #endregion
    }
}
