using System;

namespace Home.Scene
{
    /// <summary>
    /// Guards a block against being entered again while it runs: CanEnter is false inside
    /// EnterAndExit's using block.
    /// </summary>
    public class ReentryGuard
    {
        private int m_depth;

        public bool CanEnter
        {
            get { return m_depth == 0; }
        }

        /// <summary>
        /// Enters the guard; disposing the result leaves it.
        /// </summary>
        public IDisposable EnterAndExit()
        {
            m_depth++;
            return new Exit(this);
        }

        private class Exit : IDisposable
        {
            private ReentryGuard m_guard;

            public Exit(ReentryGuard guard)
            {
                m_guard = guard;
            }

            public void Dispose()
            {
                if (m_guard != null)
                {
                    m_guard.m_depth--;
                    m_guard = null;
                }
            }
        }
    }
}
