/*
 * Accepts a value only if it exactly matches an enum member name after trailing underscores are
 * stripped from the names; any other value throws OptionValueTypeMisMatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Home.Core.CommandLine.Exceptions;

namespace Home.Core.CommandLine
{
	public class EnumValidation : ValueValidator
	{
		public EnumValidation(Type e)
		{
			m_enum = e;
		}

		private Type m_enum;

		public override void ValidateValue(string value)
		{
			List<string> enums = new List<string>();

			foreach (string s in Enum.GetNames(m_enum))
			{
				enums.Add(s.TrimEnd('_'));
			}

			if (!enums.Contains(value))
			{
				throw new OptionValueTypeMisMatch(string.Format("{0} is an invalid option", value));
			}
		}
	}
}
