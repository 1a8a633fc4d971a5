/*
 * Switch step that sets the installation's config profile to internal. Run does the change only
 * when value is true, reading the config from the installation's ConfigPath and saving it back to
 * the same path.
 */
using System.Collections.Generic;
using Home.Core;
using Home.Internal.Migration.Install;
using Home.Internal.Migration.Content;

namespace Home.Internal.Migration.SwitchProcess
{
    public class ChangeProfileProcess : ISwitchProcess
    {
        List<string> m_errors;

        public ChangeProfileProcess()
        {
            m_errors = new List<string>();
        }

        #region ISwitchProcess Members

        public bool Default
        {
            get { return true; }
        }

        public string Description
        {
            get { return "Change to internal profile"; }
        }

        public List<string> Errors
        {
            get { return m_errors; }
        }

        /// <summary>
        /// Returns true in both branches; this class never adds to m_errors, so Errors stays empty.
        /// </summary>
        public bool Run(bool value, Installation i, ContentFolder cf)
        {
            if (value)
            {
                Config c = new Config(i.ConfigPath);
                c.Profile = Config.ProfileType.INTERNAL;
                c.Save(i.ConfigPath);
            }
            return true;
        }

        #endregion
    }
}
