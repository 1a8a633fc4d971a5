/*
 * Defines the parser's exception types, each carrying only a message. They cover duplicate,
 * missing-value, unknown-request and re-registration errors in the option list, conversion or enum
 * mismatches, and the positional count error from ArgumentList.
 */
using System;

using Home.Core;
using Home.Core.CommandLine;

namespace Home.Core.CommandLine.Exceptions
{
	public class OptionValueNotProvided : Exception
	{
		public OptionValueNotProvided(string message) : base(message) { }
	}

	public class OptionAlreadyRegistered : Exception
	{
		public OptionAlreadyRegistered(string message) : base(message) { }
	}

	public class OptionValueTypeMisMatch : Exception
	{
		public OptionValueTypeMisMatch(string message) : base(message) { }
	}

	public class InvalidOptionRequest : Exception
	{
		public InvalidOptionRequest(string message) : base(message) { }
	}

	public class IncorrectArgumentNumberProvided : Exception
	{
		public IncorrectArgumentNumberProvided(string message) : base(message) { }
	}

	public class DuplicateOptionProvided : Exception
	{
		public DuplicateOptionProvided(string message) : base(message) { }
	}
}
