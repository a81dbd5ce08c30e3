// Stand-in for the QuickBooks SDK (QBFC15): the SDK interfaces and enums that the plug-in uses and
// that the project's own copies in src/Interop/QBFC15 lack, as plain interfaces with the members
// that the plug-in calls. XmlProxy serves all of them over qbXML elements.
using System;

namespace Interop.QBFC15
{
    public interface IQBBase { }

    public interface IObjectType { }

    public interface IBasicPropertyType { }

    public interface IBSTRList
    {
        void Add(string val);
        int Count { get; }
        string GetAt(int index);
    }

    public interface IGUIDList
    {
        void Add(string val);
    }

    public interface IAttributes
    {
        ENRqOnError OnError { set; }
    }

    public interface IMsgSetRequest
    {
        IAttributes Attributes { get; }
        string ToXMLString();
        IAccountQuery AppendAccountQueryRq();
        IBillQuery AppendBillQueryRq();
        IBuildAssemblyQuery AppendBuildAssemblyQueryRq();
        ICreditMemoQuery AppendCreditMemoQueryRq();
        ICustomerMod AppendCustomerModRq();
        ICustomerQuery AppendCustomerQueryRq();
        IEstimateQuery AppendEstimateQueryRq();
        /// <summary>
        /// The SDK's AppendHostQueryRq returns a host query object. This stub returns nothing, so
        /// no field of the host query can be set, though XmlProxy still appends the request
        /// element.
        /// </summary>
        void AppendHostQueryRq();
        IInventorySiteQuery AppendInventorySiteQueryRq();
        IInvoiceQuery AppendInvoiceQueryRq();
        IItemDiscountQuery AppendItemDiscountQueryRq();
        IItemFixedAssetQuery AppendItemFixedAssetQueryRq();
        IItemGroupQuery AppendItemGroupQueryRq();
        IItemInventoryAssemblyQuery AppendItemInventoryAssemblyQueryRq();
        IItemInventoryQuery AppendItemInventoryQueryRq();
        IItemNonInventoryQuery AppendItemNonInventoryQueryRq();
        IItemOtherChargeQuery AppendItemOtherChargeQueryRq();
        IItemPaymentQuery AppendItemPaymentQueryRq();
        IItemQuery AppendItemQueryRq();
        IItemSalesTaxGroupQuery AppendItemSalesTaxGroupQueryRq();
        IItemSalesTaxQuery AppendItemSalesTaxQueryRq();
        IItemServiceQuery AppendItemServiceQueryRq();
        IItemSitesQuery AppendItemSitesQueryRq();
        IItemSubtotalQuery AppendItemSubtotalQueryRq();
        IPriceLevelQuery AppendPriceLevelQueryRq();
        IPurchaseOrderQuery AppendPurchaseOrderQueryRq();
        ISalesOrderQuery AppendSalesOrderQueryRq();
        ISalesReceiptQuery AppendSalesReceiptQueryRq();
        /// <summary>
        /// In the SDK this returns a sales tax code query object. Here it returns void, so the
        /// request goes out with no filters and lists every sales tax code the company file holds.
        /// </summary>
        void AppendSalesTaxCodeQueryRq();
        ITransactionQuery AppendTransactionQueryRq();
        ITxnDel AppendTxnDelRq();
        IVendorQuery AppendVendorQueryRq();
    }

    public enum ENConnectionType { ctLocalQBD, ctRemoteQBD, ctLocalQBDLaunchUI }

    /// <summary>
    /// The SDK's ENActiveStatus also has asActiveOnly and asInactiveOnly. This stub keeps only
    /// asAll, which XmlProxy writes as "All" by dropping the lower-case prefix.
    /// </summary>
    public enum ENActiveStatus { asAll }

    public enum ENMatchCriterion { mcStartsWith, mcContains, mcEndsWith }

    public interface IQBENPriceLevelTypeType : IBasicPropertyType { }

    // Filters
    public interface IBuildAssemblyFilter : IQBBase { IQBENPendingStatusType PendingStatus { get; } }
    public interface ICustomerListFilter : IQBBase { IORNameFilter ORNameFilter { get; } IQBENActiveStatusType ActiveStatus { get; } }
    public interface IEntityFilter : IQBBase { IOREntityFilter OREntityFilter { get; } }
    public interface ISiteFilter : IQBBase { IORSiteFilter ORSiteFilter { get; } }
    public interface ITxnDateFilter : IQBBase { IQBDateType FromTxnDate { get; } IQBDateType ToTxnDate { get; } }
    public interface ITxnDateRangeFilter : IQBBase { IORTxnDateRangeFilter ORTxnDateRangeFilter { get; } }
    public interface ITxnFilter : IQBBase
    {
        IQBIntType MaxReturned { get; }
        IORDateRangeFilter ORDateRangeFilter { get; }
        IEntityFilter EntityFilter { get; }
        IORRefNumberFilter ORRefNumberFilter { get; }
    }

