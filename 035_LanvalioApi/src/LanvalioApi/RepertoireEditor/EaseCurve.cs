/*
 * Wraps an ease-in/out DOM node that describes a blend into or out of a state, and lets scripts
 * read and write its curve type and duration. The internal constructor adopts an existing node
 * when it has the right type or makes a new one, then stamps the blend direction on it. The public
 * constructor always builds a new node and fills in the curve type and duration. The duration is
 * stored as one of three DOM value kinds, chosen from the script value's runtime type. GetDuration
 * maps each kind back, so int, float and two-element tuple values round-trip. The curve type is
 * stored as the enum member's name.
 */
using LanvalioApi;
using IronPython.Runtime;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor;
using Home.Scripting.Attributes;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using SchemaType=Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using System;

namespace LanvalioApi.RepertoireEditor
{
    [LANVALIOLibrary("Repertoire")]
    [LanvalioClassDoc("EaseCurve", "Describes how a blend in or out of a state happens over time")]
    [LanvalioExample("Resources/Examples/ease_curve_example.py")]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("api.team@studio.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class EaseCurve
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">The DOM node this class wraps</param>
        /// <param name="direction">The direction the blend occurs for this state</param>
        internal EaseCurve(DomNode data, string direction)
        {
            // A node of any other type, or null, is replaced by a new node, so the caller's node
            // is adopted only when it is already an EaseInOutType. In both branches Direction is
            // overwritten with the given value, and for an adopted node this changes it in place.
            if (data != null && data.Is<SchemaType.EaseInOutType>())
            {
                m_data = data.As<SchemaType.EaseInOutType>();
                m_data.Direction = direction;
            }
            else
            {
                m_data = new DomNode(Schema.easeInOutType.Type).As<SchemaType.EaseInOutType>();
                m_data.Direction = direction;
            }
        }

        [LanvalioConstructorDoc("EaseCurve", "Creates a new ease curve object")]
        [LanvalioRemark(RemarkSeverity.Warning, "Posible value types for duration parameter are int, float and float tuple")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public EaseCurve([LanvalioParameterDoc("curveType", "The type of curve used for blending")] EaseCurveType curveType, [LanvalioParameterDoc("duration", "The duration of the blend")] object duration)
        {
            // Direction is left unset here, unlike in the internal constructor.
            m_data = new DomNode(Schema.easeInOutType.Type).As<SchemaType.EaseInOutType>();
            SetCurveType(curveType);
            SetDuration(duration);
        }

        /// <summary>
        /// Gets the DOM node associated with this ease curve
        /// </summary>
        internal EaseInOutType Data
        {
            // Exposes the wrapped node itself rather than a copy, so changes made through it are
            // seen by this wrapper.
            get { return m_data; }
        }

        [LanvalioMethodDoc("SetDuration", "Sets the duration of the ease curve")]
        [LanvalioRemark(RemarkSeverity.Warning, "Posible value types are int, float and float tuple")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public void SetDuration([LanvalioParameterDoc("duration", "The duration of the blend")] object duration)
        {
            // A null duration is ignored and the current one is kept. Otherwise the value's
            // runtime type picks the node: int gives an int value, float or double gives a number
            // value, and a two-element tuple gives a min/max range. Anything else throws.
            if (duration != null)
            {
                if (duration is int)
                {
                    IntValueType durationValue = new DomNode(Schema.intValueType.Type).As<IntValueType>();
                    durationValue.Value = (int)duration;
                    m_data.Duration = durationValue;
                }
                else if (duration is float || duration is double)
                {
                    NumberValueType durationValue = new DomNode(Schema.numberValueType.Type).As<NumberValueType>();
                    // Doubles are narrowed to float, so SetDuration(0.1) stores 0.1f and
                    // GetDuration later returns that float.
                    durationValue.Value = Convert.ToSingle(duration);
                    m_data.Duration = durationValue;
                }
                else if (duration is PythonTuple)
                {
                    PythonTuple tuple = duration as PythonTuple;

                    if (tuple.Count == 2)
                    {
                        // The elements may be of any type Convert.ToSingle accepts, so (1, 3)
                        // becomes the range 1.0 to 3.0.
                        float min = Convert.ToSingle(tuple[0]);
                        float max = Convert.ToSingle(tuple[1]);

                        // Equal bounds fail as well: (0.5, 0.5) throws, while (0.5, 1.0) is
                        // stored.
                        if (min >= max)
                        {
                            throw new Exception("Tuple range max must be greater than min, provide args in order (min,max)");
                        }

                        NumberRangeValueType durationValue = new DomNode(Schema.numberRangeValueType.Type).As<NumberRangeValueType>();
                        durationValue.Min = min;
                        durationValue.Max = max;

                        m_data.Duration = durationValue;
                    }
                    else
                    {
                        // Tuples with any count other than two are rejected with the same message
                        // as unsupported types.
                        throw new Exception("Invalid duration parameter type, supported types are int, float and float tuple");
                    }
                }
                else
                {
                    throw new Exception("Invalid duration parameter type, supported types are int, float and float tuple");
                }
            }
        }

        [LanvalioMethodDoc("GetDuration", "Gets the duration of the ease curve")]
        [return: LanvalioReturnValueDoc("object", "The duration of the ease curve")]
        [LanvalioRemark(RemarkSeverity.Warning, "Posible return types are int, float and float tuple")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public object GetDuration()
        {
            // Checks the value kinds in the order written and returns the first match. An int
            // duration comes back as an int, and a range comes back as a new PythonTuple of two
            // floats. When no duration is set, or the node is of another kind, the result is null.
            if (m_data.Duration != null)
            {
                if (m_data.Duration.Is<IntValueType>())
                {
                    IntValueType durationValue = m_data.Duration.As<IntValueType>();
                    return durationValue.Value;
                }
                else if (m_data.Duration.Is<NumberValueType>())
                {
                    NumberValueType durationValue = m_data.Duration.As<NumberValueType>();
                    return durationValue.Value;
                }
                else if (m_data.Duration.Is<NumberRangeValueType>())
                {
                    NumberRangeValueType durationValue = m_data.Duration.As<NumberRangeValueType>();

                    return new PythonTuple(new float[] { durationValue.Min, durationValue.Max });
                }
            }

            return null;
        }

        [LanvalioMethodDoc("SetCurveType", "Sets the curve type of the ease curve")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public void SetCurveType([LanvalioParameterDoc("curveType", "The type of curve used for blending")] EaseCurveType curveType)
        {
            // Stores the member's name as text. For a number that is not a defined member,
            // Enum.GetName returns null, and GetCurveType then falls back to linear.
            m_data.CurveType = Enum.GetName(typeof(EaseCurveType), curveType);
        }

        [LanvalioMethodDoc("GetCurveType", "Gets the type of the ease curve")]
        [return: LanvalioReturnValueDoc("EaseCurve", "The ease curve")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public EaseCurveType GetCurveType()
        {
            // linear is the default when no curve type has been stored.
            EaseCurveType curveType = EaseCurveType.linear;

            if (!string.IsNullOrEmpty(m_data.CurveType))
            {
                // Case is ignored, so the stored text "Linear" and "linear" both parse. Text that
                // is not a member name makes Enum.Parse throw.
                curveType = (EaseCurveType)Enum.Parse(typeof(EaseCurveType), m_data.CurveType, true);
            }

            return curveType;
        }

        /// <summary>
        /// The wrapped ease node, assigned in either constructor.
        /// </summary>
        private SchemaType.EaseInOutType m_data;
    }
}
