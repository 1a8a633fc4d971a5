/*
 * Contract for a step run on an installation and content folder after their files are switched.
 */
using System.Collections.Generic;
using Home.Internal.Migration.Install;
using Home.Internal.Migration.Content;

namespace Home.Internal.Migration.SwitchProcess
{
    public interface ISwitchProcess
    {
        bool Default { get; }
        string Description { get; }
        List<string> Errors { get; }

        /// <summary>
        /// InstallationManager passes true for value on every run.
        /// </summary>
        bool Run(bool value, Installation i, ContentFolder cf);
    }
}
