/*
 * When the base validator reports an id collision, a Module node takes the unique id it is
 * offered, and any other node is left as is.
 */
namespace Home.Editors.RepertoireEditor
{
    class RepertoireIdValidator : Belravel.Atf.Dom.UniqueIdValidator
    {
        protected override void OnIdCollision(Belravel.Atf.Dom.DomNode node, string uniqueId)
        {
            if (node.Is<Module>())
            {
                Module module = node.As<Module>();
                module.Id = uniqueId;
            }
        }
    }
}
