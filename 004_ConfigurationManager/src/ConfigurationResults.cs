/*
 * Shows the result of a project path change: the new path, a copied-file count, and each failed
 * file as a "path: reason" list item. The constructor hides whichever controls have nothing to
 * show and shrinks the form to match. A right-click on an item, or a key press with one selected,
 * stores that item in m_selectedItem. CopyFilePath and ExploreToFile then read it and recover the
 * path through GetFilePathFromItem.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Home.Core.Process;

namespace ConfigurationManager
{
    public partial class ConfigurationResults : Form
    {
        private const int m_padding = 10; // Gap between controls in pixels
        private string m_selectedItem;      // Keep trach of selected failed file

        public ConfigurationResults(string projectPath, int totalFiles, Dictionary<string, string> failedFiles)
        {
            InitializeComponent();
            projectPathLabel.Text = projectPath;

            // When nothing was copied, both the count label and the list are hidden, leaving only
            // the path.
            if (totalFiles > 0)
            {
                // Example: 512 total with 3 failures gives "Copied 509 of 512 files".
                int passedFilesCount = totalFiles - failedFiles.Count;
                copyResultLabel.Text = string.Format("Copied {0} of {1} files", passedFilesCount, totalFiles);

                if (failedFiles.Count > 0)
                {
                    foreach (string filePath in failedFiles.Keys)
                    {
                        string listBoxItem = string.Format("{0}: {1}", filePath, failedFiles[filePath]);
                        filesListBox.Items.Add(listBoxItem);
                    }
                }
                else
                {
                    filesListBox.Hide();
                    // The form loses the hidden list's height plus one gap, so the OK button,
                    // anchored bottom-right, moves up under the count label.
                    this.Height = this.Height - filesListBox.Height - m_padding;
                }
            }
            else
            {
                filesListBox.Hide();
                copyResultLabel.Hide();
                // Two controls are removed here, so two padding gaps are taken off as well.
                this.Height = this.Height - filesListBox.Height - copyResultLabel.Height - m_padding * 2;
            }

            // Set after the shrink, so the user cannot resize the form smaller than the compacted
            // layout.
            this.MinimumSize = new System.Drawing.Size(Width, Height);
        }

        private void filesListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (filesListBox.SelectedItem == null)
            {
                return;
            }

            // Store the selected item
            m_selectedItem = filesListBox.GetItemText(filesListBox.SelectedItem);

            // These checks are independent, so Ctrl+C and Ctrl+E give the same actions as the
            // context menu items below.
            if (e.KeyCode == Keys.C && e.Control)
            {
                CopyFilePath(this, EventArgs.Empty);
            }
            if (e.KeyCode == Keys.E && e.Control)
            {
                ExploreToFile(this, EventArgs.Empty);
            }
        }

        private void filesListBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            // Only show menu if clicked on an item
            int index = filesListBox.IndexFromPoint(e.Location);
            // IndexFromPoint returns -1 for a click on empty space below the last item, and then
            // no menu is shown.
            if (index == -1)
            {
                return;
            }

            // Keep track of item right clicked
            m_selectedItem = (string)filesListBox.Items[index];

            // Context menu
            ContextMenu gotoMenu = new ContextMenu();
            MenuItem gotoFileMenuItem = new MenuItem("Go To File", new EventHandler(ExploreToFile));
            gotoFileMenuItem.Shortcut = Shortcut.CtrlE;
            MenuItem copyFilePathMenuItem = new MenuItem("Copy File Path", new EventHandler(CopyFilePath));
            copyFilePathMenuItem.Shortcut = Shortcut.CtrlC;

            gotoMenu.MenuItems.Add(gotoFileMenuItem);
            gotoMenu.MenuItems.Add(copyFilePathMenuItem);
            gotoMenu.Show(filesListBox, e.Location);
        }

        /// <summary>
        /// Explore to the file location in Windows Explorer, will not work if Windows Explorer is already
        /// open and on top of the current application window.
        /// </summary>
        private void ExploreToFile(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_selectedItem))
            {
                return;
            }

            string filePath = GetFilePathFromItem(m_selectedItem);
            filePath = Home.Core.PathUtils.ToWindowsPath(filePath);

            // explorer.exe given "/select, <path>" opens the containing folder with the file
            // highlighted.
            const string commaDelimiterPrefix = "/select, ";

            string args = string.Format("{0}{1}", commaDelimiterPrefix, filePath);
            ProcessRunner runner = new ProcessRunner("explorer.exe", args);
            runner.Run();
        }

        /// <summary>
        /// Copy the selected item file path string into the clipboard
        /// </summary>
        private void CopyFilePath(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_selectedItem))
            {
                return;
            }

            string filePath = GetFilePathFromItem(m_selectedItem);

            Clipboard.SetText(filePath);
        }

        private string GetFilePathFromItem(string item)
        {
            // The item is split at the first ": " rather than at ":", so the colon after a drive
            // letter is kept in the path. Example: "C:/p/a.xml: File was read-only" gives
            // "C:/p/a.xml".
            int colonIndex = item.IndexOf(": ");
            if (colonIndex == -1)
            {
                // This fallback handles items with no space after the colon, taking everything
                // before the last colon.
                colonIndex = item.LastIndexOf(":");
            }

            return item.Substring(0, colonIndex);
        }
    }
}
