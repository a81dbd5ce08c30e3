/*
 * Describes a COM query object with an iterator setting, an iterator ID and an OR choice of list
 * query. Each is read through an InternalCall getter that marshals the COM result back as an
 * interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400164-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IItemSubtotalQuery : IQBBase
    {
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

        /// <summary>
        /// DispId 7 here returns IORListQuery. Changing this type or its DispId breaks calls unless
        /// the COM definition matches.
        /// </summary>
        [DispId(7)]
        IORListQuery ORListQuery
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
