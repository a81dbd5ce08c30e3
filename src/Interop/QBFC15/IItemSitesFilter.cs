/*
 * Wraps a COM filter with a single member, an OR choice of site filters, read through a getter
 * that returns the COM interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400354-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IItemSitesFilter : IQBBase
    {
        [DispId(4)]
        IORItemSitesFilter ORItemSitesFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
