using System.Collections.Generic;
using Home.Object.Templates;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Wrapper for an option in the new template wizard body
    /// </summary>
    public class SelectionOption
    {
        /// <summary>Blank constructor for loading and saving in wizard settings</summary>
        public SelectionOption()
        { }
        /// <summary>
        /// Constructs a template option for the wizard body from a route category and a template
        /// </summary>
        /// <param name="template">The template this represents</param>
        /// <param name="category">The category this is being placed in (to find subcategory name)</param>
        public SelectionOption(Template template, string category)
        {
            // Name is the template key that SelectionStep passes back to
            // TemplateManager.GetTemplate. DisplayName is only the label shown.
            Name = template.Name;
            // At the top level the label is the root category. Inside a category it is the
            // template's subcategory for that category.
            if (string.IsNullOrEmpty(category))
            {
                DisplayName = template.RootCategory;
            }
            else
            {
                DisplayName = template.GetSubCategory(category);
            }
            // Falls back to the template's own display name when the category label is null or
            // empty.
            if (string.IsNullOrEmpty(DisplayName))
            {
                DisplayName = template.DisplayName;
            }
        }

        /// <summary>
        /// Gets/sets the name of this option
        /// </summary>
        public string Name 
        { 
            get { return m_name; } 
            set { m_name = value; } 
        }
        /// <summary>
        /// Gets/sets the display name of this option
        /// </summary>
        public string DisplayName 
        { 
            get { return m_displayName; } 
            set { m_displayName = value; } 
        }

        /// <summary>
        /// Checks if an option (displayname) already exists in a list
        /// </summary>
        /// <param name="existingOptions">Existing options in list to check</param>
        /// <param name="newOption">New option to check</param>
        /// <returns>True if display name already exists in provided list</returns>
        public static bool OptionAlreadyExists(List<SelectionOption> existingOptions, SelectionOption newOption)
        {
            foreach (SelectionOption option in existingOptions)
            {
                // Compares only display labels, case-sensitively. Two templates with the same
                // label but different names count as duplicates.
                if (option.DisplayName == newOption.DisplayName)
                {
                    return true;
                }
            }
            return false;
        }

        private string m_name;
        private string m_displayName;
    }
}
