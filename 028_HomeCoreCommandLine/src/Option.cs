/*
 * Describes one command line option: a short key, an optional long key, whether a value follows
 * it, a validator for that value, and flags for hidden and auto-registered options. OptionList
 * builds options from '-s|long:' strings through FromString. It calls RegisterProvided when the
 * key is seen and ProvideValue with the following string, and the events let callers react at
 * those points. GetValue then converts the stored string to a requested type. Equality compares
 * keys, which is how OptionList detects re-registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Home.Core.CommandLine.Exceptions;

using System.ComponentModel;

namespace Home.Core.CommandLine
{
	public class Option
	{
		#region event members
		public event OptionProvidedEventHandler Provided;
		public event OptionValueProvidedEventHandler ValueProvided;
		#endregion event members

		/// <summary>
		/// Expects a value by default; FromString relies on this constructor and then sets both
		/// keys and ValueExpected itself.
		/// </summary>
		public Option()
		{
			Initialize(string.Empty, string.Empty, string.Empty, true, false, new ValueValidator(), false);
		}

		public Option(string shortKey, string longKey, bool valueExpected)
		{
			Initialize(shortKey, longKey, string.Empty, valueExpected, false, new ValueValidator(), false);
		}

		public Option(string shortKey, string longKey, bool valueExpected, bool custom)
		{
			Initialize(shortKey, longKey, string.Empty, valueExpected, false, new ValueValidator(), custom);
		}
		
		public Option(string shortKey, string longKey, string description, bool valueExpected)
		{
			Initialize(shortKey, longKey, description, valueExpected, false, new ValueValidator(), false);
		}

		public Option(string shortKey, string longKey, string description, bool valueExpected, bool hidden)
		{
			Initialize(shortKey, longKey, description, valueExpected, hidden, new ValueValidator(), false);
		}

		public Option(string shortKey, string longKey, string description, bool valueExpected, bool hidden, ValueValidator validator)
		{
			Initialize(shortKey, longKey, description, valueExpected, hidden, validator, false);
		}

		private void Initialize(string shortKey, string longKey, string description, bool valueExpected, bool hidden, ValueValidator validator, bool custom)
		{
			m_shortKey		= shortKey;
			m_longKey		= longKey;
			m_valueExpected = valueExpected;
			m_hidden		= hidden;
			m_validator		= validator;
			m_description	= description;
			m_value			= string.Empty;
			m_custom		= custom;
		}

		private ValueValidator		m_validator;
		private string				m_shortKey;
		private string				m_longKey;
		private string				m_description;
		private bool				m_valueExpected;
		private string				m_value;
		private bool				m_hidden;
		private bool				m_valueProvided;
		/// <summary>
		/// Set for options that OptionList.Parse registers on the fly for unknown minus-prefixed
		/// words.
		/// </summary>
		private bool				m_custom;

		/// <summary>
		/// Two options are equal when either their short keys or their long keys match, so 'o|out'
		/// equals both 'o' and 'x|out'.
		/// </summary>
		public bool Equals(Option other)
		{
			//can't be sure we're being passed an Option class (could be null)
			if (object.ReferenceEquals(other, null))
			{
				return false;
			}

			return m_shortKey == other.m_shortKey || m_longKey == other.m_longKey;
		}

		public sealed override bool Equals(object obj)
		{
			Option other = obj as Option;  // May return null

			//can't be sure we're being passed an Option class (could be null)
			return !object.ReferenceEquals(other, null) && Equals(other);

		}

		public override int GetHashCode()
		{
			return m_shortKey.GetHashCode();
		}

		public static bool operator ==(Option Option1, Option Option2)
		{
			// object.Equals handles null on either side before calling the overridden Equals, so
			// comparing with null is allowed.
			return object.Equals(Option1, Option2);
		}

		public static bool operator !=(Option Option1, Option Option2)
		{
			return !(Option1 == Option2);
		}

		#region public accessors
		public ValueValidator Validator
		{
			get { return m_validator; }
			set { m_validator = value; }
		}
		public string ShortKey
		{
			get { return m_shortKey; }
			set { m_shortKey = value; }
		}
		public string LongKey
		{
			get { return m_longKey; }
			set { m_longKey = value; }
		}
		public bool ValueExpected
		{
			get { return m_valueExpected; }
			set { m_valueExpected = value; }
		}
		public string Value
		{
			get { return m_value; }
		}

		public bool Hidden
		{
			get{ return m_hidden; }
		}
		public bool HasValue
		{
			get { return m_valueProvided; }
		}

		public bool IsCustom
		{
			get { return m_custom; }
		}
		#endregion public accessors

		public bool LongKeyProvided()
		{
			// Treats a one-character long key like having none, so a long key of "o" returns
			// false.
			return (m_longKey.Length > 1);
		}

		private void ValidateValue(string value)
		{
			m_validator.ValidateValue(value);
		}

		/// <summary>
		/// Only raises the event; OptionList.MarkOptionAsProvided is what records the option as
		/// provided.
		/// </summary>
		public void RegisterProvided()
		{
			if (Provided != null)
			{
				Provided(this);
			}
		}

        /// <summary>
        /// Returns default(T) when no value was given. Only format errors, direct or wrapped by the
        /// converter, are mapped to OptionValueTypeMisMatch; other converter errors pass through.
        /// </summary>
        public T GetValue<T>()
        {
            T retVal;

            retVal = default(T);

            // For example, with the stored value "42" and T as int the converter returns 42, while
            // an empty value skips conversion.
            if ( !string.IsNullOrEmpty(m_value) )
            {
                Type convertType = typeof(T);
                TypeConverter converter = TypeDescriptor.GetConverter(convertType);

                try
                {
                    retVal = (T)converter.ConvertFrom(m_value);
                }
                catch ( FormatException )
                {
                    string message = string.Format("Option {0} cannot be converted to {1}", m_shortKey, convertType.ToString());
                    throw new OptionValueTypeMisMatch(message);
                }
                catch ( Exception ex )
                {
                    if ( !(ex.InnerException is FormatException) )
                    {
                        throw;
                    }
                    string message = string.Format("Option {0} cannot be converted to {1}", m_shortKey, convertType.ToString());
                    throw new OptionValueTypeMisMatch(message);
                }
            }

            return retVal;
        }

		/// <summary>
		/// Trims first and then validates, so a rejected value throws before anything is stored and
		/// HasValue stays as it was. ValueProvided fires before HasValue becomes true.
		/// </summary>
		public void ProvideValue(string value)
		{
			value = value.Trim();
			ValidateValue(value);
			m_value = value;

			if (ValueProvided != null)
			{
				ValueProvided(this, value);
			}

			m_valueProvided = true;
		}

		/// <summary>
		/// Gives the usage form and uses the long key as the value placeholder. Short key o and
		/// long key output with a value expected gives " -o output"; without a value it gives only
		/// " -o".
		/// </summary>
		public string ExampleUsage()
		{
			StringBuilder usageBuilder = new StringBuilder();

			if (!string.IsNullOrEmpty(m_shortKey))
			{
				usageBuilder.AppendFormat(" -{0}", m_shortKey);
			}

			if (m_valueExpected)
			{
				usageBuilder.AppendFormat(" {0}", m_longKey);
			}

			return usageBuilder.ToString();
		}

		/// <summary>
		/// Gives help text like "-o, -output" followed by a new line, a tab and the description;
		/// any part with empty text is left out.
		/// </summary>
		public string HelpString()
		{
			StringBuilder helpBuilder = new StringBuilder();

			if (!string.IsNullOrEmpty(m_shortKey))
			{
				helpBuilder.AppendFormat("-{0}", m_shortKey);
			}

			if (!string.IsNullOrEmpty(m_longKey))
			{
				helpBuilder.AppendFormat(", -{0}", m_longKey);
			}

			if (!string.IsNullOrEmpty(m_description))
			{
				helpBuilder.AppendFormat("\n\t{0}", m_description);
			}

			return helpBuilder.ToString();
		}			

		#region static helpers
		private static void RemoveStartingMinus(ref string optionString)
		{
			if (optionString.StartsWith("-"))
			{
				optionString = optionString.Remove(0, 1);
			}
		}

		/// <summary>
		/// Takes the text before '|', or the whole text minus a trailing ':' when there is no '|'.
		/// "s|short:" yields "s" and leaves "|short:", while "x:" yields "x" and leaves ":".
		/// </summary>
		private static string RemoveShortKey(ref string optionString)
		{
			string shortKey = string.Empty;

			int shortKeyIndex = optionString.Length;

			if (ContainsValueExpectedIdentifier(optionString))
			{
				shortKeyIndex--;
			}

			if (ContainsLongKeyIdentifier(optionString))
			{
				shortKeyIndex = optionString.IndexOf('|');
			}
			
			shortKey = optionString.Substring(0, shortKeyIndex);
			optionString = optionString.Remove(0, shortKeyIndex);

			return shortKey;
		}

		/// <summary>
		/// Drops the '|' and takes the rest minus a trailing ':', so "|short:" yields "short" and
		/// leaves ":". Without a '|' it returns an empty string and changes nothing.
		/// </summary>
		private static string RemoveLongKey(ref string optionString)
		{
			string longKey = string.Empty;

			if (ContainsLongKeyIdentifier(optionString))
			{
				optionString = optionString.Remove(0, 1);
				int longKeyIndex = optionString.Length;

				if (ContainsValueExpectedIdentifier(optionString))
				{
					longKeyIndex--;
				}

				longKey = optionString.Substring(0, longKeyIndex);
				optionString = optionString.Remove(0, longKeyIndex);
			}

			return longKey;
		}

		private static bool ContainsLongKeyIdentifier(string optionString)
		{
			return optionString.Contains("|");
		}

		private static bool ContainsValueExpectedIdentifier(string optionString)
		{
			return optionString.Contains(":");
		}

		//create an Option instance from the expected string format of '-s|short:'
		//	where s in example above is the short key
		//	short is the long key
		//	and : char specifies the option expects an extra value with it (can be in form of filepath, integer, or string)
		public static Option FromString(string optionString)
		{
			// The two minus removals accept both "-s" and "--s" prefixes. The order of the steps
			// matters because each helper consumes text the next one expects to be gone, leaving
			// at most ':' for the ValueExpected check.
			Option newOption = new Option();
			RemoveStartingMinus(ref optionString);
			RemoveStartingMinus(ref optionString);
			newOption.ShortKey = RemoveShortKey(ref optionString);
			newOption.LongKey = RemoveLongKey(ref optionString);
			newOption.ValueExpected = ContainsValueExpectedIdentifier(optionString);

			return newOption;
		}

		#endregion static helpers
	}
}
