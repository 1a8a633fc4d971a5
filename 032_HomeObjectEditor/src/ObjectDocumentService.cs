using Pridaren.Editors.Host.Internal;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Document service that handles recent-file commands by closing every open object and then
    /// binding the UI again.
    /// </summary>
    public class ObjectDocumentService : DocumentService
    {
        public override void DoCommand(object commandTag)
        {
            // A DocumentInfo tag marks a recent-document command. Other tags use the default
            // handling.
            if (commandTag is DocumentService.DocumentInfo)
            {
                ObjectEditorApplication.Editor.CloseAllOpenObjects();
                // This is mostly the same as the Atf implementation except it calls Bind
                // afterwards instead of Refresh.  This prevents the tree view and the
                // property view going out of sync.
                DocumentService.DocumentInfo info = (DocumentService.DocumentInfo) commandTag;
                this.OpenRecentDocument(info);
                ObjectEditorApplication.Editor.BindOpenObjects();
            }
            else
            {
                base.DoCommand(commandTag);
            }
        }
    }
}
