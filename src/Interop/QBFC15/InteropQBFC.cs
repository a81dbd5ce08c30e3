/*
 * Declares COM interfaces that let managed code drive request, filter and result objects held by
 * an external COM library, with no managed implementation behind any member. Each interface is
 * tied to its COM counterpart by its Guid attribute, and TypeIdentifier together with ComImport
 * makes the runtime treat it as equivalent to any other declaration with the same GUID. Callers
 * start from a query or filter object and read its getter-only properties to reach nested child
 * objects, such as iterator settings and list, date or reference filters, then work on those
 * children directly. Results come back either as a list read through Count and GetAt, or as item
 * result interfaces exposing name, price and quantity as wrapper objects. Every getter is
 * InternalCall, so each read goes to the live COM object instead of a managed field.
 */
namespace Interop.QBFC15
{
    /// <summary>
    /// Inventory site query with a single entry point, ORInventorySiteQuery. Because the property
    /// has no setter, callers shape the query by working on the object it returns, never by
    /// assigning a new one. The Guid must stay exactly as declared, since casts and interface
    /// lookups match the COM interface only by this identifier.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400207-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IInventorySiteQuery : IQBBase
    {

        /// <summary>
        /// DispId 5 is the dispatch number late-bound callers use to reach this property. It
        /// appears on both the property and its getter so either lookup resolves to the same
        /// member, and changing it would route late-bound calls to a different member of the COM
        /// object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        IORInventorySiteQuery ORInventorySiteQuery
        {
            // MarshalAs Interface returns the COM pointer as a managed interface wrapper, and
            // InternalCall means there is no managed body, so the runtime forwards each read to
            // the COM object.
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Invoice filter grouping a result cap, a date range, an entity filter and a reference-number
    /// filter, each reached through its own getter. The DispIds here run 4, 5, 6 and 8 rather than
    /// consecutively, because each number is fixed to its member and not to its position in the
    /// declaration.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400221-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IInvoiceFilter : IQBBase
    {

        /// <summary>
        /// Typed as IQBIntType rather than int, so the cap lives inside a separate COM object
        /// returned by this getter, and callers read or change it through that object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        IQBIntType MaxReturned
        {
            // The getter repeats DispId 4 from the property; the two must match or dispatch by the
            // getter would reach a different member.
            [System.Runtime.InteropServices.DispId(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Returns the date-range child object at DispId 5. As with the other members, each read
        /// asks the COM object for that child rather than returning a cached managed reference.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        IORDateRangeFilter ORDateRangeFilter
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Entity filter child at DispId 6, returned as an interface wrapper like the date-range
        /// filter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        IEntityFilter EntityFilter
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Reference-number filter at DispId 8, the highest number in this interface. Keep it at 8
        /// even though 7 is not used here.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        IORRefNumberFilter ORRefNumberFilter
        {
            [System.Runtime.InteropServices.DispId(8)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Invoice result list read by taking Count and then fetching elements with GetAt. Both members
    /// cross into COM on every call, so a loop that tests Count in its condition makes one extra
    /// call per pass. Reading Count once into a local avoids that.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38401146-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IInvoiceRetList : IQBBase
    {

        /// <summary>
        /// GetAt is a plain method rather than an indexer. The index is passed unchanged as a
        /// 32-bit int, and the COM object decides which values are valid, so keep calls within the
        /// range that Count reports.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IInvoiceRet GetAt(int index);

        /// <summary>
        /// Count returns an int, which crosses the boundary by value, so it needs no MarshalAs
        /// attribute, unlike the interface-typed members.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        int Count
        {
            // The getter carries the same DispId 5 as the property so late-bound reads of Count
            // resolve to one member.
            [System.Runtime.InteropServices.DispId(5)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Discount item query using the iterator layout that recurs through the item queries below:
    /// iterator at DispId 5, iteratorID at 6 and a list filter at 7. The filter type at 7 differs
    /// between interfaces, so code shared across these queries cannot assume a single filter type.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400166-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemDiscountQuery : IQBBase
    {

        /// <summary>
        /// Iterator setting wrapped in an IQBENiteratorType object and reachable only through this
        /// getter; it pairs with iteratorID below.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The identifier is held in an IQBStringType wrapper rather than a string, so reading this
        /// property returns the wrapper, and the text is reached through that object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// List filter at DispId 7 of type IORListQueryWithOwnerIDAndClass, the same type the fixed
        /// asset, inventory, non-inventory, other charge and payment queries use.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Item filter with one member, ORItemFilter, at DispId 4. The number is lower than the 5 used
    /// for the first member of the query interfaces, so it cannot be copied from them.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400737-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemFilter : IQBBase
    {

        /// <summary>
        /// Returned as an interface wrapper, so any change to the item filter is made on the
        /// returned object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        IORItemFilter ORItemFilter
        {
            [System.Runtime.InteropServices.DispId(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Fixed asset item query with the shared iterator, iteratorID and owner-and-class list filter
    /// layout at DispIds 5, 6 and 7.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400163-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemFixedAssetQuery : IQBBase
    {

        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Filter child at DispId 7, of the same type as in the discount query.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Item group query whose DispId 7 member is IORListQuery, not the owner-and-class variant most
    /// item queries use, so group queries cannot be handled by code typed to that variant.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400171-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemGroupQuery : IQBBase
    {

        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Plain list filter at DispId 7. The item and sales tax group queries also use it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        IORListQuery ORListQuery
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Inventory assembly item query with the same three-member layout and owner-and-class filter
    /// as the inventory query.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400162-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemInventoryAssemblyQuery : IQBBase
    {

        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(7)]
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Inventory assembly result exposing FullName at DispId 9, SalesPrice at 20 and PurchaseCost
    /// at 23. These numbers match IItemInventoryRet, so the same DispIds reach the same fields on
    /// both result types.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400907-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemInventoryAssemblyRet : IQBBase
    {

        /// <summary>
        /// Full name returned in an IQBStringType wrapper, not as a string, so callers read the
        /// text through that object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        IQBStringType FullName
        {
            [System.Runtime.InteropServices.DispId(9)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Sales price returned as an IQBPriceType wrapper rather than a decimal. Each read fetches
        /// the wrapper from the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(20)]
        IQBPriceType SalesPrice
        {
            [System.Runtime.InteropServices.DispId(20)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Purchase cost at DispId 23, wrapped in the same IQBPriceType type as the sales price.
        /// </summary>
        [System.Runtime.InteropServices.DispId(23)]
        IQBPriceType PurchaseCost
        {
            [System.Runtime.InteropServices.DispId(23)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Inventory item query with iterator, iteratorID and the owner-and-class list filter at
    /// DispIds 5, 6 and 7.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400160-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemInventoryQuery : IQBBase
    {

        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// List filter at DispId 7; the assembly query uses the same type.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Inventory item result with the same three fields and DispIds as the assembly result, plus
    /// QuantityOnHand at DispId 30, the highest number here.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400622-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemInventoryRet : IQBBase
    {

        [System.Runtime.InteropServices.DispId(9)]
        IQBStringType FullName
        {
            [System.Runtime.InteropServices.DispId(9)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(20)]
        IQBPriceType SalesPrice
        {
            [System.Runtime.InteropServices.DispId(20)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(23)]
        IQBPriceType PurchaseCost
        {
            [System.Runtime.InteropServices.DispId(23)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Quantity on hand returned in an IQBQuanType wrapper, not a number, so arithmetic needs
        /// the value read out of that object first.
        /// </summary>
        [System.Runtime.InteropServices.DispId(30)]
        IQBQuanType QuantityOnHand
        {
            [System.Runtime.InteropServices.DispId(30)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Non-inventory item query following the shared layout, with the owner-and-class filter at
    /// DispId 7.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400158-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemNonInventoryQuery : IQBBase
    {

        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(7)]
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Non-inventory item result with FullName at DispId 9 and price details under a single
    /// ORSalesPurchase child rather than separate SalesPrice and PurchaseCost members.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400934-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemNonInventoryRet : IQBBase
    {

        [System.Runtime.InteropServices.DispId(9)]
        IQBStringType FullName
        {
            [System.Runtime.InteropServices.DispId(9)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// ORSalesPurchase sits at DispId 19 here but at 17 in IItemOtherChargeRet, so copying this
        /// member between the two interfaces needs the number changed as well.
        /// </summary>
        [System.Runtime.InteropServices.DispId(19)]
        IORSalesPurchase ORSalesPurchase
        {
            [System.Runtime.InteropServices.DispId(19)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Other charge item query with the shared iterator and owner-and-class filter layout at
    /// DispIds 5 to 7.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400159-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemOtherChargeQuery : IQBBase
    {

        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(7)]
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Other charge result with FullName at DispId 9 and an ORSalesPurchase child at 17.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400940-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemOtherChargeRet : IQBBase
    {

        [System.Runtime.InteropServices.DispId(9)]
        IQBStringType FullName
        {
            [System.Runtime.InteropServices.DispId(9)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// DispId 17 appears on both the property and its getter; it differs from the non-inventory
        /// result's 19.
        /// </summary>
        [System.Runtime.InteropServices.DispId(17)]
        IORSalesPurchase ORSalesPurchase
        {
            [System.Runtime.InteropServices.DispId(17)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Payment item query using the same three members and DispIds as the other owner-and-class
    /// item queries.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400167-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemPaymentQuery : IQBBase
    {

        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(7)]
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// General item query. It starts with the shared iterator members and a plain IORListQuery
    /// filter, then adds IncludeRetElementList at DispId 8 and OwnerIDList at DispId 9. It is the
    /// only query here with more than three members.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400172-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemQuery : IQBBase
    {

        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(7)]
        IORListQuery ORListQuery
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// IncludeRetElementList is returned as an IBSTRList object at DispId 8. Like the other
        /// members, it has no setter, so callers work on the returned list object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        IBSTRList IncludeRetElementList
        {
            [System.Runtime.InteropServices.DispId(8)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// OwnerIDList at DispId 9 is returned as an IGUIDList wrapper through a getter only, so
        /// callers work on the returned list object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        IGUIDList OwnerIDList
        {
            [System.Runtime.InteropServices.DispId(9)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}

namespace Interop.QBFC15
{
    /// <summary>
    /// Sales tax group item query. Like the group and general item queries, it uses the plain
    /// IORListQuery filter at DispId 7, not the owner-and-class variant.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifier()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("38400169-CFF8-49F4-AFD0-34F53CB19496")]
    public interface IItemSalesTaxGroupQuery : IQBBase
    {

        /// <summary>
        /// Iterator at DispId 5 in an IQBENiteratorType wrapper, matching the other queries.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        IQBENiteratorType iterator
        {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// IteratorID at DispId 6, held in an IQBStringType wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        IQBStringType iteratorID
        {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Plain list filter child at DispId 7, returned as an interface wrapper like every other
        /// filter here.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        IORListQuery ORListQuery
        {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
