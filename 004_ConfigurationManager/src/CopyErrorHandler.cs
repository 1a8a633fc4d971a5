using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Home.Core.Logging;
using Home.Editors;

namespace ConfigurationManager
{
    /// <summary>
    /// Utility class used for handling copy errors and prompting the user for retries, etc.
    /// </summary>
    public class CopyErrorHandler
    {
        /// <summary>
        /// Start hooks this instance's handlers to the manager and End unhooks them, so Start and
        /// End must be paired around each run.
        /// </summary>
        private bool m_promptReadOnly;
        /// <summary>
        /// m_overwriteReadOnly and m_retryFileInUse are set by dialog buttons and keep their last
        /// value. Closing a dialog without choosing reuses the previous answer.
        /// </summary>
        private bool m_overwriteReadOnly;
        private bool m_retryFileInUse;
        private int m_numFilesProcessed;
        private bool m_eventsHooked;
        private ConfigurationManager m_configManager;
        /// <summary>
        /// Keyed by path (the source for missing files, the destination otherwise), so a second
        /// failure on the same path replaces the first reason.
        /// </summary>
        private Dictionary<string, string> m_failedFiles = new Dictionary<string, string>();
        private ProgressBarFormWrapper m_progressBar = new ProgressBarFormWrapper();

        public CopyErrorHandler(ConfigurationManager configManager)
        {
            m_configManager = configManager;
        }

        public Dictionary<string, string> FailedFiles
        {
            get { return m_failedFiles; }
        }
        
        /// <summary>
        /// Start the copy process with a progress bar display
        /// </summary>
        /// <param name="numFilesToCopy">Total number of files we're going to copy</param>
        /// <param name="title">Title for the progress bar</param>
        /// <param name="description">Detailed description for the progress bar</param>
        public void Start(int numFilesToCopy, string title, string description)
        {
            // Reset error trackers
            m_numFilesProcessed = 0;

            // Always log the start
            string startLog = string.Format("\n{0} - {1}", System.DateTime.Now, description);
            m_configManager.Logger.Info(startLog);

            // If nothing gets processed, don't need to show/log anything
            if (numFilesToCopy == 0)
            {
                // Returning here leaves events unhooked and keeps the previous run's FailedFiles,
                // since the clear happens below.
                return;
            }

            // Initialise, prompt and hook up events
            m_progressBar.Minimum = m_numFilesProcessed;
            m_progressBar.Maximum = numFilesToCopy;
            m_progressBar.Title = title;
            m_progressBar.Start();

            // Read-only prompting is re-enabled each run, so "Do this for every item" lasts one
            // run only.
            m_promptReadOnly = true;
            m_failedFiles.Clear();

            m_configManager.OnFileReadOnly += HandleReadOnlyFile;
            m_configManager.OnFileNotFound += HandleFileNotFound;
            m_configManager.OnFileIOError += HandleFileIOError;
            m_configManager.OnFileError += HandleFileError;
            m_configManager.OnFileCopied += HandleFileCopied;
            m_configManager.OnFileAnalysed += HandleFileAnalysed;
            m_eventsHooked = true;

        }

        /// <summary>
        /// Finish the copy with a progress bar display and dispose of events
        /// </summary>
        public void End()
        {
            // If nothing gets processed, don't need to show/log anything
            if (m_numFilesProcessed == 0 && !m_eventsHooked)
            {
                // Nothing was started by Start, so there is nothing to stop or unhook.
                return;
            }

            // Clean up progress bar
            m_progressBar.Stop();

            // Remove event hooked up
            m_configManager.OnFileReadOnly -= HandleReadOnlyFile;
            m_configManager.OnFileNotFound -= HandleFileNotFound;
            m_configManager.OnFileIOError -= HandleFileIOError;
            m_configManager.OnFileError -= HandleFileError;
            m_configManager.OnFileCopied -= HandleFileCopied;
            m_configManager.OnFileAnalysed -= HandleFileAnalysed;
            m_eventsHooked = false;

            if (m_numFilesProcessed == 0)
            {
                return;
            }

            // Counted events minus recorded failures: 12 processed with 3 failures logs "Processed
            // 9 of 12 files". Analyse and copy events both add to the count.
            int passedFilesCount = m_numFilesProcessed - FailedFiles.Count;
            string endLog = string.Format("Processed {0} of {1} files", passedFilesCount, m_numFilesProcessed);
            m_configManager.Logger.Info(endLog);
        }
        
        /// <summary>
        /// Event handler for when a file is analysed
        /// </summary>
        /// <param name="file">File being analysed</param>
        private void HandleFileAnalysed(string file)
        {
            // Every analysed or copied file advances the bar by one, failures included.
            m_numFilesProcessed++;

            m_progressBar.Description = string.Format("Checking: {0}", Path.GetFileName(file));
            m_progressBar.Value = m_numFilesProcessed;
        }

