/*
 * Reads the result of a message set processed through COM. It provides the response list as an
 * interface and the whole response rendered as an XML string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBFC15
{
    [ComImport]
    [TypeIdentifier]
    [Guid("BEA60A3E-1C39-4EF2-8A6E-A9BBF89CB975")]
    public interface IMsgSetResponse
    {
        [DispId(2)]
        IResponseList ResponseList
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// BStr marshaling turns the COM string result into a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ToXMLString();
    }
}
