namespace Belravel.Live.Client
{
    /// <summary>
    /// This is the base class for all live item decorators.
    /// </summary>
    public abstract class LiveItemDecorator : LiveItem
    {
        /// <summary>
        /// The item this decorator wraps and forwards to.
        /// </summary>
        public LiveItem DecoratedItem
        {
            get
            {
                return this.m_decoratee;
            }
        }

        private LiveItem m_decoratee;
    }
}
