/*
 * Exception types for object-editing errors, all derived from SystemException. Some pass the
 * caller's message through; others build it from a supplied name, id or type.
 */
using System;
using System.ComponentModel.Design;

namespace Home.Object
{
    public class ObjEdRemoveRequireComponentException : System.SystemException
    {
        public ObjEdRemoveRequireComponentException( string msg  ) : base( msg )
        {
        }
    }

    public class ObjEdMultipleResourceException : System.SystemException
    {
        /// <summary>
        /// The name is inserted as given, so "icon" gives "Error: resource named icon already
        /// exists".
        /// </summary>
        public ObjEdMultipleResourceException( string name )
            : base( String.Format( "Error: resource named {0} already exists", name ) )
        {
        }
    }

    public class ObjEdObjectAlreadyExistsException : System.SystemException
    {
        public ObjEdObjectAlreadyExistsException( string id )
            : base( String.Format( "Error: Object {0} already exists", id ) )
        {
        }
    }

    public class ObjEdUnknownResourceType : System.SystemException
    {
        public ObjEdUnknownResourceType( string type )
            : base( String.Format( "Error: Unknown resource type: {0}", type ) )
        {
        }
    }

    public class ObjEdMissingHeaderException : System.SystemException
    {
        public ObjEdMissingHeaderException( string message )
            : base( message )
        {
        }
    }
}
