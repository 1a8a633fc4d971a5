using System;
using Belravel.Atf;
using System.Collections.ObjectModel;

namespace Belravel.StateMachine
{
    /// <summary>
    /// A reference to another state machine that can be accessed directly by either absolute path or guid
    /// Envisioning the structure as a tree, references are described as either up or down, where up means you move
    /// the reference parents and down means you move to the references children</summary>
    public interface IStateMachineReference
    {
        #region Properties

        /// <summary>
        /// Gets the absolute path to the referenced file</summary>
        string AbsolutePath { get; }

        /// <summary>
        /// Gets the file name of the referenced file</summary>
        string FileName { get; }

        /// <summary>
        /// Gets or sets the name of this reference. This is
        /// kept seperate from the file name so that a State Machine can be contained
        /// within another State Machine and the name can be independant of what the machine is
        /// called</summary>
        string ReferenceName { get; set; }

        /// <summary>
        /// Gets the identifying guid</summary>
        Guid Guid { get; }

        /// <summary>
        /// Gets or sets the state machine pointed to by this reference</summary>
        IStateMachine StateMachine { get; set; }

        /// <summary>
        /// Holds the collection of groups assigned to this state machine ref </summary>
        ReadOnlyCollection<IGroupType> Groups { get; }

        #endregion

        /// <summary>
        /// Adds a group assuming the group doesn't already exists</summary>
        void AddGroup(string groupName, IProperty property, IStateMachineObject propertyOwner);
    }

    /// <summary>
    /// Holds the information required to register a named property
    /// </summary>
    public interface IGroupType
    {
        /// <summary>
        /// Gets or sets the name of the group</summary>
        string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the property name associated with the group</summary>
        string PropertyName { get; set; }
        
        /// <summary>
        /// Gets or sets the property instance ID of the owner</summary>
        string PropertyOwnerID { get; set; }

    }
}
