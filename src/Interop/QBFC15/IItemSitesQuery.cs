/*
 * Declares a COM query object whose two getters return an OR choice of query forms and a list of
 * BSTR strings. Both are marshaled back as COM interface references, not as managed copies.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400356-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IItemSitesQuery : IQBBase
    {
        [DispId(7)]
        IORItemSitesQuery ORItemSitesQuery
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(10)]
        IBSTRList IncludeRetElementList
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
