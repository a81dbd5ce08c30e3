/*
 * Declares managed views of COM interfaces so that C# code can read objects created by the QBFC15
 * library; none of them has a managed implementation. Every interface here derives from IQBBase
 * and offers only read-only getters or, for the three list interfaces, an indexed GetAt paired
 * with Count. Data is reached by walking down through getters: IPriceLevelQuery.ORPriceLevelQuery
 * yields an IORPriceLevelQuery whose FullNameList yields an IBSTRList, and IORItemRetList.GetAt
 * yields an IORItemRet whose getters yield single item records. Nothing is cached on the managed
 * side, so every getter call crosses into the COM object.
 */
namespace Interop.QBFC15 {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport tells the runtime that a COM object implements this interface, so calls go through
    /// a runtime callable wrapper. The Guid is the interface id used when a COM object is cast to
    /// this type; if the object does not answer for that id, the cast throws InvalidCastException.
    /// TypeIdentifier marks an embedded interop type, which the runtime treats as equivalent to
    /// other declarations that carry the same Guid, so the Guid must not be edited.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400217-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IOREntityFilter : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// The property has no setter, so managed code can obtain this IBSTRList but never replace
        /// it; anything done to the list goes through IBSTRList's own members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList FullNameList {
            // InternalCall means the runtime supplies the getter body. MarshalAs(Interface) turns
            // the returned COM pointer into a wrapper typed as IBSTRList. Because there is no
            // PreserveSig attribute, a failing HRESULT from the COM getter is thrown as a managed
            // exception, usually COMException, rather than returned.
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Has the same single-member shape as IOREntityFilter but a different interface id. The two
    /// are distinct types: an object obtained as one can be cast to the other only if the COM
    /// object also answers for the other Guid.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400206-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORInventorySiteQuery : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// Dispatch id 5 matches the filter interfaces, but an id is only meaningful inside its own
        /// interface, so equal ids do not make members of different interfaces interchangeable.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList FullNameList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Offers three getters for narrowing an invoice query: two string lists and a filter object.
    /// The declaration itself imposes no order of calls among them, and each getter may be called
    /// more than once.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400223-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORInvoiceQuery : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// TxnIDList and RefNumberList are both IBSTRList, so the type system cannot stop a
        /// reference number from going into the id list; only the property name tells them apart.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IBSTRList TxnIDList {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Dispatch id 5 is tied to RefNumberList in the COM type; if it is changed here, calls
        /// made through IDispatch would reach a different member or fail.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList RefNumberList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Unlike the two list getters above, this one returns a structured filter object of type
        /// IInvoiceFilter, marshaled as an interface pointer in the same way.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        Interop.QBFC15.IInvoiceFilter InvoiceFilter {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Exposes a single string-list getter under its own interface id. Its shape matches
    /// IOREntityFilter and IORPriceLevelQuery, but the types cannot be substituted for each other.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400263-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORItemFilter : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// The returned wrapper is created on each call, so comparing two results with reference
        /// equality shows nothing about whether they are the same underlying list.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList FullNameList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Represents one entry handed out by IORItemRetList.GetAt. It offers five getters, each typed
    /// to a different kind of item record, plus an enum-valued ortype. Which record getters return
    /// a usable object is decided by the COM object, not by this declaration.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400458-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORItemRet : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// The record getters take dispatch ids 4 to 8, in the order ItemServiceRet,
        /// ItemNonInventoryRet, ItemOtherChargeRet, ItemInventoryRet and ItemInventoryAssemblyRet.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IItemServiceRet ItemServiceRet {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IItemNonInventoryRet ItemNonInventoryRet {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Each record getter returns a distinct interface type, so code that handles several item
        /// kinds needs a separate branch for each of them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Interop.QBFC15.IItemOtherChargeRet ItemOtherChargeRet {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        Interop.QBFC15.IItemInventoryRet ItemInventoryRet {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// ItemInventoryAssemblyRet is typed differently from ItemInventoryRet even though the two
        /// names share a prefix, so a value from one cannot be cast to the other by the compiler.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        Interop.QBFC15.IItemInventoryAssemblyRet ItemInventoryAssemblyRet {
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// ortype has dispatch id 16, apart from the record getters' 4 to 8. It returns the enum
        /// ENORItemRet, which crosses COM as a plain integer, so it needs no MarshalAs return
        /// attribute.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        Interop.QBFC15.ENORItemRet ortype {
            [System.Runtime.InteropServices.DispIdAttribute(16)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// A read-only indexed collection of IORItemRet. Callers read Count and then call GetAt for
    /// each index. The interface does not implement IEnumerable, so foreach cannot be used on it
    /// directly.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38401052-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORItemRetList : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// GetAt returns a new IORItemRet wrapper for the given index. The index base and the
        /// response to an index outside the valid range come from the COM object; a failing HRESULT
        /// is thrown as a managed exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Interop.QBFC15.IORItemRet GetAt(int index);
        
        /// <summary>
        /// Each read of Count is a call into COM. Reading it once before a loop saves one
        /// cross-boundary call per iteration, and is correct as long as the list does not change
        /// during the loop.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int Count {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Wraps one getter that returns IItemSiteFilter. The type name is singular "Site", which
    /// differs from the IItemSitesFilter returned by IORItemSitesQuery below.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400353-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORItemSitesFilter : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// The getter and the property share dispatch id 5; keeping the two equal keeps the
        /// declaration consistent for IDispatch callers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IItemSiteFilter ItemSiteFilter {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Holds a single getter for a sites filter under its own interface id.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400355-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORItemSitesQuery : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// Returns IItemSitesFilter, with plural "Sites". It differs by one letter from
        /// IItemSiteFilter in IORItemSitesFilter, so check the type when moving code between the
        /// two interfaces.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IItemSitesFilter ItemSitesFilter {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Pairs a FullNameList string list with a ListFilter object, so one query object can be
    /// narrowed either by names or by the filter.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400125-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORListQuery : Interop.QBFC15.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList FullNameList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// ListFilter is typed IListFilter. IORListQueryWithOwnerIDAndClass uses
        /// IListWithClassFilter at the same dispatch id 6, so code written for one interface will
        /// not compile against the other.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Interop.QBFC15.IListFilter ListFilter {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Has the same layout as IORListQuery, with FullNameList at dispatch id 5 and a filter at id
    /// 6. Only the filter type and the interface id differ.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400156-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORListQueryWithOwnerIDAndClass : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// As elsewhere, FullNameList is read-only and returns an IBSTRList wrapper; a failing
        /// HRESULT is thrown.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList FullNameList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Returns IListWithClassFilter, the one member that sets this interface apart from
        /// IORListQuery.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Interop.QBFC15.IListWithClassFilter ListWithClassFilter {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Holds two filter getters at dispatch ids 4 and 5, one typed INameFilter and one typed
    /// INameRangeFilter. Neither is a string list.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400105-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORNameFilter : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// NameFilter returns an INameFilter wrapper; like every getter here, it cannot be assigned
        /// from managed code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.INameFilter NameFilter {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// NameRangeFilter returns an INameRangeFilter. It is a separate COM type from INameFilter,
        /// so the two results are not interchangeable.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.INameRangeFilter NameRangeFilter {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Exposes one getter, Price, typed IQBPriceType. IORRate uses the same type for its Rate
    /// getter.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400153-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORPrice : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// The returned IQBPriceType is a COM object, not a managed number, so reading the actual
        /// amount takes further calls on that wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IQBPriceType Price {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Wraps the string list reached through IPriceLevelQuery.ORPriceLevelQuery; this is the middle
    /// step of the path from the query object to its FullNameList.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400184-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORPriceLevelQuery : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// FullNameList here returns an IBSTRList wrapper under dispatch id 5, exactly as in the
        /// other name-list interfaces.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList FullNameList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Describes one returned price level. It has a percentage getter at dispatch id 4 and an enum
    /// ortype at id 6.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400420-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORPriceLevelRet : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// PriceLevelFixedPercentage returns IQBPercentType, a COM wrapper rather than a managed
        /// decimal, so reading the value takes a further call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IQBPercentType PriceLevelFixedPercentage {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// ortype returns ENORPriceLevelRet, an enum, so like ENORItemRet it crosses as an integer
        /// and has no MarshalAs return attribute.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Interop.QBFC15.ENORPriceLevelRet ortype {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Represents one entry handed out by IORPurchaseOrderLineRetList.GetAt. It has a line getter,
    /// a group getter and an enum ortype at dispatch ids 4, 5 and 6.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400430-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORPurchaseOrderLineRet : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// PurchaseOrderLineRet returns an IPurchaseOrderLineRet wrapper for a single line.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IPurchaseOrderLineRet PurchaseOrderLineRet {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// PurchaseOrderLineGroupRet returns an IPurchaseOrderLineGroupRet. It is a different COM
        /// type from the single-line record, so one cannot be cast to the other.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IPurchaseOrderLineGroupRet PurchaseOrderLineGroupRet {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// ortype returns ENORPurchaseOrderLineRet; it is the only value-typed member of this
        /// interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Interop.QBFC15.ENORPurchaseOrderLineRet ortype {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// A read-only indexed collection of IORPurchaseOrderLineRet, read through Count and GetAt like
    /// IORItemRetList. It has no enumerator.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38401021-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORPurchaseOrderLineRetList : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// GetAt yields the line-or-group wrapper at the given index; index checks are done by the
        /// COM object, and a failure is thrown as an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Interop.QBFC15.IORPurchaseOrderLineRet GetAt(int index);
        
        /// <summary>
        /// Count is fetched from COM on each read, so read it once when looping over an unchanging
        /// list.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int Count {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Pairs two getters of different types: Rate returns IQBPriceType at dispatch id 4, and
    /// RatePercent returns IQBPercentType at id 5.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400123-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORRate : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// Rate shares the IQBPriceType type with IORPrice.Price, so code that reads a price can be
        /// reused for a rate.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IQBPriceType Rate {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// RatePercent shares the IQBPercentType type with
        /// IORPriceLevelRet.PriceLevelFixedPercentage.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IQBPercentType RatePercent {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Exposes one getter, at dispatch id 5, which returns a reference-number range filter.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400220-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORRefNumberFilter : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// RefNumberRangeFilter returns an IRefNumberRangeFilter wrapper; the property is
        /// read-only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IRefNumberRangeFilter RefNumberRangeFilter {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Represents one entry handed out by IORSalesOrderLineRetList.GetAt. It has a line getter and
    /// a group getter. Unlike IORPurchaseOrderLineRet, it declares no ortype getter.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400427-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORSalesOrderLineRet : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// SalesOrderLineRet returns an ISalesOrderLineRet wrapper for a single line, at dispatch
        /// id 4.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.ISalesOrderLineRet SalesOrderLineRet {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// SalesOrderLineGroupRet returns an ISalesOrderLineGroupRet, at dispatch id 5. It is a
        /// separate type from the single-line record.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.ISalesOrderLineGroupRet SalesOrderLineGroupRet {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// A read-only indexed collection of IORSalesOrderLineRet with Count and GetAt. Like the other
    /// list interfaces, it cannot be used with foreach.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38401191-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORSalesOrderLineRetList : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// GetAt returns an IORSalesOrderLineRet for the index. Range checking and index base come
        /// from the COM object, and failures are thrown.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Interop.QBFC15.IORSalesOrderLineRet GetAt(int index);
        
        /// <summary>
        /// Count is a live COM call each time it is read.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int Count {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Holds two getters, SalesOrPurchase and SalesAndPurchase, at dispatch ids 4 and 5, each typed
    /// to its own interface.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400152-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORSalesPurchase : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// SalesOrPurchase returns an ISalesOrPurchase wrapper, marshaled as an interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.ISalesOrPurchase SalesOrPurchase {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// SalesAndPurchase returns ISalesAndPurchase. Despite the similar name, it is a different
        /// type from SalesOrPurchase.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.ISalesAndPurchase SalesAndPurchase {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Holds two string lists: ListIDList at dispatch id 4 and FullNameList at id 5. Both have the
    /// type IBSTRList, so only the property name tells ids from names.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400349-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORSiteFilter : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// ListIDList returns an IBSTRList wrapper; the property cannot be replaced from managed
        /// code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IBSTRList ListIDList {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList FullNameList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Holds only a TxnIDList getter at dispatch id 4, with no reference-number list or filter
    /// object.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400334-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORTransactionQuery : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// Returns an IBSTRList wrapper; a failing HRESULT from the getter is thrown as an
        /// exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IBSTRList TxnIDList {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Exposes one getter, TxnDateFilter, at dispatch id 4, which returns an ITxnDateFilter
    /// wrapper.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400215-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORTxnDateRangeFilter : Interop.QBFC15.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.ITxnDateFilter TxnDateFilter {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Has the same three-getter layout as IORTxnQuery, at dispatch ids 4, 5 and 7, except that its
    /// filter getter returns ITxnFilterNoAccount.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400234-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORTxnNoAccountQuery : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// TxnIDList and RefNumberList, which follows, are both IBSTRList, so only the property
        /// name separates ids from reference numbers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IBSTRList TxnIDList {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList RefNumberList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// TxnFilterNoAccount returns ITxnFilterNoAccount, a different type from IORTxnQuery's
        /// ITxnFilter, so filter code cannot be shared between the two without separate handling.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        Interop.QBFC15.ITxnFilterNoAccount TxnFilterNoAccount {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Offers a TxnIDList, a RefNumberList and a TxnFilter at dispatch ids 4, 5 and 7, the same
    /// layout as IORInvoiceQuery apart from the filter type.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400229-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORTxnQuery : Interop.QBFC15.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        Interop.QBFC15.IBSTRList TxnIDList {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList RefNumberList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// TxnFilter returns an ITxnFilter wrapper; compare IORTxnNoAccountQuery, which uses
        /// ITxnFilterNoAccount at the same dispatch id 7.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        Interop.QBFC15.ITxnFilter TxnFilter {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// Pairs a FullNameList at dispatch id 5 with a VendorListFilter at id 6, the same layout as
    /// IORListQuery apart from the filter type.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400129-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IORVendorListQuery : Interop.QBFC15.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IBSTRList FullNameList {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// VendorListFilter returns an IVendorListFilter wrapper rather than the IListFilter used
        /// by IORListQuery.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Interop.QBFC15.IVendorListFilter VendorListFilter {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// The top of the price-level query path: ORPriceLevelQuery leads to the name list, and
    /// IncludeRetElementList is a separate string list. Both getters are read-only.
    /// </summary>
    [
        System.Runtime.InteropServices.ComImportAttribute(), 
        System.Runtime.InteropServices.GuidAttribute("38400185-CFF8-49F4-AFD0-34F53CB19496"), 
        System.Runtime.InteropServices.TypeIdentifierAttribute()
    ]
    public interface IPriceLevelQuery : Interop.QBFC15.IQBBase {
        
        /// <summary>
        /// ORPriceLevelQuery returns the IORPriceLevelQuery declared in this namespace; its
        /// FullNameList getter is the next step down the path.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        Interop.QBFC15.IORPriceLevelQuery ORPriceLevelQuery {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IncludeRetElementList, at dispatch id 6, is another IBSTRList. It is reached directly
        /// from this query object, not through ORPriceLevelQuery.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        Interop.QBFC15.IBSTRList IncludeRetElementList {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
