using System;

namespace Home.Scene.Interfaces
{
    /// <summary>
    /// A type of transformation or combination thereof, used
    /// when locking axis on objects.
    /// </summary>
    [Flags]
    public enum TransformType
    {
        /// <summary>
        /// No transformation.
        /// </summary>
        None = 0,

        /// <summary>
        /// Translation.
        /// </summary>
        Translation = 0x1,

        /// <summary>
        /// Rotation.
        /// </summary>
        Rotation = 0x2,

        /// <summary>
        /// Scaling.
        /// </summary>
        Scale = 0x4
    }

    /// <summary>
    /// The 3 axises.
    /// </summary>
    public enum Axis
    {
        /// <summary>
        /// The X axis.
        /// </summary>
        X = 0,

        /// <summary>
        /// The Y axis.
        /// </summary>
        Y = 1,

        /// <summary>
        /// The Z axis.
        /// </summary>
        Z = 2
    }

    /// <summary>
    /// The ILockableAxis interface. Facilitates locking of an axis.
    /// </summary>
    public interface ILockableAxis
    {
        /// <summary>
        /// Locks an axis.
        /// </summary>
        /// <param name="axis">The axis to lock.</param>
        /// <param name="transformType">The type of transformation. Rotation, scaling or translation.</param>
        void LockAxis(Axis axis, TransformType transformType);

        /// <summary>
        /// Unlocks an axis.
        /// </summary>
        /// <param name="axis">The axis to unlock.</param>
        /// <param name="transformType">The type of transformation. Rotation, scaling or translation.</param>
        void UnlockAxis(Axis axis, TransformType transformType);

        /// <summary>
        /// Determines whether an axis is locked.
        /// </summary>
        /// <param name="axis">The axis to check.</param>
        /// <param name="transformType">The type of transformation. Rotation, scaling or translation.</param>
        /// <returns>True if the axis is locked. False otherwise.</returns>
        bool IsAxisLocked(Axis axis, TransformType transformType);
    }
}
