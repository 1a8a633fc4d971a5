/*
 * Keeps positional arguments in a list indexed by position. Slots can be registered at any index
 * or padded up to a minimum count with blank placeholders. Parse then checks the count, validates
 * each given string against its slot's validator and stores it as that slot's value. Strings
 * beyond the registered slots are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime;
using Home.Core.CommandLine.Exceptions;

namespace Home.Core.CommandLine
{
	public class ArgumentList
	{
		public ArgumentList()
		{
			m_arguments = new List<Argument>();
			m_minimumCount = 0;
			m_checkArgCount = false;
		}

		private List<Argument> m_arguments;

        public string this [ int index ]
        {
            get { return GetValue(index); }
        }
		
		public List<Argument> RegisteredArguments
		{
			get { return m_arguments; }
		}

		uint m_minimumCount;
		public uint MinimumCount
		{
			get { return m_minimumCount; }
		}

		bool m_checkArgCount;

		/// <summary>
		/// Pads the list with blank placeholders so that usage output shows the required positions.
		/// For example, a minimum of 2 on an empty list adds two unnamed slots.
		/// </summary>
		public void RegisterMinimumCount(uint expectedArgCount)
		{
			m_minimumCount = expectedArgCount;
			m_checkArgCount = true;

			while (m_arguments.Count < m_minimumCount)
			{
				m_arguments.Add(new Argument(string.Empty, string.Empty, new ValueValidator()));
			}
		}

		public void Register(int index, string name, string description)
		{
			Register(index, name, description, new ValueValidator());
		}

		public void Register(int index, string name, string description, ValueValidator validator)
		{
			// Grows the list until index is valid, so Register(3, ...) on an empty list first
			// creates blank slots 0 to 2.
			while (m_arguments.Count <= index)
			{
				m_arguments.Add(new Argument(string.Empty, string.Empty, new ValueValidator()));
			}

			m_arguments[index] = new Argument(name, description, validator);
		}

		public string GetValue(int index)
		{
			if (index >= m_arguments.Count)
			{
				throw new IndexOutOfRangeException("Argument index out of range");
			}

			return m_arguments[index].Value;
		}

		public string GetName(int index)
		{
			return m_arguments[index].Name;
		}

		public string GetDescription(int index)
		{
			return m_arguments[index].Description;
		}

		public void Parse(ref List<string> args)
		{
			if (m_checkArgCount && (args.Count < m_minimumCount))
			{
				throw new IncorrectArgumentNumberProvided(string.Format("Expected at least {0} arguments", m_minimumCount));
			}
			// Validation runs before assignment, so a rejected string leaves that slot's earlier
			// value in place, and slots with no input keep theirs too.
			for (int i = 0; i < args.Count; ++i)
			{
				if (i >= m_arguments.Count)
				{
					break;
				}
				if (i >= args.Count)
				{
					return;
				}

				if (m_arguments.Count > i)
				{
					m_arguments[i].Validator.ValidateValue(args[i]);
				}

				m_arguments[i].Value = args[i];
			}
		}
	}
}
