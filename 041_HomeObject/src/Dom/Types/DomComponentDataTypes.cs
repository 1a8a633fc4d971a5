/*
 * Adapts DOM objects of the component data schema types to IComponentDataType. GetData turns a
 * stored node into a runtime value, and PrepareData turns a runtime value into a storable one.
 * Scalar types return the node's value as it is. The vector type copies its stored collection into
 * an ArrayList and flattens a Vec3F back to an array. The list and bag types recurse: they wrap
 * each child in its own IComponentDataType and read it with the new container as parent, so nested
 * lists and bags build a tree of ObjectList and ObjectBag values. Utils finds the type just below
 * the root of a type's inheritance chain, and the bag writes that type's name onto each child it
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pridaren.Dom;
using Pridaren.Dom.Internal;
using Home.Object.Dom;

namespace Home.Object.Dom.Types
{
    public class ComponentDataTypeString : DomObjectInterface, IComponentDataType
    {
        [DomComplexType("string", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;

        #region IComponentDataType Members

        /// <summary>
        /// Scalar types return the node's value object unchanged and ignore parent.
        /// </summary>
        public object GetData(IParentable parent)
        {
            return this.InternalObject.Value;
        }

        /// <summary>
        /// For scalar types PrepareData is the identity, so the caller's value is stored exactly as
        /// given.
        /// </summary>
        public object PrepareData(object data)
        {
            return data;
        }

        #endregion
    }

    public class ComponentDataTypeBool : DomObjectInterface, IComponentDataType
    {
        [DomComplexType("bool", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;

        #region IComponentDataType Members

        public object GetData(IParentable parent)
        {
            return this.InternalObject.Value;
        }

        public object PrepareData(object data)
        {
            return data;
        }

        #endregion
    }

    public class ComponentDataTypeUInt : DomObjectInterface, IComponentDataType
    {
		[DomComplexType("uint", "http://home.soltaza.net/schema/object")]
		public static DomComplexType Type;

		#region IComponentDataType Members

		public object GetData(IParentable parent)
		{
			return this.InternalObject.Value;
		}

		public object PrepareData(object data)
		{
			return data;
		}

		#endregion
	}

    public class ComponentDataTypeInt : DomObjectInterface, IComponentDataType
    {
		[DomComplexType("int", "http://home.soltaza.net/schema/object")]
		public static DomComplexType Type;

		#region IComponentDataType Members

		public object GetData(IParentable parent)
		{
			return this.InternalObject.Value;
		}

		public object PrepareData(object data)
		{
			return data;
		}

		#endregion
	}

    public class ComponentDataTypeFloat : DomObjectInterface, IComponentDataType
    {
        [DomComplexType("float", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;

        #region IComponentDataType Members

        public object GetData(IParentable parent)
        {
            return this.InternalObject.Value;
        }

        public object PrepareData(object data)
        {
            return data;
        }

        #endregion
    }

    public class ComponentDataTypeVector : DomObjectInterface, IComponentDataType
    {
        [DomComplexType("vector", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;

        #region IComponentDataType Members

        public object GetData(IParentable parent)
        {
            // If Value is not an ICollection, c is null and c.Count throws. The copy is a new
            // ArrayList, so adding or removing items in the returned list leaves the stored
            // collection as it was.
            System.Collections.ICollection c = this.InternalObject.Value as System.Collections.ICollection;
            System.Collections.ArrayList l = new System.Collections.ArrayList(c.Count);
            l.AddRange(c);

            return l;
        }

        public object PrepareData(object data)
        {
            // Converts the vector to the array form that GetData later reads back as a collection.
            // If data is not a Vec3F, the cast throws InvalidCastException.
            return ((Belravel.Atf.VectorMath.Vec3F)data).ToArray();
        }

        #endregion
    }

    public class ComponentDataTypeList : DomObjectInterface, IComponentDataType
    {
        [DomComplexType("list", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;

        #region IComponentDataType Members

        public object GetData(IParentable parent)
        {
            IEnumerable<DomObject> children = this.GetChildren();

            // The list's name comes from its own meta-element, and the item name from the first
            // child declared on its type. A list type must therefore declare at least one child,
            // or Children[0] throws.
            ObjectList l = new ObjectList(
                this.InternalObject.MetaElement.Name, 
                this.InternalObject.MetaElement.Type.Children[0].Name, 
                parent, 
                new ObjectAnnotations(this.InternalObject.MetaElement.Type));

            l.BeginLoad();

            // Each item is read with the new list as its parent, so nested lists or bags hang off
            // this list. Children that expose no IComponentDataType are skipped.
            foreach (DomObject component in children)
            {
                IComponentDataType cdt = component.CreateInterface<IComponentDataType>();
                if (cdt != null)
                {
                    l.Add(cdt.GetData(l));
                }
            }

            l.EndLoad();

            return l;
        }

        public object PrepareData(object data)
        {
            throw new System.SystemException("Method not used");
        }

        #endregion
    }

    public class ComponentDataTypeBag : DomObjectInterface, IComponentDataType
    {
        [DomComplexType("bag", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;

        #region IComponentDataType Members

        public object GetData(IParentable parent)
        {
            IEnumerable<DomObject> children = this.GetChildren();
            // The bag is keyed by each child's element name, and its annotations are read from the
            // bag's own type.
            ObjectBag b = new ObjectBag(this.InternalObject.MetaElement.Name, parent, new ObjectAnnotations(this.InternalObject.MetaElement.Type));

            b.BeginLoad();

            foreach (DomObject component in children)
            {
                IComponentDataType cdt = component.CreateInterface<IComponentDataType>();
                if (cdt != null)
                {
                    b.Add(component.MetaElement.Name, cdt.GetData(b));
                }
            }

            // Every child declared on the bag's type but absent from the data is created in the
            // DOM, so the bag holds every declared member that exposes IComponentDataType.
            // Reading therefore also changes the DOM.
            foreach (DomMetaElement dme in this.InternalObject.MetaElement.Type.Children)
            {
                if (!b.ContainsKey(dme.Name))
                {
                    DomObject domObject = this.InternalObject.GetOrCreateChild(dme);

                    // Writes the name of the child type's topmost base below BaseOfAllTypes, as
                    // found by Utils. For example, if the child's type derives from int and int
                    // derives directly from the root, the attribute becomes int.
                    domObject.SetAttribute("type", Utils.GetBaseTypeName(domObject.MetaElement.Type));

                    IComponentDataType cdt = domObject.CreateInterface<IComponentDataType>();
                    if (cdt != null)
                    {
                        b.Add(dme.Name, cdt.GetData(b));
                    }
                }
            }

            b.EndLoad();

            return b;
        }

        public object PrepareData(object data)
        {
            throw new System.SystemException("Method not used");
        }

        #endregion
    }

    public class Utils
    {
        /// <summary>
        /// Walks BaseType links until the parent is BaseOfAllTypes. For a chain C to B to A to
        /// BaseOfAllTypes, starting at C returns A. A type that derives directly from the root is
        /// returned itself.
        /// </summary>
        public static DomComplexType GetBaseType(DomComplexType type)
        {
            // Cycle up the tree until we get to the type directly below BaseOfAllTypes.
            DomComplexType ct = type;
            while (ct.BaseType != DomComplexType.BaseOfAllTypes)
            {
                ct = ct.BaseType;
            }

            return ct;
        }

        public static string GetBaseTypeName(DomComplexType type)
        {
            DomComplexType baseType = GetBaseType(type);
            return baseType.Name.Name;
        }
    }
}
