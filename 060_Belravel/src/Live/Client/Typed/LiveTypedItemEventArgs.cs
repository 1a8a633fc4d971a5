namespace Belravel.Live.Client.Typed
{
    using System;

    public partial class LiveTypedItemEventArgs : LiveItemEventArgs
    {
        /// <summary>
        /// Copies the received bytes to a newly allocated object of the specified type. The 
        /// ResolveMethod is set automatically based on the specified type T. If T is 
        /// primitive, ResolveMethod.Offset is used.  Otherwise, ResolveMethod.Name is used.
        /// </summary>
        /// <typeparam name="T">The struct into which to copy bytes.</typeparam>
        /// <param name="target">A reference to a new allocation of T into which to copy bytes.</param>
        public void CopyInto<T>(out T target)
            where T : struct
        {
            if (typeof(T).IsPrimitive)
            {
                CopyInto<T>(out target, ResolveMethod.Offset);
            }
            else
            {
                CopyInto<T>(out target, ResolveMethod.Name);
            }
        }

        /// <summary>
        /// Copies the received bytes by name into an existing instance of a class. No extra
        /// object is allocated.
        /// </summary>
        /// <typeparam name="T">The class into which to copy bytes.</typeparam>
        /// <param name="target">An existing instance of T into which to copy bytes.</param>
        public void CopyInto<T>(T target)
            where T : class
        {
            // Copies the data by name into the caller's object, so only members whose names match
            // are written.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            m_sender.CopyByName(target, Data);
        }

        internal LiveTypedItemEventArgs(Byte[] data, LiveTypedItem sender)
            : base(data)
        {
            this.m_sender = sender;
        }

        private LiveTypedItem m_sender;
    }
}
