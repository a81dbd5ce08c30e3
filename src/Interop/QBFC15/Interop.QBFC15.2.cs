/*
 * Declares COM interfaces through which .NET code reads and sets data in a COM library's request
 * and response objects. ComImport and Guid bind each interface to a native COM interface.
 * TypeIdentifier lets the runtime treat it as equivalent to any other interface with the same
 * identity. Members have no bodies. Calls go to the COM object, and DispId gives each member's
 * dispatch number for late-bound calls. The usual path is: an IResponseList yields IResponse
 * items, Detail is cast to a list such as IPurchaseOrderRetList, GetAt yields records, and their
 * properties yield value wrappers read with GetValue.
 */
namespace Interop.QBFC15
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A price level's record, exposing its Name, PriceLevelType and ORPriceLevelRet; each getter
    /// returns another COM interface rather than a plain value, so reading the name takes
    /// Name.GetValue().
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38400480-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IPriceLevelRet : IQBBase
    {
        [DispId(8)]
        IQBStringType Name
        {
            // InternalCall with no body makes the runtime forward the getter to the COM object.
            // MarshalAs Interface returns a runtime callable wrapper around the native interface
            // pointer.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(10)]
        IQBENPriceLevelTypeType PriceLevelType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(11)]
        IORPriceLevelRet ORPriceLevelRet
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(11)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Exposes only GetAt, which returns the price level at the given index; the valid index range
    /// is decided by the COM object.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38401091-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IPriceLevelRetList : IQBBase
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        IPriceLevelRet GetAt(int index);
    }

    /// <summary>
    /// A purchase order group line, pairing its TxnLineID with an IQBBaseRef to the item group.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38401013-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IPurchaseOrderLineGroupRet : IQBBase
    {
        [DispId(4)]
        IQBIDType TxnLineID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        IQBBaseRef ItemGroupRef
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// A purchase order line, with its TxnLineID, an IQBBaseRef to the item, and the Rate as an
    /// IQBPriceType whose GetValue returns a double.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38400559-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IPurchaseOrderLineRet : IQBBase
    {
        [DispId(4)]
        IQBIDType TxnLineID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        IQBBaseRef ItemRef
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(11)]
        IQBPriceType Rate
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(11)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Callers read Count and then call GetAt for each index to walk the orders. An out-of-range
    /// index surfaces as a COM error raised by the native object, thrown in .NET as an exception.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38401082-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IPurchaseOrderRetList : IQBBase
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        IPurchaseOrderRet GetAt(int index);

        [DispId(5)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            get;
        }
    }

    /// <summary>
    /// Read-only wrapper around an amount returned as a double. Decimal amounts such as 0.10 are
    /// not exact in binary, so rounding applies when they are summed or compared.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("02556BCB-4EE4-4A83-9740-5BC6656A24D2")]
    public interface IQBAmountType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        double GetValue();
    }

    /// <summary>
    /// A reference to a list entry, identified by ListID and also carrying FullName; both are
    /// wrappers read with GetValue.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("89096A95-F3DA-4B10-9472-C20A49176886")]
    public interface IQBBaseRef : IQBBase
    {
        [DispId(4)]
        IQBIDType ListID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        IQBStringType FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// In every IBasicPropertyType interface here, SetValue uses DispId 5 and GetValue uses DispId
    /// 6. An interface that declares only one of them can be used in only that direction through
    /// this declaration.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("75691952-1C6F-41F6-8481-3DA0E6A80B4E")]
    public interface IQBBoolType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void SetValue(bool val);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        bool GetValue();
    }

    [ComImport, TypeIdentifier, Guid("D20ADB6F-D1DE-4D09-8F4E-B8488D8043DE")]
    public interface IQBDateTimeType : IBasicPropertyType
    {
        /// <summary>
        /// Both the DateTime and the asDateOnly flag are passed to the COM object in a single call.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue(DateTime val, bool asDateOnly);
    }

    [ComImport, TypeIdentifier, Guid("9D495E6B-8B1C-427D-939A-FF6B02E53CEB")]
    public interface IQBDateType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetValue(DateTime val);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        DateTime GetValue();
    }

    /// <summary>
    /// ENActiveStatus is passed to the native setter as its underlying integer value. The same
    /// holds for the other enum setters below.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38400108-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IQBENActiveStatusType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetValue(ENActiveStatus val);
    }

    [ComImport, TypeIdentifier, Guid("38400823-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IQBENMatchCriterionType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetValue(ENMatchCriterion val);
    }

    [ComImport, TypeIdentifier, Guid("38400337-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IQBENPendingStatusType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetValue(ENPendingStatus val);
    }

    [ComImport, TypeIdentifier, Guid("38400302-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IQBENTxnDelTypeType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetValue(ENTxnDelType val);
    }

    /// <summary>
    /// Read-only here: GetValue returns the transaction type as the ENTxnType enum.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38400446-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IQBENTxnTypeType : IBasicPropertyType
    {
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        ENTxnType GetValue();
    }

    [ComImport, TypeIdentifier, Guid("38400117-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IQBENiteratorType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetValue(ENiterator val);
    }

    /// <summary>
    /// The GUID comes back as a BSTR-marshaled string, not a System.Guid, so callers parse it
    /// themselves if they need one.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("8DB38EB7-A2D0-4358-A772-9401CDCFF534")]
    public interface IQBGUIDType : IBasicPropertyType
    {
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetValue();
    }

    [ComImport, TypeIdentifier, Guid("A69EDD25-CA3D-41E6-8FDC-699109BFDE61")]
    public interface IQBIDType : IBasicPropertyType
    {
        /// <summary>
        /// [In] with BStr marshals the string into the call as a BSTR only; nothing the callee
        /// writes is copied back into the .NET string.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In, MarshalAs(UnmanagedType.BStr)] string val);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetValue();
    }

    [ComImport, TypeIdentifier, Guid("5CFCDE09-D539-4140-AE98-48031BF7EE63")]
    public interface IQBIntType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetValue(int val);
    }

    [ComImport, TypeIdentifier, Guid("8E6CC5DC-0C21-4CF2-9DB2-67C756C34F22")]
    public interface IQBPercentType : IBasicPropertyType
    {
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetValue();
    }

    [ComImport, TypeIdentifier, Guid("556D31D8-6C9F-42FB-A33C-AFB978D5A052")]
    public interface IQBPriceType : IBasicPropertyType
    {
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        double GetValue();
    }

    /// <summary>
    /// Quantities come back as double, the same as amounts, prices and percents here.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("85E6AFF2-7C3C-4CD3-8EBF-76E711758223")]
    public interface IQBQuanType : IBasicPropertyType
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        double GetValue();
    }

    /// <summary>
    /// Strings go both ways as BSTRs. The same SetValue and GetValue shape as IQBIDType, but a
    /// distinct COM interface with its own Guid, so one cannot be cast to the other.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("51916454-0CE4-4E4E-9EC9-C9586517ACB2")]
    public interface IQBStringType : IBasicPropertyType
    {
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In, MarshalAs(UnmanagedType.BStr)] string val);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetValue();
    }

    /// <summary>
    /// A range filter: the From and To getters each return an IQBStringType, and the bounds are set
    /// by calling SetValue on those returned objects.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38400854-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IRefNumberRangeFilter : IQBBase
    {
        [DispId(4)]
        IQBStringType FromRefNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        IQBStringType ToRefNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Does not derive from IQBBase. Detail is typed only as IQBBase, so callers cast it to the
    /// specific list interface. Casting a COM wrapper performs QueryInterface and throws
    /// InvalidCastException if the object does not support the target.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("43027A74-F238-47D5-935E-BC1C31D024DB")]
    public interface IResponse
    {
        [DispId(1)]
        int StatusCode
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            get;
        }

        [DispId(2)]
        string StatusSeverity
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(3)]
        string StatusMessage
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(4)]
        IQBBase Detail
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(5)]
        IResponseType Type
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Returned as a plain int; read it together with iteratorID, which comes back as a BSTR
        /// string.
        /// </summary>
        [DispId(7)]
        int iteratorRemainingCount
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
            get;
        }

        [DispId(8)]
        string iteratorID
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    /// <summary>
    /// Count has DispId 2 and GetAt has DispId 3, unlike the record lists above, which use 4 and 5.
    /// Code that works by dispatch number cannot treat the two kinds of list alike.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("D6581B2B-CB55-494B-A9B5-14DFCCBE8329")]
    public interface IResponseList
    {
        [DispId(2)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
        }

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IResponse GetAt(int index);
    }

    /// <summary>
    /// Derives from IObjectType rather than IBasicPropertyType. GetValue uses DispId 1 and returns
    /// a short, not an enum, so callers compare it against numeric values.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("3339DFC5-B9E4-493F-875E-E58D2F696170")]
    public interface IResponseType : IObjectType
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        short GetValue();
    }

    /// <summary>
    /// Sales and purchase data for an item. SalesPrice and PurchaseCost are both IQBPriceType
    /// wrappers read via GetValue as doubles.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38400928-CFF8-49F4-AFD0-34F53CB19496")]
    public interface ISalesAndPurchase : IQBBase
    {
        [DispId(5)]
        IQBPriceType SalesPrice
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(8)]
        IQBPriceType PurchaseCost
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
