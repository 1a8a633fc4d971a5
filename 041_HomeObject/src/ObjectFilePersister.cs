using System;
using System.Xml;
using Home.Object.Dom;
using Home.Object.Dom.Types;
using Belravel.Atf;
using Pridaren.Dom;
using Pridaren.Dom.Internal;

namespace Home.Object
{
    /// <summary>
    /// XML persister that leaves out child elements the parent's type annotates as removable when
    /// they are empty.
    /// </summary>
    public class ObjectFilePersister : DomXmlPersister
    {
        public ObjectFilePersister(string extension)
            : base(extension)
        {
        }

        //
        // Summary:
        //     Serializes dom to a stream
        //
        // Parameters:
        //   stream:
        //     Output stream to which to write serialized data
        //
        //   rootDomObject:
        //     Root Dom object of the Dom tree to serialize
        //
        // Exceptions:
        //   System.ArgumentNullException:
        //     If stream or rootDomObject is null
        //
        //   System.NotSupportedException:
        //     If writing isn't supported by underlying stream
        public override void Write(System.IO.Stream stream, DomObject rootDomObject)
        {
            base.Write(stream, rootDomObject);
        }

        //
        // Summary:
        //     Writes element for DOM object using XML writer
        //
        // Parameters:
        //   domObject:
        //     Dom object for which to write element
        //
        //   writer:
        //     XML writer to which to write element
        //
        //   schema:
        //     Dom schema
        protected override void WriteElement(DomObject domObject, XmlWriter writer, DomSchema schema)
        {
            bool isempty = false;
            DomObject parent = domObject.Parent;
            // The root has no parent, so it is always written.
            if (parent != null)
            {
                // Skip elements that are annotated to be removed when empty
                ObjectAnnotations oa = new ObjectAnnotations(parent.Type);
                // Annotations come from the parent's type, so an element with the same name can be
                // dropped under one parent and kept under another.
                if (oa.RemoveEmpty(domObject.MetaElement.Name))
                {
                    // It is deemed that this element is empty if we are
                    //   dealing with a DC list and it has no children
                    //    OR
                    //   for all other types there is no value.
                    if (domObject.Type.BaseType == ComponentDataTypeList.Type)
                    {
                        if (!domObject.HasChildren)
                            isempty = true;
                    }
                    else if (domObject.Type.BaseType != ComponentDataTypeBag.Type)
                    {
                        if (string.IsNullOrEmpty(domObject.Value.ToString()))
                            isempty = true;
                    }
                }
            }

            if (isempty == false)
            {
                base.WriteElement(domObject, writer, schema);
            }

        }
    }
}
