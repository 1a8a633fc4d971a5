/*
 * TextBox that keeps the full text but displays it cut to fit its size with a trailing ellipsis,
 * recomputing the cut on each resize.
 */
using System;
using System.Windows.Forms;

namespace Home.Editors
{
  public class EllipsisTextBox : TextBox
  {
    #region Properties

    public override string Text
    {
      // Returns the displayed, possibly shortened text, not m_wholeText.
      get { return base.Text; }
      set
      {
        m_wholeText = value;
        base.Text = CalculateEllipsis(m_wholeText);
      }
    }

    #endregion // Properties

    #region Events

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Text typed by the user becomes the new full text before it is reapplied.
      if (Modified)
        m_wholeText = base.Text;
      // Going back through the setter re-cuts the text for the new size, so widening restores
      // characters cut earlier.
      Text = m_wholeText;
    }

    #endregion // Events

    #region Private Methods and Members

    private string CalculateEllipsis(string originalString)
    {
      string result = string.Copy(originalString);
      // ModifyString writes the shortened text into result's own buffer, and the copy keeps
      // originalString unchanged.
      TextRenderer.MeasureText(result, this.Font, this.Size, TextFormatFlags.EndEllipsis | TextFormatFlags.ModifyString);

      // The buffer keeps its length, so the shortened text ends at a '\0'; text that fits has none
      // and comes back whole.
      string[] elements = result.Split('\0');

      return elements[0];
    }

    private string m_wholeText = string.Empty;

    #endregion // Private Methods and Members
  }
}
