using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Belravel.Atf.Applications;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Games;
using Pridaren.Games.Editors;

using Home.Scene.Interfaces;

using SceneEditor.Elements;

namespace SceneEditor.Controls
{
    /// <summary>
    /// Scene specific design view
    /// </summary>
    public class SceneDesignView : DesignView
    {
        #region Events

        /// <summary>
        /// Raised when a new object has been inserted into this design context
        /// </summary>
        public event EventHandler ObjectInserted
        {
            // The handler is stored in a private delegate so Insert can raise it with the new
            // child as sender.
            add { m_objectInserted += value; }
            remove { m_objectInserted -= value; }
        }

        /// <summary>
        /// Raised when currently selected inforamtion changes
        /// </summary>
        public event EventHandler ObjectSelectionChanged
        {
            add { m_objectSelectionChanged += value; }
            remove { m_objectSelectionChanged -= value; }
        }

        #endregion

        #region Event storage

        private EventHandler m_objectInserted;
        private EventHandler m_objectSelectionChanged;

        #endregion

        #region DesignView overrides

        protected override bool Init(Pridaren.Editors.Plugins.PluginDictionary plugins)
        {
            bool inited = base.Init(plugins);

            // Add the W shortcut to select parent commands
            CommandService commandService = plugins.GetPlugin<CommandService>();
            // W is added to the select-parent command on top of any shortcut it already has, after
            // base initialisation.
            CommandInfo commandInfo = commandService.GetCommandInfo(DesignView.Command.SelectParent);
            commandInfo.AddShortcut(Keys.W);

            return inited;
        }

        protected override bool CanInsert(DomObject domObject)
        {
            // Check for annotations on the type for the exclude property
            // that dictates the the object cannot be inserted
            IEnumerable<string> annotations = GameObjectFolder.Type.FindAnnotations("sceneeditor.exclude", "name");
            // Type names listed under the "sceneeditor.exclude" annotation of the folder type are
            // refused before the base rules are consulted. The comparison is exact and
            // case-sensitive.
            foreach (string name in annotations)
            {
                if (name == domObject.Type.Name.Name)
                {
                    return false;
                }
            }

            return base.CanInsert(domObject);
        }

        protected override void OnChildInserted(object sender, ChildEventArgs e)
        {
            // Initialise elements
            IInitialisable initialisable = e.NewChild.CreateInterface<IInitialisable>();
            // The new element is initialised before the base handler runs.
            if (initialisable != null)
            {
                initialisable.Initialise();
            }
            
            base.OnChildInserted(sender, e);
        }

        protected override DomObject Insert(DomObject domObject)
        {
            DomObject childDomObject = base.Insert(domObject);

            // Tell MainWindow that we've had a successful insert
            if (m_objectInserted != null)
            {
                // The sender is the inserted child, not this view.
                m_objectInserted(childDomObject, EventArgs.Empty);
            }

            return childDomObject;
        }

        protected override void OnCollectionReloaded(object sender, CollectionEventArgs e)
        {
            // The collection is pruned before the base handler sees the reloaded collection.
            CollectionUtilities.PruneCollection(e.NewCollection);

            base.OnCollectionReloaded(sender, e);
        }

        protected override void OnContextSelectionChanged()
        {
            // Base selection handling completes before listeners are told.
            base.OnContextSelectionChanged();

            // Pass changed selection to MainWindow
            if (m_objectSelectionChanged != null)
            {
                m_objectSelectionChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
