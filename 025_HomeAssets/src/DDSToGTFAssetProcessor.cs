/*
 * Converts a DDS texture to a GTF file beside it by running an external tool whose path comes from
 * the toolpath option, and returns the GTF path or null. ProcessAsset first asks ShouldProcess
 * whether the input qualifies. It then reuses an existing GTF that is at least as new as the
 * source. Otherwise it runs the tool, with the source's attributes cleared for the duration. A
 * skipped input or a failed tool run yields null.
 */
using Home.Core.Process;

namespace Home.Assets
{
  public class DDSToGTFAssetProcessor : AssetProcessor
  {
    // Process to GTF
    protected override string ProcessAsset(string inAsset)
    {
      // Stays null unless the asset is a DDS and its GTF is either current or freshly produced, so
      // callers get null for skipped or failed conversions.
      string outAsset = null;

      // The output sits in the same folder with the extension swapped, e.g. C:\res\tex\wood.dds
      // gives C:\res\tex\wood.gtf.
      string outGtfAsset = string.Format("{0}\\{1}.gtf", System.IO.Path.GetDirectoryName(inAsset), 
                                                         System.IO.Path.GetFileNameWithoutExtension(inAsset));

      string toolpath = (string)m_OptionsHash["toolpath"];

      if (ShouldProcess(inAsset))
      {
        // Up-to-date test: a GTF whose write time is equal to or later than the DDS's is returned
        // without running the tool.
        if (System.IO.File.Exists(outGtfAsset) && (System.IO.File.GetLastWriteTime(inAsset) <= System.IO.File.GetLastWriteTime(outGtfAsset)))
        {
          outAsset = outGtfAsset;
        }
        else
        {
          // Saved so the source's read-only or other flags can be put back once the tool has run.
          System.IO.FileAttributes origAttrib = System.IO.File.GetAttributes(inAsset);
          
          // Clearing flags such as read-only lets the FileStream below open the file, because a
          // FileStream opened with only a FileMode asks for read and write access.
          System.IO.File.SetAttributes(inAsset, System.IO.FileAttributes.Normal);
          // The source stays open with the default sharing, which still lets other processes read
          // it, for as long as the tool runs.
          using (System.IO.FileStream fs = new System.IO.FileStream(inAsset, System.IO.FileMode.Open))
          {
            string gtfOptions = string.Format("-o \"{0}\" \"{1}\"", outGtfAsset, inAsset);

            ProcessRunner runner = new ProcessRunner(toolpath, gtfOptions);
          
            // Any non-negative result from the runner counts as success; a negative one leaves
            // outAsset null.
            if (runner.Run() >= 0)
            {
              outAsset = outGtfAsset;
            }
          }

          System.IO.File.SetAttributes(inAsset, origAttrib);
        }
      }

      return outAsset;
    }

    /// <summary>
    /// Accepts only paths whose extension is exactly .dds; the comparison is case-sensitive, so a
    /// .DDS file is skipped and ProcessAsset returns null for it.
    /// </summary>
    private bool ShouldProcess(string inAsset)
    {
      string outAsset = string.Format("{0}\\{1}.gtf", System.IO.Path.GetDirectoryName(inAsset),
                                                       System.IO.Path.GetFileNameWithoutExtension(inAsset));
      
      // Only process DDS as a first step
      if (System.IO.Path.GetExtension(inAsset) != ".dds")
      {
        return false;
      }

      return true;
    }
  }
}
