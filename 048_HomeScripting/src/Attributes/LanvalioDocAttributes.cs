using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// Documents a class of the scripting API (read by TypeParser).
    /// </summary>
    public class LanvalioClassDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioClassDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// Documents a method of the scripting API (read by MethodParser).
    /// </summary>
    public class LanvalioMethodDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioMethodDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// Documents a method parameter (read by ParameterParser).
    /// </summary>
    public class LanvalioParameterDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioParameterDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// Documents a method's return value, placed on "return:"; the name is the returned type's
    /// name (read by ReturnValueParser).
    /// </summary>
    public class LanvalioReturnValueDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioReturnValueDocAttribute(string type, string description)
            : base(type, description)
        {
        }
    }

    /// <summary>
    /// Documents a property (read by PropertyParser).
    /// </summary>
    public class LanvalioPropertyDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioPropertyDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// Documents a field or an enum member (read by FieldParser).
    /// </summary>
    public class LanvalioFieldDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioFieldDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// Documents an event (read by EventParser).
    /// </summary>
    public class LanvalioEventDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioEventDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// Documents an enum (read by TypeParser).
    /// </summary>
    public class LanvalioEnumDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioEnumDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// Documents a delegate (read by TypeParser and DelegateParser).
    /// </summary>
    public class LanvalioDelegateDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioDelegateDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }

    /// <summary>
    /// Documents a constructor (read by ConstructorParser).
    /// </summary>
    public class LanvalioConstructorDocAttribute : LanvalioBaseDocAttribute
    {
        public LanvalioConstructorDocAttribute(string name, string description)
            : base(name, description)
        {
        }
    }
}
