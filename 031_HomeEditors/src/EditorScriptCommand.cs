namespace Home.Editors
{
    using System;

    // Helper class to bridge the gap between Set of UI commands and Editor/GameObject/Component API based on things.
    public class EditorScriptCommand
    {
        public event EventHandler DoCommand;
        public event EventHandler<CanDoEventArgs> CanDoCommand;
    
        internal bool CanExecuteCommand()
        {
            if (CanDoCommand != null)
            {
                CanDoEventArgs args = new CanDoEventArgs();
                // All subscribers share one args object, so the result is CanDo's value after the
                // last handler runs.
                CanDoCommand(this, args);
                return args.CanDo;
            }
            // Without subscribers the command counts as runnable.
            return true;
        }
        
        internal void ExecuteCommand()
        {
            if (DoCommand != null)
            {
                DoCommand(this, EventArgs.Empty);
            }
        }
    }
}
