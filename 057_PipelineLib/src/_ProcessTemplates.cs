/*
 * Defines the XML-serialized templates behind pipeline steps. These are DCC commands with one
 * command string per DCC, references to those commands by id, and requests for user-supplied
 * arguments with a type, default, choices, range and GUI hint. Command references and argument
 * defaults are resolved against the shared HomePipeline instance, which must already hold its
 * command set and aliases. DynamicArgRequest turns text into a typed value through the type's
 * static Parse method. ArgVal checks that value against a float range converted to the same type.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace PipelineLib
{
    [Serializable]
    public class DccCommand
    {
        [XmlAttribute("id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        [XmlElement("DccChoice")]
        public List<DccChoice> Choices
        {
            get { return _choices; }
            set { _choices = value; }
        }
        /// <summary>
        /// First choice whose Dcc equals the given name exactly; null if none.
        /// </summary>
        public DccChoice this[string dcc]
        {
            get
            {
                foreach (DccChoice choice in Choices)
                    if (choice.Dcc == dcc)
                        return choice;

                return null;
            }
        }

        private string _id;
        private List<DccChoice> _choices = new List<DccChoice>();
    }
    [Serializable]
    public class DccChoice
    {
        [XmlAttribute("dcc")]
        public string Dcc
        {
            get { return _dcc; }
            set { _dcc = value; }
        }
        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        private string _dcc;
        private string _command;
    }
    [Serializable]
    public class DccCommandSet : List<DccCommand>
    {
        /// <summary>
        /// Exact id match; the first hit wins and the result is null if there is none.
        /// </summary>
        public DccCommand this[string id]
        {
            get
            {
                foreach (DccCommand item in this)
                    if (item.Id == id)
                        return item;

                return null;
            }
        }
    }
    [Serializable]
    public class DccCommandReference
    {
        [XmlAttribute("id")]
        public string Id
        {
            get { return _id; }
            // Setting the id looks the command up at once and caches it, so the shared command set
            // must be populated first, including during XML deserialization. An unknown id leaves
            // Command null, and a null command set throws NullReferenceException. Later changes to
            // the set are not seen.
            set
            {
                _id = value;
                _cmd = HomePipeline._instance.DccCommandSet[_id];
            }
        }
        [XmlAttribute("group")]
        public string Group
        {
            get { return _group; }
            set { _group = value; }
        }
        public DccCommand Command
        {
            get { return _cmd; }
        }

        private string _group;
        private string _id;
        private DccCommand _cmd;
    }
    [Serializable]
    public class DccCommandReferenceSet : ICollection<DccCommandReference>
    {
        public DccCommandReference this[string id]
        {
            get
            {
                foreach( DccCommandReference cmdRef in this )
                    if(cmdRef.Id == id)
                        return cmdRef;

                return null;
            }
        }

        [XmlElement("DccCommand")]
        public List<DccCommandReference> ProcRefList
        {
            get { return _list; }
            set { _list = value; }
        }

        #region ICollection
        public void Add(DccCommandReference item)
        {
            _list.Add(item);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(DccCommandReference item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(DccCommandReference[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(DccCommandReference item)
        {
            return _list.Remove(item);
        }
        #endregion

        #region IEnumerable
        public IEnumerator<DccCommandReference> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// XmlSerializer handles ICollection types through a public Add and an int indexer, which
        /// this class provides.
        /// </summary>
        public DccCommandReference this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        private List<DccCommandReference> _list = new List<DccCommandReference>();
    }
    [Serializable]
    public class DynamicArgRequest
    {
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        [XmlElement("Type")]
        public string TypeString
        {
            get { return _typeStr; }
            // Type.GetType returns null for a name it cannot resolve, which leaves Type null so
            // that Parse throws NullReferenceException. Framework types need a full name such as
            // System.Int32.
            set { 
                _typeStr = value;
                _type = Type.GetType(_typeStr);
            }
        }
        public string DefaultString
        {
            // The default comes from the shared alias whose key equals Key. A missing alias throws
            // NullReferenceException.
            get { return HomePipeline._instance.AliasSet[Key].Value; }
        }
        /// <summary>
        /// Strings pass through unchanged. Any other type needs a public static Parse(string). For
        /// System.Int32, "42" returns a boxed 42. For "abc", reflection wraps the FormatException
        /// in TargetInvocationException, and it is rethrown as ArgumentException.
        /// </summary>
        public object Parse(string strValue)
        {
            if (_type == typeof(string))
            {
                return strValue;
            }

            System.Reflection.MethodInfo parseMethod = _type.GetMethod("Parse", new Type[] { typeof(string) });
            if (parseMethod == null)
            {
                throw new InvalidOperationException(string.Format("Type '{0}' does not have a valid Parse method", _type.ToString()));
            }

            object value;
            try
            {
                value = parseMethod.Invoke(null, new object[] { strValue });
            }
            catch (System.Reflection.TargetInvocationException)
            {
                throw new ArgumentException(string.Format("Value '{0}' could not be parsed as a '{1}'", strValue, _type));
            }
            return value;
        }
        public Type Type
        {
            get { return _type; }
        }
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public bool IsChoicesValid
        {
            // False for both a null list and an empty one.
            get { return (Choices != null) && (Choices.Count > 0); }
        }
        public ChoiceList Choices
        {
            get { return _choices; }
            set { _choices = value; }
        }
        public Gui Gui
        {
            get { return _gui; }
            set { _gui = value; }
        }
        public ArgVal ArgVal
        {
            get { return _argVal; }
            set { _argVal = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        private string _key;
        private string _typeStr;
        private Type _type;
        private string _caption;
        private string _description;
        private ChoiceList _choices;
        private bool _visible = true;
        private Gui _gui;
        private ArgVal _argVal;
    }
    [Serializable]
    public class ArgVal
    {
        public float Min
        {
            get { return _min; }
            set { _min = value; }
        }
        public float Max
        {
            get { return _max; }
            set { _max = value; }
        }
        /// <summary>
        /// Min and Max are converted to the value's type so that CompareTo compares like with like,
        /// and the value must be IComparable with that type. The bounds are inclusive: with Min 0
        /// and Max 10 as Int32, 10 passes and 11 throws InvalidCastException. A fractional float
        /// bound is rounded when the target is an integer type, so 2.5 becomes 2.
        /// </summary>
        public void Validate(object _value, Type type)
        {
            IComparable cmp = _value as IComparable;
            object min = Convert.ChangeType(Min, type);
            object max = Convert.ChangeType(Max, type);
            int lower = cmp.CompareTo(min);
            int upper = cmp.CompareTo(max);
            if (lower < 0 || upper > 0)
            {
                throw new InvalidCastException(string.Format("Value must be between {0} and {1}", min, max));
            }
        }
        private float _min;
        private float _max;
    }
    [Serializable]
    public class ChoiceList : List<Choice> 
    {
        /// <summary>
        /// Exact key match; null if none.
        /// </summary>
        public Choice this[string index]
        {
            get
            {
                foreach(Choice item in this)
                    if(item.Key == index)
                        return item;

                return null;
            }
        }
        /// <summary>
        /// Reverse lookup that returns the key of the first choice with exactly this value. Throws
        /// InvalidOperationException when no choice has it.
        /// </summary>
        public string ValueToKey(string p)
        {
            foreach (Choice item in this)
                if (item.Value == p)
                    return item.Key;

            throw new InvalidOperationException("Choice values changed between versions?");
        }
    }
    [Serializable]
    public class Choice
    {
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private string _key;
        private string _value;
    }
    [Serializable]
    public class Gui
    {
        public GuiType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        private GuiType _type;
    }
}
