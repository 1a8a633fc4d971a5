/*
 * Undoable command that adds components chosen in AddComponentForm to a group of objects. The
 * first Do shows the dialog, creates a component on each object that lacks a chosen one, and
 * records each created component under its object. A later Do replays those same instances, and
 * Undo removes them. For "game_spawner", a second dialog picks arcade or mini, and the choice
 * decides an exclusion and the game_type value.
 */
namespace Home.ObjectEditor.Commands
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Home.Object;
    using Belravel.Atf.Applications;

    internal class AddComponent : ObjectEditorCommand
    {
        /// <summary>
        /// Switches Do from the dialog path to the replay path. It stays false when the dialog is
        /// cancelled, so the next Do shows the dialog again.
        /// </summary>
        private bool m_componentsSet;
        /// <summary>
        /// The keys are fixed by the constructor. Each value lists the components this command
        /// created for that object, in creation order; Undo removes them and a repeated Do re-adds
        /// them.
        /// </summary>
        private Dictionary<IObjectDef, List<ObjectComponent>> m_currentObjects = 
                                                        new Dictionary<IObjectDef, List<ObjectComponent>>();

        public AddComponent(List<IObjectDef> currentObjects)
            : base(ApplicationLocalisation.Instance.GetPhrase("AddComponent"))
        {
            foreach (IObjectDef currentObject in currentObjects)
            {
                List<ObjectComponent> currentObjectComponents = new List<ObjectComponent>();
                this.m_currentObjects.Add(currentObject, currentObjectComponents);
            }
        }

        // Do/Undo

        public override void Do()
        {
            // With no objects, Do does nothing and m_success keeps its previous value.
            if (this.m_currentObjects.Count != 0)
            {
                if (!this.m_componentsSet)
                {
                    List<IObjectDef> objects = new List<IObjectDef>();
                    objects.AddRange(this.m_currentObjects.Keys);

                    AddComponentForm addComponentForm = new AddComponentForm(objects);

                    DialogResult result = addComponentForm.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        foreach (string component in addComponentForm.Selection)
                        {
                            Dictionary<string, string> componentValues = null;
                            string newComponent = null;
                            string oldComponent = null;
                            // The map turns each choice key into a value. Choosing arcade gives
                            // old "mini_game" and new "arcade_game", so the exclusion is
                            // "mini_game" and game_type becomes "arcade". Choosing mini gives the
                            // exclusion "arcade" and game_type "mini_game".
                            if (component == "game_spawner")
                            {
                                componentValues = new Dictionary<string, string>();
                                componentValues.Add("mini_game", "mini_game");
                                componentValues.Add("arcade_game", "arcade");
                                AddComponentOptionsForm componentOptionsForm = new AddComponentOptionsForm();
                                componentOptionsForm.StartPosition = FormStartPosition.CenterParent;
                                // The options dialog's result is not checked, and the radio state
                                // is read whatever way it was closed.
                                componentOptionsForm.ShowDialog();

                                if (componentOptionsForm.ArcadeGameSpawner)
                                {
                                    oldComponent = "mini_game";
                                    newComponent = "arcade_game";
                                }
                                else
                                {
                                    oldComponent = "arcade_game";
                                    newComponent = "mini_game";
                                }
                            }

                            List<IObjectDef> currentObjects = new List<IObjectDef>(this.m_currentObjects.Keys);
                            foreach (IObjectDef currentObject in currentObjects)
                            {
                                // Objects that already have the component are skipped, so in a
                                // mixed selection only the objects that lacked it get a new
                                // component recorded for undo.
                                if (!currentObject.Components.ContainsKey(component))
                                {
                                    // Create a new ObjectComponent for each of these objects.
                                    ObjectComponent newObjectComponent = currentObject.CreateComponent(component);

                                    // Add the new ObjectComponent to the respective list.
                                    this.m_currentObjects[currentObject].Add(newObjectComponent);

                                    // add it to the Object
                                    if (componentValues != null)
                                    {
                                        // Passes the value for the other game type as the
                                        // exclusion, next to the component being added.
                                        currentObject.AddComponentWithExclusions(newObjectComponent, new[] { componentValues[oldComponent] });
                                        newObjectComponent.SetValue("game_type", componentValues[newComponent], true);
                                    }
                                    else
                                    {
                                        currentObject.AddComponent(newObjectComponent);
                                    }
                                }
                            }

                            ObjectEditorApplication.Editor.Refresh();
                            // Set for each processed component. If OK is pressed with nothing
                            // selected, m_success stays false, but m_componentsSet still becomes
                            // true below.
                            this.m_success = true;
                        }
                        this.m_componentsSet = true;
                    }                    
                }
                else
                {
                    // The replay path re-adds the exact instances created on the first run, so
                    // Undo and redo keep working on the same objects.
                    foreach (IObjectDef currentObject in this.m_currentObjects.Keys)
                    {
                        List<ObjectComponent> currentObjectComponents = this.m_currentObjects[currentObject];
                        foreach (ObjectComponent currentObjectComponent in currentObjectComponents)
                        {
                            currentObject.AddExistingComponent(currentObjectComponent);
                        }
                    }
                    ObjectEditorApplication.Editor.Refresh();
                    this.m_success = true;
                }
            }
        }

        /// <summary>
        /// Does nothing before components have been set up, but still marks the command as not
        /// successful.
        /// </summary>
        public override void Undo()
        {
            if (this.m_componentsSet)
            {
                foreach (IObjectDef currentObject in this.m_currentObjects.Keys)
                {
                    List<ObjectComponent> currentObjectComponents = this.m_currentObjects[currentObject];
                    foreach (ObjectComponent currentObjectComponent in currentObjectComponents)
                    {
                        currentObject.RemoveComponent(currentObjectComponent);
                        // Clears the property grid when it is showing a component that was just
                        // removed.
                        if (ObjectEditorApplication.Editor.SelectedComponents.Contains(currentObjectComponent))
                        {
                            ObjectEditorApplication.Editor.PropertyGrid.ClearSelection();
                        }
                    }
                }
                ObjectEditorApplication.Editor.Refresh();
            }

            this.m_success = false;
        }
        
    }
}
