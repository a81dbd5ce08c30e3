/*
 * Represents a COM OR element with three alternative members: two BSTR string lists and a customer
 * list filter. A getter returns each of them as a COM interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400120-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IORCustomerListQuery : IQBBase
    {
        /// <summary>
        /// DispIds 4 to 6 follow the declaration order here. That order also sets the vtable slots,
        /// so it must be kept.
        /// </summary>
        [DispId(4)]
        IBSTRList ListIDList
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        IBSTRList FullNameList
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(6)]
        ICustomerListFilter CustomerListFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
