/*
 * Builds and sends QuickBooks SDK (QBFC15) query requests for items, customers, vendors, invoices,
 * purchase orders, sales orders and credit memos, and looks up a customer's company name. Every
 * method follows the same sequence: OpenConnection, BeginSession, obtain a request set from
 * GetMsgSetRequest, append one query and configure it, then hand the set to doRequests or
 * GetRemainResult. The queries are shaped by shared instance state rather than parameters:
 * _ItemType, _NameList, _MatchCriteria, _iPullRecordEachTime and the per-document TxnId lists.
 * Transaction queries take one of two modes: an iterated summary listing with date,
 * reference-number and entity filters, or a detailed fetch of specific TxnIDs with line items and
 * linked transactions. On any exception a method calls CloseConnection and rethrows.
 */
using System;
using System.Collections.Generic;
using BrateVex.Platform.BSPPlugin;
using BrateVex.Pub.Log;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        /// <summary>
        /// Sends a single non-iterated item query and returns the one response set produced by
        /// doRequests. Passing a non-null nameList replaces the shared name filter state before the
        /// request is built. A call with no arguments does not reach this overload, because C#
        /// prefers the parameterless DoItemQuery() below.
        /// </summary>
        private Interop.QBFC15.IMsgSetResponse DoItemQuery(List<string> nameList = null)
        {
            // The try covers the connection and session setup as well as request building. A
            // failure in OpenConnection or BeginSession therefore also ends in CloseConnection.
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();

                // _NameList and _MatchCriteria are instance fields, so this assignment persists
                // after the call and affects later queries that read them. The fields are set
                // before SetNameFilters runs below. When nameList is null, whatever values the
                // fields already hold are used.
                if (nameList != null) { _NameList = nameList; _MatchCriteria = MATCHCRITERIA_NONE; }

                // _ItemType is matched case-sensitively against the listed upper-case names. Any
                // other value, including null or "discount" in lower case, falls to the default
                // branch and sends the generic all-item query.
                switch (_ItemType)
                {
                    case "DISCOUNT":
                        Interop.QBFC15.IItemDiscountQuery ItemDiscountQueryRq = requestMsgSet.AppendItemDiscountQueryRq();
                        // Each branch passes its query's name filter and FullNameList to
                        // SetNameFilters, which decides how they are filled from the shared name
                        // state.
                        SetNameFilters(ItemDiscountQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemDiscountQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "FIXEDASSET":
                        Interop.QBFC15.IItemFixedAssetQuery ItemFixedAssetQueryRq = requestMsgSet.AppendItemFixedAssetQueryRq();
                        SetNameFilters(ItemFixedAssetQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemFixedAssetQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "GROUP":
                        Interop.QBFC15.IItemGroupQuery ItemGroupQueryRq = requestMsgSet.AppendItemGroupQueryRq();
                        // GROUP, SALESTAXGROUP, SUBTOTAL and the default branch take their name
                        // filter from ORListQuery.ListFilter instead of
                        // ORListQueryWithOwnerIDAndClass.ListWithClassFilter, because their QBFC
                        // query types expose that shape. A new case must use whichever path its
                        // query interface provides.
                        SetNameFilters(ItemGroupQueryRq.ORListQuery.ListFilter.ORNameFilter, ItemGroupQueryRq.ORListQuery.FullNameList);
                        break;
                    case "INVENTORY":
                        Interop.QBFC15.IItemInventoryQuery ItemInventoryQueryRq = requestMsgSet.AppendItemInventoryQueryRq();
                        SetNameFilters(ItemInventoryQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemInventoryQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "INVENTORYASSEMBLY":
                        Interop.QBFC15.IItemInventoryAssemblyQuery ItemInventoryAssemblyQueryRq = requestMsgSet.AppendItemInventoryAssemblyQueryRq();
                        SetNameFilters(ItemInventoryAssemblyQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemInventoryAssemblyQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "NONINVENTORY":
                        Interop.QBFC15.IItemNonInventoryQuery ItemNonInventoryQueryRq = requestMsgSet.AppendItemNonInventoryQueryRq();
                        SetNameFilters(ItemNonInventoryQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemNonInventoryQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "OTHERCHARGE":
                        Interop.QBFC15.IItemOtherChargeQuery ItemOtherChargeQueryRq = requestMsgSet.AppendItemOtherChargeQueryRq();
                        SetNameFilters(ItemOtherChargeQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemOtherChargeQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "PAYMENT":
                        Interop.QBFC15.IItemPaymentQuery ItemPaymentQueryRq = requestMsgSet.AppendItemPaymentQueryRq();
                        SetNameFilters(ItemPaymentQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemPaymentQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "SALESTAX":
                        Interop.QBFC15.IItemSalesTaxQuery ItemSalesTaxQueryRq = requestMsgSet.AppendItemSalesTaxQueryRq();
                        SetNameFilters(ItemSalesTaxQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemSalesTaxQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "SALESTAXGROUP":
                        Interop.QBFC15.IItemSalesTaxGroupQuery ItemSalesTaxGroupQueryRq = requestMsgSet.AppendItemSalesTaxGroupQueryRq();
                        SetNameFilters(ItemSalesTaxGroupQueryRq.ORListQuery.ListFilter.ORNameFilter, ItemSalesTaxGroupQueryRq.ORListQuery.FullNameList);
                        break;
                    case "SERVICE":
                        Interop.QBFC15.IItemServiceQuery ItemServiceQueryRq = requestMsgSet.AppendItemServiceQueryRq();
                        SetNameFilters(ItemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemServiceQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        break;
                    case "SUBTOTAL":
                        Interop.QBFC15.IItemSubtotalQuery ItemSubtotalQueryRq = requestMsgSet.AppendItemSubtotalQueryRq();
                        SetNameFilters(ItemSubtotalQueryRq.ORListQuery.ListFilter.ORNameFilter, ItemSubtotalQueryRq.ORListQuery.FullNameList);
                        break;
                    default:
                        Interop.QBFC15.IItemQuery ItemQueryRq = requestMsgSet.AppendItemQueryRq();
                        SetNameFilters(ItemQueryRq.ORListQuery.ListFilter.ORNameFilter, ItemQueryRq.ORListQuery.FullNameList);
                        break;
                }

                // No iterator or MaxReturned is set on this path, so what comes back is limited
                // only by the name filters.
                return doRequests(requestMsgSet);
            }
            catch (Exception e)
            {
                // Only this failure path closes the connection here. The caught exception is
                // rethrown so the caller still sees the failure.
                CloseConnection();
                throw e;
            }
        }

        /// <summary>
        /// Iterated variant of the item query that returns a list of response sets rather than one.
        /// It uses the same _ItemType dispatch and name filters as the overload above but does not
        /// touch _NameList or _MatchCriteria, so it uses whatever they currently hold.
        /// </summary>
        private List<Interop.QBFC15.IMsgSetResponse> DoItemQuery()
        {
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                // The list is filled only through the ref argument to GetRemainResult in the
                // chosen branch; nothing else in this method adds to it.
                List<Interop.QBFC15.IMsgSetResponse> ResponseList = new List<Interop.QBFC15.IMsgSetResponse>();
                switch (_ItemType)
                {
                    case "DISCOUNT":
                        Interop.QBFC15.IItemDiscountQuery ItemDiscountQueryRq = requestMsgSet.AppendItemDiscountQueryRq();
                        // itStart begins a QBFC iterator and MaxReturned caps the records in each
                        // response. With _iPullRecordEachTime at 100 and 250 matching items, a
                        // response holds at most 100 of them, and any further chunks must be
                        // requested by continuing the iterator.
                        ItemDiscountQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemDiscountQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemDiscountQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemDiscountQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        // The query object and the request set are both passed on, so
                        // GetRemainResult can send the request and keep adding responses to
                        // ResponseList.
                        GetRemainResult(ref ResponseList, ItemDiscountQueryRq, requestMsgSet);
                        break;
                    case "FIXEDASSET":
                        Interop.QBFC15.IItemFixedAssetQuery ItemFixedAssetQueryRq = requestMsgSet.AppendItemFixedAssetQueryRq();
                        ItemFixedAssetQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemFixedAssetQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemFixedAssetQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemFixedAssetQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        GetRemainResult(ref ResponseList, ItemFixedAssetQueryRq, requestMsgSet);
                        break;
                    case "GROUP":
                        Interop.QBFC15.IItemGroupQuery ItemGroupQueryRq = requestMsgSet.AppendItemGroupQueryRq();
                        ItemGroupQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        // Here the cap goes on ORListQuery.ListFilter, matching where this query
                        // type's name filter lives.
                        ItemGroupQueryRq.ORListQuery.ListFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemGroupQueryRq.ORListQuery.ListFilter.ORNameFilter, ItemGroupQueryRq.ORListQuery.FullNameList);
                        GetRemainResult(ref ResponseList, ItemGroupQueryRq, requestMsgSet);
                        break;
                    case "INVENTORY":
                        Interop.QBFC15.IItemInventoryQuery ItemInventoryQueryRq = requestMsgSet.AppendItemInventoryQueryRq();
                        ItemInventoryQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemInventoryQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemInventoryQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemInventoryQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        GetRemainResult(ref ResponseList, ItemInventoryQueryRq, requestMsgSet);
                        break;
                    case "INVENTORYASSEMBLY":
                        Interop.QBFC15.IItemInventoryAssemblyQuery ItemInventoryAssemblyQueryRq = requestMsgSet.AppendItemInventoryAssemblyQueryRq();
                        ItemInventoryAssemblyQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemInventoryAssemblyQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemInventoryAssemblyQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemInventoryAssemblyQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        GetRemainResult(ref ResponseList, ItemInventoryAssemblyQueryRq, requestMsgSet);
                        break;
                    case "NONINVENTORY":
                        Interop.QBFC15.IItemNonInventoryQuery ItemNonInventoryQueryRq = requestMsgSet.AppendItemNonInventoryQueryRq();
                        ItemNonInventoryQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemNonInventoryQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemNonInventoryQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemNonInventoryQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        GetRemainResult(ref ResponseList, ItemNonInventoryQueryRq, requestMsgSet);
                        break;
                    case "OTHERCHARGE":
                        Interop.QBFC15.IItemOtherChargeQuery ItemOtherChargeQueryRq = requestMsgSet.AppendItemOtherChargeQueryRq();
                        ItemOtherChargeQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemOtherChargeQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemOtherChargeQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemOtherChargeQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        GetRemainResult(ref ResponseList, ItemOtherChargeQueryRq, requestMsgSet);
                        break;
                    case "PAYMENT":
                        Interop.QBFC15.IItemPaymentQuery ItemPaymentQueryRq = requestMsgSet.AppendItemPaymentQueryRq();
                        ItemPaymentQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemPaymentQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemPaymentQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemPaymentQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        GetRemainResult(ref ResponseList, ItemPaymentQueryRq, requestMsgSet);
                        break;
                    case "SALESTAX":
                        Interop.QBFC15.IItemSalesTaxQuery ItemSalesTaxQueryRq = requestMsgSet.AppendItemSalesTaxQueryRq();
                        ItemSalesTaxQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemSalesTaxQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemSalesTaxQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemSalesTaxQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        GetRemainResult(ref ResponseList, ItemSalesTaxQueryRq, requestMsgSet);
                        break;
                    case "SALESTAXGROUP":
                        Interop.QBFC15.IItemSalesTaxGroupQuery ItemSalesTaxGroupQueryRq = requestMsgSet.AppendItemSalesTaxGroupQueryRq();
                        ItemSalesTaxGroupQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemSalesTaxGroupQueryRq.ORListQuery.ListFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemSalesTaxGroupQueryRq.ORListQuery.ListFilter.ORNameFilter, ItemSalesTaxGroupQueryRq.ORListQuery.FullNameList);
                        GetRemainResult(ref ResponseList, ItemSalesTaxGroupQueryRq, requestMsgSet);
                        break;
                    case "SERVICE":
                        Interop.QBFC15.IItemServiceQuery ItemServiceQueryRq = requestMsgSet.AppendItemServiceQueryRq();
                        ItemServiceQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemServiceQueryRq.ORListQueryWithOwnerIDAndClass.ListWithClassFilter.ORNameFilter, ItemServiceQueryRq.ORListQueryWithOwnerIDAndClass.FullNameList);
                        GetRemainResult(ref ResponseList, ItemServiceQueryRq, requestMsgSet);
                        break;
                    case "SUBTOTAL":
                        Interop.QBFC15.IItemSubtotalQuery ItemSubtotalQueryRq = requestMsgSet.AppendItemSubtotalQueryRq();
                        ItemSubtotalQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemSubtotalQueryRq.ORListQuery.ListFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemSubtotalQueryRq.ORListQuery.ListFilter.ORNameFilter, ItemSubtotalQueryRq.ORListQuery.FullNameList);
                        GetRemainResult(ref ResponseList, ItemSubtotalQueryRq, requestMsgSet);
                        break;
                    default:
                        // The generic item query is configured the same way as the typed ones:
                        // iterator start, per-response cap, name filters, then GetRemainResult.
                        Interop.QBFC15.IItemQuery ItemQueryRq = requestMsgSet.AppendItemQueryRq();
                        ItemQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                        ItemQueryRq.ORListQuery.ListFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                        SetNameFilters(ItemQueryRq.ORListQuery.ListFilter.ORNameFilter, ItemQueryRq.ORListQuery.FullNameList);
                        GetRemainResult(ref ResponseList, ItemQueryRq, requestMsgSet);
                        break;
                }

                // The caller receives the list exactly as GetRemainResult left it.
                return ResponseList;
            }
            catch (Exception e)
            {
                CloseConnection();
                throw e;
            }
        }

        /// <summary>
        /// Queries customers using the shared name filters and returns the single response from
        /// doRequests. IncludeRetElementList restricts the returned fields, so callers can read
        /// only the elements added here.
        /// </summary>
        private Interop.QBFC15.IMsgSetResponse DoCustomerQuery(bool bIncludeAddressData)
        {
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                Interop.QBFC15.ICustomerQuery CustomerQueryRq = requestMsgSet.AppendCustomerQueryRq();
                SetNameFilters(CustomerQueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter, CustomerQueryRq.ORCustomerListQuery.FullNameList);

                // With bIncludeAddressData false, each returned customer carries only the
                // full-name element. With it true, the ship address is returned as well.
                if (bIncludeAddressData) { CustomerQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SHIPADDRESS); }
                CustomerQueryRq.IncludeRetElementList.Add(XML_ELEMENT_FULLNAME);

                return doRequests(requestMsgSet);
            }
            catch (Exception e)
            {
                CloseConnection();
                throw e;
            }
        }

        /// <summary>
        /// Vendor counterpart of DoCustomerQuery. It applies the vendor list's name filter, returns
        /// the vendor address only on request and always returns the name element.
        /// </summary>
        private Interop.QBFC15.IMsgSetResponse DoVendorQuery(bool bIncludeAddressData)
        {
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                Interop.QBFC15.IVendorQuery VendorQueryRq = requestMsgSet.AppendVendorQueryRq();
                SetNameFilters(VendorQueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter, VendorQueryRq.ORVendorListQuery.FullNameList);

                // Once IncludeRetElementList has any entry, the SDK returns only the listed
                // elements, so vendor fields other than address and name are absent from the
                // response.
                if (bIncludeAddressData) { VendorQueryRq.IncludeRetElementList.Add(XML_ELEMENT_VENDORADDRESS); }
                VendorQueryRq.IncludeRetElementList.Add(XML_ELEMENT_NAME);

                return doRequests(requestMsgSet);
            }
            catch (Exception e)
            {
                CloseConnection();
                throw e;
            }
        }

        /// <summary>
        /// Invoice query in two modes selected by bListQuery. In list mode an iterated, filtered
        /// summary listing is sent through GetRemainResult. In detail mode the invoices named in
        /// _InvoiceTxnIds are fetched in full with one doRequests call. Either way the result is a
        /// list, which has exactly one entry in detail mode.
        /// </summary>
        private List<Interop.QBFC15.IMsgSetResponse> DoInvoiceQuery(bool bListQuery)
        {
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetResponse responseMsgSet;
                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                List<Interop.QBFC15.IMsgSetResponse> ResponseList = new List<Interop.QBFC15.IMsgSetResponse>();

                Interop.QBFC15.IInvoiceQuery InvoiceQueryRq = requestMsgSet.AppendInvoiceQueryRq();

                // List mode uses iterator paging plus date, reference-number and entity filters.
                // The other branch ignores those filters and selects only by TxnID.
                if (bListQuery)
                {
                    InvoiceQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                    InvoiceQueryRq.ORInvoiceQuery.InvoiceFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                    // The three Set…Filter helpers receive the nested filter objects of this
                    // query. The entity filter is also told the document type, so the same helper
                    // serves invoices, purchase orders, sales orders and credit memos.
                    SetTxnDateRangeFilter(InvoiceQueryRq.ORInvoiceQuery.InvoiceFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter);
                    SetRefNumberRangeFilter(InvoiceQueryRq.ORInvoiceQuery.InvoiceFilter.ORRefNumberFilter.RefNumberRangeFilter);
                    SetTransactionEntityFilter(InvoiceQueryRq.ORInvoiceQuery.InvoiceFilter.EntityFilter, DOCUMENTTYPE_INVOICE);
                    // TxnID is listed as a literal while the other elements use constants. It is
                    // kept in the list so each summary row still carries the ID that detail mode
                    // later accepts in _InvoiceTxnIds.
                    InvoiceQueryRq.IncludeRetElementList.Add("TxnID");
                    InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_CUSTOMEREF);
                    InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_TXNDATE);
                    InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
                    // Invoices request SubTotal and SalesTaxTotal, while the purchase order, sales
                    // order and credit memo listings below request TotalAmount instead.
                    InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SUBTOTAL);
                    InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SALESTAXTOTAL);
                    InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SHIPDATE);
                    InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SHIPMETHODREF);
                    InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SHIPADDRESS);

                    GetRemainResult(ref ResponseList, InvoiceQueryRq, requestMsgSet);
                }
                else
                {
                    // A null _InvoiceTxnIds throws here, which leads to CloseConnection and a
                    // rethrow. An empty list adds no IDs to TxnIDList.
                    foreach (string sTxnId in _InvoiceTxnIds) { InvoiceQueryRq.ORInvoiceQuery.TxnIDList.Add(sTxnId); }
                    // Detail mode asks for line items and linked transactions, which the summary
                    // mode does not request. OwnerIDList gets "0" in each detail query in this
                    // file.
                    InvoiceQueryRq.IncludeLineItems.SetValue(true);
                    InvoiceQueryRq.IncludeLinkedTxns.SetValue(true);
                    InvoiceQueryRq.OwnerIDList.Add("0");

                    // The single response is wrapped in a list so both modes return the same type.
                    responseMsgSet = doRequests(requestMsgSet);
                    ResponseList.Add(responseMsgSet);
                }

                return ResponseList;
            }
            catch (Exception e)
            {
                CloseConnection();
                throw e;
            }
        }

        /// <summary>
        /// Purchase order version of the two-mode pattern used in DoInvoiceQuery. The list filter
        /// is ORTxnQuery.TxnFilter, the entity filter is tagged DOCUMENTTYPE_PURCHASEORDER, and the
        /// summary returns the vendor reference rather than a customer reference.
        /// </summary>
        private List<Interop.QBFC15.IMsgSetResponse> DoPurchaseOrderQuery(bool bListQuery)
        {
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetResponse responseMsgSet;
                List<Interop.QBFC15.IMsgSetResponse> ResponseList = new List<Interop.QBFC15.IMsgSetResponse>();
                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();

                Interop.QBFC15.IPurchaseOrderQuery PODocumentQueryRq = requestMsgSet.AppendPurchaseOrderQueryRq();

                if (bListQuery)
                {
                    PODocumentQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                    // The per-response cap comes from the same _iPullRecordEachTime as every other
                    // iterated query, so changing that field changes the chunk size of all of
                    // them.
                    PODocumentQueryRq.ORTxnQuery.TxnFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                    SetTxnDateRangeFilter(PODocumentQueryRq.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter);
                    SetRefNumberRangeFilter(PODocumentQueryRq.ORTxnQuery.TxnFilter.ORRefNumberFilter.RefNumberRangeFilter);
                    SetTransactionEntityFilter(PODocumentQueryRq.ORTxnQuery.TxnFilter.EntityFilter, DOCUMENTTYPE_PURCHASEORDER);
                    PODocumentQueryRq.IncludeRetElementList.Add("TxnID");
                    PODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_VENDORREF);
                    PODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_TXNDATE);
                    PODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
                    PODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_TOTALAMOUNT);

                    GetRemainResult(ref ResponseList, PODocumentQueryRq, requestMsgSet);
                }
                else
                {
                    // IDs come from _PurchaseOrderTxnIds. A null list throws and closes the
                    // connection, and an empty one leaves TxnIDList empty.
                    foreach (string sTxnId in _PurchaseOrderTxnIds) { PODocumentQueryRq.ORTxnQuery.TxnIDList.Add(sTxnId); }
                    PODocumentQueryRq.IncludeLineItems.SetValue(true);
                    PODocumentQueryRq.IncludeLinkedTxns.SetValue(true);
                    PODocumentQueryRq.OwnerIDList.Add("0");

                    responseMsgSet = doRequests(requestMsgSet);
                    ResponseList.Add(responseMsgSet);
                }

                return ResponseList;
            }
            catch (Exception e)
            {
                CloseConnection();
                throw e;
            }
        }

        /// <summary>
        /// Sales order version of the two-mode pattern. Its filters live under
        /// ORTxnNoAccountQuery.TxnFilterNoAccount rather than ORTxnQuery.TxnFilter, so the shared
        /// filter helpers receive objects from that path.
        /// </summary>
        private List<Interop.QBFC15.IMsgSetResponse> DoSalesOrderQuery(bool bListQuery)
        {
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetResponse responseMsgSet;
                List<Interop.QBFC15.IMsgSetResponse> ResponseList = new List<Interop.QBFC15.IMsgSetResponse>();
                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();

                Interop.QBFC15.ISalesOrderQuery SODocumentQueryRq = requestMsgSet.AppendSalesOrderQueryRq();

                if (bListQuery)
                {
                    SODocumentQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                    // Unlike invoices, the sales order summary requests TotalAmount. Like
                    // invoices, it also returns ship date, ship method and ship address.
                    SODocumentQueryRq.ORTxnNoAccountQuery.TxnFilterNoAccount.MaxReturned.SetValue(_iPullRecordEachTime);
                    SetTxnDateRangeFilter(SODocumentQueryRq.ORTxnNoAccountQuery.TxnFilterNoAccount.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter);
                    SetRefNumberRangeFilter(SODocumentQueryRq.ORTxnNoAccountQuery.TxnFilterNoAccount.ORRefNumberFilter.RefNumberRangeFilter);
                    SetTransactionEntityFilter(SODocumentQueryRq.ORTxnNoAccountQuery.TxnFilterNoAccount.EntityFilter, DOCUMENTTYPE_SALESORDER);
                    SODocumentQueryRq.IncludeRetElementList.Add("TxnID");
                    SODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_CUSTOMEREF);
                    SODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_TXNDATE);
                    SODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
                    SODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_TOTALAMOUNT);
                    SODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SHIPDATE);
                    SODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SHIPMETHODREF);
                    SODocumentQueryRq.IncludeRetElementList.Add(XML_ELEMENT_SHIPADDRESS);

                    GetRemainResult(ref ResponseList, SODocumentQueryRq, requestMsgSet);
                }
                else
                {
                    // Detail mode reads _SalesOrderTxnIds and adds the IDs to the TxnIDList under
                    // ORTxnNoAccountQuery.
                    foreach (string sTxnId in _SalesOrderTxnIds) { SODocumentQueryRq.ORTxnNoAccountQuery.TxnIDList.Add(sTxnId); }
                    SODocumentQueryRq.IncludeLineItems.SetValue(true);
                    SODocumentQueryRq.IncludeLinkedTxns.SetValue(true);
                    SODocumentQueryRq.OwnerIDList.Add("0");

                    responseMsgSet = doRequests(requestMsgSet);
                    ResponseList.Add(responseMsgSet);
                }

                return ResponseList;
            }
            catch (Exception e)
            {
                CloseConnection();
                throw e;
            }
        }

        /// <summary>
        /// Credit memo version of the two-mode pattern. It uses ORTxnQuery.TxnFilter like purchase
        /// orders, tags the entity filter DOCUMENTTYPE_CREDITMEMO and returns a customer reference
        /// with no shipping fields.
        /// </summary>
        private List<Interop.QBFC15.IMsgSetResponse> DoCreditMemoQuery(bool bListQuery)
        {
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetResponse responseMsgSet;
                List<Interop.QBFC15.IMsgSetResponse> ResponseList = new List<Interop.QBFC15.IMsgSetResponse>();
                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();

                Interop.QBFC15.ICreditMemoQuery CreditMemoQueryRq = requestMsgSet.AppendCreditMemoQueryRq();

                if (bListQuery)
                {
                    CreditMemoQueryRq.iterator.SetValue(Interop.QBFC15.ENiterator.itStart);
                    // The summary is sized the same way as the other iterated listings: at most
                    // _iPullRecordEachTime records per response.
                    CreditMemoQueryRq.ORTxnQuery.TxnFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                    SetTxnDateRangeFilter(CreditMemoQueryRq.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter);
                    SetRefNumberRangeFilter(CreditMemoQueryRq.ORTxnQuery.TxnFilter.ORRefNumberFilter.RefNumberRangeFilter);
                    SetTransactionEntityFilter(CreditMemoQueryRq.ORTxnQuery.TxnFilter.EntityFilter, DOCUMENTTYPE_CREDITMEMO);
                    CreditMemoQueryRq.IncludeRetElementList.Add("TxnID");
                    CreditMemoQueryRq.IncludeRetElementList.Add(XML_ELEMENT_CUSTOMEREF);
                    CreditMemoQueryRq.IncludeRetElementList.Add(XML_ELEMENT_TXNDATE);
                    CreditMemoQueryRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
                    CreditMemoQueryRq.IncludeRetElementList.Add(XML_ELEMENT_TOTALAMOUNT);

                    GetRemainResult(ref ResponseList, CreditMemoQueryRq, requestMsgSet);
                }
                else
                {
                    // The IDs come from _CreditMemoTxnIds, and the same line-item,
                    // linked-transaction and "0" owner ID options are applied as in the other
                    // detail queries.
                    foreach (string sTxnId in _CreditMemoTxnIds) { CreditMemoQueryRq.ORTxnQuery.TxnIDList.Add(sTxnId); }
                    CreditMemoQueryRq.IncludeLineItems.SetValue(true);
                    CreditMemoQueryRq.IncludeLinkedTxns.SetValue(true);
                    CreditMemoQueryRq.OwnerIDList.Add("0");

                    responseMsgSet = doRequests(requestMsgSet);
                    ResponseList.Add(responseMsgSet);
                }

                return ResponseList;
            }
            catch (Exception e)
            {
                CloseConnection();
                throw e;
            }
        }

        /// <summary>
        /// Looks up one customer by ListID and returns the first non-null CompanyName in the
        /// response, or an empty string if none is found. Only the full name and company name
        /// elements are requested, to keep the response small.
        /// </summary>
        private string DoCompanyQueryFromCustomer(string sId)
        {
            // The empty string is the result whenever the response has no detail, the list is null
            // or empty, or no entry yields a company name.
            string sCompanyName = string.Empty;
            
            try
            {
                OpenConnection();
                BeginSession();

                Interop.QBFC15.IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                Interop.QBFC15.ICustomerQuery CustomerQueryRq = requestMsgSet.AppendCustomerQueryRq();
                // The lookup is by ListID, not by name, and does not use the shared name filters.
                CustomerQueryRq.ORCustomerListQuery.ListIDList.Add(sId);
                CustomerQueryRq.IncludeRetElementList.Add(XML_ELEMENT_FULLNAME);
                CustomerQueryRq.IncludeRetElementList.Add(XML_ELEMENT_COMPANYNAME);

                Interop.QBFC15.IMsgSetResponse responseMsgSet = doRequests(requestMsgSet);
                // GetResponse extracts the response for this single query from the set.
                // ResponseHasDetail decides whether a Detail payload is present before the cast
                // below.
                Interop.QBFC15.IResponse response = GetResponse(responseMsgSet);

                if (ResponseHasDetail(response))
                {
                    // Detail is cast to ICustomerRetList because the request contained a customer
                    // query. The variable names say vendor but hold customer records.
                    Interop.QBFC15.ICustomerRetList vendorRetList = (Interop.QBFC15.ICustomerRetList)response.Detail;
                    if (vendorRetList != null)
                    {
                        // The loop stops at the first usable entry. If entry 0 has a null
                        // CompanyName and entry 1 has one, entry 1's value is returned.
                        for (int i = 0; i < vendorRetList.Count; i++)
                        {
                            // An exception while reading one entry is swallowed and the loop moves
                            // to the next index, so a single bad record yields an empty result or
                            // a later entry's value instead of an error.
                            try
                            {
                                Interop.QBFC15.ICustomerRet vendorRet = vendorRetList.GetAt(i);
                                if (vendorRet != null && vendorRet.CompanyName != null)
                                {
                                    sCompanyName = vendorRet.CompanyName.GetValue().ToString();
                                    break;
                                }
                            }
                            catch
                            {
                                // Ignore;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors outside the per-entry loop close the connection and are rethrown, so the
                // empty-string default is never returned for a failed request.
                CloseConnection();
                throw e;
            }

            // Reached only when the try block completes, and returns either the found company name
            // or the empty default.
            return sCompanyName;
        }
    }
}
