/*
 * Converts attributes in both directions between the runtime RepertoireAttribute form and the
 * DOM-backed RepertoireAttributeType nodes used by the editor. Import chooses a branch from the
 * attribute's declared CLR type, and Export chooses one from the DOM node type. Both handle only
 * bool, int, string and float, and throw for anything else.
 */
using System;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Aga.Controls.Tree;
using System.Drawing.Design;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls;
using Belravel.Atf.Dom;
using Belravel.Atf.VectorMath;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
	internal static class AttributeAdaptor
	{
		/// <summary>
		/// Builds a new DOM node of the matching schema type and copies Name and Value into it.
		/// Type is compared by exact equality, so a typeof(double) or typeof(long) attribute
		/// matches no branch and reaches the throw. Each cast unboxes Value, so Value must hold
		/// exactly the declared type. For example, Type typeof(int) with a boxed 5 yields an
		/// IntRepertoireAttributeType with Value 5, while a boxed 5L throws InvalidCastException.
		/// </summary>
		public static RepertoireAttributeType Import(IObjectDef objectDef, RepertoireAttribute attribute)
		{
			if (attribute.Type == typeof(bool))
            {
                var result = new DomNode(Schema.booleanRepertoireAttributeType.Type).As<BooleanRepertoireAttributeType>();
				result.Name = attribute.Name;
				result.Value = (bool)attribute.Value;
				return result;
			}
            if (attribute.Type == typeof(int))
            {
                var result = new DomNode(Schema.intRepertoireAttributeType.Type).As<IntRepertoireAttributeType>();
				result.Name = attribute.Name;
				result.Value = (int)attribute.Value;
				return result;
			}
            if (attribute.Type == typeof(string))
            {
                var result = new DomNode(Schema.stringRepertoireAttributeType.Type).As<StringRepertoireAttributeType>();
				result.Name = attribute.Name;
				result.Value = (string)attribute.Value;
				return result;
			}
            if (attribute.Type == typeof(float))
            {
                var result = new DomNode(Schema.floatRepertoireAttributeType.Type).As<FloatRepertoireAttributeType>();
				result.Name = attribute.Name;
				result.Value = (float)attribute.Value;
				return result;
			}
            
            // Reached for any unsupported type, so the caller's import stops here with this
            // exception.
            throw (new Exception("Failed to convert " + attribute.Name + " to circuit"));
		}

		/// <summary>
		/// Works as the inverse of Import. It picks the branch by comparing the node's DomNodeType
		/// with each schema type, adapts the node to the typed wrapper to read its typed Value, and
		/// boxes that Value into a new RepertoireAttribute. Any other node type throws, so for the
		/// four supported types Name and Value survive an Import followed by an Export.
		/// </summary>
		public static RepertoireAttribute Export(RepertoireAttributeType attribute)
		{
			if (attribute.DomNode.Type == Schema.booleanRepertoireAttributeType.Type)
			{
				var castAttribute = attribute.As<BooleanRepertoireAttributeType>();
				return new RepertoireAttribute
				{
					Name = castAttribute.Name,
					Value = castAttribute.Value
				};
			}
			if (attribute.DomNode.Type == Schema.intRepertoireAttributeType.Type)
			{
				var castAttribute = attribute.As<IntRepertoireAttributeType>();
				return new RepertoireAttribute
				{
					Name = castAttribute.Name,
					Value = castAttribute.Value
				};
			}
			if (attribute.DomNode.Type == Schema.stringRepertoireAttributeType.Type)
			{
				var castAttribute = attribute.As<StringRepertoireAttributeType>();
				return new RepertoireAttribute
				{
					Name = castAttribute.Name,
					Value = castAttribute.Value
				};
			}
			if (attribute.DomNode.Type == Schema.floatRepertoireAttributeType.Type)
			{
				var castAttribute = attribute.As<FloatRepertoireAttributeType>();
				return new RepertoireAttribute
				{
					Name = castAttribute.Name,
					Value = castAttribute.Value
				};
			}

			throw (new Exception("Failed to convert " + attribute.Name + " to circuit"));
		}
    }
}
