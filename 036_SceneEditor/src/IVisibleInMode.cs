/*
 * Gives Dom object interfaces a read-write mode name, serialized as an XML attribute.
 */
using Belravel.Atf;
using Pridaren.Dom;
using System.Xml.Serialization;

namespace SceneEditor
{
    public interface IVisibleInMode : IDomObjectInterface
    {
        [XmlAttribute]
        string VisibleInMode { get; set; }
    }

}
