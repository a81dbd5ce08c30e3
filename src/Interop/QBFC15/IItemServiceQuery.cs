/*
 * Lets managed code read three child objects of a COM query. There are only getters, so a caller
 * changes the query by working on the interface each getter returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400157-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IItemServiceQuery : IQBBase
    {
        /// <summary>
        /// Late-bound calls find this member by DispId 5, so it must match the COM type library.
        /// Its position in the interface also fixes its early-bound vtable slot.
        /// </summary>
        [DispId(5)]
        IQBENiteratorType iterator
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(6)]
        IQBStringType iteratorID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(7)]
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
