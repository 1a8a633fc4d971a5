/*
 * Base validator that accepts any value; subclasses throw to reject a value.
 */
namespace Home.Core.CommandLine
{
	public class ValueValidator
	{
		public virtual void ValidateValue(string value)
		{
			//no validation
		}
	}
}
