/*
 * Maps an editor type name, compared case-insensitively, to a new UITypeEditor instance.
 */
using System;
using System.Drawing.Design;
using System.Collections.Generic;

namespace Home.Editors
{
    public class UITypeEditorFactory
    {
        public static UITypeEditor Create( string type, List<string> args )          
        {
            switch( type.ToLower() )
            {
                case "dropdown":
                    return new Editor_DropDown( args );
                case "checkbox":
                    return new Editor_CheckBox();
                case "filechooser":
                    return new UiFileChooser();
            }
            // Any unrecognised name falls back to a file chooser without arguments.
            return new UiFileChooser();
        }

        public static UITypeEditor Create( string type, Dictionary<string, String> args )
        {
            switch ( type.ToLower() )
            {                
                case "filechooser":
                    // This overload passes arguments only to a file chooser; every other name gets
                    // a plain one.
                    return new UiFileChooser( args );
            }
            return new UiFileChooser();
        }
    }
}
