namespace Belravel.Live.Client.Typed
{
    /// <summary>
    /// Specifies how struct fields are matched against serialized LiveType
    /// obtained from the host.
    /// </summary>
    public enum ResolveMethod
    {
        /// <summary>Lookup destination struct field value by field name.</summary>
        /// <remarks>
        /// The <see cref="LiveTypedItemEventArgs.CopyInto{T}(out T, ResolveMethod)"/> method is used to extract
        /// strongly-typed data from a LiveType. When 'ResolveMethod.Name' is given to it,
        /// it will copy each LiveType field into the struct member of the same name.
        /// <para>
        /// For example, if the struct
        /// <code>
        ///   struct X
        ///   {
        ///      float f;
        ///      int i;
        ///   };
        /// </code>
        /// is defined, calling CopyInto&lt;X&gt;(out x, ResolveMethod.Name) will copy the fields 'f' and 'i'
        /// of the LiveType into x.
        /// </para>
        /// <para>
        /// In this example, if the struct is allocated on the stack and was uninitialized, after calling CopyInto,
        /// x.f will have the value from 'f' field in LiveType and similarly x.i will be resolved from
        /// 'i' field.
        /// </para>
        /// </remarks>
        Name = 0,

        /// <summary>Resolve destination struct field by offset from the beginning of struct in bytes.</summary>
        /// <remarks>
        /// If you used the <c>X</c> structure in the example above in
        /// conjunction with this resolve method, you would have to define X as:
        /// <code>
        ///   struct X
        ///   {
        ///      int i;
        ///      float f;
        ///   };
        /// </code>
        /// <para>
        /// Note that in this case, the 'i' and 'f' members have been swapped. This is because the
        /// offset of the LiveType fields (which can be obtained by <see cref="ILiveTypedItem.GetLiveType"/>)
        /// is sequential. In order to use this resolve method, you have to order the struct to match the order of the fields
        /// in the LiveType.
        /// </para>
        /// </remarks>
        /// <seealso cref="ILiveTypedItem"/>
        Offset = 1,
        
        /// <summary>No type resolution, all values are copied in place.</summary>
        /// <remarks>
        /// Values in LiveType fields are copied into target struct implementing
        /// padding and alignment as determined by the C# compiler. The primary use of
        /// <see cref="Raw"/> is testing.
        /// </remarks>
        Raw = 2,
    }
}
