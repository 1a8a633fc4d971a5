using System;
using System.Drawing;
using System.Windows.Forms;
using LanvalioApi.Testing;

namespace Home.Scripting.Testing.UI
{
    /// <summary>
    /// Lists the script tests held by a TestManager, runs them and shows each test's fixtures and
    /// any exception it raised. The editors show it when the Python "test" command is given.
    /// </summary>
    public class TestRunner : Form
    {
        public TestRunner(TestManager testManager)
        {
            m_testManager = testManager;

            Text = "Test Runner";
            Size = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;

            m_tree = new TreeView();
            m_tree.Dock = DockStyle.Fill;

            m_runButton = new Button();
            m_runButton.Text = "Run";
            m_runButton.Dock = DockStyle.Bottom;
            m_runButton.Click += OnRunClick;

            m_summary = new Label();
            m_summary.Dock = DockStyle.Bottom;
            m_summary.Height = 24;
            m_summary.TextAlign = ContentAlignment.MiddleLeft;

            Controls.Add(m_tree);
            Controls.Add(m_summary);
            Controls.Add(m_runButton);

            // Tests added by scripts after the form is made are listed as they arrive.
            m_testManager.OnTestAdded += OnTestAdded;
            ShowTests();
        }

        /// <summary>
        /// Runs every test afresh and shows the results.
        /// </summary>
        public void RunTests()
        {
            foreach (Test test in m_testManager)
            {
                test.Fixtures.Clear();
            }
            m_testManager.Exceptions.Clear();

            m_testManager.Run();
            ShowTests();
        }

        private void OnRunClick(object sender, EventArgs e)
        {
            RunTests();
        }

        private void OnTestAdded(object sender, TestAddedEventArgs e)
        {
            ShowTests();
        }

        /// <summary>
        /// A test passes when it raised no exception and none of its fixtures failed; a test not
        /// yet run shows no result.
        /// </summary>
        private void ShowTests()
        {
            int passed = 0;
            int failed = 0;

            m_tree.BeginUpdate();
            m_tree.Nodes.Clear();
            foreach (Test test in m_testManager)
            {
                TreeNode testNode = new TreeNode(test.Name);
                bool result = true;
                foreach (TestFixture fixture in test.Fixtures)
                {
                    TreeNode fixtureNode = new TreeNode(string.Format("{0}: {1} ({2})", fixture.Result ? "Passed" : "Failed", fixture.Name, fixture.Detail));
                    fixtureNode.ForeColor = fixture.Result ? Color.DarkGreen : Color.Red;
                    testNode.Nodes.Add(fixtureNode);
                    result &= fixture.Result;
                }

                Exception exception;
                if (m_testManager.Exceptions.TryGetValue(test.Name, out exception))
                {
                    TreeNode exceptionNode = new TreeNode("Exception: " + exception.Message);
                    exceptionNode.ForeColor = Color.Red;
                    testNode.Nodes.Add(exceptionNode);
                    result = false;
                }

                if (testNode.Nodes.Count > 0)
                {
                    testNode.ForeColor = result ? Color.DarkGreen : Color.Red;
                    if (result)
                    {
                        passed++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                m_tree.Nodes.Add(testNode);
            }
            m_tree.ExpandAll();
            m_tree.EndUpdate();

            m_summary.Text = string.Format("{0} tests, {1} passed, {2} failed", m_tree.Nodes.Count, passed, failed);
        }

        private TestManager m_testManager;
        private TreeView m_tree;
        private Button m_runButton;
        private Label m_summary;
    }
}
