/*
 * Switch step whose Run ignores its arguments and returns true without acting, while Default
 * reports false. Reading Errors throws an Exception rather than returning a list, so callers that
 * inspect errors must not query it.
 */
using System;
using System.Collections.Generic;
using Home.Core;
using Home.Internal.Migration.Install;
using Home.Internal.Migration.Content;

namespace Home.Internal.Migration.SwitchProcess
{
    public class RemoveDefaultBarFromConfigProcess : ISwitchProcess
    {
        #region ISwitchProcess Members

        public bool Default
        {
            get { return false; }
        }

        public string Description
        {
            get { return "Use local client content"; }
        }

        public System.Collections.Generic.List<string> Errors
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool Run(bool value, Installation i, ContentFolder cf)
        {
            return true;
        }

        #endregion
    }
}
