/*
 * Exposes a COM list filter with a maximum-returned count and an OR choice of name filter. Both
 * getters forward to the COM object and return interface references.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [TypeIdentifier]
    [Guid("38400155-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IListWithClassFilter : IQBBase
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
        /// DispId 8 must match the COM definition even though it directly follows DispId 4 here.
        /// </summary>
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
