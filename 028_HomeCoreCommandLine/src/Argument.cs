/*
 * Holds one positional argument: its name and description for help text, the validator applied
 * during parsing, and the value that ArgumentList.Parse assigns.
 */
namespace Home.Core.CommandLine
{
	public class Argument
	{
		public Argument(string name, string description, ValueValidator validator)
		{
			this.m_name = name;
			this.m_description = description;
			this.m_validator = validator;
		}
		private string m_value;
		private string m_name;
		private string m_description;
		private ValueValidator m_validator;

		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
		public string Name
		{
			get { return m_name; }
		}
		public string Description
		{
			get { return m_description; }
		}

		public ValueValidator Validator
		{
			get { return m_validator; }
		}
		/// <summary>
		/// Gives "name - description", which is one line of the argument section in usage output.
		/// </summary>
		public string HelpString()
		{
			return string.Format("{0} - {1}", Name, Description);
		}
	}
}
