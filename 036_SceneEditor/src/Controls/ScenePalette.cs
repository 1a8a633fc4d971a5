/*
 * Adds nothing to DomPalette: the constructor is empty and Init just returns the base result.
 */
using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace SceneEditor.Controls
{
    public class ScenePalette : DomPalette
    {
        public ScenePalette()
        {
		}
		
        protected override bool Init(Pridaren.Editors.Plugins.PluginDictionary plugins)
        {			
            return base.Init(plugins);
        }
    }
}
