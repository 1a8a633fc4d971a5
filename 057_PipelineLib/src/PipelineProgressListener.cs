/*
 * Abstract callbacks for a pipeline run: batch and step progress, a run-or-skip decision before
 * each process, completion, and process output.
 */
using System.Diagnostics;

namespace PipelineLib
{
    public abstract class PipelineProgressListener
    {
        public abstract void OnBatchProgress(int index, int count);
        public abstract void OnPipelineProgress(int index, int count);
        public abstract bool OnExecuteTask(Process proc, string group);
        public abstract void OnExecutedTask(Process proc, string group);
        public abstract void OnProcessOutput(object sender, DataReceivedEventArgs e);
    }
}
