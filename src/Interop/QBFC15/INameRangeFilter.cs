/*
 * Exposes a COM filter that bounds names between a from value and a to value. Each bound is
 * reached through a getter that returns a string-typed COM interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38401012-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface INameRangeFilter : IQBBase
    {
        [DispId(4)]
        IQBStringType FromName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        IQBStringType ToName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
