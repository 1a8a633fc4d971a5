using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace LanvalioDiagnosticsDialog.Queries
{
    /// <summary>
    /// Query functions that are applicable on Windows.
    /// </summary>
    class QueryWindows
    {
        #region OpenGL, DirectX

        /// <summary>
        /// Passes only when this one D3DX 9 DLL exists under SystemRoot\System32; args is ignored,
        /// and no other DirectX file or version is checked.
        /// </summary>
        public static Requirements.RequirementResult DirectXInstalled(string[] args)
        {
            Requirements.RequirementResult retVal = new Requirements.RequirementResult();

            string sysRoot = Environment.GetEnvironmentVariable("SystemRoot");
            retVal.Result = File.Exists(sysRoot + @"\System32\d3dx9_35.dll");

            return retVal;
        }

        public static Requirements.RequirementResult OpenGl20Installed(string[] args)
        {
            Requirements.RequirementResult retVal = new Requirements.RequirementResult();

            // Create a temporary panel to get at an OpenGL device context.
            Panel tempPanel = new Panel();
            // The DC belongs to the panel's window handle, so the panel must stay alive until
            // ReleaseDC below; it is disposed only after that.
            IntPtr pPanelDC = Tao.Platform.Windows.User.GetDC(tempPanel.Handle);

            string errMsg;
            if (pPanelDC == IntPtr.Zero)
            {
                // Failed to get DC - this is bad.
                errMsg = "Failed to create OpenGL device context.";
                MessageBox.Show(errMsg, "Diagnostics Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                retVal.Result = false;
                retVal.InfoMessage = errMsg;
                return retVal;
            }

            // Set up a device context object.
            Tao.Platform.Windows.Gdi.PIXELFORMATDESCRIPTOR pixelDesc =
                new Tao.Platform.Windows.Gdi.PIXELFORMATDESCRIPTOR();
            // nSize must hold the real struct size for ChoosePixelFormat to accept the descriptor.
            pixelDesc.nSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(pixelDesc);
            pixelDesc.nVersion = 1;
            pixelDesc.dwFlags = Tao.Platform.Windows.Gdi.PFD_DRAW_TO_WINDOW | Tao.Platform.Windows.Gdi.PFD_SUPPORT_OPENGL | Tao.Platform.Windows.Gdi.PFD_DOUBLEBUFFER;
            pixelDesc.iPixelType = (byte)Tao.Platform.Windows.Gdi.PFD_TYPE_RGBA;
            // 16-bit color and 16-bit depth are only a request; ChoosePixelFormat returns the
            // closest format the driver has.
            pixelDesc.cColorBits = (byte)16;
            pixelDesc.cRedBits = (byte)0;
            pixelDesc.cRedShift = (byte)0;
            pixelDesc.cGreenBits = (byte)0;
            pixelDesc.cGreenShift = (byte)0;
            pixelDesc.cBlueBits = (byte)0;
            pixelDesc.cBlueShift = (byte)0;
            pixelDesc.cAlphaBits = (byte)0;
            pixelDesc.cAlphaShift = (byte)0;
            pixelDesc.cAccumBits = (byte)0;
            pixelDesc.cAccumRedBits = (byte)0;
            pixelDesc.cAccumGreenBits = (byte)0;
            pixelDesc.cAccumBlueBits = (byte)0;
            pixelDesc.cAccumAlphaBits = (byte)0;
            pixelDesc.cDepthBits = (byte)16;
            pixelDesc.cStencilBits = (byte)0;
            pixelDesc.cAuxBuffers = (byte)0;
            pixelDesc.iLayerType = (byte)Tao.Platform.Windows.Gdi.PFD_MAIN_PLANE;
            pixelDesc.bReserved = (byte)0;
            pixelDesc.dwLayerMask = 0;
            pixelDesc.dwVisibleMask = 0;
            pixelDesc.dwDamageMask = 0;

            // This just gives us the first rendering context reported by windows.
            int pixelFormat = Tao.Platform.Windows.Gdi.ChoosePixelFormat(pPanelDC, ref pixelDesc);
            // The return value is not checked; if the format cannot be set, wglCreateContext below
            // fails and reports the error instead.
            Tao.Platform.Windows.Gdi.SetPixelFormat(pPanelDC, pixelFormat, ref pixelDesc);

            IntPtr pOpenGlDC = Tao.Platform.Windows.Wgl.wglCreateContext(pPanelDC);
            if (pOpenGlDC == IntPtr.Zero)
            {
                // Failed to create OpenGL rendering context - this is bad.
                errMsg = "Failed to create OpenGL rendering context.";
                MessageBox.Show(errMsg, "Diagnostics Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                retVal.Result = false;
                retVal.InfoMessage = errMsg;
                return retVal;
            }

            bool wasValidVersion = false;

            // glGetString only answers while a context is current, so this must succeed before the
            // version query.
            if (!Tao.Platform.Windows.Wgl.wglMakeCurrent(pPanelDC, pOpenGlDC))
            {
                // Failed to make OpenGL rendering context current - this is bad.
                errMsg = "Failed to make OpenGL rendering context current.";
                MessageBox.Show(errMsg, "Diagnostics Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                retVal.Result = false;
                retVal.InfoMessage = errMsg;
                return retVal;
            }
            
            // Ensure that we can get OpenGL version 2.0 or better.
            string strGlVersion = Tao.OpenGl.Gl.glGetString(Tao.OpenGl.Gl.GL_VERSION);
            if (strGlVersion != null)
            {
                // GL_VERSION starts with "major.minor"; vendor text after the minor part does not
                // matter because only the first piece is parsed. For example, "2.1.2 NVIDIA" gives
                // the pieces "2", "1" and "2 NVIDIA", and the major version is 2.
                string[] versionCompoents = strGlVersion.Split('.');
                int numComponents = versionCompoents.Length;
                if (numComponents > 0)
                {
                    // Only care about major version.
                    int versionMajor = int.Parse(versionCompoents[0]);
                    if (versionMajor >= 2)
                    {
                        // Exactly what I was looking for!
                        wasValidVersion = true;
                    }
                }
            }

            // Free the rendering context.
            if (!Tao.Platform.Windows.Wgl.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero))
            {
                // Failed to make OpenGL rendering context not current - this is bad.
                errMsg = "Failed to make OpenGL rendering context not current.";
                MessageBox.Show(errMsg, "Diagnostics Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                retVal.Result = false;
                retVal.InfoMessage = errMsg;
                return retVal;
            }

            // Destroy the rendering context now that we have all the info we need.
            if (!Tao.Platform.Windows.Wgl.wglDeleteContext(pOpenGlDC))
            {
                // Failed to destroy the OpenGL rendering context - this is bad, but we have what we need.
                errMsg = "Failed to destroy OpenGL rendering context.";
                MessageBox.Show(errMsg, "Diagnostics Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                retVal.Result = false;
                retVal.InfoMessage = errMsg;
                return retVal;
            }

            // Release the device context now that we have all the info we need.
            if (!Tao.Platform.Windows.User.ReleaseDC(tempPanel.Handle, pPanelDC))
            {
                // Failed to release the device context - this is bad, but we have what we need.
                errMsg = "Failed to release device context.";
                MessageBox.Show(errMsg, "Diagnostics Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                retVal.Result = false;
                retVal.InfoMessage = errMsg;
                return retVal;
            }

            tempPanel.Dispose();

            // Result stays at its default unless the major version was 2 or higher; every cleanup
            // failure above returns false even when the version was valid.
            if (wasValidVersion)
            {
                // We found what we were looking for and destroyed the rendering context without errors.
                retVal.Result = true;
            }

            return retVal;
        }


        #endregion


        #region Windows dependencies


        /// <summary>
        /// The check is handed to the checker with 4.0 as the expected version; args is ignored.
        /// </summary>
        public static Requirements.RequirementResult DotNet40Installed(string[] args)
        {
            var dotNetVersion = new Version(4, 0);
            var retVal = new Requirements.RequirementResult();
            retVal.Result = PreLanvalioDiagnostics.Checker.ExpectedVersionExists(dotNetVersion);

            return retVal;
        }


        public static Requirements.RequirementResult DotNet350SP1Installed(string[] args)
        {
            Requirements.RequirementResult retVal = new Requirements.RequirementResult();

            string dotNetSp = QueryHelpers.GetRegistryValueString(
                Registry.LocalMachine,
                @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5",
                "SP");

            // Only SP exactly "1" passes; a missing key or value gives null and fails, and so
            // would any later service pack number.
            retVal.Result = (dotNetSp == "1");
            return retVal;
        }


        public static Requirements.RequirementResult DotNet20Installed(string[] args)
        {
            Requirements.RequirementResult retVal = new Requirements.RequirementResult();

            string dotNetSp = QueryHelpers.GetRegistryValueString(
                Registry.LocalMachine,
                @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v2.0.50727",
                "Install");

            // The Install value is 1 when this runtime is installed; a missing key or value gives
            // null and fails.
            retVal.Result = (dotNetSp == "1");
            return retVal;
        }


        #endregion

        #region MSVC


        /// <summary>
        /// Gets a list of installed Visual C++ distributables.
        /// </summary>
        /// <returns>Dictionary of subkey paths to installed versions</returns>
        private static Dictionary<string, string> GetMsvcRedists(
            string vsVersion, string redistPlatform, string searchRoot, string lanvalioVersion)
        {
            Dictionary<string, string> retVal = new Dictionary<string, string>();
            RegistryKey key = Registry.LocalMachine.OpenSubKey(searchRoot);
            if (key == null)
            {
                return retVal;
            }

            // Visual C++ 2012 Redistributable - x64 11.0.51106
            // Visual C++ 2012 Redistributable - x86 11.0.50727
            // Microsoft Visual C++ 2010  x64 Redistributable - 10.0.20506 
            // Microsoft Visual C++ 2010  x86 Redistributable - 10.0.30319 

            // This is a best guess at the key form for display names.
            //
            // <name><spaces><platform><spaces><release>

            string spaces = (vsVersion != "2010") ? " " : "  ";
            string platformString = "";
            if (vsVersion == "2010")
            {
                platformString = redistPlatform + " ";
            }

            string findDisplayName = string.Format(
                "Microsoft Visual C++ {0}{1}{2}Redistributable",
                vsVersion, spaces, platformString);

            // Search for the name using the best guess for the display version string.
            string[] subKeyNames = key.GetSubKeyNames();
            foreach (string subKeyName in subKeyNames)
            {
                RegistryKey keyCandidate = key.OpenSubKey(subKeyName);
                try
                {
                    string displayName = keyCandidate.GetValue("DisplayName").ToString();
                    // This is a substring match, so for years other than 2010 both x86 and x64
                    // entries match under the chosen root.
                    if (!displayName.Contains(findDisplayName))
                    {
                        continue;
                    }

                    string displayVersion = keyCandidate.GetValue("DisplayVersion").ToString();
                    if (!string.IsNullOrEmpty(displayVersion))
                    {
                        // Keyed by the full registry path, which is unique per subkey, so Add
                        // cannot throw on a duplicate.
                        retVal.Add(keyCandidate.Name, displayVersion);
                    }
                }
                catch (System.NullReferenceException)
                {
                    // just ignore it...
                    // DisplayVersion / DisplayName is 'optional' for the windows installer
                }
            }

            return retVal;
        }


        private static Requirements.RequirementResult VsRedistInstalled(
            string msvcVersion,
            string redistPlatform,
            string redistVersion,
            string lanvalioVersion)
        {
            string searchRoot = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            // A 32-bit redistributable on 64-bit Windows is registered under the Wow6432Node view
            // of the Uninstall key.
            if (Home.Core.Platform.Is64bit && redistPlatform == "x86")
            {
                searchRoot = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
            }

            Dictionary<string, string> installedRedists = GetMsvcRedists(
                msvcVersion,
                redistPlatform,
                searchRoot,
                lanvalioVersion);

            Requirements.RequirementResult retVal = new Requirements.RequirementResult();

            retVal.Result = false;
            foreach (string subKeyName in installedRedists.Keys)
            {
                string versionStr = installedRedists[subKeyName];
                // The version must be an exact string match; a newer build of the same
                // redistributable does not count.
                if (versionStr == redistVersion)
                {
                    retVal.Result = true;
                }
            }

            return retVal;
        }

        public static Requirements.RequirementResult MsvcInstalled(string[] args)
        {
            // args must hold at least four items in this order: VS year, platform ("x86" or
            // "x64"), the expected DisplayVersion, and the LANVALIO version.
            return VsRedistInstalled(args[0], args[1], args[2], args[3]);
        }


        #endregion
    }
}