    // Queries
    public interface IBillQuery : IQBBase { IORBillQuery ORBillQuery { get; } IQBBoolType IncludeLineItems { get; } }
    public interface IBuildAssemblyQuery : IQBBase
    {
        IORBuildAssemblyQuery ORBuildAssemblyQuery { get; }
        IQBBoolType IncludeComponentLineItems { get; }
        IBSTRList IncludeRetElementList { get; }
    }
    public interface ICreditMemoQuery : IQBBase
    {
        IQBENiteratorType iterator { get; }
        IQBStringType iteratorID { get; }
        IORTxnQuery ORTxnQuery { get; }
        IBSTRList IncludeRetElementList { get; }
        IQBBoolType IncludeLineItems { get; }
        IQBBoolType IncludeLinkedTxns { get; }
        IGUIDList OwnerIDList { get; }
    }
    public interface IPurchaseOrderQuery : IQBBase
    {
        IQBENiteratorType iterator { get; }
        IQBStringType iteratorID { get; }
        IORTxnQuery ORTxnQuery { get; }
        IBSTRList IncludeRetElementList { get; }
        IQBBoolType IncludeLineItems { get; }
        IQBBoolType IncludeLinkedTxns { get; }
        IGUIDList OwnerIDList { get; }
    }
    public interface ISalesOrderQuery : IQBBase
    {
        IQBENiteratorType iterator { get; }
        IQBStringType iteratorID { get; }
        IORTxnNoAccountQuery ORTxnNoAccountQuery { get; }
        IBSTRList IncludeRetElementList { get; }
        IQBBoolType IncludeLineItems { get; }
        IQBBoolType IncludeLinkedTxns { get; }
        IGUIDList OwnerIDList { get; }
    }
    public interface IInvoiceQuery : IQBBase
    {
        IQBENiteratorType iterator { get; }
        IQBStringType iteratorID { get; }
        IORInvoiceQuery ORInvoiceQuery { get; }
        IBSTRList IncludeRetElementList { get; }
        IQBBoolType IncludeLineItems { get; }
        IQBBoolType IncludeLinkedTxns { get; }
        IGUIDList OwnerIDList { get; }
    }
    /// <summary>
    /// The SDK's ICustomerMod has many more fields. This stub exposes only ListID, EditSequence and
    /// CompanyName, so a change request built against it can set only the company name.
    /// </summary>
    public interface ICustomerMod : IQBBase { IQBIDType ListID { get; } IQBStringType CompanyName { get; } IQBStringType EditSequence { get; } }
    public interface ICustomerQuery : IQBBase { IORCustomerListQuery ORCustomerListQuery { get; } IBSTRList IncludeRetElementList { get; } }
    public interface IEstimateQuery : IQBBase { IORTxnQuery ORTxnQuery { get; } IBSTRList IncludeRetElementList { get; } }
    public interface ISalesReceiptQuery : IQBBase { IORTxnQuery ORTxnQuery { get; } IBSTRList IncludeRetElementList { get; } }
    public interface ITransactionQuery : IQBBase { IORTransactionQuery ORTransactionQuery { get; } IBSTRList IncludeRetElementList { get; } }
    public interface ITxnDel : IQBBase { IQBENTxnDelTypeType TxnDelType { get; } IQBIDType TxnID { get; } }

