/*
 * Builds HomeExporter's argument string from the pipeline name, one quoted -group per group and an
 * optional -silent, then runs it synchronously and returns its exit info.
 */
using System.Collections.Generic;
using System.Text;

namespace ExportConfigRunner
{
	class RunHomeExporter
	{
		internal static Utils.ProcessExitedInfo RunPipeline(string pipelinename, IEnumerable<string> groupNames)
		{
			StringBuilder b = new StringBuilder();
			b.AppendFormat(" -pipelinename {0}", pipelinename);
			foreach (string groupName in groupNames)
			{
				b.AppendFormat(" -group \"{0}\"", groupName);
			}
			if (Options.Get.Silent)
			{
				b.Append(" -silent");
			}
			return Utils.LaunchProcess(Options.Get.HomeExporter, b.ToString());
		}
	


	}
}
