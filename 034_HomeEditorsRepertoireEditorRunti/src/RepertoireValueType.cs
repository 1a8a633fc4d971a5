/*
 * Defines the typed values a repertoire can hold, and how each one is parsed from text, printed,
 * and written to or read from XML. RepertoireValueTypes maps a type key such as "integer:range" to
 * a concrete class and builds a fresh instance from that key. Each concrete class passes the same
 * key to its base constructor, so the key in Name is the one written to the XML type attribute and
 * checked against it on import. Three generic bases set the XML layout: a single value as the
 * element's text, a range as exactly two "element" children, and a selection as one "element"
 * child per item. The concrete classes add Initialise, which reads comma-separated text, and
 * ToString, which prints it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Registry of value type keys, filled by the constructor with eleven built-in keys.
    /// </summary>
    public class RepertoireValueTypes
    {
        private Dictionary<string, Type>        m_registered            = new Dictionary<string, Type>();
        /// <summary>
        /// Exposes the live dictionary, so assigning a new one replaces every registration, the
        /// built-in ones included.
        /// </summary>
        public Dictionary<string, Type> Registered  { get { return m_registered; } set { m_registered = value; } }

        public RepertoireValueTypes()
        {
            RegisterValueType<IntegerValue>("integer");
            RegisterValueType<NumberValue>("number");
            RegisterValueType<StringValue>("string");
            RegisterValueType<BooleanValue>("boolean");
            RegisterValueType<IntegerRangeValue>("integer:range");
            RegisterValueType<NumberRangeValue>("number:range");
            RegisterValueType<StringRangeValue>("string:range");
            RegisterValueType<IntegerSelectionValue>("integer:selection");
            RegisterValueType<NumberSelectionValue>("number:selection");
            RegisterValueType<StringSelectionValue>("string:selection");
            RegisterValueType<BooleanSelectionValue>("boolean:selection");
        }

        /// <summary>
        /// Uses the indexer, so registering a key a second time replaces the earlier type instead
        /// of throwing. The constraint limits entries to RepertoireValue subclasses, which the cast
        /// in CreateValueTypeInstance relies on.
        /// </summary>
        private void RegisterValueType<T>(string name) where T : RepertoireValue
        {
            m_registered[name] = typeof(T);
        }

        /// <summary>
        /// Copies the keys into a new list, so callers can sort or change it without touching the
        /// registry.
        /// </summary>
        public List<String> GetRegisteredValueNames()
        {
            List<string> names = new List<string>();
            names.AddRange(m_registered.Keys);
            return names;
        }

        /// <summary>
        /// Looks the key up and builds the type with its parameterless constructor, so every
        /// registered class needs one. An unknown key leaves value null and ends in the exception
        /// below, which names the key. A null key throws from ContainsKey first. Each call returns
        /// a new instance; for example, "integer:selection" yields an empty IntegerSelectionValue.
        /// </summary>
        public RepertoireValue CreateValueTypeInstance(string name)
        {
            RepertoireValue value = null;
            if (m_registered.ContainsKey(name))
            {
                value = (RepertoireValue)Activator.CreateInstance(m_registered[name]);
            }

            if (value == null)
            {
                throw new Exception("Failed to create value from name " + name);
            }

            return value;
        }
    }

    /// <summary>
    /// Base of every value. It holds the type key in Name and declares text parsing (Initialise)
    /// and XML reading and writing (Import, Export).
    /// </summary>
    public abstract class RepertoireValue
    {
        protected string                        m_name                  = null;
        public string Name { get { return m_name; } set { m_name = value; } }

        /// <summary>
        /// Redeclares ToString as abstract, so each subclass must supply its own text. A call
        /// made through an object reference reaches the subclass versions.
        /// </summary>
        public abstract override string ToString();

        /// <summary>
        /// Sets the value from comma-separated text; each subclass decides how many tokens it
        /// accepts and what a token that fails to parse becomes.
        /// </summary>
        public abstract void Initialise(string value);
        public abstract void Import(XmlNode node);
        public abstract void Export(XmlDocument document, XmlNode parent);

        /// <summary>
        /// The name given here must equal the registry key, because Import rejects XML whose type
        /// attribute differs from it.
        /// </summary>
        public RepertoireValue(string name)
        {
            m_name = name;
        }
    }

    /// <summary>
    /// A single value stored as the text of the value's own XML element, with its key in a type
    /// attribute.
    /// </summary>
    public abstract class BasicValueType<T> : RepertoireValue
    {
        protected T                             m_value                 = default(T);
        public T Value { get { return m_value; } set { m_value = value; } }

        public BasicValueType(string name)
            : base(name)
        {
            
        }

        /// <summary>
        /// Checks the type attribute before reading the text: a missing attribute or one that
        /// differs from m_name throws, so a node exported by another value kind is not read. The
        /// text is then converted to T by TypeConverterHelper.
        /// </summary>
        public override void Import(XmlNode node)
        {
            XmlAttribute typeAttrib = node.Attributes["type"];
            if (typeAttrib == null)
            {
                throw new Exception("Failed to load basic value type, expected type attribute");
            }

            if (string.Compare(typeAttrib.Value, m_name) != 0)
            {
                throw new Exception("Value type import mismatch");
            }

            m_value = TypeConverterHelper.ConvertFromstring<T>(node.InnerText);
        }

        public override void Export(XmlDocument document, XmlNode parent)
        {
            XmlHelper.AddAttribute(document, parent, "type", m_name);
            // The text is written straight onto the parent element, replacing any existing text, in
            // the invariant culture that Import reads. A null m_value throws here.
            parent.InnerText = ((IConvertible)m_value).ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A min and max pair stored as two "element" children; nothing here requires Min to be at most
    /// Max.
    /// </summary>
    public abstract class RangedValueType<T> : RepertoireValue
    {
        protected T                             m_min                   = default(T);
        protected T                             m_max                   = default(T);

        public T Min { get { return m_min; } set { m_min = value; } }
        public T Max { get { return m_max; } set { m_max = value; } }

        public RangedValueType(string name)
            : base(name)
        {
            
        }

        public override void Import(XmlNode node)
        {
            XmlAttribute typeAttrib = node.Attributes["type"];
            if (typeAttrib == null)
            {
                throw new Exception("Failed to load basic value type, expected type attribute");
            }

            if (string.Compare(typeAttrib.Value, m_name) != 0)
            {
                throw new Exception("Value type import mismatch");
            }

            // Exactly two children are required. The first is read as the minimum and the second
            // as the maximum, matching the order Export writes them.
            List<XmlNode> rangeNodes = XmlHelper.GetChildNodes(node, "element");
            if (rangeNodes.Count != 2)
            {
                throw new Exception("Range value type expects 2 child elements");
            }

            m_min = TypeConverterHelper.ConvertFromstring<T>(rangeNodes[0].InnerText);
            m_max = TypeConverterHelper.ConvertFromstring<T>(rangeNodes[1].InnerText);
        }

        public override void Export(XmlDocument document, XmlNode parent)
        {
            XmlHelper.AddAttribute(document, parent, "type", m_name);
            XmlNode minNode = XmlHelper.CreateAndAddChildElement(document, parent, "element");
            minNode.InnerText = ((IConvertible)m_min).ToString(CultureInfo.InvariantCulture);
            XmlNode maxNode = XmlHelper.CreateAndAddChildElement(document, parent, "element");
            maxNode.InnerText = ((IConvertible)m_max).ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A list of values stored as one "element" child per item, in list order.
    /// </summary>
    public abstract class SelectionValueType<T> : RepertoireValue
    {
        protected List<T>                       m_value                 = new List<T>();
        /// <summary>
        /// The getter returns the live list, so callers add or remove items on it directly.
        /// </summary>
        public List<T> Value { get { return m_value; } }

        public SelectionValueType(string name)
            : base(name)
        {
            
        }

        public override void Import(XmlNode node)
        {
            XmlAttribute typeAttrib = node.Attributes["type"];
            if (typeAttrib == null)
            {
                throw new Exception("Failed to load basic value type, expected type attribute");
            }

            if (string.Compare(typeAttrib.Value, m_name) != 0)
            {
                throw new Exception("Value type import mismatch");
            }

            List<XmlNode> selectionNodes = XmlHelper.GetChildNodes(node, "element");
            // An empty selection has no child elements, as Export writes it, and loads as an empty
            // list.
            if (selectionNodes.Count == 0)
            {
                return;
            }

            // Items are appended to whatever m_value already holds, so importing into an instance
            // that already has items keeps those items in front.
            foreach (XmlNode selectionNode in selectionNodes)
            {
                m_value.Add(TypeConverterHelper.ConvertFromstring<T>(selectionNode.InnerText));
            }
        }

        public override void Export(XmlDocument document, XmlNode parent)
        {
            XmlHelper.AddAttribute(document, parent, "type", m_name);
            foreach (T value in m_value)
            {
                XmlNode selectionNode = XmlHelper.CreateAndAddChildElement(document, parent, "element");
                selectionNode.InnerText = ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
            }
        }
    }

    public class IntegerValue : BasicValueType<int>
    {
        public IntegerValue()
            : base("integer")
        {
            
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}", m_value.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// TryParse leaves parsed at 0 when it fails, so "abc" or "" sets the value to 0 rather
        /// than throwing.
        /// </summary>
        public override void Initialise(string value)
        {
            int parsed = 0;
            Int32.TryParse(value, out parsed);
            m_value = parsed;
        }
    }

    /// <summary>
    /// ToString and Initialise use the current culture, while the inherited Export uses the
    /// invariant one. In a culture whose decimal separator is a comma, 1.5 prints as "1,5".
    /// </summary>
    public class NumberValue : BasicValueType<float>
    {
        public NumberValue()
            : base("number")
        {
            
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}", m_value.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// A failed parse sets the value to 0.
        /// </summary>
        public override void Initialise(string value)
        {
            float parsed = 0f;
            Single.TryParse(value, out parsed);
            m_value = parsed;
        }
    }

    public class StringValue : BasicValueType<string>
    {
        public StringValue()
            : base("string")
        {
            // Starts empty rather than null, so ToString and the inherited Export can call methods
            // on m_value before any value is set.
            m_value = string.Empty;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}", m_value.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Only text with no comma is taken. "a,b" splits into two tokens and leaves the value
        /// unchanged, and a null argument throws from Split.
        /// </summary>
        public override void Initialise(string value)
        {
            String[] tokens = value.Split(',');
            if (tokens.Length == 1)
            {
                m_value = tokens[0];
            }
        }
    }

    public class BooleanValue : BasicValueType<bool>
    {
        public BooleanValue()
            : base("boolean")
        {
            
        }

        /// <summary>
        /// Writes "true" or "false" in lower case, where the base Export would write the
        /// "True"/"False" form of bool.
        /// </summary>
        public override void Export(XmlDocument document, XmlNode parent)
        {
            XmlHelper.AddAttribute(document, parent, "type", m_name);
            parent.InnerText = m_value.ToString().ToLower();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}", m_value.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// As in StringValue, text containing a comma leaves the value unchanged. A single token
        /// that Boolean.TryParse rejects sets the value to false.
        /// </summary>
        public override void Initialise(string value)
        {
            String[] tokens = value.Split(',');
            if (tokens.Length == 1)
            {
                bool parsed = false;
                Boolean.TryParse(tokens[0], out parsed);
                m_value = parsed;
            }
        }
    }

    public class IntegerRangeValue : RangedValueType<int>
    {
        public IntegerRangeValue()
            : base("integer:range")
        {
            
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0},{1}", m_min.ToString(), m_max.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Needs exactly two tokens; any other count leaves Min and Max as they were. With two
        /// tokens, one that fails to parse becomes 0, so "5,x" gives Min 5 and Max 0.
        /// </summary>
        public override void Initialise(string value)
        {
            String[] tokens = value.Split(',');
            if (tokens.Length == 2)
            {
                int min = 0;
                Int32.TryParse(tokens[0], out min);
                int max = 0;
                Int32.TryParse(tokens[1], out max);
                m_min = min;
                m_max = max;
            }
        }
    }

    public class NumberRangeValue : RangedValueType<float>
    {
        public NumberRangeValue()
            : base("number:range")
        {
            
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0},{1}", m_min.ToString(), m_max.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Follows the same rules as IntegerRangeValue, parsing with the current culture. Where the
        /// decimal separator is a period, "0.5,2" gives Min 0.5 and Max 2.
        /// </summary>
        public override void Initialise(string value)
        {
            String[] tokens = value.Split(',');
            if (tokens.Length == 2)
            {
                float min = 0f;
                Single.TryParse(tokens[0], out min);
                float max = 0f;
                Single.TryParse(tokens[1], out max);
                m_min = min;
                m_max = max;
            }
        }
    }

    public class IntegerSelectionValue : SelectionValueType<int>
    {
        public IntegerSelectionValue()
            : base("integer:selection")
        {
            
        }

        /// <summary>
        /// Writes each item followed by a comma, then drops the last comma. [1, 2, 3] builds
        /// "1,2,3," and returns "1,2,3"; an empty list returns "".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (int selection in Value)
            {
                builder.AppendFormat("{0},", selection);
            }

            if (builder.Length > 0)
            {
                builder.Remove(builder.Length - 1, 1);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Appends one item per token without clearing the list. A token that fails to parse adds
        /// 0, and an empty string still adds one 0, because Split returns a single empty token.
        /// </summary>
        public override void Initialise(string value)
        {
            String[] tokens = value.Split(',');
            foreach (String token in tokens)
            {
                int parsed = 0;
                Int32.TryParse(token, out parsed);
                m_value.Add(parsed);
            }
        }
    }

    public class NumberSelectionValue : SelectionValueType<float>
    {
        public NumberSelectionValue()
            : base("number:selection")
        {
            
        }

        /// <summary>
        /// Formats with the current culture, as NumberValue does.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (float selection in Value)
            {
                float number = selection;
                builder.AppendFormat("{0},", number);
            }

            if (builder.Length > 0)
            {
                builder.Remove(builder.Length - 1, 1);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Follows the same appending rules as IntegerSelectionValue, parsing with the current
        /// culture.
        /// </summary>
        public override void Initialise(string value)
        {
            String[] tokens = value.Split(',');
            foreach (String token in tokens)
            {
                float parsed = 0f;
                Single.TryParse(token, out parsed);
                m_value.Add(parsed);
            }
        }
    }

    public class StringSelectionValue : SelectionValueType<string>
    {
        public StringSelectionValue()
            : base("string:selection")
        {
            
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (string selection in Value)
            {
                builder.AppendFormat("{0},", selection);
            }

            if (builder.Length > 0)
            {
                builder.Remove(builder.Length - 1, 1);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Adds every token as it is, without trimming: "a, b" adds "a" and " b", and "" adds one
        /// empty string.
        /// </summary>
        public override void Initialise(string value)
        {
            String[] tokens = value.Split(',');
            m_value.AddRange(tokens);
        }
    }

    public class BooleanSelectionValue : SelectionValueType<bool>
    {
        public BooleanSelectionValue()
            : base("boolean:selection")
        {
            
        }

        /// <summary>
        /// Prints the "True"/"False" form of bool, which Boolean.TryParse in Initialise accepts
        /// whatever its case.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (bool selection in Value)
            {
                builder.AppendFormat("{0},", selection.ToString());
            }

            if (builder.Length > 0)
            {
                builder.Remove(builder.Length - 1, 1);
            }
            return builder.ToString();
        }

        /// <summary>
        /// A token that TryParse rejects adds false.
        /// </summary>
        public override void Initialise(string value)
        {
            String[] tokens = value.Split(',');
            foreach (String token in tokens)
            {
                bool parsed = false;
                Boolean.TryParse(token, out parsed);
                m_value.Add(parsed);
            }
        }
    }
}
