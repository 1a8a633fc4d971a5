/*
 * Keeps the registered options as dictionary keys, each mapped to whether it was seen in the
 * current parse. Registration rejects any option equal to one already held. Parse walks the raw
 * arguments, marks options as provided, hands them the following string when they expect a value,
 * and removes both from the caller's list so only positional strings remain. Lookups by short or
 * long key then report presence or return the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Home.Core.CommandLine.Exceptions;

namespace Home.Core.CommandLine
{
	public class OptionList
	{
		private Dictionary<Option, bool> m_options;

		public OptionList()
		{
			m_options = new Dictionary<Option, bool>();
		}

		public List<Option> RegisteredOptions
		{
			get
			{
				// Returns a new list on each call, so changes to it do not affect registration.
				return new List<Option>(m_options.Keys);
			}
		}

        public string this [ string key ]
        {
            get
            {
                Option option = GetOption(key);
                
                if ( ( option == null ) || ( !m_options.ContainsKey(option) ) || ( !m_options[option] ) )
                {
                    string message = string.Format("Option {0} not provided", key);
                    throw new InvalidOptionRequest(message);
                }

                return option.Value;
            }
        }

		private bool OptionRegistered(Option option)
		{
			if (m_options.ContainsKey(option))
			{
				return true;
			}

			return false;
		}

		public bool OptionProvided(string key)
		{
			Option option = GetOption(key);

			return ((option != null) && (m_options.ContainsKey(option) && (m_options[option])));
		}

		/// <summary>
		/// Scans every option, comparing the identifier to its short key and then its long key.
		/// Returns null when nothing matches, and otherwise the first match in dictionary order.
		/// </summary>
		public Option GetOption(string identifier)
		{
			Option option = null;

			foreach (Option o in m_options.Keys)
			{
				if (identifier.Equals(o.ShortKey))
				{
					option = o;
					break;
				}
				else if (identifier.Equals(o.LongKey))
				{
					option = o;
					break;
				}
			}

			return option;
		}

		public void Register(Option[] optionRange)
		{
			foreach (Option o in optionRange)
			{
				Register(o);
			}
		}

		public void Register(string[] optionStringRange)
		{
			foreach (string s in optionStringRange)
			{
				Register(s);
			}
		}

		public void Register(Option option)
		{
			if (OptionRegistered(option))
			{
				string message = string.Format("Option {0} is already registered", option.ShortKey);
				throw new OptionAlreadyRegistered(message);
			}

			m_options[option] = false;
		}

		public void Register(string optionString)
		{
			Option option = Option.FromString(optionString);
			Register(option);
		}

		public void Register(string optionString, ValueValidator validator)
		{
			Option option = Option.FromString(optionString);
			option.Validator = validator;
			Register(option);
		}

		public bool Contains(string key)
		{
			bool found = false;

			if (GetOption(key) != null)
			{
				found = true;
			}

			return found;
		}

		public T GetValue<T>(string key)
		{
			Option option = GetOption(key);
			T retVal;
			
			retVal = default(T);

			if (option != null)
			{
				if (!m_options.ContainsKey(option))
				{
					throw new InvalidOptionRequest(key);
				}
				else
				{
					retVal = option.GetValue<T>();
				}
			}

			return retVal;
		}

		private void MarkOptionAsProvided(Option option)
		{
			// A second occurrence of the same key throws. The Provided event is raised before the
			// flag is set, so handlers such as the help printer run during parsing.
			if (m_options[option])
			{
				string message = string.Format("Duplication option \"{0}\" found", option.ShortKey);
				throw new DuplicateOptionProvided(message);
			}

			option.RegisterProvided();
			m_options[option] = true;
		}

		public void Parse(ref List<string> args)
		{
			// Iterates over a copy because matched entries are removed from args by value while
			// the loop runs.
			List<string> argsCopy = new List<string>(args);
			int i = 0;
			bool skipNext = false;

			foreach (string a in argsCopy)
			{
				if (skipNext)
				{
					skipNext = false;
					++i;
					continue;
				}

				bool hasMinus = false;
				string arg = a;

				if (arg.EndsWith("\n"))
				{
					arg = arg.TrimEnd('\n');
				}

				if (arg.StartsWith("-"))
				{
					arg = arg.Remove(0, 1);
					hasMinus = true;
				}

				// Lookup happens whether or not the word had a minus, so a bare word equal to a
				// registered key is also treated as that option.
				Option option = GetOption(arg);

				if (hasMinus && (option == null)) //auto-register any option with a minus in front of it
				{
					// Unknown minus-prefixed words become custom options that use the word as both
					// keys and expect a value, so "-x 5" consumes "5".
					option = new Option(arg, arg, true, true);
					Register(option);
				}

				if (option != null)
				{
					MarkOptionAsProvided(option);

					if (option.ValueExpected)
					{
						// For example, with ["-o", "out.txt", "file"] and o expecting a value,
						// "out.txt" becomes the value and is skipped on the next round, leaving
						// ["file"] in args.
						if ((i + 1) < argsCopy.Count)
						{
							string option_value = argsCopy[i + 1];
							option.ProvideValue(option_value);
							args.Remove(option_value);
							skipNext = true;
						}
						else
						{
							string message = string.Format("Option {0} value not provided", option.ShortKey);
							throw new OptionValueNotProvided(message);
						}
					}

					args.Remove(a);
				}
				++i;
			}
		}
	}

    public delegate void OptionProvidedEventHandler ( Option option );

    public delegate void OptionValueProvidedEventHandler ( Option option, string value );
}
