/*
 * Exposes three child elements of a COM query object to managed code. Each getter is an
 * InternalCall that the runtime forwards to the COM object, and it returns the child as an
 * interface reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    /// <summary>
    /// The Guid must equal the COM interface ID. Member order sets the vtable slots, so members
    /// must not be reordered or inserted between.
    /// </summary>
    [ComImport]
    [Guid("38400168-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IItemSalesTaxQuery : IQBBase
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
