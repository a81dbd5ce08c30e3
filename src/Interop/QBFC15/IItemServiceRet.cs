/*
 * Gives managed code read access to two members of a COM result object: a string-typed value and
 * an OR choice between sales and purchase data. Both come back as COM interface references.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [Guid("38400693-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IItemServiceRet : IQBBase
    {
        [DispId(9)]
        IQBStringType FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// DispIds 9 and 18 come from the COM definition and must stay as declared, even though
        /// they are not consecutive here.
        /// </summary>
        [DispId(18)]
        IORSalesPurchase ORSalesPurchase
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(18)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
