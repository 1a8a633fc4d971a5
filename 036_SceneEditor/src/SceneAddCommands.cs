using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors;
using Pridaren.Editors.Commands;
using Pridaren.Editors.PropertyEditing;
using Pridaren.Editors.Services;
using Home.Editors;
using Home.Core;
using Home.Scene;

namespace SceneEditor
{
    /// <summary>
    /// Custom "Add" commands
    /// </summary>
    class SceneAddCommands : StandardAddCommands
    {
        // Overridden to prevent adding of objects at the Asset level towards the root of the project
        public override IEnumerable<object> GetPopupCommandTags(object target, object clicked)
        {
            AssetLister assetLister;
            if ((assetLister = target as AssetLister) != null)
            {
                return EmptyCommandList;
            }

            return base.GetPopupCommandTags(target, clicked);
        }
    }
}
