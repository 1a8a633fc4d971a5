/*
 * Declares an internal contract for a process run against a Document.
 */
namespace Home.Editors.RepertoireEditor
{
    using Home.Editors.RepertoireEditor.Repertoire.Modules;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
    using Belravel.Atf.Dom;

    internal interface IDocumentUpdateProcess
    {
        /// <summary>
        /// It returns nothing, so its work shows only as side effects.
        /// </summary>
        void Run(Document document);
    }
}
