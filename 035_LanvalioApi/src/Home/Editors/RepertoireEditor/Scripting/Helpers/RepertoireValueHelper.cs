/*
 * Converts values between the DOM-backed value types of the repertoire schema and the plain values
 * Python scripts work with. GetValue(RepertoireValueType) finds which value adapter a node carries
 * and unwraps it to a float, int, bool, string, collection or, for ranges, a two-item PythonTuple.
 * GetValue(object) goes the other way: it picks a schema type from a script value's runtime type
 * and builds a new DomNode to hold it. The private ConvertValue overloads do the per-type work,
 * one group for each direction, and keep no state, so calls can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using IronPython.Runtime;

namespace Home.Editors.RepertoireEditor.Scripting.Helpers
{
    class RepertoireValueHelper
    {
        /// <summary>
        /// Tests the adapters one at a time with Is&lt;T&gt; and unwraps the first match through
        /// its overload. Scalars come back as float, int, bool or string, selections as their Value
        /// collection, and ranges as (Min, Max) tuples, so an IntRangeValueType with Min 2 and Max
        /// 8 reads as (2, 8) in a script.
        /// </summary>
        internal static object GetValue(RepertoireValueType value)
        {
            // A null value throws here instead of reaching the unmatched case below.
            if (value == null)
            {
                throw new NullReferenceException();
            }

            if (value.Is<NumberValueType>())
            {
                return ConvertValue(value.As<NumberValueType>());
            }
            else if (value.Is<IntValueType>())
            {
                return ConvertValue(value.As<IntValueType>());
            }
            else if (value.Is<BooleanValueType>())
            {
                return ConvertValue(value.As<BooleanValueType>());
            }
            else if (value.Is<StringValueType>())
            {
                return ConvertValue(value.As<StringValueType>());
            }
            else if (value.Is<IntRangeValueType>())
            {
                return ConvertValue(value.As<IntRangeValueType>());
            }
            else if (value.Is<NumberRangeValueType>())
            {
                return ConvertValue(value.As<NumberRangeValueType>());
            }
            else if (value.Is<IntSelectionValueType>())
            {
                return ConvertValue(value.As<IntSelectionValueType>());
            }
            else if (value.Is<NumberSelectionValueType>())
            {
                return ConvertValue(value.As<NumberSelectionValueType>());
            }
            else if (value.Is<StringSelectionValueType>())
            {
                return ConvertValue(value.As<StringSelectionValueType>());
            }

            // Reached when the node matches none of the listed value types; the caller gets null,
            // not an exception.
            return null;
        }

        /// <summary>
        /// Checks scalars first, then typed collections, then tuples, and returns a new node
        /// holding the value. Null input throws. Any type not listed, such as a long, a decimal or
        /// a tuple of two strings, yields null.
        /// </summary>
        internal static RepertoireValueType GetValue(object value)
        {
            if (value == null)
            {
                throw new NullReferenceException();
            }

            // Python floats arrive as double and are narrowed with Convert.ToSingle, which loses
            // precision: 0.1 becomes the nearest float, about 0.100000001, and a double beyond
            // float's range becomes infinity.
            if (value is float || value is double)
            {
                return ConvertValue(Convert.ToSingle(value));
            }
            else if(value is bool)
            {
                return ConvertValue(Convert.ToBoolean(value));
            }
            else if (value is string)
            {
                return ConvertValue(Convert.ToString(value));
            }
            else if (value is int)
            {
                return ConvertValue(Convert.ToInt32(value));
            }
            else if (value is IEnumerable<int>)
            {
                return ConvertValue(value as IEnumerable<int>);
            }
            else if (value is IEnumerable<float>)
            {
                return ConvertValue(value as IEnumerable<float>);
            }
            else if (value is IEnumerable<string>)
            {
                return ConvertValue(value as IEnumerable<string>);
            }
            else if (value is PythonTuple)
            {
                PythonTuple tuple = value as PythonTuple;
                return ConvertValue(tuple);
            }

            return null;
        }

        #region ConvertToSchemaValueType

        /// <summary>
        /// Each builder in this region creates a new parentless DomNode of the matching schema
        /// type, adapts it to its value class and sets the value. Collections are copied with
        /// ToArray, so later changes to the source sequence do not reach the node.
        /// </summary>
        private static RepertoireValueType ConvertValue(int value)
        {
            IntValueType val = new DomNode(Schema.intValueType.Type).As<IntValueType>();
            val.Value = value;

            return val;
        }

        private static RepertoireValueType ConvertValue(float value)
        {
            NumberValueType val = new DomNode(Schema.numberValueType.Type).As<NumberValueType>();
            val.Value = value;

            return val;
        }

        private static RepertoireValueType ConvertValue(bool value)
        {
            BooleanValueType val = new DomNode(Schema.booleanValueType.Type).As<BooleanValueType>();
            val.Value = value;

            return val;
        }

        private static RepertoireValueType ConvertValue(string value)
        {
            StringValueType val = new DomNode(Schema.stringValueType.Type).As<StringValueType>();
            val.Value = value;

            return val;
        }

        private static RepertoireValueType ConvertValue(IEnumerable<string> value)
        {
            StringSelectionValueType val = new DomNode(Schema.stringSelectionValueType.Type).As<StringSelectionValueType>();
            val.Value = value.ToArray();

            return val;
        }

        private static RepertoireValueType ConvertValue(IEnumerable<float> value)
        {
            NumberSelectionValueType val = new DomNode(Schema.numberSelectionValueType.Type).As<NumberSelectionValueType>();
            val.Value = value.ToArray();

            return val;
        }

        private static RepertoireValueType ConvertValue(IEnumerable<int> value)
        {
            IntSelectionValueType val = new DomNode(Schema.intSelectionValueType.Type).As<IntSelectionValueType>();
            val.Value = value.ToArray();

            return val;
        }

        private static RepertoireValueType ConvertValue(float min, float max)
        {
            NumberRangeValueType val = new DomNode(Schema.numberRangeValueType.Type).As<NumberRangeValueType>();
            val.Min = min;
            val.Max = max;

            return val;
        }

        private static RepertoireValueType ConvertValue(int min, int max)
        {
            IntRangeValueType val = new DomNode(Schema.intRangeValueType.Type).As<IntRangeValueType>();
            val.Min = min;
            val.Max = max;

            return val;
        }

        private static RepertoireValueType ConvertValue(PythonTuple value)
        {
            // A range must be a pair whose two items share one runtime type. (1, 5) passes; (1,
            // 2.5) throws because int and double differ; (1, 2, 3) throws on the count. A None
            // item throws a NullReferenceException from GetType.
            if (value.Count != 2)
            {
                throw new Exception("");
            }

            Type minType = value[0].GetType();
            Type maxType = value[1].GetType();

            if (minType != maxType)
            {
                throw new Exception("");
            }

            // The first item alone picks the range kind, which is enough because both items were
            // just shown to share one type.
            if (value[0] is float || value[0] is double)
            {
                return ConvertValue(Convert.ToSingle(value[0]), Convert.ToSingle(value[1]));
            }
            else if (value[0] is int)
            {
                return ConvertValue(Convert.ToInt32(value[0]), Convert.ToInt32(value[1]));
            }

            return null;
        }

        #endregion

        #region ConvertToScriptingType

        private static IEnumerable<int> ConvertValue(IntSelectionValueType value)
        {
            return value.Value;
        }

        private static IEnumerable<string> ConvertValue(StringSelectionValueType value)
        {
            return value.Value;
        }

        private static IEnumerable<float> ConvertValue(NumberSelectionValueType value)
        {
            return value.Value;
        }

        private static float ConvertValue(NumberValueType value)
        {
            return value.Value;
        }

        private static int ConvertValue(IntValueType value)
        {
            return value.Value;
        }

        private static bool ConvertValue(BooleanValueType value)
        {
            return value.Value;
        }

        private static string ConvertValue(StringValueType value)
        {
            return value.Value;
        }

        /// <summary>
        /// Packs Min then Max into a two-item tuple, so Min 3 and Max 7 reach a script as (3, 7).
        /// Passing that tuple back through GetValue(object) rebuilds an IntRangeValueType, because
        /// both items are ints.
        /// </summary>
        private static PythonTuple ConvertValue(IntRangeValueType value)
        {
            int[] values = new int[2];
            values[0] = value.Min;
            values[1] = value.Max;

            return new PythonTuple(values);
        }

        /// <summary>
        /// The items are float, not double, so a tuple returned here goes back through the float
        /// branch of GetValue(object) and becomes a NumberRangeValueType.
        /// </summary>
        private static PythonTuple ConvertValue(NumberRangeValueType value)
        {
            float[] values = new float[2];
            values[0] = value.Min;
            values[1] = value.Max;

            return new PythonTuple(values);
        }

        #endregion
    }
}
