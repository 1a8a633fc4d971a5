/*
 * Rejects text containing uppercase characters: StringConverter converts the value first, and any
 * string result that differs from its ToLower form raises InvalidOperationException, while
 * non-string results pass through unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Home.Editors
{
	public class LowerCaseTypeConverter : StringConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			object returnObj = base.ConvertFrom(context, culture, value);

			if (returnObj is string)
			{
				string valueString = returnObj.ToString();
				string lowerString = valueString.ToLower();
				if (valueString.Equals(lowerString) == false)
				{
					throw new System.InvalidOperationException(value + " contains uppercase characters, only lowercase characters are allowed");
				}
			}
			return returnObj;
		}
	}
}
