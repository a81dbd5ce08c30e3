/*
 * Wraps a COM name filter made of a match criterion and a name string. The getters return COM
 * interface references, and the caller works on each value through them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400822-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface INameFilter : IQBBase
    {
        [DispId(4)]
        IQBENMatchCriterionType MatchCriterion
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        IQBStringType Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
