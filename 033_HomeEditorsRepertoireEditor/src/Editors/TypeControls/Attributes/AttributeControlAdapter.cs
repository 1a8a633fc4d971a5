using System;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Controls.ValueTypes;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes
{
    /// <summary>
    /// Static lookup tables tying the four combo names, their schema node types and the editors
    /// that display each type.
    /// </summary>
    public class AttributeControlAdapter
    {
        #region Attribute Control Adapter Helpers
        // Hash of the names of the user control in the UI
        // to the associated type in the Repertoire DOM
        //
        private static Dictionary<string, DomNodeType> s_nameTypeDictionary;    
        /// <summary>
        /// Keys must equal the combo item texts exactly, since SwapControl looks them up by the
        /// selected item's text.
        /// </summary>
        public static Dictionary<string, DomNodeType> NameToType
        {
            get
            {
                return s_nameTypeDictionary;
            }
        }
        
        // Opposite of the s_nameTypeDictionary 
        //
        private static Dictionary<DomNodeType, string> s_typeNameDictionary;
        public static Dictionary<DomNodeType, string> TypeToName
        {
            get
            {
                return s_typeNameDictionary;
            }
        }

        // Dictionary of node types to functions that create the matching control
        //
        private static Dictionary<DomNodeType, GetControlDelegate> s_controlDictionary;
        public static Dictionary<DomNodeType, GetControlDelegate> TypeToControl
        {
            get
            {
                return s_controlDictionary;
            }
        }

        // Populates the hashes with the correct types in the constructor
        //
        static AttributeControlAdapter()
        {
            // Initialize our dictionaries
            //
            s_nameTypeDictionary        = new Dictionary<string, DomNodeType>();

            // Name to Dom Node Type
            //
            s_nameTypeDictionary["integer"] = Schema.intRepertoireAttributeType.Type;
            s_nameTypeDictionary["number"]  = Schema.floatRepertoireAttributeType.Type;
            s_nameTypeDictionary["string"]  = Schema.stringRepertoireAttributeType.Type;
            s_nameTypeDictionary["boolean"] = Schema.booleanRepertoireAttributeType.Type;

            // The reverse map is derived from the forward map so the two cannot drift apart.
            s_typeNameDictionary        = new Dictionary<DomNodeType, string>();
            
            // Dom Node Type to the name
            //
            foreach (var nameType in s_nameTypeDictionary)
            {
                // Each schema type must be distinct; if two names shared a type, one name would
                // overwrite the other here.
                s_typeNameDictionary[nameType.Value] = nameType.Key;
            }

            // Create a dictionary to get a function to get the control for each Type
            //
            s_controlDictionary = new Dictionary<DomNodeType, GetControlDelegate>();
            // Every type in NameToType needs an entry here, or SwapControl and Initialize throw on
            // lookup.
            s_controlDictionary[Schema.intRepertoireAttributeType.Type] = GetIntegerAttributeControl;
            s_controlDictionary[Schema.floatRepertoireAttributeType.Type] = GetNumberAttributeControl;
            s_controlDictionary[Schema.stringRepertoireAttributeType.Type] = GetStringAttributeControl;
            s_controlDictionary[Schema.booleanRepertoireAttributeType.Type] = GetBooleanAttributeControl;
        }
        #endregion
        #region Attribute Control Generation
        /// <summary>
        /// Each factory matches GetControlDelegate and passes the value, or null for a new
        /// attribute, to the editor.
        /// </summary>
        public static IAttributeControl GetIntegerAttributeControl( object value )
        {
            return new IntegerValueControl( value );
        }
        
        public static IAttributeControl GetNumberAttributeControl( object value )
        {
            return new NumberValueControl( value );
        }
        
        public static IAttributeControl GetStringAttributeControl( object value )
        {
            return new StringValueControl( value ) ;
        }

        public static IAttributeControl GetBooleanAttributeControl( object value )
        {
            return new BooleanValueControl( value ) ;
        }

        #endregion
    }
}
