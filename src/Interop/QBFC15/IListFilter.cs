/*
 * Gives managed code a read-only view of a COM list filter: a maximum-returned count, two
 * date-time bounds on modification date, and an OR choice of name filter. Each is returned as a
 * COM interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [TypeIdentifier]
    [Guid("38400124-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IListFilter : IQBBase
    {
        [DispId(4)]
        IQBIntType MaxReturned
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// FromModifiedDate and ToModifiedDate are separate COM members with DispIds 6 and 7. This
        /// interface itself neither ties them together nor checks their order.
        /// </summary>
        [DispId(6)]
        IQBDateTimeType FromModifiedDate
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(7)]
        IQBDateTimeType ToModifiedDate
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(8)]
        IORNameFilter ORNameFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
