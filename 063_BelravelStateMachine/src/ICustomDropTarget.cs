using System;
using System.Collections.Generic;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Stm editor has a drop target interface to let you know if a file is dropped onto the StmEditor (from the file explorer)
    /// This interface provides control in allowing people to drop other artifacts onto the StmEditor.
    /// </summary>
    public interface ICustomDropTarget
    {
		/// <summary>
        /// Gets whether the container can 'accept' a dropped object.</summary>
		/// <param name="source">Object</param>
        /// <returns>True iff the container can 'accept' the dropped object</returns>
        bool CanAdd(object source);

		/// <summary>
		/// Inserts the given object into this container, if valid; otherwise throws an exception</summary>
		/// <param name="source">Source Object to add</param>
		bool Add(object source);

		/// <summary>
		/// Called when an external object is being dragged into the IStateMachineGraphView</summary>
		/// <param name="hitRecord">Information about what was under the cursor, more specifically any IState or ITransition</param>
		/// <param name="draggedObjects">Collection of objects being dragged</param>
		/// <returns> Returns true if the drag is handled otherwise false</returns> 
		bool OnDragEnter(HitRecord hitRecord, ICollection<object> draggedObjects);

		/// <summary>
		/// Called as long as an external object is being dragged 'over' the IStateMachineGraphView</summary>
		/// <param name="hitRecord">Information about what was under the cursor, more specifically any IState or ITransition</param>
		/// <param name="draggedObjects">Collection of objects being dragged</param>
		/// <returns> Returns true if the drag is handled otherwise false</returns> 
		bool OnDragOver(HitRecord hitRecord, ICollection<object> draggedObjects);

		/// <summary>
		/// Called when an external object that is being dragged leaves the IStateMachineGraphView</summary>
		/// <param name="draggedObjects">Collection of objects being dragged</param>
		/// <returns> Returns true if the drag is handled otherwise false</returns> 
		bool OnDragExit(ICollection<object> draggedObjects);
    }
}
