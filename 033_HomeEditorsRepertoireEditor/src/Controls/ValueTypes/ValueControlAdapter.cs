/*
 * Builds three static lookup tables once, the first time the class is used. The first maps UI
 * names to DOM types, the second maps those types back to their names, and the third maps each
 * type to a factory. A caller finds a type by name or a name by type, then calls
 * TypeToControl[type](value) to get a control filled from that value. The dictionaries are shared
 * and returned as they are, so a change made by any caller is seen by every later lookup.
 */
using System.Collections.Generic;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    /// <summary>
    /// The value types a ValueSelectControl offers: their names in the UI, their DOM types and the
    /// editor control made for each, like AttributeControlAdapter does for attributes.
    /// </summary>
    public class ValueControlAdapter
    {
        /// <summary>
        /// Keys are either a kind on its own, such as "integer", or a kind and a variant joined by
        /// a colon, such as "integer:range".
        /// </summary>
        private static Dictionary<string, DomNodeType> s_nameTypeDictionary;
        public static Dictionary<string, DomNodeType> NameToType
        {
            get { return s_nameTypeDictionary; }
        }

        private static Dictionary<DomNodeType, string> s_typeNameDictionary;
        public static Dictionary<DomNodeType, string> TypeToName
        {
            get { return s_typeNameDictionary; }
        }

        private static Dictionary<DomNodeType, GetControlDelegate> s_controlDictionary;
        public static Dictionary<DomNodeType, GetControlDelegate> TypeToControl
        {
            get { return s_controlDictionary; }
        }

        /// <summary>
        /// The name table must be filled before the reverse table is built from it, so new names
        /// belong in the first block.
        /// </summary>
        static ValueControlAdapter()
        {
            s_nameTypeDictionary = new Dictionary<string, DomNodeType>();
            s_nameTypeDictionary["integer"] = Schema.intValueType.Type;
            s_nameTypeDictionary["number"] = Schema.numberValueType.Type;
            s_nameTypeDictionary["string"] = Schema.stringValueType.Type;
            s_nameTypeDictionary["boolean"] = Schema.booleanValueType.Type;
            s_nameTypeDictionary["integer:range"] = Schema.intRangeValueType.Type;
            s_nameTypeDictionary["number:range"] = Schema.numberRangeValueType.Type;
            s_nameTypeDictionary["integer:selection"] = Schema.intSelectionValueType.Type;
            s_nameTypeDictionary["number:selection"] = Schema.numberSelectionValueType.Type;
            s_nameTypeDictionary["boolean:selection"] = Schema.booleanSelectionValueType.Type;

            s_typeNameDictionary = new Dictionary<DomNodeType, string>();
            // If two names ever mapped to the same type, only one of them would survive as that
            // type's name.
            foreach (var nameType in s_nameTypeDictionary)
            {
                s_typeNameDictionary[nameType.Value] = nameType.Key;
            }

            s_controlDictionary = new Dictionary<DomNodeType, GetControlDelegate>();
            // These factories are lambdas, so no control is built until a lookup calls one. Each
            // call makes a new control from the value passed in.
            s_controlDictionary[Schema.intValueType.Type] = value => new IntegerValueControl(value);
            s_controlDictionary[Schema.numberValueType.Type] = value => new NumberValueControl(value);
            s_controlDictionary[Schema.stringValueType.Type] = value => new StringValueControl(value);
            s_controlDictionary[Schema.booleanValueType.Type] = value => new BooleanValueControl(value);
            s_controlDictionary[Schema.intRangeValueType.Type] = value => new IntegerRangeControl(value);
            s_controlDictionary[Schema.numberRangeValueType.Type] = value => new NumberRangeControl(value);
            s_controlDictionary[Schema.intSelectionValueType.Type] = value => new IntegerSelectionControl(value);
            s_controlDictionary[Schema.numberSelectionValueType.Type] = value => new NumberSelectionControl(value);
            s_controlDictionary[Schema.booleanSelectionValueType.Type] = value => new BooleanSelectionControl(value);
        }
    }
}
