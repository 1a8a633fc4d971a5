using System.Drawing;
using System.Windows.Forms;

namespace Home.Editors
{
	/// <summary>
	/// Shows a small progress window while the caller works on its own thread. Values may be set
	/// before or after Start; each change repaints the window at once, so no message loop is needed.
	/// </summary>
	public class ProgressBarFormWrapper
	{
		private string m_title = "";
		private string m_description = "";
		private int m_minimum = 0;
		private int m_maximum = 100;
		private int m_value = 0;

		private Form m_form;
		private Label m_label;
		private ProgressBar m_bar;

		public string Title
		{
			get { return m_title; }
			set { m_title = value; Update(); }
		}

		public string Description
		{
			get { return m_description; }
			set { m_description = value; Update(); }
		}

		public int Minimum
		{
			get { return m_minimum; }
			set { m_minimum = value; Update(); }
		}

		public int Maximum
		{
			get { return m_maximum; }
			set { m_maximum = value; Update(); }
		}

		public int Value
		{
			get { return m_value; }
			set { m_value = value; Update(); }
		}

		/// <summary>
		/// Opens the window; a second Start while it is open does nothing.
		/// </summary>
		public void Start()
		{
			if (m_form != null)
			{
				return;
			}

			m_form = new Form();
			m_form.FormBorderStyle = FormBorderStyle.FixedDialog;
			m_form.ControlBox = false;
			m_form.ShowInTaskbar = false;
			m_form.StartPosition = FormStartPosition.CenterScreen;
			m_form.ClientSize = new Size(400, 70);

			m_label = new Label();
			m_label.AutoEllipsis = true;
			m_label.SetBounds(10, 10, 380, 20);
			m_form.Controls.Add(m_label);

			m_bar = new ProgressBar();
			m_bar.SetBounds(10, 36, 380, 22);
			m_form.Controls.Add(m_bar);

			Update();
			m_form.Show();
			m_form.Refresh();
		}

		public void Stop()
		{
			if (m_form != null)
			{
				m_form.Close();
				m_form.Dispose();
				m_form = null;
			}
		}

		/// <summary>
		/// Hides the window, e.g. while a prompt is shown; Resume brings it back.
		/// </summary>
		public void Pause()
		{
			if (m_form != null)
			{
				m_form.Hide();
			}
		}

		public void Resume()
		{
			if (m_form != null)
			{
				m_form.Show();
				m_form.Refresh();
			}
		}

		private void Update()
		{
			if (m_form == null)
			{
				return;
			}

			m_form.Text = m_title;
			m_label.Text = m_description;
			// The bar takes the range first, so a value inside the new range is always accepted.
			m_bar.Minimum = m_minimum;
			m_bar.Maximum = m_maximum;
			m_bar.Value = System.Math.Max(m_minimum, System.Math.Min(m_maximum, m_value));
			if (m_form.Visible)
			{
				m_form.Refresh();
			}
		}
	}
}
