/*
 * Internal contract for objects that expose their ObjectAnnotations through a read-only
 * Annotations property.
 */
using System;

using Home.BAR;
using Home.Core;
using Home.Object;
using Home.Object.Dom.Types;
using Home.Object.Service;
using Home.Object.Templates;

namespace Home.Object
{
    internal interface IAnnotatedObject
    {
        ObjectAnnotations Annotations { get; }
    }
}
