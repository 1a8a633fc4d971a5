/*
 * Copies ease-in/out settings between the runtime EaseInOut object and its DOM schema node,
 * storing curve and direction as their enum names and passing the duration value through
 * ValueAdapter in both directions.
 */
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public static class EaseInOutAdapter
    {
        public static EaseInOutType Import(IObjectDef objectDef, EaseInOut easeInOut)
        {
            var easeInOutSchemaType = new DomNode(Schema.easeInOutType.Type).As<EaseInOutType>();

            easeInOutSchemaType.CurveType = (easeInOut.Curve).ToString();
            easeInOutSchemaType.Duration = ValueAdapter.Import(objectDef, easeInOut.Duration.Value);
            easeInOutSchemaType.Direction = (easeInOut.Direction).ToString();

            return easeInOutSchemaType;
        }

        public static EaseInOut Export(EaseInOutType easeInOutType)
        {
            // Enum.Parse expects Direction to hold an EaseDirection name as Import writes it; a
            // name that matches no member throws an ArgumentException.
            var direction = (EaseInOut.EaseDirection)System.Enum.Parse(typeof(EaseInOut.EaseDirection), easeInOutType.Direction);
            var easeInOut = new EaseInOut(direction);
            easeInOut.Curve = EaseInOut.CurveTypeFromString(easeInOutType.CurveType);
            easeInOut.Duration = new Duration();
            easeInOut.Duration.Value = ValueAdapter.Export(easeInOutType.Duration.As<RepertoireValueType>());

            return easeInOut;
        }
    }
}
