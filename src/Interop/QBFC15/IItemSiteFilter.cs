/*
 * Exposes a COM filter object that combines an item filter and a site filter. Each getter forwards
 * to COM and returns the nested filter as an interface wrapped for .NET.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [TypeIdentifier]
    [Guid("38400702-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemSiteFilter : IQBBase
    {
        [DispId(4)]
        IItemFilter ItemFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        ISiteFilter SiteFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
