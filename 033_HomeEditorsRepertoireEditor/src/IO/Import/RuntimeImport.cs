using System.IO;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;

namespace Home.Editors.RepertoireEditor.IO.Import
{
    /// <summary>
    /// Builds a circuit document from a runtime repertoire file and an emotes file, the reverse of
    /// RuntimeExport. An empty path stands for an empty repertoire or no emotes.
    /// </summary>
    internal class RuntimeImport
    {
        public RuntimeImport()
        {
        }

        public Document Import(IObjectDef objectDef, string repertoireFilepath, string emotesFilepath)
        {
            Runtime.Repertoire repertoire;
            if (string.IsNullOrEmpty(repertoireFilepath))
            {
                repertoire = new Runtime.Repertoire(objectDef);
            }
            else
            {
                repertoire = Runtime.Repertoire.Import(repertoireFilepath, RepertoireConfig.GetInstance());
            }
            Emotes emotes = Emotes.Import(emotesFilepath);

            DomNode root = new DomNode(Schema.circuitDocumentType.Type, Schema.circuitRootElement);
            Document document = root.As<Document>();
            // The document keeps its tab's name up to date once the client saves it under a Uri.
            document.ControlInfo = new ControlInfo(Path.GetFileName(repertoireFilepath), repertoireFilepath, StandardControlGroup.CenterHybrid);
            Adapters.RepertoireAdapter.Import(objectDef, repertoire, emotes, root.As<Circuit>());
            return document;
        }
    }
}