        /// <summary>
        /// Event Handler for when a file is copied
        /// </summary>
        /// <param name="sourceFile">File being copied</param>
        /// <param name="destFile">Destination file for copy</param>
        private void HandleFileCopied(string sourceFile, string destFile)
        {
            m_numFilesProcessed++;

            m_progressBar.Description = string.Format("Copying: {0}", Path.GetFileName(sourceFile));
            m_progressBar.Value = m_numFilesProcessed;
        }

        /// <summary>
        /// Handler for File Not Found errors
        /// </summary>
        /// <param name="file">The dest file being copied to</param>
        /// <param name="exception">The Exception that was caught</param>
        /// <returns>False</returns>
		private bool HandleFileNotFound(string file, Exception exception)
		{
			m_configManager.Logger.Error(exception.Message);
            m_failedFiles[file] = "File was not found";
			// Never retried; a missing file is logged and skipped.
			return false;
		}

        /// <summary>
        /// Handler for File IOExceptions, where the user will be prompted
        /// to either skip or retry the copying.
        /// </summary>
        /// <param name="file">The file causing the IOException</param>
        /// <param name="exception">The Exception that was caught</param>
        /// <returns>True to retry, False otherwise</returns>
		private bool HandleFileIOError(string file, Exception exception)
        {
            // Set the responses
            List<Response> responses = new List<Response>();

            Response skipResponse = new Response();
            skipResponse.Text = "Skip";
            skipResponse.Selected += SkipFileInUse;
            responses.Add(skipResponse);

            Response retryResponse = new Response();
            retryResponse.Text = "Retry";
            retryResponse.Selected += RetryFileInUse;
            responses.Add(retryResponse);

            // Prompt for Skip or Retry
            m_progressBar.Pause();
            FilePromptDialog prompt = new FilePromptDialog();
			string title = "Failed To Process File";
			prompt.Initialise(title, "IO Error occurred, file may be in use by another process:", file, responses.ToArray(), SystemIcons.Warning.ToBitmap());
            prompt.ShowDialog();
            m_progressBar.Resume();

            // A retry is neither logged nor recorded; only a skip is.
            if (m_retryFileInUse)
            {
				return true;
            }

			// If skipping the file, log it etc...
			m_configManager.Logger.Error(exception.Message);
            m_failedFiles[file] = "IO Error occurred, file may be in use by another process";
			return false;
		}

        /// <summary>
        /// General error handler event
        /// </summary>
        /// <param name="file">File that is of concern</param>
        /// <param name="exception">The exception being thrown</param>
        /// <returns>False</returns>
        private bool HandleFileError(string file, Exception exception)
		{
            m_configManager.Logger.Error(exception.Message);
            m_failedFiles[file] = exception.Message;
			return false;
		}

        /// <summary>
        /// Handler for File ReadOnly, where the user will be prompted
        /// to either skip or overwrite the copying.
        /// </summary>
        /// <param name="sourceFile">Source of the file trying to copy</param>
        /// <param name="destFile">The dest of the file trying to copy</param>
        /// <returns>True to overwrite the file, False to skip copying it</returns>
        private bool HandleReadOnlyFile(string sourceFile, string destFile)
        {
            // Prompt the user unless they have checked the tick box
            if (m_promptReadOnly)
            {
                // Set the responses
                List<Response> responses = new List<Response>();

                Response skipResponse = new Response();
                skipResponse.Text = "Skip";
                skipResponse.Selected += SkipReadOnlyFile;
                responses.Add(skipResponse);

                Response overwriteResponse = new Response();
                overwriteResponse.Text = "Overwrite";
                overwriteResponse.Selected += OverwriteReadOnlyFile;
                responses.Add(overwriteResponse);

				string title = "Failed To Copy File";

                m_progressBar.Pause();
                FilePromptDialog prompt = new FilePromptDialog();
				prompt.Initialise(title, "File is read-only:", destFile, responses.ToArray(), "Do this for every item", SystemIcons.Warning.ToBitmap());
                prompt.ShowDialog();
                m_progressBar.Resume();

                // Ticking the box stops further prompts for the rest of the run. The last Skip or
                // Overwrite answer then applies to every later read-only file.
                m_promptReadOnly = !prompt.ApplyToAll;
            }

            // Overwrite the set of files as requested
            if (m_overwriteReadOnly)
            {
                // The attribute is cleared so the destination is writable for the copy that
                // follows.
                File.SetAttributes(destFile, FileAttributes.Normal);
                return true;
            }

            // Finally log that we've not copied the file.
			string error = string.Format("Failed to copy {0} to {1}, file was read-only", sourceFile, destFile);
			m_configManager.Logger.Error(error);
            // Recorded under the destination path.
            m_failedFiles[destFile] = "File was read-only";
            return false;
        }

        private void RetryFileInUse(object sender, EventArgs args)
        {
            m_retryFileInUse = true;
        }

        private void SkipFileInUse(object sender, EventArgs args)
        {
            m_retryFileInUse = false;
        }

        private void OverwriteReadOnlyFile(object sender, EventArgs args)
        {
            m_overwriteReadOnly = true;
        }

        private void SkipReadOnlyFile(object sender, EventArgs args)
        {
            m_overwriteReadOnly = false;
        }
    }
}
