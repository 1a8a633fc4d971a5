/*
 * Checks the diagnostics dialog's requirement list for one launcher, and the version parsers
 * behind its queries. Setup with a launcher id string limits the missing components to that
 * launcher's own app plus the global requirements, so other versions and bit widths of the same
 * app must not appear. The parsers return null for empty output or output without the expected
 * version form.
 */
using System;
using System.Collections.Generic;
using LanvalioDiagnosticsDialog;
using LanvalioDiagnosticsDialog.Queries;
using Xunit;

namespace LanvalioDiagnosticsDialog.Tests
{
    public class DiagnosticsTests
    {
        [Fact]
        public void ChecksTheLaunchersAppAndGlobalRequirementsOnly()
        {
            DiagnosticsFormDialog dialog = new DiagnosticsFormDialog();
            dialog.Setup(Apps.LauncherIdStringToApp("Maya-2012-64"));
            List<string> missing = dialog.GetMissingComponentNames();

            Assert.Contains("Autodesk Maya 2012 (64-bit)", missing);
            Assert.Contains("Direct X End-User Runtimes (August 2007)", missing);
            Assert.DoesNotContain("Autodesk Maya 2013 (64-bit)", missing);
            Assert.DoesNotContain("Autodesk Maya 2012 (32-bit)", missing);
        }

        [Fact]
        public void VersionOutputsParseOnlyInTheirExpectedForm()
        {
            Assert.Equal(new Version(2, 6, 6), QueryMisc.ParsePythonVersionString("Python 2.6.6\r\n"));
            Assert.Null(QueryMisc.ParsePythonVersionString("'python' is not recognized\r\n"));
            // Only the leading version token is parsed; the build suffix and any later lines are
            // ignored.
            Assert.Equal(new Version(3, 0, 0), QueryMisc.ParseTmVersionString("PS3RUN v3.0.0 (build 12)\r\nusage"));
            Assert.Null(QueryMisc.ParseTmVersionString(""));
            Assert.Null(QueryMisc.ParseTmVersionString("PS3RUN vX\r\n"));
        }
    }
}
