/*
 * Carries a yes/no answer through an event; CanDo starts true, so handlers only need to set it to
 * veto.
 */
using System;

namespace Home.Editors
{
    public class CanDoEventArgs : EventArgs
    {
        bool m_canDo = true;

        public bool CanDo
        {
            get
            {
                return m_canDo;
            }
            set
            {
                m_canDo = value;
            }
        }
    }
}
