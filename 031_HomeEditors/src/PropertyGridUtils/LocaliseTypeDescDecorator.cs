/*
 * Implements ICustomTypeDescriptor so that a PropertyGrid showing this decorator gets the wrapped
 * component's properties. Each property is wrapped in a LocalisingPropertyDesc built with the
 * localiser. Both GetProperties overloads go through Localise. Attributes, class and component
 * names, converter, editor and events are passed straight to TypeDescriptor for the component.
 * GetPropertyOwner returns the component, so the grid reads and writes values on it rather than on
 * the decorator.
 */
using System;
using System.ComponentModel;

namespace Home.Editors.PropertyGridUtils
{
    /// <summary>
    /// Wraps an object for a PropertyGrid so that each of its properties shows the category,
    /// description and display name given by the localiser for the text in its attributes.
    /// Everything else is the wrapped object's own.
    /// </summary>
    public class LocaliseTypeDescDecorator : ICustomTypeDescriptor
    {
        private object _component;
        private IPropertyDescriptionLocaliser _localiser;

        public LocaliseTypeDescDecorator( object component, IPropertyDescriptionLocaliser localiser )
        {
            _component = component;
            _localiser = localiser;
        }

        public PropertyDescriptorCollection GetProperties( Attribute[] attributes )
        {
            // The attribute filter is applied to the component's own properties first, so only the
            // properties that pass it get wrapped.
            return Localise( TypeDescriptor.GetProperties( _component, attributes ) );
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return Localise( TypeDescriptor.GetProperties( _component ) );
        }

        private PropertyDescriptorCollection Localise( PropertyDescriptorCollection srcProps )
        {
            // The new array has the same size and order as the source collection. A component with
            // no properties gives an empty collection.
            PropertyDescriptor[] props = new PropertyDescriptor[srcProps.Count];
            for( int i = 0; i < srcProps.Count; i++ )
            {
                props[i] = new LocalisingPropertyDesc( srcProps[i], _localiser );
            }
            return new PropertyDescriptorCollection( props );
        }

        /// <summary>
        /// The grid reads and writes the values on the wrapped object.
        /// </summary>
        public object GetPropertyOwner( PropertyDescriptor pd )
        {
            // The same component is returned for every descriptor, whatever pd is.
            return _component;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes( _component );
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName( _component );
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName( _component );
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter( _component );
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent( _component );
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty( _component );
        }

        public object GetEditor( Type editorBaseType )
        {
            return TypeDescriptor.GetEditor( _component, editorBaseType );
        }

        public EventDescriptorCollection GetEvents( Attribute[] attributes )
        {
            return TypeDescriptor.GetEvents( _component, attributes );
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents( _component );
        }
    }
}
