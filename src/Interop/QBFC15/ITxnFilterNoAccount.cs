/*
 * Declares a COM interface for reading a transaction query filter that has no account filter,
 * where each getter returns another COM interface for a returned-count limit, date range, entity
 * or reference number.
 */
namespace Interop.QBFC15
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// TypeIdentifier lets this local declaration count as the same type as any interface with this
    /// Guid.
    /// </summary>
    [Guid("38400233-CFF8-49F4-AFD0-34F53CB19496"), TypeIdentifier]
    [ComImport]
    public interface ITxnFilterNoAccount : IQBBase
    {
        /// <summary>
        /// Keep this member order, since a ComImport interface maps its members to vtable slots in
        /// declaration order.
        /// </summary>
        [DispId(4)]
        IQBIntType MaxReturned { [DispId(4), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(5)]
        IORDateRangeFilter ORDateRangeFilter { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(6)]
        IEntityFilter EntityFilter { [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(7)]
        IORRefNumberFilter ORRefNumberFilter { [DispId(7), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
