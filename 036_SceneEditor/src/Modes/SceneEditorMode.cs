/*
 * Base class for editor modes. It keeps a display name and an AvailableModes value in step, along
 * with a description, palette and selection limit flags, categories, and the type lists that
 * subclasses fill in. Subclasses supply OnActivate and OnDeactivate, which the mode plugin calls
 * when switching. IsSelectable decides whether a DOM object may be picked in the mode, either by
 * matching its exact type or, for a group, by requiring every child to be selectable.
 */
using System.Collections.Generic;

using Pridaren.Dom;

using Home.Scene.Interfaces;

namespace SceneEditor.Modes
{
    public abstract class SceneEditorMode
    {
        public SceneEditorMode(string name)
        {
            Name = name;
        }

        public abstract void OnActivate();

        public abstract void OnDeactivate();

        public string Name
        {
            get { return m_name; }

            // Setting "Design Mode" or "Audio Mode" also sets the enum; any other name leaves the
            // enum unchanged.
            set
            {
                m_name = value;
                switch (m_name)
                {
                    case "Design Mode":
                        m_enum = AvailableModes.Design;
                        break;
                    case "Audio Mode":
                        m_enum = AvailableModes.Audio;
                        break;
                }
            }
        }

        public string Description
        {
            get { return m_description;}
            set { m_description = value; }
        }

        public AvailableModes Enum
        {
            get { return m_enum; }
            // Inverse of the Name setter: Design and Audio rewrite the name, while other values
            // change only the enum.
            set
            {
                m_enum = value;
                switch (m_enum)
                {
                    case AvailableModes.Design:
                        m_name = "Design Mode";
                        break;
                    case AvailableModes.Audio:
                        m_name = "Audio Mode";
                        break;
                }
            }
        }

        public bool LimitPalette
        {
            get { return m_limitPalette; }
            set { m_limitPalette = value; }
        }

        public bool LimitSelection
        {
            get { return m_limitSelection; }
            set { m_limitSelection = value; }
        }

        public string[] Categories
        {
            get { return m_categories; }
        }

        /// <summary>
        /// Returns false when no selectable types were set. Types are compared by identity, so a
        /// derived type is not matched through its base.
        /// </summary>
        public bool IsSelectable(DomObject domObject)
        {
            if (m_selectableTypes == null)
                return false;

            //
            // Check filters
            //
            foreach( DomComplexType type in m_selectableTypes)
            {
                if (domObject.Type == type)
                    return true;
            }

            //
            // If we got this far, check for groups whose children are all selectable
            //
            if (domObject.CanCreateInterface<GameObjectGroup>())
            {
                GameObjectGroup groupObject = domObject.CreateInterface<GameObjectGroup>();
                
                foreach( DomObject childObject in groupObject.GetChildren())
                {
                    if (IsSelectable(childObject) == false)
                        return false;
                }

                return true;
            }

            return false;
        }

        // Display name of the mode.
        private string m_name;

        // Description of the mode
        private string m_description;

        // Internal enum representing the mode
        private AvailableModes m_enum;

        // Internal control for activation of palette versus selection dependency properties
        protected bool m_limitPalette;
        protected bool m_limitSelection;

        protected string[] m_categories;

        protected List<DomComplexType> m_paletteTypes;
        protected List<DomComplexType> m_selectableTypes;
    }
}
