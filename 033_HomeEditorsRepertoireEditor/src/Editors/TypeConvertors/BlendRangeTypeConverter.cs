/*
 * Gives a property grid a one-line summary of a blend sequence value instead of its type name.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;

using Home.Editors.RepertoireEditor.schemas.SchemaTypes;

using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;


namespace Home.Editors.RepertoireEditor.Editors.TypeConvertors
{
    class BlendRangeTypeConverter : TypeConverter
    {
        public BlendRangeTypeConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(SequenceData))
                return true;

            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string output for values that adapt to a DomNode is summarised: the node is
            // read as SequenceData and its tracks are counted, so three tracks give "Sequence 3
            // Track(s)". Anything else goes to the base converter.
            if (destinationType == typeof(string) && value != null && value.Is<DomNode>())
            {
                DomNode node = value.As<DomNode>();

                SequenceData data = node.As<SequenceData>();
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("Sequence {0} Track(s)", data.Tracks.Count);
                return builder.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
