using System;

namespace Home.Editors
{
	/// <summary>
	/// One answer offered by FilePromptDialog: the dialog shows a button with Text and raises
	/// Selected when that button is pressed.
	/// </summary>
	public class Response
	{
		private string m_text = "";

		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public event EventHandler Selected;

		public void OnSelected()
		{
			if (Selected != null)
			{
				Selected(this, EventArgs.Empty);
			}
		}
	}
}
