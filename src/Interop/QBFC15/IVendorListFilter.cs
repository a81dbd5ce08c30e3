/*
 * Declares a COM interface for a vendor list filter whose single getter returns the name filter,
 * called through COM.
 */
namespace Interop.QBFC15
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [TypeIdentifier, Guid("38400128-CFF8-49F4-AFD0-34F53CB19496")]
    [ComImport]
    public interface IVendorListFilter : IQBBase
    {
        [DispId(8)]
        IORNameFilter ORNameFilter { [DispId(8), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
