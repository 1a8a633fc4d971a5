/*
 * Converts event nodes for display in the property grid. Converting from a value adapts it through
 * DomNode to EventType. Converting to string renders the event's name and, when the event carries
 * a value, that value after a "::" separator.
 */
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace Home.Editors.RepertoireEditor.Controls.events
{
    class RepertoireEventTypeConverter : TypeConverter
    {
        private RepertoireConfig m_config;

        public RepertoireEventTypeConverter()
        {
            m_config = RepertoireConfig.GetInstance();
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // EventType is the only declared source type. Every other type reports false.
            if (sourceType == typeof(EventType))
            {
                return true;
            }
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            DomNode node = value.As<DomNode>();
            return node.As<EventType>();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                DomNode node = value.As<DomNode>();
                EventType repertoireValue = node.As<EventType>();
                StringBuilder builder = new StringBuilder();

                builder.AppendFormat("{0} ", repertoireValue.Name);

                if (repertoireValue.Value != null)
                {
                    // Integer-typed values are read as IntegerValue, and any other value type is
                    // read as a string value. For example, the name Jump with integer 3 gives
                    // "Jump :: 3", and with no value it gives "Jump " with a trailing space.
                    if (repertoireValue.Value.Type == Schema.intValueType.Type)
                    {
                        IntegerValue intValue = repertoireValue.Value.As<IntegerValue>();
                        builder.AppendFormat(":: {0}", intValue.Value);
                    }
                    else
                    {
                        StringValueType stringValue = repertoireValue.Value.As<StringValueType>();
                        builder.AppendFormat(":: {0}", stringValue.Value);
                    }
                }
                
                return builder.ToString();
            }

            // Any other destination type falls back to the base TypeConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
}
