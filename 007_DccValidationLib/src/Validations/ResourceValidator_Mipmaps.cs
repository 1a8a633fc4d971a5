/*
 * Checks DDS textures for complete mipmap chains by running the external EnforceMipMaps tool on
 * each file, and treats exit code 0 as a full set. Validate logs one Error or Info entry per path
 * with verbose output off. The one-argument TextureHasFullMipmapSet turns verbose on, which also
 * echoes the tool's stdout to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DccValidationLib.Log;
using Home.Core;
using System.Diagnostics;

namespace DccValidationLib.Validations
{
  public class ResourceValidator_Mipmaps : ResourceValidatorBase
  {
    private string m_category;

    public ResourceValidator_Mipmaps(string category)
    {
      m_category = category;
    }

    public override LogEntries Validate(IEnumerable<PathAndContext> pacs)
    {
      LogEntries logEntries = new LogEntries();

      foreach (PathAndContext pac in pacs)
      {
        // Each path gets exactly one entry, so the number of entries equals the number of textures
        // checked.
        if (!TextureHasFullMipmapSet(pac.AbsPath, false))
        {
          LogEntry logEntry = new LogEntry(LogSeverity.Error, "", null, m_category, "Mipmaps missing from " + pac.AbsPath);
          logEntries.Add(logEntry);
        }
        else
        {
          LogEntry logEntry = new LogEntry(LogSeverity.Info, "", null, m_category, "Mipmaps ok from " + pac.AbsPath);
          logEntries.Add(logEntry);
        }
      }

      return logEntries;
    }

    public static bool TextureHasFullMipmapSet(string texture)
    {
      return TextureHasFullMipmapSet(texture, true);
    }

    /// <summary>
    /// Stderr is read alongside stdout, so a child that fills either pipe does not block.
    /// </summary>
    static void RunProcess(string runFile, string args, string workingDir, out string stdout, out string stderr, out int exitCode)
    {
      // The shell is bypassed so that both output streams can be redirected.
      ProcessStartInfo rbcStartInfo = new ProcessStartInfo(runFile, args);
      rbcStartInfo.CreateNoWindow = true;
      rbcStartInfo.RedirectStandardOutput = true;
      rbcStartInfo.RedirectStandardError = true;
      rbcStartInfo.UseShellExecute = false;
      rbcStartInfo.WorkingDirectory = workingDir;

      Process proc = Process.Start(rbcStartInfo);

      System.Threading.Tasks.Task<string> stderrRead = proc.StandardError.ReadToEndAsync();
      stdout = proc.StandardOutput.ReadToEnd();
      stderr = stderrRead.Result;
      proc.WaitForExit();
      exitCode = proc.ExitCode;
    }

    public static bool TextureHasFullMipmapSet(string texture, bool verbose)
    {
      // The tool runs with the tools root's bin/External folder as its working directory, while
      // the executable itself sits in bin.
      string workingPath = PathUtils.GetToolsRoot() + "/bin/External/";
      string runFile = PathUtils.GetNormalizedPath(PathUtils.GetToolsRoot() + "/bin/EnforceMipMaps.exe");
      string args = "\"" + texture + "\"";

      string stdout, stderr;
      int exitCode;

      RunProcess(runFile, args, workingPath, out stdout, out stderr, out exitCode);

      // Stderr is always forwarded to the console; stdout is forwarded only when verbose is set.
      Console.Error.Write(stderr);
      if (verbose)
        Console.Out.Write(stdout);

      // Any nonzero exit code, whatever its cause, is reported as missing mipmaps.
      return exitCode == 0;
    }
  }
}
