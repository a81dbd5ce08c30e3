/*
 * Declares a COM interface for a vendor query, exposing the list-query choice and a string list
 * that names which returned elements to include.
 */
namespace Interop.QBFC15
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [Guid("38400130-CFF8-49F4-AFD0-34F53CB19496"), TypeIdentifier]
    [ComImport]
    public interface IVendorQuery : IQBBase
    {
        [DispId(7)]
        IORVendorListQuery ORVendorListQuery { [DispId(7), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// The list comes back as a COM interface pointer.
        /// </summary>
        [DispId(8)]
        IBSTRList IncludeRetElementList { [DispId(8), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
