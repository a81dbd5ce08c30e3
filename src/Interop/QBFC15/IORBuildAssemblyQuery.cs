/*
 * Wraps a COM OR element of a build-assembly query. Its one member, read through a getter, returns
 * the nested filter as a COM interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400338-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IORBuildAssemblyQuery : IQBBase
    {
        [DispId(7)]
        IBuildAssemblyFilter BuildAssemblyFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
