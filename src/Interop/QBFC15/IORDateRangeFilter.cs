/*
 * Wraps a COM OR element of date-range filtering. Its one declared member returns a transaction
 * date range filter as a COM interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400219-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IORDateRangeFilter : IQBBase
    {
        [DispId(5)]
        ITxnDateRangeFilter TxnDateRangeFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
