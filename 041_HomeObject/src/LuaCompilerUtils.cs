/*
 * Detects and builds compiled Lua scripts. IsLuaScriptCompiled checks the first line of an
 * existing file for the byte-code signature; for a path with no file, it checks only the
 * extension. CompileLuaScript runs HomeLuaC.exe from the folder Platform.GetBin32Folder returns
 * and writes a .luac file next to the source. It resets the attributes of both files to Normal for
 * the run and restores them afterwards. It throws with the compiler's standard-error lines if the
 * compiler printed any.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Home.Core.Process;

namespace Home.Object
{
    public class LuaCompilerUtils
    {
        public static bool IsLuaScriptCompiled(string luaScriptPath)
        {
            if (File.Exists(luaScriptPath))
            {
                // This is a proper file, check for LuaQ byte code signature at the start of the file.
                StreamReader sr = File.OpenText(luaScriptPath);
                string firstLine = sr.ReadLine();
                sr.Close();

                // IndexOf must be exactly 1, so the signature has to follow a single leading
                // character. A first line made of one character and then LuaQ passes, but one that
                // starts with LuaQ (index 0) does not.
                if (firstLine != null && firstLine.IndexOf(@"LuaQ") == 1)
                {
                    return true;
                }
                return false;
            }
            else
            {
                // For a path with no file behind it, only a .luac extension counts. The comparison
                // is case-sensitive, so .LUAC gives false.
                return Path.GetExtension(luaScriptPath) == @".luac";
            }
        }

        public static string CompileLuaScript(string luaScriptToCompile, string flags)
        {
            // ChangeExtension replaces the extension, so scripts/a.lua becomes scripts/a.luac.
            string luacFile = Path.ChangeExtension(luaScriptToCompile, @"luac");

            // The attributes of an existing output file are saved and reset to Normal so the
            // compiler can overwrite it even if it is read-only.
            bool bRewriteLuacPermissions = File.Exists(luacFile);
            FileAttributes luacObjectFileAttributes = FileAttributes.Normal;
            if (bRewriteLuacPermissions)
            {
                luacObjectFileAttributes = File.GetAttributes(luacFile);
                File.SetAttributes(luacFile, FileAttributes.Normal);
            }

            // Store the lua attributes and set them to normal while compiling
            FileAttributes luaScriptObjectFileAttributes = File.GetAttributes(luaScriptToCompile);
            File.SetAttributes(luaScriptToCompile, FileAttributes.Normal);

            List<string> errors = new List<string>();

            // Lock the lua file so the compiler doesn't build at the same time
            using (FileStream fs = new FileStream(luaScriptToCompile, FileMode.Open))
            {
                string args = string.Format("{0} -o \"{1}\" \"{2}\"", flags, luacFile, luaScriptToCompile);
                string executeablePath = Path.Combine(Core.Platform.GetBin32Folder(), "HomeLuaC.exe");

                ProcessRunner processRunner = new ProcessRunner(executeablePath, args);
                processRunner.OnStandardErrMsgReceived += new ProcessRunner.ProcessOutputMessageDelegate((error) =>
                    {
                        errors.Add(error);
                    });

                // The source stream is closed only after Run returns.
                processRunner.Run();
            }

            // Restore permissions
            if (bRewriteLuacPermissions)
            {
                File.SetAttributes(luacFile, luacObjectFileAttributes);
            }

            File.SetAttributes(luaScriptToCompile, luaScriptObjectFileAttributes);

            // Any line on standard error counts as failure. The message joins the lines, each
            // preceded by a newline. Both files' attributes are already restored when the
            // exception is thrown.
            if (errors.Count > 0)
            {
                string errorString = string.Empty;

                foreach (string message in errors)
                {
                    errorString += "\n" + message;
                }

                throw new Exception(errorString);
            }

            return luacFile;
        }
    }
}
