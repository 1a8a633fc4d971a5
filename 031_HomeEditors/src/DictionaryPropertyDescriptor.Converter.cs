/*
 * Gives float[] entries a FloatArrayConverter and leaves every other property type to the base
 * converter.
 */
using System;
using System.ComponentModel;
using Belravel.Atf.Controls.PropertyEditing;

namespace Home.Editors
{
	public partial class DictionaryPropertyDescriptor
	{
		public override TypeConverter Converter
		{
			get
			{
				if (PropertyType == typeof(float[]))
				{
					return new FloatArrayConverter();
				}
				return base.Converter;
			}
		}
	}
}
