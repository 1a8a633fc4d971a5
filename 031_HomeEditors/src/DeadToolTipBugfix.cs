using System;
using System.Windows.Forms;

namespace Home.Editors
{
  /// <summary>
  /// This class fixes the bug that when a tooltip is attached to a container, the tooltips stop appearing (because the mouse event for 
  /// the toolstrip seem to disrupt the tooltip events)
  /// </summary>
  public class DeadToolTipBugfix
  {
    /// <summary>
    /// Each call replaces m_toolTips. Controls hooked by earlier calls will then toggle only the
    /// latest tooltips.
    /// </summary>
    public void Fix(Control[] controls, ToolTip[] toolTips)
    {
      m_toolTips = toolTips;

      foreach (Control c in controls)
      {
        c.MouseEnter += control_MouseEnter;
      }
    }

    private void control_MouseEnter(object sender, EventArgs e)
    {
      // Switching Active off and back on each time the mouse enters a hooked control gets the
      // tooltips showing again.
      foreach (ToolTip tt in m_toolTips)
      {
        tt.Active = false;
        tt.Active = true;
      }
    }
    private ToolTip[] m_toolTips = new ToolTip[0];
  }
}
