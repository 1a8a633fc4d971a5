/*
 * Stores a component's named values in a dictionary and raises Changed, with the name and value,
 * for each write made through SetValue. Bind attaches the owning definition's ComponentChanged
 * handler to that event, so a component made by the internal constructor reports nothing until
 * Bind is called. Cloning gives a new component under another parent with its own copy of the
 * entries, though the stored values and the annotations are the same objects.
 */
using System;
using System.Collections.Generic;

namespace Home.Object
{ 
    public class ComponentEventArgs : EventArgs
    {
        private string m_name;
        private object m_value;

        public ComponentEventArgs( string name, object value )
        {
            m_name = name;
            m_value = value;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public object Value
        {
            get
            {
                return m_value;
            }
        }
    }

    public class ObjectComponent : IParentable, IAnnotatedObject, IObjectClonable, IObjectData
    {
        public delegate void ComponentChangedHandler( object sender, ComponentEventArgs e );
        public event ComponentChangedHandler Changed;

        private IObjectDef m_parent;
        private string m_type;
        private Dictionary<string, object> m_data;
        private ObjectAnnotations m_annotations;

        internal ObjectComponent( IObjectDef o, string type, ObjectAnnotations annotations )
        {
            m_parent = o;
            m_type = type;
            m_data = new Dictionary<string, object>();
            m_annotations = annotations;
        }

        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        [System.ComponentModel.Browsable( false )]
        public IParentable Parent
        {
            // Gives null when the parent definition does not implement IParentable.
            get { return m_parent as IParentable; }
        }
        [System.ComponentModel.Browsable( false )]
        public object ParentObject
        {
            get { return m_parent; }
        }

        /// <summary>
        /// Returns the live dictionary, so edits made through it change the component but raise no
        /// Changed event.
        /// </summary>
        public Dictionary<string, object> GetData()
        {
            return m_data;
        }

        /// <summary>
        /// Matches only the exact runtime type, so a value of a subclass of type is left out; null
        /// entries are skipped because they have no type.
        /// </summary>
        public Dictionary<string, object> GetData( Type type )
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();
            foreach ( KeyValuePair<string, object> pair in m_data )
            {
                if ( pair.Value != null && pair.Value.GetType() == type )
                    ret.Add( pair.Key, pair.Value );
            }

            return ret;
        }

        public object GetData( string name )
        {
            if ( m_data.ContainsKey( name ) )
                return m_data[name];
            else
                return null;
        }

        /// <summary>
        /// With force false, the write is skipped only when an existing non-null value equals the
        /// new one. Storing 5 over 5 does nothing, but storing null over null, or over a missing
        /// name, still writes and raises Changed.
        /// </summary>
        public void SetValue( string name, object value, bool force = true )
        {
            bool doChange = true;
            if ( force == false )
            {
                object current = GetData( name );
                doChange = ( current == null || !current.Equals( value ) );
            }

            if ( doChange )
            {
                m_data[name] = value;
                OnChanged( name, value );
            }
        }

        private void OnChanged( string name, object value )
        {
            if ( Changed != null )
                Changed( this, new ComponentEventArgs( name, value ) );
        }

        internal void Bind( IObjectDef o )
        {
            this.Changed += o.ComponentChanged;
        }

        public ObjectAnnotations Annotations
        {
            get { return m_annotations; }
        }

        /// <summary>
        /// The clone has no Changed subscribers, so Bind must be called on it before its changes
        /// reach the new parent.
        /// </summary>
        IParentable IObjectClonable.Clone( IObjectDef parent )
        {
            ObjectComponent comp = new ObjectComponent( parent, this.m_type, this.m_annotations );
            comp.m_data = new Dictionary<string, object>( this.m_data );
            return comp;
        }
    }
}