    // Rets
    public interface IHostRet : IQBBase { IQBStringType ProductName { get; } IBSTRList SupportedQBXMLVersionList { get; } }
    public interface ICustomerRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBStringType EditSequence { get; }
        IQBStringType FullName { get; }
        IQBStringType CompanyName { get; }
        IQBStringType FirstName { get; }
        IQBStringType LastName { get; }
        IQBStringType Email { get; }
        IQBStringType Phone { get; }
        IQBBaseRef PriceLevelRef { get; }
    }
    public interface ICustomerRetList : IQBBase { int Count { get; } ICustomerRet GetAt(int index); }
    public interface IInvoiceRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBBaseRef CustomerRef { get; }
        IQBStringType RefNumber { get; }
        IQBDateType TxnDate { get; }
        IQBAmountType Subtotal { get; }
        IQBAmountType SalesTaxTotal { get; }
        IQBAmountType BalanceRemaining { get; }
        IQBDateType ShipDate { get; }
        IQBBaseRef ShipMethodRef { get; }
        IAddress ShipAddress { get; }
    }
    public interface IPurchaseOrderRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBBaseRef VendorRef { get; }
        IQBStringType RefNumber { get; }
        IQBDateType TxnDate { get; }
        IQBAmountType TotalAmount { get; }
        IQBBoolType IsFullyReceived { get; }
        IQBBoolType IsManuallyClosed { get; }
        IORPurchaseOrderLineRetList ORPurchaseOrderLineRetList { get; }
    }
    public interface ISalesOrderRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBBaseRef CustomerRef { get; }
        IQBStringType RefNumber { get; }
        IQBDateType TxnDate { get; }
        IQBAmountType TotalAmount { get; }
        IQBDateType ShipDate { get; }
        IQBBaseRef ShipMethodRef { get; }
        IAddress ShipAddress { get; }
        IQBBoolType IsFullyInvoiced { get; }
        IQBBoolType IsManuallyClosed { get; }
        IORSalesOrderLineRetList ORSalesOrderLineRetList { get; }
    }
    public interface ISalesOrderRetList : IQBBase { int Count { get; } ISalesOrderRet GetAt(int index); }
    public interface ISalesOrderLineRet : IQBBase
    {
        IQBIDType TxnLineID { get; }
        IQBBaseRef ItemRef { get; }
        IQBStringType Desc { get; }
        IQBQuanType Quantity { get; }
        IQBStringType UnitOfMeasure { get; }
        IORRate ORRate { get; }
        IQBBaseRef ClassRef { get; }
        IQBStringType Other1 { get; }
        IQBStringType Other2 { get; }
        IDataExtRetList DataExtRetList { get; }
        IQBBaseRef SalesTaxCodeRef { get; }
        IQBQuanType Invoiced { get; }
    }
    public interface ISalesOrderLineRetList : IQBBase { int Count { get; } ISalesOrderLineRet GetAt(int index); }
    public interface ISalesOrderLineGroupRet : IQBBase
    {
        IQBIDType TxnLineID { get; }
        IQBBaseRef ItemGroupRef { get; }
        IQBQuanType Quantity { get; }
        ISalesOrderLineRetList SalesOrderLineRetList { get; }
    }
    public interface ISalesOrPurchase : IQBBase { IORPrice ORPrice { get; } }
    public interface ICreditMemoRet : IQBBase
    {
        IQBIDType TxnID { get; }
        IQBBaseRef CustomerRef { get; }
        IQBStringType RefNumber { get; }
        IQBDateType TxnDate { get; }
        IQBAmountType TotalAmount { get; }
    }
    public interface ICreditMemoRetList : IQBBase { int Count { get; } ICreditMemoRet GetAt(int index); }
    public interface IDataExtRet : IQBBase { IQBGUIDType OwnerID { get; } IQBStringType DataExtName { get; } IQBStringType DataExtValue { get; } }
    public interface IDataExtRetList : IQBBase { int Count { get; } IDataExtRet GetAt(int index); }
    public interface ITransactionRet : IQBBase { IQBIDType TxnID { get; } IQBENTxnTypeType TxnType { get; } }
    public interface ITransactionRetList : IQBBase { int Count { get; } ITransactionRet GetAt(int index); }
    public interface ISalesTaxCodeRet : IQBBase { IQBStringType Name { get; } IQBBoolType IsTaxable { get; } IQBBoolType IsActive { get; } }
    public interface ISalesTaxCodeRetList : IQBBase { int Count { get; } ISalesTaxCodeRet GetAt(int index); }
    public interface IBuildAssemblyRet : IQBBase { IComponentItemLineRetList ComponentItemLineRetList { get; } }
    public interface IBuildAssemblyRetList : IQBBase { int Count { get; } IBuildAssemblyRet GetAt(int index); }
    public interface IComponentItemLineRet : IQBBase { IQBBaseRef ItemRef { get; } IQBQuanType QuantityNeeded { get; } }
    public interface IComponentItemLineRetList : IQBBase { int Count { get; } IComponentItemLineRet GetAt(int index); }
}
