/*
 * Connects a plugin framework to QuickBooks through the QBFC SDK. Each public operation logs the
 * request, resets and reads the request parameters into shared instance fields, and builds QBFC
 * message sets through the private query helpers. It then turns the collected IMsgSetResponse list
 * into framework XML with WriteFrameworkResponseXml. Each query helper opens the connection and
 * begins a session itself, and closes the connection if it throws. Import and export then rework
 * the XML: elements are renamed for custom-field matches or catalog mode, and warnings and errors
 * from exporting are added.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

using BrateVex.Platform.BSPPlugin;
using BrateVex.Pub.Log;

 
using Interop.QBFC15;


namespace BrateVex.Platform.BSPQuickbooks
{
    /// <summary>Implementation of the BSP interface to QuickBooks.</summary>
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        /// <summary>
        /// Starts as "Inventory Report". It is compared with "Catalog" and with
        /// DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY to decide which item-site and item fields are
        /// requested, and whether ItemQueryRs is renamed on import.
        /// </summary>
        private string _sInventoryType = "Inventory Report";
        /// <summary>
        /// Page size passed to MaxReturned on the inventory item query. GetRemainResult keeps
        /// asking for further pages of this size until QuickBooks reports none remaining.
        /// </summary>
        private int _iPullRecordEachTime = 150000;
        private Dictionary<string, InventorySettings> _inventoryItemTypes = new Dictionary<string, InventorySettings>();
        /// <summary>
        /// While this list holds any site, SelectReturnFieldsForInventory leaves out the item-level
        /// quantity totals for the inventory report type.
        /// </summary>
        private List<string> _lstSplitSites = new List<string>();

        #region Operations
        /// <summary>
        /// Local variables are initialized first; only then are the log manager and config settings
        /// objects created for this instance.
        /// </summary>
        public BSPQuickbooks()
        {
            InitializeLocalVariables();
            _LogMgr = new LogMgr();
            _oConfigSettings = new ConfigSettings();
        }

        /// <summary>
        /// Returns the host query response wrapped as framework XML. On the way, it records the
        /// product name and the newest qbXML version the host reports.
        /// </summary>
        public override XmlNode Connect(XmlNode xmlRequest)
        {
            LogTrace(string.Format(REQUEST_STRING, "Connect()", xmlRequest.OuterXml));
            LogTrace(string.Format(INTEGRATION_VERSION, Assembly.GetExecutingAssembly().GetName().Version.ToString()));

            List<IMsgSetResponse> QBResponseList = new List<IMsgSetResponse>();
            try
            {
                // Ends any earlier session before the parameters are read again. DoHostQuery then
                // opens the connection and begins a fresh session.
                EndSession();
                ReadRequestParams(xmlRequest);
                InitializeProductVars();
                QBResponseList.Add(DoHostQuery());

                XmlNode xnoResponse = WriteFrameworkResponseXml(QBResponseList, RESPONSE_DATA_MODE_XML, TransactionMode.None);
                LogTrace(string.Format(RESPONSE_STRING, "Connect()", xnoResponse.OuterXml));
                return xnoResponse;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown to the framework caller. ExportTransactions
                // differs: it turns exceptions into an error response instead.
                LogException(ex);
                throw ex;
            }
        }

        public override void Disconnect()
        {
            try
            {
                // Failures while closing are logged and rethrown, the same as in the other
                // operations.
                CloseConnection();
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Resets the item and name-filter state before ReadRequestParams fills it, so a filter
        /// from an earlier call does not carry over. DoItemQuery may give several responses, which
        /// are all added.
        /// </summary>
        public override XmlNode GetItemList(XmlNode xmlRequest)
        {
            LogTrace(string.Format(REQUEST_STRING, "GetItemList()", xmlRequest.OuterXml));

            List<IMsgSetResponse> QBResponseList = new List<IMsgSetResponse>();
            try
            {
                InitializeItemVars();
                InitializeNameSearchFilterVars();
                ReadRequestParams(xmlRequest);
                QBResponseList.AddRange(DoItemQuery());

                XmlNode xnoResponse = WriteFrameworkResponseXml(QBResponseList, RESPONSE_DATA_MODE_XML, TransactionMode.None);
                LogTrace(string.Format(RESPONSE_STRING, "GetItemList()", xnoResponse.OuterXml));
                return xnoResponse;
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Runs the same vendor or customer query as GetPartnerList, but passes true where
        /// GetPartnerList passes false.
        /// </summary>
        public override XmlNode GetAddressList(XmlNode xmlRequest)
        {
            LogTrace(string.Format(REQUEST_STRING, "GetAddressList()", xmlRequest.OuterXml));

            List<IMsgSetResponse> QBResponseList = new List<IMsgSetResponse>();
            try
            {
                InitializeNameSearchFilterVars();
                ReadRequestParams(xmlRequest);

                // Any partner type other than the vendor constant, including an empty one, runs
                // the customer query.
                if (_PartnerType == PARTNERTYPE_VENDOR)
                {
                    QBResponseList.Add(DoVendorQuery(true));
                }
                else
                {
                    //default as Customer
                    QBResponseList.Add(DoCustomerQuery (true));
                }

                XmlNode xnoResponse = WriteFrameworkResponseXml(QBResponseList, RESPONSE_DATA_MODE_XML, TransactionMode.None);
                LogTrace(string.Format(RESPONSE_STRING, "GetAddressList()", xnoResponse.OuterXml));
                return xnoResponse;
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw ex;
            }
        }

        public override XmlNode GetTransactionList(XmlNode xmlRequest)
        {
            LogTrace(string.Format(REQUEST_STRING, "GetTransactionList()", xmlRequest.OuterXml));
            // The processing mode is read outside the try block, so an exception from
            // GetProcessingMode reaches the caller without being logged here.
            ProcessingMode = GetProcessingMode(xmlRequest);

            List<IMsgSetResponse> QBResponseList = new List<IMsgSetResponse>();
            try
            {
                InitializeNameSearchFilterVars();
                InitializeTransactionVars();
                ReadRequestParams(xmlRequest);

                switch (ProcessingMode)
                {
                    // Catalog mode only validates the inventory site and adds no responses. The
                    // list response is then built from an empty list.
                    case ImportProcessingMode.Catalog:
                        ValidateInventorySite();
                        break;

                    case ImportProcessingMode.Transactions:
                    default:
                        // The document type picks one query. "ALL" runs all four in a fixed order:
                        // invoice, purchase order, sales order, credit memo. A type that matches
                        // no case adds nothing.
                        switch (_sDocumentType)
                        {
                            case DOCUMENTTYPE_INVOICE:
                                QBResponseList.AddRange(DoInvoiceQuery(true));
                                break;
                            case DOCUMENTTYPE_PURCHASEORDER:
                                QBResponseList.AddRange(DoPurchaseOrderQuery(true));
                                break;
                            case DOCUMENTTYPE_SALESORDER:
                                QBResponseList.AddRange(DoSalesOrderQuery(true));
                                break;
                            case DOCUMENTTYPE_CREDITMEMO:
                                QBResponseList.AddRange(DoCreditMemoQuery(true));
                                break;
                            case "ALL":
                                QBResponseList.AddRange(DoInvoiceQuery(true));
                                QBResponseList.AddRange(DoPurchaseOrderQuery(true));
                                QBResponseList.AddRange(DoSalesOrderQuery(true));
                                QBResponseList.AddRange(DoCreditMemoQuery(true));
                                break;
                        }
                        break;
                }

                // Only the transaction list uses the native data mode with TransactionMode.List;
                // the other operations answer in XML mode.
                XmlNode xnoResponse = WriteFrameworkResponseXml(QBResponseList, RESPONSE_DATA_MODE_NATIVE, TransactionMode.List);
                LogTrace(string.Format(RESPONSE_STRING, "GetTransactionList()", xnoResponse.OuterXml));
                return xnoResponse;
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same shape as GetAddressList, passing false to the vendor or customer query.
        /// </summary>
        public override XmlNode GetPartnerList(XmlNode xmlRequest)
        {
            LogTrace(string.Format(REQUEST_STRING, "GetPartnerList()", xmlRequest.OuterXml));

            List<IMsgSetResponse> QBResponseList = new List<IMsgSetResponse>();
            try
            {
                InitializeNameSearchFilterVars();
                ReadRequestParams(xmlRequest);

                if (_PartnerType == PARTNERTYPE_VENDOR)
                {
                    QBResponseList.Add(DoVendorQuery(false));
                }
                else
                {
                    //default as Customer
                    QBResponseList.Add(DoCustomerQuery(false));
                }

                XmlNode xnoResponse = WriteFrameworkResponseXml(QBResponseList, RESPONSE_DATA_MODE_XML, TransactionMode.None);
                LogTrace(string.Format(RESPONSE_STRING, "GetPartnerList()", xnoResponse.OuterXml));
                return xnoResponse;
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Always returns null. The catch block is never reached by the single return.
        /// </summary>
        public override XmlNode GetParameterValues(XmlNode xmlRequest)
        {
            try
            {
                return null;
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// ReadRequestParams fills the transaction-ID lists. Each query below runs only when its
        /// list is not empty, so the response holds only the requested document kinds.
        /// </summary>
        public override XmlNode ImportTransactions(XmlNode xmlRequest)
        {
            LogTrace(string.Format(REQUEST_STRING, "ImportTransactions()", xmlRequest.OuterXml));
            ProcessingMode = GetProcessingMode(xmlRequest);

            List<IMsgSetResponse> QBResponseList = new List<IMsgSetResponse>();
            try
            {
                InitializeTransactionVars();
                ReadRequestParams(xmlRequest);

                switch (ProcessingMode)
                {
                    case ImportProcessingMode.Catalog:
                        // Inventory-report IDs and catalog IDs each trigger the same inventory
                        // parameter read and item query. When both lists are non-empty, the query
                        // runs twice and both response sets are added.
                        if (_InventoryReportTxnIds.Count > 0)
                        {
                            ReadInventoryRequestParams(xmlRequest);
                            QBResponseList.AddRange(DoInventoryReportQuery());
                        }

                        if (_CatalogTxnIds.Count > 0)
                        {
                            ReadInventoryRequestParams(xmlRequest);
                            QBResponseList.AddRange(DoInventoryReportQuery());
                        }
                        break;

                    case ImportProcessingMode.Transactions:
                    default:
                        // Each non-empty ID list adds its document query in the order invoice,
                        // purchase order, sales order, credit memo.
                        if (_InvoiceTxnIds.Count > 0)
                            QBResponseList.AddRange(DoInvoiceQuery(false));

                        if (_PurchaseOrderTxnIds.Count > 0)
                            QBResponseList.AddRange(DoPurchaseOrderQuery(false));

                        if (_SalesOrderTxnIds.Count > 0)
                            QBResponseList.AddRange(DoSalesOrderQuery(false));

                        if (_CreditMemoTxnIds.Count > 0)
                            QBResponseList.AddRange(DoCreditMemoQuery(false));
                        break;
                }

                XmlNode xnoResponse = WriteFrameworkResponseXml(QBResponseList, RESPONSE_DATA_MODE_XML, TransactionMode.Import);

                // Catalog responses go through the catalog-specific custom-field modifier; every
                // other mode uses the general one.
                if (ProcessingMode == ImportProcessingMode.Catalog)
                {
                    xnoResponse = UDF_XmlModifier_Catalog(xnoResponse);
                }
                else
                {
                    xnoResponse = UDF_XmlModifier(xnoResponse);
                }

                // The renaming below happens only when both the custom-field name and the value to
                // look for are set.
                if (!string.IsNullOrEmpty(_sUDFName) && !string.IsNullOrEmpty(_sUDFValue))
                {
                    if (_InvoiceTxnIds.Count > 0)
                    {
                        // Looks only at the first InvoiceRet child whose element name is
                        // _sUDFName. Contains is a substring test, so a value "AB" matches text
                        // "XABY".
                        XmlNode xnoInvNode = xnoResponse.SelectSingleNode("//InvoiceRet/" + _sUDFName);
                        if (xnoInvNode != null && xnoInvNode.InnerText.Contains (_sUDFValue))
                        {
                            XmlDocument xdoResponse = new XmlDocument();
                            xdoResponse.LoadXml (xnoResponse.OuterXml.ToString());
                            // Renames every InvoiceRet tag in the whole response, not just the
                            // matched one. For example, "<InvoiceRet>…</InvoiceRet>" becomes
                            // "<AlternateInvoiceRet>…</AlternateInvoiceRet>". The lookbehind and
                            // lookahead require "<" or "</" directly before the name and ">"
                            // directly after it, so a tag carrying attributes is not matched.
                            xdoResponse.InnerXml = Regex.Replace(xdoResponse.InnerXml, @"(?s)(?<=</?)InvoiceRet(?=>)", "AlternateInvoiceRet");
                            // The document was loaded from an element's OuterXml, which carries no
                            // XML declaration, so FirstChild is the reloaded root element.
                            xnoResponse = xdoResponse.FirstChild;
                        }
                    }

                    if (_CreditMemoTxnIds.Count > 0)
                    {
                        // Same test as for invoices: only the first CreditMemoRet child named
                        // _sUDFName is checked, by substring.
                        XmlNode xnoInvNode = xnoResponse.SelectSingleNode("//CreditMemoRet/" + _sUDFName);
                        if (xnoInvNode != null && xnoInvNode.InnerText.Contains(_sUDFValue))
                        {
                            XmlDocument xdoResponse = new XmlDocument();
                            xdoResponse.LoadXml(xnoResponse.OuterXml.ToString());
                            // Renames every CreditMemoRet open and close tag to
                            // AlternateCreditMemoRet, using the same tag-only pattern as the
                            // invoice case.
                            xdoResponse.InnerXml = Regex.Replace(xdoResponse.InnerXml, @"(?s)(?<=</?)CreditMemoRet(?=>)", "AlternateCreditMemoRet");
                            xnoResponse = xdoResponse.FirstChild;
                        }
                    }
                }

                // Applies only when the inventory type is "Catalog" and the request is in catalog
                // processing mode.
                if (!string.IsNullOrEmpty(_sInventoryType) && _sInventoryType == "Catalog" && ProcessingMode == ImportProcessingMode.Catalog)
                {
                    XmlDocument xdoResponse = new XmlDocument();
                    // A plain text replace on the serialized XML. Every occurrence of the
                    // ItemQueryRs element name, in text content as well as in tags, becomes
                    // "Catalog".
                    xdoResponse.LoadXml(xnoResponse.OuterXml.ToString().Replace(XML_ELEMENT_ITEMQUERYRS, "Catalog"));
                    xnoResponse = xdoResponse.DocumentElement;
                }

                LogTrace(string.Format(RESPONSE_STRING, "ImportTransactions()", xnoResponse.OuterXml));
                return xnoResponse;
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw ex;
            }
        }

        /// <summary>    
        /// A function to export transactions to QuickBooks.
        /// </summary>
        /// <param name="xmlRequest">
        /// <para>Format of the XML Request</para>
        /// <para>  &lt;Request&gt;</para>
        /// <para>    &lt;BSPRequest&gt;</para>
        /// <para>      &lt;?xml version="1.0" encoding="utf-8"?&gt;</para>
        /// <para>      &lt;Transactions&gt;</para>
        /// <para>        &lt;Transaction&gt;</para>
        /// <para>          &lt;!--Transaction information.--&gt;</para>
        /// <para>        &lt;/Transaction&gt;</para>
        /// <para>      &lt;/Transactions&gt;</para>
        /// <para>    &lt;/BSPRequest&gt;</para>
        /// <para>    &lt;Parameters&gt;</para>
        /// <para>      &lt;Parameter&gt;&lt;/Parameter&gt;</para>
        /// <para>    &lt;/Parameters&gt;</para>
        /// <para>  &lt;/Request&gt;</para>
        /// </param>
        /// 
        /// <returns>
        /// <para>Format of the XML Response</para>
        /// <para>  &lt;Response&gt;</para>
        /// <para>    &lt;Status&gt;</para>
        /// <para>      &lt;Code&gt;&lt;/Code&gt;</para>
        /// <para>      &lt;Severity&gt;&lt;/Severity&gt;</para>
        /// <para>      &lt;Message&gt;&lt;/Message&gt;</para>
        /// <para>      &lt;DataMode&gt;&lt;/DataMode&gt;</para>
        /// <para>    &lt;/Status&gt;</para>
        /// <para>    &lt;Data&gt;</para>
        /// <para>    &lt;/Data&gt;</para>
        /// <para>    &lt;Parameters&gt;</para>
        /// <para>      &lt;Parameter&gt;&lt;/Parameter&gt;</para>
        /// <para>    &lt;/Parameters&gt;  </para>
        /// <para>  &lt;/Response&gt;</para>
        /// </returns>
        public override XmlNode ExportTransactions(XmlNode xmlRequest)
        {
            // Each Transaction element is added in document order. Its response, or a null
            // placeholder, goes into one list so WriteFrameworkResponseXml can report the
            // transactions in the same order.
            LogTrace(string.Format(REQUEST_STRING, "ExportTransactions()", xmlRequest.OuterXml));

            List<IMsgSetResponse> QBResponseList = new List<IMsgSetResponse>();
            List<XmlNode> lstInvalidDataList = new List<XmlNode>();
            // Reset on every call, because adding transactions fills this shared field with
            // data-extension warnings that are reported at the end.
            _QBDataExtModWarningList = new List<string>();
            XmlNode xnoResponse = null;

            // CheckAndRenameNodes may rewrite the request in place. The request is logged a second
            // time only when it reports a change.
            if (CheckAndRenameNodes(xmlRequest))
            {
                LogTrace(string.Format(REQUEST_STRING, "Reformatted ExportTransactions()", xmlRequest.OuterXml));
            }

            try
            {
                InitializeTransactionVars();
                ReadRequestParams(xmlRequest);

                // The export payload read by ReadRequestParams is parsed as a node rooted at the
                // Transactions element.
                XmlNode xnoTransactions = StringToXmlNode(_sExportData, XML_ELEMENT_TRANSACTIONS);
                // The "//" path selects Transaction elements at any depth, not only direct
                // children.
                foreach (XmlNode xnoTransaction in xnoTransactions.SelectNodes("//" + XML_ELEMENT_TRANSACTION))
                {
                    List<IMsgSetResponse> tempResponseList = new List<IMsgSetResponse>();

                    string sTransactionType = string.Empty;
                    // A transaction with a missing or empty TransactionType attribute is skipped
                    // and adds no response slot at all.
                    if (!string.IsNullOrEmpty(xnoTransaction.Attributes["TransactionType"]?.Value))
                    {
                        sTransactionType = xnoTransaction.Attributes["TransactionType"].Value;

                        // A fresh temporary list for each transaction keeps the step responses of
                        // one transaction from mixing with those of the next.
                        IMsgSetResponse qbRes = DoTransactionAdd(sTransactionType, xnoTransaction.InnerXml, lstInvalidDataList, ref tempResponseList);
                        // A single response from DoTransactionAdd is used when one is returned.
                        // Otherwise the per-step responses it collected in tempResponseList are
                        // reported instead; when there are none, as for a payment held back for
                        // its invoices, a null slot is added for the receive-payment messages.
                        if (qbRes != null)
                        {
                            QBResponseList.Add(qbRes);
                        }
                        else if (tempResponseList.Count > 0)
                        {
                            tempResponseList.ForEach(response => QBResponseList.Add(response));
                        }
                        else
                        {
                            QBResponseList.Add(null);
                        }
                    }
                }

                xnoResponse = WriteFrameworkResponseXml(QBResponseList, RESPONSE_DATA_MODE_XML, TransactionMode.Export);

                // Warnings are merged into the response first, then the invalid-data errors, each
                // only when its list has entries.
                if (_QBDataExtModWarningList.Count > 0)
                {
                    xnoResponse = IncludeDataExtModWarningResponses(xnoResponse, _QBDataExtModWarningList);
                }

                if (lstInvalidDataList.Count > 0)
                {
                    xnoResponse = IncludeDataExtModErrorResponses(xnoResponse, lstInvalidDataList);
                }

                LogTrace(string.Format(RESPONSE_STRING, "ExportTransactions()", xnoResponse.OuterXml));
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exceptions are not rethrown here. They become an error response with code -1 and
                // the exception message, and responses already collected in this call are not
                // included.
                xnoResponse = WriteFrameworkResponseXml(-1, FRAMEWORK_STATUS_SEVERITY_ERROR, ex.Message, RESPONSE_DATA_MODE_XML, TransactionMode.Export);
            }
            return xnoResponse;
        }
        #endregion

        #region QB SDK Operations
        /// <summary>
        /// Host query. It sets _sProductName and passes the supported qbXML version list to
        /// SetQBXmlLatestVersion when the response carries detail.
        /// </summary>
        private IMsgSetResponse DoHostQuery()
        {
            IBSTRList supportedXMLVersions = null;

            try
            {
                // On success the connection and session stay open for later queries; they are
                // closed only in the catch block.
                OpenConnection();
                BeginSession();

                IMsgSetRequest oMsgSet = GetMsgSetRequest();
                oMsgSet.AppendHostQueryRq();
                IMsgSetResponse oMsgSetResponse = doRequests(oMsgSet);

                IResponse response = GetResponse(oMsgSetResponse);

                if (ResponseHasDetail(response))
                {
                    IHostRet hostRet = (IHostRet)response.Detail;
                    if (hostRet.ProductName != null)
                        _sProductName = hostRet.ProductName.GetValue();
                    if (hostRet.SupportedQBXMLVersionList != null)
                        supportedXMLVersions = hostRet.SupportedQBXMLVersionList;
                    if (supportedXMLVersions != null)
                        SetQBXmlLatestVersion(supportedXMLVersions);
                }

                return oMsgSetResponse;
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Item-site query filtered by site ListIDs. It returns only the site references and the
        /// on-hand, on-purchase-order and on-sales-order quantities.
        /// </summary>
        private IMsgSetResponse DoItemSiteQuery(List<string> lstSites)
        {
            try
            {
                OpenConnection();
                BeginSession();

                IMsgSetRequest oMsgSet = GetMsgSetRequest();
                IItemSitesQuery itemSiteQueryRq = oMsgSet.AppendItemSitesQueryRq();
                itemSiteQueryRq.IncludeRetElementList.Add(XML_ELEMENT_ITEMINVENTORYSITEREF);
                itemSiteQueryRq.IncludeRetElementList.Add(XML_ELEMENT_ITEMINVENTORYASSEMBLYREF);
                itemSiteQueryRq.IncludeRetElementList.Add(XML_ELEMENT_INVENTORYSITEREF);

                // The site location reference is added only for a split inventory report or for
                // the catalog type.
                if ((_blnSplit && _sInventoryType == DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY) || (_sInventoryType == "Catalog"))
                {
                    const string INVENTORY_SITE_LOCATION_REF = "InventorySiteLocationRef";
                    itemSiteQueryRq.IncludeRetElementList.Add(INVENTORY_SITE_LOCATION_REF);
                }

                const string QUANTITYONHAND = "QuantityOnHand";
                const string QUANTITYONPURCHASEORDERS = "QuantityOnPurchaseOrders";
                const string QUANTITYONSALESORDERS = "QuantityOnSalesOrders";

                itemSiteQueryRq.IncludeRetElementList.Add(QUANTITYONHAND);
                itemSiteQueryRq.IncludeRetElementList.Add(QUANTITYONPURCHASEORDERS);
                itemSiteQueryRq.IncludeRetElementList.Add(QUANTITYONSALESORDERS);

                foreach (string siteId in lstSites)
                {
                    itemSiteQueryRq.ORItemSitesQuery.ItemSitesFilter.ORItemSitesFilter.ItemSiteFilter.SiteFilter.ORSiteFilter.ListIDList.Add(siteId);
                }

                return doRequests(oMsgSet);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// This overload filters by site full names and by item values. The item values are added
        /// as full names, not ListIDs. No IncludeRetElementList is set, so all fields come back.
        /// </summary>
        private IMsgSetResponse DoItemSiteQuery(List<string> lstSites, List<string> lstItemIds)
        {
            try
            {
                OpenConnection();
                BeginSession();

                IMsgSetRequest oMsgSet = GetMsgSetRequest();
                IItemSitesQuery itemSiteQueryRq = oMsgSet.AppendItemSitesQueryRq();

                foreach (string siteFullName in lstSites)
                {
                    itemSiteQueryRq.ORItemSitesQuery.ItemSitesFilter.ORItemSitesFilter.ItemSiteFilter.SiteFilter.ORSiteFilter.FullNameList.Add(siteFullName);
                }

                foreach (string itemId in lstItemIds)
                {
                    // Null or empty item entries are skipped so they never become filter values.
                    if (!string.IsNullOrEmpty(itemId))
                    {
                        itemSiteQueryRq.ORItemSitesQuery.ItemSitesFilter.ORItemSitesFilter.ItemSiteFilter.ItemFilter.ORItemFilter.FullNameList.Add(itemId);
                    }
                }

                return doRequests(oMsgSet);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Inventory site query filtered by the given full names. It returns one response for the
        /// whole list.
        /// </summary>
        private IMsgSetResponse DoInventorySiteQuery(List<string> lstSite)
        {
            try
            {
                OpenConnection();
                BeginSession();

                IMsgSetRequest oMsgSet = GetMsgSetRequest();
                IInventorySiteQuery inventorySiteQueryRq = oMsgSet.AppendInventorySiteQueryRq();

                foreach (string sFullName in lstSite)
                {
                    inventorySiteQueryRq.ORInventorySiteQuery.FullNameList.Add(sFullName);
                }

                return doRequests(oMsgSet);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Item query for the inventory report. It starts an iterator, sets the page size and name
        /// filters, and may add a modified-date window; GetRemainResult then collects every page.
        /// </summary>
        private List<IMsgSetResponse> DoInventoryReportQuery()
        {
            try
            {
                OpenConnection();
                BeginSession();

                List<IMsgSetResponse> responseList = new List<IMsgSetResponse>();
                IMsgSetRequest oMsgSet = GetMsgSetRequest();

                IItemQuery itemQueryRq = oMsgSet.AppendItemQueryRq();
                SelectReturnFieldsForInventory(itemQueryRq);
                itemQueryRq.iterator.SetValue(ENiterator.itStart);
                itemQueryRq.ORListQuery.ListFilter.MaxReturned.SetValue(_iPullRecordEachTime);
                SetNameFilters(itemQueryRq.ORListQuery.ListFilter.ORNameFilter, itemQueryRq.ORListQuery.FullNameList);

                // An interval of zero turns the date window off. For example, with _iInterval = 7
                // the window runs from exactly seven days before now up to now.
                if (_iInterval != 0)
                {
                    var todayDate = DateTime.Now;
                    var intervalDate = todayDate.AddDays(_iInterval * -1);
                    itemQueryRq.ORListQuery.ListFilter.FromModifiedDate.SetValue(intervalDate, false);
                    itemQueryRq.ORListQuery.ListFilter.ToModifiedDate.SetValue(todayDate, false);
                }

                GetRemainResult(ref responseList, itemQueryRq, oMsgSet);
                return responseList;
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Restricts the item query to the fields the inventory report needs. The item-level
        /// quantity totals are added only for the catalog type, or for the inventory report when no
        /// site split applies.
        /// </summary>
        private void SelectReturnFieldsForInventory(IItemQuery ItemQuery)
        {
            ItemQuery.IncludeRetElementList.Add(XML_ELEMENT_NAME);
            ItemQuery.IncludeRetElementList.Add(XML_ELEMENT_FULLNAME);
            ItemQuery.IncludeRetElementList.Add("TimeCreated");
            ItemQuery.IncludeRetElementList.Add("TimeModified");
            ItemQuery.IncludeRetElementList.Add(XML_ELEMENT_ISACTIVE);
            ItemQuery.IncludeRetElementList.Add("SalesDesc");
            ItemQuery.IncludeRetElementList.Add("SalesPrice");
            ItemQuery.IncludeRetElementList.Add("IncomeAccountRef");
            ItemQuery.IncludeRetElementList.Add("AverageCost");
            ItemQuery.IncludeRetElementList.Add("SalesOrPurchase");
            ItemQuery.IncludeRetElementList.Add("PurchaseDesc");
            ItemQuery.IncludeRetElementList.Add("PurchaseCost");
            ItemQuery.IncludeRetElementList.Add("PrefVendorRef");
            ItemQuery.IncludeRetElementList.Add("ReOrderPoint");
            ItemQuery.IncludeRetElementList.Add("SalesOrPurchase");
            ItemQuery.IncludeRetElementList.Add("SalesAndPurchase");
            ItemQuery.IncludeRetElementList.Add("ItemInventoryAssemblyLine");
            ItemQuery.IncludeRetElementList.Add("ItemGroupLine");

            if ((_sInventoryType == "Catalog") || (_sInventoryType == DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY && !_bSplitSite && _lstSplitSites.Count == 0))
            {
                ItemQuery.IncludeRetElementList.Add("QuantityOnHand");
                ItemQuery.IncludeRetElementList.Add("QuantityOnOrder");
                ItemQuery.IncludeRetElementList.Add("QuantityOnSalesOrder");
            }

            // Asks QuickBooks to return data extensions with owner ID 0 together with each item.
            ItemQuery.OwnerIDList.Add("0");

            ItemQuery.IncludeRetElementList.Add(UDF_NODE);
        }

        /// <summary>
        /// Sends the request and adds the response, then keeps resending the same message set while
        /// items remain, with the iterator ID and itContinue set. Ibase is dynamic so that any
        /// query exposing iterator and iteratorID can be passed. For example, 320,000 items with a
        /// page size of 150,000 give remaining counts of 170,000, 20,000 and 0, which adds three
        /// responses.
        /// </summary>
        private void GetRemainResult(ref List<IMsgSetResponse> responseList, dynamic Ibase, IMsgSetRequest msgSet)
        {
            IMsgSetResponse msgResponse = doRequests(msgSet);
            responseList.Add(msgResponse);

            IResponse response = GetResponse(msgResponse);

            while (response.iteratorRemainingCount != 0)
            {
                // The iterator ID from the last response must be copied back so QuickBooks
                // continues the same iteration rather than starting over.
                Ibase.iteratorID.SetValue(response.iteratorID);
                Ibase.iterator.SetValue(ENiterator.itContinue);

                msgResponse = doRequests(msgSet);    // Send the request again
                response = GetResponse(msgResponse);
                responseList.Add(msgResponse);
            }
        }

        /// <summary>
        /// Queries all sales tax codes without a filter and returns the single response. The
        /// connection is closed only if the query throws.
        /// </summary>
        private IMsgSetResponse DoTaxQuery()
        {
            try
            {
                OpenConnection();
                BeginSession();

                IMsgSetRequest oMsgSet = GetMsgSetRequest();
                oMsgSet.AppendSalesTaxCodeQueryRq();

                return doRequests(oMsgSet);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }
        #endregion
    }
}
