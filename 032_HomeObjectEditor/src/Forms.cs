/*
 * Small dialogs of the object editor, built in code. DialogButtons.Add gives a form its OK and
 * Cancel row, centring and a fixed border, and hooks the form's own OK handler. AddField places a
 * label and a text box at a given top; the forms space their field rows 28 pixels apart. Each OK
 * handler decides whether the form closes. NewObjectForm and ErrorDialog close with OK on every
 * press. SaveAsForm stays open on an empty name. ResourceOverrideForm stays open until both
 * numbers parse, then adds or edits the override on its resource.
 */
using System;
using System.Windows.Forms;
using Home.Object;

namespace Home.ObjectEditor
{
    /// <summary>
    /// The OK/Cancel button row the editor's small dialogs share.
    /// </summary>
    internal static class DialogButtons
    {
        /// <summary>
        /// Cancel has no handler: its DialogResult ends ShowDialog. OK only runs onOk, so that
        /// handler must set DialogResult and call Close itself if the form is to close. The OK
        /// button is returned to the caller.
        /// </summary>
        public static Button Add(Form form, EventHandler onOk)
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "OK";
            ok.Click += onOk;
            // The flow runs right to left, so Cancel, added first, ends up rightmost with OK to
            // its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.Controls.Add(buttons);
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            return ok;
        }

        public static TextBox AddField(Form form, string label, int top)
        {
            Label text = new Label();
            text.Text = label;
            // The label sits 3 pixels below the box's top so its text lines up with the box's
            // text. The label is 100 wide at x 12, and the box starts at x 115.
            text.SetBounds(12, top + 3, 100, 20);
            TextBox box = new TextBox();
            box.SetBounds(115, top, 260, 20);
            form.Controls.Add(text);
            form.Controls.Add(box);
            return box;
        }
    }

    /// <summary>
    /// Asks the name of a new object.
    /// </summary>
    public class NewObjectForm : Form
    {
        public NewObjectForm()
        {
            Text = "New Object";
            ClientSize = new System.Drawing.Size(390, 80);
            m_name = DialogButtons.AddField(this, "Name:", 12);
            // OK accepts any text, including an empty name; NameValue returns it trimmed.
            DialogButtons.Add(this, delegate { DialogResult = DialogResult.OK; Close(); });
        }

        public string NameValue
        {
            get { return m_name.Text.Trim(); }
            set { m_name.Text = value; }
        }

        private TextBox m_name;
    }

    /// <summary>
    /// Asks the name of the copy an object is saved as; the copy gets a new uuid.
    /// </summary>
    public class SaveAsForm : Form
    {
        public SaveAsForm(IObjectDef objectDef)
        {
            Text = "Save Object As";
            ClientSize = new System.Drawing.Size(390, 80);
            m_name = DialogButtons.AddField(this, "New name:", 12);
            if (objectDef != null)
            {
                // The field starts with the current object's name, so the user edits it rather
                // than typing it from scratch.
                m_name.Text = ObjectManager.Instance.GetObjectName(objectDef.Uuid);
            }
            DialogButtons.Add(this, delegate
                {
                    // On an empty or all-space name, OK does nothing and the dialog stays open.
                    if (NewName.Length == 0)
                    {
                        return;
                    }
                    // A fresh uuid is made only on an accepted OK. SelectedUuid stays null until
                    // then, and after Cancel.
                    m_selectedUuid = Uuid.NewUuid();
                    DialogResult = DialogResult.OK;
                    Close();
                });
        }

        public Uuid SelectedUuid
        {
            get { return m_selectedUuid; }
        }

        public string NewName
        {
            get { return m_name.Text.Trim(); }
        }

        private TextBox m_name;
        private Uuid m_selectedUuid;
    }

    /// <summary>
    /// A message with a "do not show again" box.
    /// </summary>
    public class ErrorDialog : Form
    {
        public ErrorDialog()
        {
            ClientSize = new System.Drawing.Size(420, 140);
            m_message = new Label();
            m_message.SetBounds(12, 12, 396, 70);
            m_suppress = new CheckBox();
            m_suppress.Text = "Do not show this message again";
            m_suppress.SetBounds(12, 84, 300, 20);
            Controls.Add(m_message);
            Controls.Add(m_suppress);
            // OK only closes the dialog; the caller reads SuppressMessage afterwards.
            DialogButtons.Add(this, delegate { DialogResult = DialogResult.OK; Close(); });
        }

        public string Message
        {
            get { return m_message.Text; }
            set { m_message.Text = value; }
        }

        public bool SuppressMessage
        {
            get { return m_suppress.Checked; }
        }

        private Label m_message;
        private CheckBox m_suppress;
    }

    /// <summary>
    /// Adds an override to a local resource, or edits one of its overrides: region, file,
    /// minimum age and parental control level.
    /// </summary>
    public class ResourceOverrideForm : Form
    {
        public ResourceOverrideForm(ObjectLocalResource resource)
            : this(resource, null)
        {
        }

        public ResourceOverrideForm(ObjectLocalResource resource, ResourceOverride resourceOverride)
        {
            m_resource = resource;
            m_override = resourceOverride;
            // A null override means a new one is being added rather than an existing one edited.
            Text = resourceOverride == null ? "Add Resource Override" : "Edit Resource Override";
            ClientSize = new System.Drawing.Size(390, 160);
            m_locale = DialogButtons.AddField(this, "Region:", 12);
            m_file = DialogButtons.AddField(this, "File:", 40);
            m_minAge = DialogButtons.AddField(this, "Minimum age:", 68);
            m_parental = DialogButtons.AddField(this, "Parental level:", 96);
            if (resourceOverride != null)
            {
                m_locale.Text = resourceOverride.Locale;
                m_file.Text = resourceOverride.Filename;
                m_minAge.Text = resourceOverride.MinAge.ToString();
                m_parental.Text = resourceOverride.ParentalControlLevel.ToString();
            }
            else
            {
                // A new override starts with both numbers at 0, so OK works before they are
                // touched.
                m_minAge.Text = "0";
                m_parental.Text = "0";
            }
            DialogButtons.Add(this, OnOk);
        }

        /// <summary>
        /// The override added by the last OK.
        /// </summary>
        public ResourceOverride LatestOverride
        {
            get { return m_latest; }
        }

        private void OnOk(object sender, EventArgs e)
        {
            int minAge;
            int parental;
            // Both fields must parse as int, and negative numbers pass. Example: "12" is accepted,
            // while "12.5" or a blank field shows the message and keeps the dialog open.
            if (!int.TryParse(m_minAge.Text, out minAge) || !int.TryParse(m_parental.Text, out parental))
            {
                MessageBox.Show("Minimum age and parental level must be whole numbers", Text);
                return;
            }
            if (m_override == null)
            {
                // The region and file are trimmed before they are stored; the resource creates the
                // override and returns it.
                m_latest = m_resource.AddResourceOverride(m_locale.Text.Trim(), m_file.Text.Trim(), minAge, parental);
            }
            else
            {
                m_resource.EditOverride(m_override, m_locale.Text.Trim(), m_file.Text.Trim(), minAge, parental);
                // When editing, LatestOverride is the same object that was passed in, now changed.
                m_latest = m_override;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private ObjectLocalResource m_resource;
        private ResourceOverride m_override;
        /// <summary>
        /// Null until an OK succeeds.
        /// </summary>
        private ResourceOverride m_latest;
        private TextBox m_locale;
        private TextBox m_file;
        private TextBox m_minAge;
        private TextBox m_parental;
    }
}
