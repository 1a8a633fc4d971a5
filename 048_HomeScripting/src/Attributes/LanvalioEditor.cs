/*
 * Lists the editors as bit flags; ObjectEditor and ReperoireEditor are separate bits, so they can
 * be combined as 3.
 */
#region Using Directives

using System;

using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

using Home.Core;
using Home.Scripting;

#endregion

namespace Home.Scripting.Attributes
{
    [FlagsAttribute]
    public enum LanvalioEditor
    {
        /// <summary>
        /// Zero, so it is also the value when no editor flag is set.
        /// </summary>
        SceneEditor       = 0,
        ObjectEditor      = 1,
        ReperoireEditor   = 2,
        // The repertoire editor's own files spell it Repertoire.
        Repertoire        = ReperoireEditor,
    }
}
