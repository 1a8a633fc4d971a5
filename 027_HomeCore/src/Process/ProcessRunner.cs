using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Home.Core.Process
{
    /// <summary>
    /// Runs an executable without a window and raises one event per line of stdout or stderr. The
    /// events are raised on background reader threads, not the caller's thread.
    /// </summary>
    public class ProcessRunner
    {
        #region Delegates
            
        public delegate void ProcessOutputMessageDelegate(string msg);
        public event ProcessOutputMessageDelegate OnStandardOutMsgReceived;
        public event ProcessOutputMessageDelegate OnStandardErrMsgReceived;

        #endregion

        #region Member Variables

        private string m_ExeName;
        private string m_Args;
        private string m_WorkingDir;

        private System.Diagnostics.Process m_TheProcess;
        
        private Thread m_RunProcessThread; // Executing + waiting for the process to execute - put it in a thread we can kill if process fails.
        private Thread m_ReadStdOutThread; // Thread to read std output.
        private Thread m_ReadStdErrThread; // Thread to read std err.

        private Exception m_RunException; // Failure to start or wait for the process, rethrown by Run.

        #endregion

        #region Public Member functions

        public ProcessRunner(string exeName, string args)
        {
            this.m_ExeName = exeName;
            this.m_Args = args;
        }

        public ProcessRunner(string exeName, string args, string workingDir)
        {
            this.m_ExeName = exeName;
            this.m_Args = args;
            this.m_WorkingDir = workingDir;
        }

        protected ProcessRunner()
        {
        }

        /// <summary>
        /// This blocks until the process exits and returns its exit code. Calling it again creates
        /// a new Process and new threads.
        /// </summary>
        public int Run()
        {
            m_TheProcess = new System.Diagnostics.Process();

            m_TheProcess.StartInfo.FileName = m_ExeName;
            m_TheProcess.StartInfo.Arguments = m_Args;
           
            Console.Out.WriteLine("{0} {1}", m_ExeName, m_Args);
                
            m_TheProcess.StartInfo.UseShellExecute = false;
            m_TheProcess.StartInfo.CreateNoWindow = true; // Don't start in a new window.
            m_TheProcess.StartInfo.RedirectStandardOutput = true; // Capture output
            m_TheProcess.StartInfo.RedirectStandardError = true; // Capture errors

            if (m_WorkingDir != null)
            {
                m_TheProcess.StartInfo.WorkingDirectory = m_WorkingDir;
            }
            else
            {
                // Without an explicit working directory, the child uses this process's current
                // directory as of this call.
                m_TheProcess.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
            }

            m_RunException = null;
            m_ReadStdOutThread = new Thread(new ThreadStart(ReadStdOut));
            m_ReadStdErrThread = new Thread(new ThreadStart(ReadStdErr));

            m_RunProcessThread = new Thread(new ThreadStart(RunProcess));

            // The readers start first but only read once the run thread has started. The child's
            // output pipes must be drained while it runs, or a child that fills a pipe would never
            // exit.
            m_ReadStdOutThread.Start();
            m_ReadStdErrThread.Start();

            m_RunProcessThread.Start();

            // Blocks thread until the process has finished
            m_RunProcessThread.Join();

            // Wait for the readers to report every remaining line before returning.
            m_ReadStdOutThread.Join();
            m_ReadStdErrThread.Join();

            if (m_RunException != null)
            {
                throw m_RunException;
            }

            return m_TheProcess.ExitCode;
        }
        #endregion

        #region Private Member Functions

        // this function starts the process, and waits for it to exit
        private void RunProcess()
        {
            bool started = false;
            try
            {
                // A failure in Start or WaitForExit kills the child if it started, waits for it and
                // is kept for Run to rethrow to its caller.
                started = m_TheProcess.Start();
                m_TheProcess.WaitForExit();
            }
            catch (Exception e)
            {
                Console.WriteLine("Killing bad process: {0}\n{1}", e.Message, e.StackTrace);
                if (started)
                {
                    // Process is taking too long - it could be spinning, or waiting for data from stdin.
                    m_TheProcess.Kill();
                    m_TheProcess.WaitForExit();
                }
                m_RunException = e;
            }
        }

        // Function which gobbles more and more standard output.
        private void ReadStdOut()
        {
            while (true)
            {
                if (m_RunProcessThread.IsAlive || m_RunProcessThread.ThreadState == System.Threading.ThreadState.Stopped)
                {
                    // Do this whole thing on a try loop - maybe we died when process expires.
                    try
                    {
                        string msg = m_TheProcess.StandardOutput.ReadLine();

                        // A null line means the child closed its output, which ends this reader.
                        if (msg == null)
                        {
                            // Stream terminated - we canne wait any mo
                            break;
                        }

                        if (OnStandardOutMsgReceived != null)
                        {
                            OnStandardOutMsgReceived(msg);
                        }

                    }
                    catch
                    {
                        // A process that failed to run has no output to wait for.
                        if (m_RunException != null) break;
                    }
                }
            }
        }

        // Function which gobbles more and more standard error
        private void ReadStdErr()
        {
            while (true)
            {
                if (m_RunProcessThread.IsAlive || m_RunProcessThread.ThreadState == System.Threading.ThreadState.Stopped)
                {
                    // Do this whole thing on a try loop - maybe we died when process expires.
                    try
                    {
                        string msg = m_TheProcess.StandardError.ReadLine();

                        if (msg == null)
                        {
                            // Stream terminated - nothing more to read.
                            break;
                        }

                        if (OnStandardErrMsgReceived != null)
                        {
                            OnStandardErrMsgReceived(msg);
                        }
                    }
                    catch
                    {
                        // A process that failed to run has no output to wait for.
                        if (m_RunException != null) break;
                    }
                }
            }
        }

        #endregion
    }
}
