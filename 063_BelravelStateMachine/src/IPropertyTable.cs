using System.Collections.Generic;
using Belravel.Atf;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Enum for the scope type of properties</summary>
    public enum ScopeType
    {
        /// <summary>
        /// Values are shared throughout a project</summary>
        Shared,

        /// <summary>
        /// Values are shared only with the local machine that defines them</summary>
        Local
    }

    /// <summary>
    /// Enum for the group type of properties</summary>
    public enum PropertyGroup
    {
        /// <summary>
        /// System properties cannot be modified by the user and are created on project load</summary>
        System,

        /// <summary>
        /// User properties can be created by the user</summary>
        User
    }

    /// <summary>
    /// Base interface describing properties of nodes in state machine structures, such as machines, states, transitions, etc.</summary>
    public interface IPropertyBase
    {
        /// <summary>
        /// Gets or sets the name of this property. No duplicate names are allowed, even with different types</summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the scope of this property. Can be Shared (project-level) or Local (machine-level)</summary>
        ScopeType Scope { get; set; }

        /// <summary>
        /// Gets the group of this property. Can be System (system-defined) or User (user-defined)</summary>
        PropertyGroup Group { get; }
    }
    
    /// <summary>
    /// General interface describing generic user properties attached to instances of state machines</summary>
    public interface IProperty : IPropertyBase
    {
        /// <summary>
        /// Gets or sets the type of this property.</summary>
        PropertyTypes Type { get; set; }

        /// <summary>
        /// Gets or sets the value of this property. These are all strings but are parsed as their real type when needed.</summary>
        string Value { get; set; }

        /// <summary>
        /// Gets or sets the suggested min value of this property. These are all strings but are parsed as their real type when needed.</summary>
        string MinValue { get; set; }

        /// <summary>
        /// Gets or sets the suggested max value of this property. These are all strings but are parsed as their real type when needed.</summary>
        string MaxValue { get; set; }
		
		/// <summary>
		/// Gets or sets the category this property falls under. Used in the property editors
		/// to sort properties into categories</summary>
		string Category { get; set; }

		/// <summary>
		/// Gets or sets the display group this property falls under. Used in the property editors
		/// to display properties</summary>
		string DisplayGroup { get; set; }

        /// <summary>
        /// Gets or sets the description of this property</summary>
        string Description { get; set; }
    }

    /// <summary>
    /// The different types of properties</summary>
    public enum PropertyTypes
    {
        /// <summary>
        /// Int type</summary>
        Int,

        /// <summary>
        /// Float type</summary>
        Float,

        /// <summary>
        /// Boolean type</summary>
        Bool,

        /// <summary>
        /// String type</summary>
        String
    }

    /// <summary>
    /// Interface that lets us get the property table owned by a state machine structure</summary>
    public interface IPropertyTableOwner
    {
        /// <summary>
        /// Gets the property table assigned to this structure</summary>
        IPropertyTable PropertyTable { get; }
    }

    /// <summary>
    /// Interface that holds the properties of a state machine structure</summary>
    public interface IPropertyTable
    {
        /// <summary>
        /// Gets the properties assigned to a state machine structure</summary>
        IList<IProperty> Properties { get; }
    }
}
