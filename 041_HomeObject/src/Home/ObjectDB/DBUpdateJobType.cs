using System;
using System.Runtime.CompilerServices;

using Home.Core;
using Home.Object;
using Home.BAR;

namespace Home.ObjectDB
{
    /// <summary>
    /// Enum that determines what the DB needs to do with the item
    /// </summary>
    public enum DBUpdateJobType
    {
        /// <summary>
        /// There is no action needed
        /// </summary>
        None,

        /// <summary>
        /// Add the item to the DB 
        /// </summary>
        Add,

        /// <summary>
        /// Remove the item from the DB
        /// </summary>
        Remove,

        /// <summary>
        /// Update the information the DB has about the item
        /// </summary>
        Update,

        /// <summary>
        /// Update the information the DB has about the item and move
        /// </summary>
        Rename
    }


    /// <summary>
    /// Enum used to determine if the DB needs to be updated 
    /// </summary>
    internal enum DBUpdateStatus { None, Single, Rebuild }

}
