/*
 * Wraps a COM OR element of a bill query. Its one declared member, RefNumberList, is a BSTR string
 * list read through a getter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400255-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IORBillQuery : IQBBase
    {
        [DispId(5)]
        IBSTRList RefNumberList
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
