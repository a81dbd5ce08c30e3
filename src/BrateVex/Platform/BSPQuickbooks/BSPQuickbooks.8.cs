/*
 * Private helpers of the QuickBooks plugin that manage the SDK connection and company-file
 * session, read framework request parameters into instance fields, turn those fields into qbXML
 * query filters, and send and log requests. A caller first runs ReadRequestParams, then
 * ReadInventoryRequestParams, which depends on fields the first one sets. GetMsgSetRequest then
 * opens the connection and session through BeginSession and builds a request set at the chosen
 * qbXML version. Filter helpers such as SetNameFilters and SetTxnDateRangeFilter fill that request
 * from the shared fields, and doRequests sends it and logs both sides. The open flags persist
 * across calls, CloseConnection ends both the session and the connection, and GetItemCost runs its
 * own item query in that same session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Interop.QBFC15;
using BrateVex.Platform.BSPPlugin;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        #region private internal qbSDK_178 methods with local variables (local to this library)

        /// <summary>
        /// Looks up an item's cost by exact full name. It asks QuickBooks for every item whose name
        /// contains sItemFullName, then walks the results and returns the value from the first
        /// entry whose FullName equals it exactly, setting bExistItemInQB. A null or empty name
        /// returns 0.0 at once without opening a session. On success the session is left open for
        /// later calls.
        /// </summary>
        private double GetItemCost(string sItemFullName, out bool bExistItemInQB)
        {
            // The out flag must be assigned before any return; false remains the answer for empty
            // input and for no exact match.
            bExistItemInQB = false;

            string retValue = string.Empty;
            double dValue = 0;

            if (string.IsNullOrEmpty(sItemFullName))
            {
                return 0.0;
            }


            try
            {
                // Opens the connection and the company-file session if they are not already open.
                // GetMsgSetRequest calls BeginSession again, which then does nothing because both
                // open flags are already set.
                BeginSession();

                IMsgSetResponse responseSet;
                IMsgSetRequest requestSet = GetMsgSetRequest(); //when GetMsgSetRequest is called, the accessed variables cause _sessionMgr be open and the target company file is loaded

                // START prepare the request
                var itemquery = requestSet.AppendItemQueryRq();
                // A contains match can return items whose names only embed the wanted text, so
                // asking for 'Bolt' also brings back 'Bolt Large'. The exact FullName checks below
                // pick the right entry.
                itemquery.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcContains);
                itemquery.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(sItemFullName);
                // END prepare the request


                responseSet = doRequests(requestSet);

                IResponse response = GetResponse(responseSet);

                // START process the response                                   
                if (ResponseHasDetail(response))
                {
                    // The list can mix service, non-inventory, other-charge, inventory and
                    // assembly entries, and each kind keeps its cost in a different place.
                    IORItemRetList retList = (IORItemRetList)response.Detail;
                    for(int index = 0; index < retList.Count; ++index)
                    {
                        // Each entry is read inside its own try, so an exception from one entry's
                        // cost fields falls to the empty catch and the loop moves on to the next
                        // entry.
                        try
                        {
                            IORItemRet ret = retList.GetAt(index);

                            switch (ret.ortype)
                            {
                                case ENORItemRet.orirItemServiceRet:
                                    // Service items that carry both sales and purchase data yield
                                    // PurchaseCost. The FullName comparison is ordinal and
                                    // case-sensitive, so 'bolt' does not match an item stored as
                                    // 'Bolt'.
                                    if (ret.ItemServiceRet.FullName.GetValue() == sItemFullName && ret.ItemServiceRet.ORSalesPurchase.SalesAndPurchase != null)
                                    {
                                        if (ret.ItemServiceRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost != null)
                                        {
                                            dValue = ret.ItemServiceRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                                            // just set the price if we find the item
                                            // just because price is blank, might be other "items" with the same name containing prices
                                            bExistItemInQB = true;
                                        }
                                    }
                                    else if (ret.ItemServiceRet.FullName.GetValue() == sItemFullName && ret.ItemServiceRet.ORSalesPurchase.SalesOrPurchase != null)
                                    {
                                        // just set the price if we find the item
                                        // just because price is blank, might be other "items" with the same name containing prices
                                        dValue = ret.ItemServiceRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                        // For the single sales-or-purchase form, the value taken
                                        // is ORPrice.Price, so a price stands in for a purchase
                                        // cost.
                                        bExistItemInQB = true;
                                    }
                                    break;
                                case ENORItemRet.orirItemNonInventoryRet:
                                    if (ret.ItemNonInventoryRet.FullName.GetValue() == sItemFullName)
                                    {
                                        // Non-inventory items read SalesAndPurchase.PurchaseCost
                                        // with no null checks. If any part of that chain throws,
                                        // the empty catch below skips the entry.
                                        dValue = ret.ItemNonInventoryRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                                        bExistItemInQB = true;
                                    }
                                    break;
                                case ENORItemRet.orirItemOtherChargeRet:
                                    // Other-charge items follow the same two forms as service
                                    // items: PurchaseCost when both sales and purchase data exist,
                                    // otherwise the single Price.
                                    if (ret.ItemOtherChargeRet.FullName.GetValue() == sItemFullName && ret.ItemOtherChargeRet.ORSalesPurchase.SalesAndPurchase != null)
                                    {
                                        if (ret.ItemOtherChargeRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost != null)
                                        {
                                            dValue = ret.ItemOtherChargeRet.ORSalesPurchase.SalesAndPurchase.PurchaseCost.GetValue();
                                            // just set the price if we find the item
                                            // just because price is blank, might be other "items" with the same name containing prices
                                            bExistItemInQB = true;

                                        }
                                    }
                                    else if (ret.ItemOtherChargeRet.FullName.GetValue() == sItemFullName && ret.ItemOtherChargeRet.ORSalesPurchase.SalesOrPurchase != null)
                                    {
                                        // just set the price if we find the item
                                        // just because price is blank, might be other "items" with the same name containing prices
                                        dValue = ret.ItemOtherChargeRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                        bExistItemInQB = true;
                                    }
                                    break;

                                // Inventory and assembly items keep PurchaseCost directly on the
                                // item record, not inside an ORSalesPurchase block.
                                case ENORItemRet.orirItemInventoryRet:
                                    if (ret.ItemInventoryRet.FullName.GetValue() == sItemFullName)
                                    {
                                        dValue = ret.ItemInventoryRet.PurchaseCost.GetValue();
                                        bExistItemInQB = true;
                                    }
                                    break;
                                case ENORItemRet.orirItemInventoryAssemblyRet:
                                    if (ret.ItemInventoryAssemblyRet.FullName.GetValue() == sItemFullName)
                                    {
                                        dValue = ret.ItemInventoryAssemblyRet.PurchaseCost.GetValue();
                                        bExistItemInQB = true;
                                    }
                                    break;
                                // Any other item kind yields no cost and leaves the flag false.
                                default:
                                    bExistItemInQB = false;
                                    break;
                            }
                            // The first exact match wins; later entries with the same full name
                            // are never examined.
                            if (bExistItemInQB)
                            {
                                return dValue;
                            }
                        }
                        catch { }
                    }
                }

                // Reached when the response has no detail or no entry matched exactly;
                // bExistItemInQB is still false here.
                return 0.0;
                // END process the response

            } catch (Exception excp)
            {
                // A failure while building, sending or reading the query ends the session and
                // closes the connection before rethrowing, so the next call starts by reopening
                // both.
                CloseConnection();
                throw excp;
            }
        }

        /// <summary>
        /// Works out a unit price from a customer's price level. dicPriceLevel holds either one
        /// percentage, stored under the fixed-percentage type name, or per-item prices keyed by
        /// item full name, and sPriceLevelType says which. With no type, no dictionary or any other
        /// type, the price from GetItemStandardPirce is returned.
        /// </summary>
        private double GetQBsUnitPrice(Dictionary<string, double> dicPriceLevel, string sPriceLevelType, string sItemFullName, out bool bExistItemInQB)
        {
            bExistItemInQB = false;

            // Convert.ToString on an enum value gives the member name, so sPriceLevelType is
            // compared against enum member names rather than numbers.
            string sFixPercntType = Convert.ToString(ENORPriceLevelRet.orplrPriceLevelFixedPercentage);
            string sPerItemType = Convert.ToString(ENORPriceLevelRet.orplrPriceLevelPerItemRetCurrency);


            try
            {
                if (string.IsNullOrEmpty(sPriceLevelType) || dicPriceLevel == null)
                {
                    return GetItemStandardPirce(sItemFullName, out bExistItemInQB);
                }
                else
                {
                    //is customer price level
                    if (sPriceLevelType == sFixPercntType)
                    {
                        // The stored value is a percentage change. A standard price of 40 with 25
                        // becomes 40 * (1 + 25 / 100) = 50, and with -10 it becomes 36. A missing
                        // percentage key throws and is handled by the catch below.
                        return GetItemStandardPirce(sItemFullName, out bExistItemInQB) * (1 + dicPriceLevel[sFixPercntType] / 100);
                    }
                    else if (sPriceLevelType == sPerItemType)
                    {
                        // The flag is set before the lookup. If the item has no entry in the
                        // dictionary, KeyNotFoundException goes to the catch, which reassigns the
                        // flag through GetItemStandardPirce and returns the standard price.
                        bExistItemInQB = true;
                        return dicPriceLevel[sItemFullName];
                    }
                    else
                    {
                        return GetItemStandardPirce(sItemFullName, out bExistItemInQB);
                    }
                }
            }
            catch
            {
                // An exception in either branch above, such as a missing dictionary key, ends here
                // and falls back to the standard price instead of failing the call.
                return GetItemStandardPirce(sItemFullName, out bExistItemInQB);
            }
        }

        #endregion


        #region private local methods

        /// <summary>
        /// Creates a session for a QuickBooks company file with application ID
        /// </summary>
        private void OpenConnection()
        {
            // Connects only once. The flag makes repeated calls cheap and keeps OpenConnection2
            // from being called again on an already connected manager.
            if (_bIsConnOpen != true)
            {
                LogTrace(string.Format(MSG_LOG_CONNECTION_CONTEXT, CallerContext.ToString()));
                
                // Export and Import contexts talk to QuickBooks out of process, and every other
                // caller context uses in-process communication. The mode is applied before
                // OpenConnection2 so that the connection is made with it.
                bool isOutOfProcess = CallerContext == Pub.Integration.Enumerations.CallerContext.Export ||
                    CallerContext == Pub.Integration.Enumerations.CallerContext.Import;
                _sessionMgr.CommunicateOutOfProcess(isOutOfProcess);

                // _ConnectionType comes from InitializeConnectionVars, or from the connection-type
                // request parameter through SetConnectionType.
                _sessionMgr.OpenConnection2(SDK_CONNECTION_APPID, SDK_CONNECTION_APPNAME, _ConnectionType);

                _bIsConnOpen = true;
            }
        }

        /// <summary>
        /// Closes a session for a QuickBooks company file with calling EndSession
        /// </summary>
        private void CloseConnection()
        {
            // The session is ended first because it was begun on this connection. EndSession does
            // nothing when no session is open, so CloseConnection can be called in any state.
            EndSession();

            if (_bIsConnOpen == true)
            {
                _sessionMgr.CloseConnection();
                _bIsConnOpen = false;
            }
        }

        /// <summary>
        /// Opens an existing connection if it isn't already and open QuickBooks company file.
        /// </summary>
        private void BeginSession()
        {
            try
            {
                // The connection is opened before the company file because the manager's
                // BeginSession runs on an open connection. The file is then opened only if no
                // session is open yet.
                if (_bIsConnOpen != true)
                {
                    OpenConnection();
                }

                if (_bIsSessionOpen != true)
                {
                    // _FileMode, set from the request through SetCompanyFileOpenMode, selects
                    // single-user, multi-user or don't-care access.
                    _sessionMgr.BeginSession(_sCompanyPath, _FileMode);
                    _bIsSessionOpen = true;
                }
            }
            catch (Exception e)
            {
                // A failed open leaves the session flag false so the next call retries. The one
                // SDK message about QuickBooks not starting is replaced by one that tells the user
                // what to do, with the original kept as the inner exception. Other errors are
                // rethrown with their stack intact.
                _bIsSessionOpen = false;
                if (e.Message == "Could not start QuickBooks.")
                {
                    throw new Exception("Could not start QuickBooks.  Please open QuickBooks or select the company file under the Integration tab in the Company setup.", e);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Close QuickBooks company file and end the session that was created in BeginSession
        /// </summary>
        private void EndSession()
        {
            if (_bIsSessionOpen == true)
            {
                //close the company file
                _sessionMgr.EndSession();
                _bIsSessionOpen = false;
                // After the path is cleared, a later BeginSession targets whichever company file
                // is currently open, unless ReadRequestParams sets the path again.
                _sCompanyPath = string.Empty;
            }
        }

        /// <summary>
        /// Initializes all the local variables
        /// </summary>
        private void InitializeLocalVariables()
        {
            // Resets every request and connection field to its default. InitializeConnectionVars
            // creates a fresh QBSessionManager and clears both open flags, so afterwards the
            // connection and session count as closed and are opened again by the next
            // BeginSession.
            InitializeConnectionVars();
            InitializeProductVars();
            InitializeItemVars();
            InitializeNameSearchFilterVars();
            InitializeTransactionVars();
        }

        /// <summary>
        /// Initializes all the item related local variables
        /// </summary>
        private void InitializeItemVars()
        {
            // 'ALL' stays the item type until the request's item-type parameter replaces it.
            _ItemType = "ALL";
        }

        /// <summary>
        /// Initializes all the name search filter related local variables
        /// </summary>
        private void InitializeNameSearchFilterVars()
        {
            // With MATCHCRITERIA_NONE and an empty search string, SetNameFilters adds no name
            // filter unless _NameList is set.
            _MatchCriteria = MATCHCRITERIA_NONE;
            _sMatchSearchString = string.Empty;
            _sMatchRangeFromName = string.Empty;
            _sMatchRangeToName = string.Empty;
            _PartnerType = PARTNERTYPE_CUSTOMER;
        }

        /// <summary>
        /// Initializes all the Transaction realted local variables
        /// </summary>
        private void InitializeTransactionVars()
        {
            _sDocumentType = "ALL";
            _sTransactionKeys = string.Empty;
            _sExportData = string.Empty;
            _sDocumentStartDate = string.Empty;
            _sDocumentEndDate = string.Empty;
            _sDocumentStartNumber = string.Empty;
            _sDocumentEndNumber = string.Empty;

            _sLastAcctId = string.Empty;
            _sLastTxnType = string.Empty;
            // Each call creates new, empty transaction ID lists, so IDs collected for one request
            // do not carry into the next.
            _InvoiceTxnIds = new List<string>();
            _PurchaseOrderTxnIds = new List<string>();
            _SalesOrderTxnIds = new List<string>();
            _CreditMemoTxnIds = new List<string>();
            _InventoryReportTxnIds = new List<string>();
            _CatalogTxnIds = new List<string>();
        }

        /// <summary>
        /// Initializes all the Connection variables
        /// </summary>
        private void InitializeConnectionVars()
        {
            _sCompanyPath = string.Empty;   //filepath to QuickBooks company file -- If blank, QuickBooks will connect to the currently open file
            // The defaults are a local QuickBooks Desktop connection and no preferred file mode;
            // request parameters can replace both.
            _ConnectionType = ENConnectionType.ctLocalQBD;
            _FileMode = ENOpenMode.omDontCare;
            _sessionMgr = new QBSessionManager();
            _bIsConnOpen = false;
            _bIsSessionOpen = false;
        }

        /// <summary>
        /// Initializes the product related local variables, which are used to connect the right QuickBooks product
        /// </summary>
        private void InitializeProductVars()
        {
            _sProductName = string.Empty;
            _sCountry = "US";
            // A major version of 0 means no qbXML version has been chosen yet; GetMsgSetRequest
            // then tries version 2.0 and falls back to 6.0.
            _qbXMLMajorVer = 0;
            _qbXMLMinorVer = 0;
        }

        /// <summary>
        /// Read the all the request parameters that sent by the internal framework
        /// </summary>
        /// <param name="xmlRequest">The inout xml</param>
        private void ReadRequestParams(XmlNode xmlRequest)
        {
            LogTrace(string.Format(MSG_LOG_FRAMEWORK_REQUEST, xmlRequest.OuterXml));
            // The '//' path finds the first Parameters element anywhere in the document. Without
            // one the method returns and every field keeps its current value.
            XmlNode nodeParameters = xmlRequest.SelectSingleNode("//Parameters");

            if (nodeParameters == null)
            {
                return;
            }

            if (nodeParameters.HasChildNodes)
            {
                // When the first parameter is typed Configuration, the whole Parameters block is
                // stored in _oConfigSettings as raw XML. The loop below still processes every
                // parameter.
                if (nodeParameters.FirstChild.Attributes["Type"] != null && nodeParameters.FirstChild.Attributes["Type"].Value == "Configuration")
                {
                    _oConfigSettings.Add(nodeParameters.OuterXml, string.Empty, string.Empty);
                }
            }

            foreach (XmlNode node in nodeParameters.ChildNodes)
            {
                // Each child node must carry a Type attribute and a name attribute, or this line
                // throws NullReferenceException. Names lose all spaces and are upper-cased before
                // the switch, so 'Item Type' and 'itemtype' both become 'ITEMTYPE'. Names that
                // match no case are ignored.
                string sType = node.Attributes["Type"].Value;
                string sName = node.Attributes[XML_ELEMENT_NAME].Value;
                string sValue = string.Empty;
                sName = sName.Replace(" ", string.Empty).ToUpper();

                switch (sName)
                {
                    case FRAMEWORK_PARAM_COMPANYPATH:
                        sValue = node.InnerText;
                        _sCompanyPath = sValue;
                        break;
                    case FRAMEWORK_PARAM_CONNECTIONTYPE:
                        sValue = node.InnerText;
                        // Enumerated settings are normalised the same way as names before mapping.
                        // An unrecognised value falls back to the defaults in SetConnectionType
                        // and SetCompanyFileOpenMode.
                        _ConnectionType = SetConnectionType(sValue.Replace(" ", string.Empty).ToUpper());
                        break;
                    case FRAMEWORK_PARAM_FILEOPENMODE:
                        sValue = node.InnerText;
                        _FileMode = SetCompanyFileOpenMode(sValue.Replace(" ", string.Empty).ToUpper());
                        break;
                    case FRAMEWORK_PARAM_ITEMTYPE:
                        sValue = node.InnerText;
                        _ItemType = sValue.Replace(" ", string.Empty).ToUpper();
                        break;
                    case FRAMEWORK_PARAM_PARTNERTYPE:
                        sValue = node.InnerText;
                        // Partner type is only upper-cased; unlike the other enumerated values,
                        // its spaces are kept.
                        _PartnerType = sValue.ToUpper();
                        break;
                    case FRAMEWORK_PARAM_MATCHCRITERIA:
                        sValue = node.InnerText;
                        _MatchCriteria = sValue.Replace(" ", string.Empty).ToUpper();
                        break;
                    case FRAMEWORK_PARAM_MATCH_SEARCHSTRING:
                        sValue = node.InnerText;
                        // Search strings, range names, dates and document numbers are stored
                        // exactly as sent; dates are parsed later, in SetTxnDateRangeFilter.
                        _sMatchSearchString = sValue;
                        break;
                    case FRAMEWORK_PARAM_MATCH_RANGE_FROMNAME:
                        sValue = node.InnerText;
                        _sMatchRangeFromName = sValue;
                        break;
                    case FRAMEWORK_PARAM_MATCH_RANGE_TONAME:
                        sValue = node.InnerText;
                        _sMatchRangeToName = sValue;
                        break;
                    case FRAMEWORK_PARAM_DOCUMENT_TYPE:
                        sValue = node.InnerText;
                        _sDocumentType = sValue.Replace(" ", string.Empty).ToUpper();
                        break;
                    case FRAMEWORK_PARAM_DOCUMENT_STARTDATE:
                        sValue = node.InnerText;
                        _sDocumentStartDate = sValue;
                        break;
                    case FRAMEWORK_PARAM_DOCUMENT_ENDDATE:
                        sValue = node.InnerText;
                        _sDocumentEndDate = sValue;
                        break;
                    case FRAMEWORK_PARAM_DOCUMENT_STARTNUMBER:
                        sValue = node.InnerText;
                        _sDocumentStartNumber = sValue;
                        break;
                    case FRAMEWORK_PARAM_DOCUMENT_ENDNUMBER:
                        sValue = node.InnerText;
                        _sDocumentEndNumber = sValue;
                        break;
                    case FRAMEWORK_PARAM_TRANSACTIONKEY:
                        // Transaction keys use InnerXml so that child markup survives for
                        // ParseTransactionKeyValues. An empty value is stored but not parsed.
                        sValue = node.InnerXml;
                        _sTransactionKeys = sValue;

                        if (_sTransactionKeys != string.Empty)
                        {
                            ParseTransactionKeyValues(_sTransactionKeys);
                        }
                        break;

                    case FRAMEWORK_PARAM_EXPORTDATA:
                        sValue = node.InnerXml;
                        _sExportData = sValue;
                        break;
                    case FRMMEWORK_PARAM_UDFNAME:
                        sValue = node.InnerXml;
                        _sUDFName = sValue;
                        break;
                    case FRMMEWORK_PARAM_UDFVALUE:
                        sValue = node.InnerXml;
                        _sUDFValue = sValue;
                        break;
                    case FRAMEWORK_PARAM_SHIPDATE:
                        sValue = node.InnerXml;
                        _sShipDate = sValue;
                        break;
                    case FRAMEWORK_PARAM_SHIPDATERANGE_STARTDATE:
                        sValue = node.InnerXml;
                        _sDhipDateRangeStartDate = sValue;
                        break;
                    case FRAMEWORK_PARAM_SHIPDATERANGE_ENDDATE:
                        sValue = node.InnerXml;
                        _sDhipDateRangeEndDate = sValue;
                        break;
                    case FRAMEWORK_PARAM_SHIPADDR_CRITERIA:
                        sValue = node.InnerText;
                        _sShipAddrCriteria = sValue.Replace(" ", string.Empty).ToUpper();
                        break;
                    case FRAMEWORK_PARAM_SHIPADDR_SEARCHSTRING:
                        sValue = node.InnerText;
                        _sShipAddrSearchString = sValue;
                        break;
                    case FRAMEWORK_PARAM_SHIPADDR_RANGE_FROMNAME:
                        sValue = node.InnerText;
                        _sShipAddrRangeFromName = sValue;
                        break;
                    case FRAMEWORK_PARAM_SHIPADDR_RANGE_TONAME:
                        sValue = node.InnerText;
                        _sShipAddrRangeToName = sValue;
                        break;
                    case FRAMEWORK_PARAM_SHIPVIA:
                        sValue = node.InnerXml;
                        _sShipVia = sValue;
                        break;
                    case FRAMEWORK_PARAM_SITE:
                        sValue = node.InnerXml;
                        _sSites = sValue;
                        break;
                    case FRAMEWORK_PARAM_SPLIT_BY_SITE:
                        sValue = node.InnerXml;
                        // Boolean.Parse accepts only 'True' or 'False', in any case and with
                        // surrounding whitespace allowed. Any other text, including an empty
                        // value, throws FormatException and stops the parsing of the remaining
                        // parameters.
                        _bSplitSite = Boolean.Parse(sValue);
                        break;
                    case FRAMEWORK_PARAM_AUTO_FUL_NON_INVENTORY:
                        sValue = node.InnerXml;
                        _bAutoFulNonInventory = Boolean.Parse(sValue);
                        break;
                    case FRAMEWORK_INTERVAL:
                        sValue = node.InnerXml;
                        // The interval and records-per-pull values must be whole numbers; their
                        // helpers throw an exception with a user-facing message otherwise.
                        _iInterval= GetCatalogInterval(sValue);
                        break;
                     case FRAMEWORK_INVENTORY_TYPE:
                        sValue = node.InnerXml;
                        _sInventoryType = sValue;
                        break;
                    case FRAMEWORK_PULL_RECORD_EACH_TIME:
                        sValue = node.InnerXml;
                        _iPullRecordEachTime = GetRecordsNum(sValue);
                        break;
                }
            }
        }

        /// <summary>
        /// int.TryParse rejects empty text, decimals such as '2.5' and values beyond Int32, while
        /// '25' gives 25. Zero and negative numbers are accepted.
        /// </summary>
        private int GetRecordsNum(string sParameterValue)
        {
            int iRecordsNum = 0;
            if (!int.TryParse(sParameterValue, out iRecordsNum))
            {
                throw new Exception("Error: Please enter an integer in the 'Pull Record Each Time' textbox.");
            }
            return iRecordsNum;
        }

        /// <summary>
        /// Follows the same rule as GetRecordsNum, with a message naming the day-interval setting;
        /// '7' gives 7 days.
        /// </summary>
        private int GetCatalogInterval(string sParameterValue)
        {
            int iDays = 0;
            if (!int.TryParse(sParameterValue, out iDays))
            {
                throw new Exception("Error: Please enter an integer in the 'Pull Items that have changed within the last X day(s)' textbox.");
            }
            return iDays;
        }

        /// <summary>
        /// remove the timezon from a date and time string
        /// </summary>
        /// <param name="sDateTime"></param>
        /// <returns></returns>
        private string removeTimeZone(string sDateTime)
        {
            // Everything from the first 'GMT' onward is cut, so '10:00:00 GMT+0100' becomes
            // '10:00:00 ' with its trailing space kept. Text without 'GMT' is returned unchanged,
            // and a null argument throws.
            int iIndex = sDateTime.IndexOf("GMT");
            if (iIndex != -1)
            {
                sDateTime = sDateTime.Remove(iIndex);
            }
            return sDateTime;
        }

        /// <summary>
        /// Read the inventory request parameters that sent by the internal framework
        /// </summary>
        /// <param name="xmlRequest">The inout xml</param>
        private void ReadInventoryRequestParams(XmlNode xmlRequest)
        {
            // These are reset on each call so that settings from an earlier request do not leak:
            // the split-site list, the split flag and the five item-type entries. Group items are
            // named by XML_ELEMENT_NAME, the others by XML_ELEMENT_FULLNAME.
            _lstSplitSites.Clear();
            _blnSplit = false;
            _inventoryItemTypes.Clear();
            _inventoryItemTypes.Add("ItemServiceRet", new InventorySettings { NameProperty = XML_ELEMENT_FULLNAME });
            _inventoryItemTypes.Add("ItemNonInventoryRet", new InventorySettings { NameProperty = XML_ELEMENT_FULLNAME });
            _inventoryItemTypes.Add("ItemInventoryRet", new InventorySettings { NameProperty = XML_ELEMENT_FULLNAME });
            _inventoryItemTypes.Add("ItemInventoryAssemblyRet", new InventorySettings { NameProperty = XML_ELEMENT_FULLNAME });
            _inventoryItemTypes.Add("ItemGroupRet", new InventorySettings { NameProperty = XML_ELEMENT_NAME });
            XmlNode nodeItemTypes = xmlRequest.SelectSingleNode("//Parameters/Parameter[@Type='Transactions'][@Name='ItemTypes']");
            XmlNode nodeSplits = xmlRequest.SelectSingleNode("//Parameters/Parameter[@Type='Transactions'][@Name='ReportItemQuantityperSite']");
            // Each setting is found by Type='Transactions' and an exact Name attribute. Sites
            // arrive as one ';'-separated string that is HTML-decoded first. Entries that are
            // blank after trimming are dropped, but kept entries are not trimmed, so 'A; B' gives
            // 'A' and ' B'.
            XmlNode nodeSites = xmlRequest.SelectSingleNode("//Parameters/Parameter[@Type='Transactions'][@Name='Site']");

            // Boolean.Parse throws FormatException unless the trimmed text is True or False.
            if (nodeSplits != null)
                _blnSplit = Boolean.Parse(nodeSplits.InnerText.Trim());

            //empty entries are skipped, an empty site name would fail later
            if (nodeSites != null)
                _lstSplitSites = HTMLDeCode(nodeSites.InnerText.Trim()).Split(';').Where(e => !string.IsNullOrEmpty(e.Trim())).Select(e => e).ToList();

            if (nodeItemTypes != null)            
            {
                // Types are '|'-separated display names such as 'Inventory Assembly'. A value of
                // 'ALL', or one starting with 'ALL ', in any case, skips the narrowing below.
                List<string> itemTypes = nodeItemTypes.InnerText.Split('|').Select(s => s).ToList();
                bool blnIncludeAll = !itemTypes.Any();
                if (!blnIncludeAll)
                    blnIncludeAll = itemTypes.Where(s => s.ToUpper() == "ALL" || s.ToUpper().StartsWith("ALL ")).Any();


                if (!blnIncludeAll)
                {
                    //Turn the include in document flag off first
                    foreach (InventorySettings settings in _inventoryItemTypes.Values)
                        settings.IncludeInDocument = false;

                    // Each listed name has its spaces removed and is wrapped as Item{name}Ret, so
                    // 'Non Inventory' switches ItemNonInventoryRet back on. The key match is
                    // case-sensitive, and names with no matching entry are ignored.
                    foreach (string itemType in itemTypes)
                    {
                        string dictionaryKey = string.Format("Item{0}Ret", itemType.Replace(" ", ""));
                        if (_inventoryItemTypes.ContainsKey(dictionaryKey))
                            _inventoryItemTypes[dictionaryKey].IncludeInDocument = true;
                    }
                }

                // && binds tighter than ||. The block runs when splitting or a site list is
                // requested for the inventory-report display type, or when the Catalog type has
                // sites. _sInventoryType and _sSites come from ReadRequestParams, which must run
                // first.
                if ((_blnSplit || _lstSplitSites.Count > 0) && _sInventoryType == DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY ||
                    (_sInventoryType == "Catalog" && !string.IsNullOrEmpty(_sSites)))
                {
                    //do not export items other than inventory or assembly
                    foreach (KeyValuePair<string, InventorySettings> itemSetting in _inventoryItemTypes)
                    {
                        // Site-level handling keeps only inventory and assembly items, so every
                        // other type is switched off. These two stay on when all types were
                        // requested, or when exactly 'Inventory' or 'Inventory Assembly' appears
                        // in the list. For example, 'Service|Inventory' leaves only
                        // ItemInventoryRet included.
                        if (itemSetting.Key == "ItemInventoryRet" || itemSetting.Key == "ItemInventoryAssemblyRet")
                        {
                            if (blnIncludeAll ||
                                (itemSetting.Key == "ItemInventoryRet" && itemTypes.Contains("Inventory")) ||
                                (itemSetting.Key == "ItemInventoryAssemblyRet" && itemTypes.Contains("Inventory Assembly")))
                                itemSetting.Value.IncludeInDocument = true;
                            else
                                itemSetting.Value.IncludeInDocument = false;
                        }
                        else
                        {
                            itemSetting.Value.IncludeInDocument = false;
                        }
                    }
                }
            }
            else
            {
                //read all the new nodes with new names (legacy, node name had a "-" that caused problems)
                foreach (XmlNode node in xmlRequest.SelectNodes("//Parameters/Parameter[@Type='Transactions']"))
                {
                    // Without an ItemTypes parameter, each Transactions parameter whose name
                    // builds a known key sets that type. The exact text 'True' excludes the type
                    // and any other text includes it.
                    XmlAttribute nodeName = node.Attributes[XML_ELEMENT_NAME];
                    if (nodeName != null)
                    {
                        string key = XML_ELEMENT_ITEM + nodeName.Value + XML_ELEMENT_RET;
                        if (_inventoryItemTypes.ContainsKey(key))
                            _inventoryItemTypes[key].IncludeInDocument = node.InnerText != "True";
                    }
                }
            }
        }

        /// <summary>
        /// It will set QuickBooks company file opening mode
        /// </summary>
        /// <param name="sFileOpenMode">File open mode as string</param>
        /// <returns>File opening mode</returns>
        private ENOpenMode SetCompanyFileOpenMode(string sFileOpenMode)
        {
            // Unknown strings keep the default omDontCare; the caller passes the value with spaces
            // removed and upper-cased.
            ENOpenMode omFileMode = ENOpenMode.omDontCare;

            switch (sFileOpenMode)
            {
                case FILEOPENMODE_DONTCARE:
                    omFileMode = ENOpenMode.omDontCare;
                    break;
                case FILEOPENMODE_MULTIUSER:
                    omFileMode = ENOpenMode.omMultiUser;
                    break;
                case FILEOPENMODE_SINGLEUSER:
                    omFileMode = ENOpenMode.omSingleUser;
                    break;
            }
            return omFileMode;
        }

        /// <summary>
        /// It will set the connection type
        /// </summary>
        /// <param name="sConnectionType">Connection type as string</param>
        /// <returns>Conenction type with enumaration</returns>
        private ENConnectionType SetConnectionType(string sConnectionType)
        {
            // Unrecognised text falls back to a local connection, ctLocalQBD.
            ENConnectionType ctConnType = ENConnectionType.ctLocalQBD;

            switch (sConnectionType)
            {
                case CONNECTIONTYPE_LOCAL:
                    ctConnType = ENConnectionType.ctLocalQBD;
                    break;
                case CONNECTIONTYPE_REMOTE:
                    ctConnType = ENConnectionType.ctRemoteQBD;
                    break;
                case CONNECTIONTYPE_LOCALLAUNCHUI:
                    ctConnType = ENConnectionType.ctLocalQBDLaunchUI;
                    break;
            }

            return ctConnType;
        }

        /// <summary>
        /// It will add the name in NameFilter
        /// </summary>
        /// <param name="Filter">The object of name filter for qbXML</param>
        private void SetNameFilters(IORNameFilter Filter, IBSTRList FullNameList)
        {
            // Uses the shared match fields to fill either the name or name-range part of Filter,
            // or, with no criterion, the exact-name FullNameList. At most one of the two is filled
            // per call.
            if (_MatchCriteria != MATCHCRITERIA_NONE)
            {
                // A starts-with, contains or ends-with criterion with an empty search string is
                // downgraded to NONE in the shared field itself. This call then adds no filter,
                // and later readers of _MatchCriteria see NONE too. Range is exempt because it
                // uses the from and to names instead.
                if (_sMatchSearchString == string.Empty && _MatchCriteria != MATCHCRITERIA_RANGE)
                {
                    _MatchCriteria = MATCHCRITERIA_NONE;
                }
                else
                {
                    switch (_MatchCriteria)
                    {
                        case MATCHCRITERIA_STARTSWITH:
                            Filter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcStartsWith);
                            Filter.NameFilter.Name.SetValue(_sMatchSearchString);
                            break;
                        case MATCHCRITERIA_CONTAINS:
                            Filter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcContains);
                            Filter.NameFilter.Name.SetValue(_sMatchSearchString);
                            break;
                        case MATCHCRITERIA_ENDSWITH:
                            Filter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcEndsWith);
                            Filter.NameFilter.Name.SetValue(_sMatchSearchString);
                            break;
                        case MATCHCRITERIA_RANGE:
                            // Range bounds are set as given, even when one or both are empty.
                            Filter.NameRangeFilter.FromName.SetValue(_sMatchRangeFromName);
                            Filter.NameRangeFilter.ToName.SetValue(_sMatchRangeToName);
                            break;
                    }
                }
            }
            else
            {
                // Without a criterion, an explicit _NameList takes priority; otherwise a non-empty
                // search string is used as one exact full name.
                if (_NameList != null)
                {
                    _NameList.ForEach(e => FullNameList.Add(e));
                }
                else if (_sMatchSearchString != string.Empty)
                {
                    FullNameList.Add(_sMatchSearchString);
                }
            }
        }

        /// <summary>
        /// It will transaction date range with start and end date
        /// </summary>
        /// <param name="TxnDateFilter">The txn date filter object</param>
        private void SetTxnDateRangeFilter(ITxnDateFilter TxnDateFilter)
        {
            // These are the defaults for an open-ended range. DateTime.MinValue is in year 1, so
            // adding 1990 years gives year 1991; DateTime.MaxValue is in year 9999, so subtracting
            // 1000 gives year 8999. A missing start or end uses these bounds.
            DateTime dtModStart = new DateTime();
            DateTime dtModEnd = new DateTime();

            DateTime minDate = DateTime.MinValue;
            dtModStart = minDate.AddYears(1990);

            DateTime maxDate = DateTime.MaxValue;
            dtModEnd = maxDate.AddYears(-1000);

            // When both dates are empty, no date filter is set. Otherwise each given date is
            // parsed with DateTime.Parse under the current culture. A parse failure is rethrown
            // with both raw strings in the message, and a start later than the end throws the
            // range error.
            if (_sDocumentStartDate != string.Empty && _sDocumentEndDate != string.Empty)
            {
                try
                {
                    dtModStart = DateTime.Parse(_sDocumentStartDate);
                    dtModEnd = DateTime.Parse(_sDocumentEndDate);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(MSG_ERROR_INVALID_DATE_FORMAT, _sDocumentStartDate, _sDocumentEndDate), e);
                }

                if (DateTime.Compare(dtModStart, dtModEnd) > 0)
                {
                    throw new Exception(string.Format(MSG_ERROR_INVALID_DATE_RANGE, _sDocumentStartDate, _sDocumentEndDate));
                }
                else
                {
                    TxnDateFilter.FromTxnDate.SetValue(dtModStart);
                    TxnDateFilter.ToTxnDate.SetValue(dtModEnd);
                }
            }
            else if (_sDocumentStartDate == string.Empty && _sDocumentEndDate != string.Empty)
            {
                try
                {
                    // Only the end is given, so the range runs from the year-1991 default up to
                    // it; an end before that default fails the range check.
                    dtModEnd = DateTime.Parse(_sDocumentEndDate);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(MSG_ERROR_INVALID_DATE_FORMAT, _sDocumentStartDate, _sDocumentEndDate), e);
                }

                if (DateTime.Compare(dtModStart, dtModEnd) > 0)
                {
                    throw new Exception(string.Format(MSG_ERROR_INVALID_DATE_RANGE, _sDocumentStartDate, _sDocumentEndDate));
                }
                else
                {
                    TxnDateFilter.FromTxnDate.SetValue(dtModStart);
                    TxnDateFilter.ToTxnDate.SetValue(dtModEnd);
                }
            }
            else if (_sDocumentStartDate != string.Empty && _sDocumentEndDate == string.Empty)
            {
                try
                {
                    // Only the start is given, so the range ends at the year-8999 default.
                    dtModStart = DateTime.Parse(_sDocumentStartDate);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(MSG_ERROR_INVALID_DATE_FORMAT, _sDocumentStartDate, _sDocumentEndDate), e);
                }

                if (DateTime.Compare(dtModStart, dtModEnd) > 0)
                {
                    throw new Exception(string.Format(MSG_ERROR_INVALID_DATE_RANGE, _sDocumentStartDate, _sDocumentEndDate));
                }
                else
                {
                    TxnDateFilter.FromTxnDate.SetValue(dtModStart);
                    TxnDateFilter.ToTxnDate.SetValue(dtModEnd);
                }
            }
        }

        /// <summary>
        /// It will set the reference number with start and end
        /// </summary>
        /// <param name="RefNumberRangeFilter">The reference number range filter object</param>
        private void SetRefNumberRangeFilter(IRefNumberRangeFilter RefNumberRangeFilter)
        {
            // Reference numbers are passed as strings. A missing start becomes '0', and a missing
            // end becomes long.MaxValue as text, '9223372036854775807'. With both empty, no range
            // is set.
            if (_sDocumentStartNumber != string.Empty && _sDocumentEndNumber != string.Empty)
            {
                RefNumberRangeFilter.FromRefNumber.SetValue(_sDocumentStartNumber);
                RefNumberRangeFilter.ToRefNumber.SetValue(_sDocumentEndNumber);
            }
            else if (_sDocumentStartNumber == string.Empty && _sDocumentEndNumber != string.Empty)
            {
                RefNumberRangeFilter.FromRefNumber.SetValue("0");
                RefNumberRangeFilter.ToRefNumber.SetValue(_sDocumentEndNumber);
            }
            else if (_sDocumentStartNumber != string.Empty && _sDocumentEndNumber == string.Empty)
            {
                RefNumberRangeFilter.FromRefNumber.SetValue(_sDocumentStartNumber);
                RefNumberRangeFilter.ToRefNumber.SetValue(Convert.ToString(long.MaxValue));
            }
        }

        /// <summary>
        /// It will add the name in entity filter
        /// </summary>
        /// <param name="entityFilter">The netity filter object</param>
        private void SetTransactionEntityFilter(IEntityFilter entityFilter, string sDocumentType)
        {
            // Runs only when there is a search string or a range criterion. With NONE, the string
            // is used as one exact entity name. With a criterion, the matching customers, or
            // vendors for purchase orders, are fetched first and their names become the entity
            // list.
            if (_sMatchSearchString != string.Empty || _MatchCriteria == MATCHCRITERIA_RANGE)
            {
                if (_MatchCriteria == MATCHCRITERIA_NONE)
                {
                    entityFilter.OREntityFilter.FullNameList.Add(_sMatchSearchString);
                }
                else
                {
                    XmlNodeList oNodeList;
                    if (sDocumentType != DOCUMENTTYPE_PURCHASEORDER)
                    {
                        // The customer or vendor response is serialised to XML and read by XPath:
                        // customers by FullName, vendors by Name.
                        IMsgSetResponse oCustResponseSet = DoCustomerQuery(false);
                        XmlNode oCustResponseNode = StringToXmlNode(oCustResponseSet.ToXMLString(), string.Empty);
                        oNodeList = oCustResponseNode.SelectNodes("//CustomerRet/FullName");
                    }
                    else
                    {
                        IMsgSetResponse oVendResponseSet = DoVendorQuery(false);
                        XmlNode oVendResponseNode = StringToXmlNode(oVendResponseSet.ToXMLString(), string.Empty);
                        oNodeList = oVendResponseNode.SelectNodes("//VendorRet/Name");
                    }
                    if (oNodeList.Count > 0)
                    {
                        foreach (XmlNode node in oNodeList)
                        {
                            entityFilter.OREntityFilter.FullNameList.Add(node.InnerText);
                        }
                    }
                    else
                    {
                        entityFilter.OREntityFilter.FullNameList.Add("-1"); // should return no records in case no match found.
                    }
                }
            }
        }

        /// <summary>
        /// It will trim the unwanted data from Complete response string value
        /// </summary>
        /// <param name="sCompleteResponseXML"></param>
        /// <returns></returns>
        private string TrimQuickbooksResponse(string sCompleteResponseXML)
        {
            // The response string is read with external resolution turned off by the null
            // XmlResolver. ReadStartElement steps past the root's start tag, Read moves to the
            // node that follows, and ReadInnerXml returns that node's content, so the two outer
            // element layers are dropped.
            XmlTextReader xmlReader = new XmlTextReader(sCompleteResponseXML, XmlNodeType.Document, null);
            xmlReader.XmlResolver = null;
            xmlReader.ReadStartElement();
            xmlReader.Read();
            return xmlReader.ReadInnerXml();
        }

        /// <summary>
        /// Set the Quickbooks latest version.
        /// </summary>
        /// <param name="supportedVersions"></param>
        private void SetQBXmlLatestVersion(IBSTRList supportedVersions)
        {
            string latestVersion = string.Empty;
            string maxVersion = string.Empty;
            bool isFound = false;

            // The last entry of supportedVersions is taken as the highest version.
            maxVersion = supportedVersions.GetAt(supportedVersions.Count - 1);

            // Above 15.0, the code looks backward from the second-last entry for exactly '15.0'
            // and uses it if found, otherwise the second-last entry. For example,
            // ['13.0','14.0','15.0','16.0'] gives 15.0 and ['13.0','16.0'] gives 13.0. A highest
            // version of 15.0 or lower is used as it is.
            if (Convert.ToDouble(maxVersion) > Convert.ToDouble("15.0"))
            {
                for (int i = 2; i <= supportedVersions.Count; i++)
                {
                    if (supportedVersions.GetAt(supportedVersions.Count - i) == "15.0")
                    {
                        isFound = true;
                        break;
                    }
                }

                if (isFound)
                {
                    latestVersion = "15.0";
                }
                else
                {
                    latestVersion = supportedVersions.GetAt(supportedVersions.Count - 2);
                }
            }
            else
            {
                latestVersion = maxVersion;
            }

            SetQBXmlMajorMinorVersion(latestVersion);  
        }

        /// <summary>
        /// Set QuickBooks xml major and minor verssion
        /// </summary>
        /// <param name="sVersion">Version in string - eg. 8.0, 9.0</param>
        private void SetQBXmlMajorMinorVersion(string sVersion)
        {
            // '13.0' gives major 13 and minor 0. A string without a '.' has no second part and
            // throws, and a non-numeric part makes short.Parse throw.
            string[] arrVersion = sVersion.Split('.');
            _qbXMLMajorVer = short.Parse(arrVersion[0]);
            _qbXMLMinorVer = short.Parse(arrVersion[1]);
        }

        /// <summary>
        /// It will create the IMsgSetRequest and generate the request to Quickbooks and track the response set with testing.
        /// </summary>
        private IMsgSetRequest GetMsgSetRequest()
        {
            // The connection and session are opened first. Null is returned only if the session
            // flag is still false afterwards, and callers must handle that.
            IMsgSetRequest requestSet = null;

            //open the target QB company file
            BeginSession();

            // If could not open company file, just return empty.
            if (_bIsSessionOpen != true)
                return null;

            // START prepare the request
            if (_qbXMLMajorVer == 0)
            {
                // With no version chosen yet, a 2.0 request set is tried first, and 6.0 is used if
                // creating it throws. Once SetQBXmlMajorMinorVersion has run, that version is used
                // directly, with _sCountry defaulting to US.
                try
                {
                    // Try to send QBXML - Version 2.0.
                    requestSet = _sessionMgr.CreateMsgSetRequest(_sCountry, 2, 0);
                }
                catch
                {
                    // If version 2.0 is not supported then send 6.0
                    requestSet = _sessionMgr.CreateMsgSetRequest(_sCountry, 6, 0);
                }
            }
            else
            {
                requestSet = _sessionMgr.CreateMsgSetRequest(_sCountry, _qbXMLMajorVer, _qbXMLMinorVer);
            }
            // roeContinue makes QuickBooks keep processing the remaining requests in the set after
            // one fails, so each response must be checked for its own status.
            requestSet.Attributes.OnError = ENRqOnError.roeContinue;
            return requestSet;
        }

        /// <summary>
        /// Generate the xml request and track the response xml to log, if the develper enable the log
        /// </summary>
        /// <param name="requestSet">The oqbXML requset</param>
        /// <returns>IMsgSetResponse</returns>
        private IMsgSetResponse doRequests(IMsgSetRequest requestSet)
        {
            // Logs the request XML, sends it through the session manager, then logs the response.
            // A throw from DoRequests skips the response log and propagates to the caller.
            IMsgSetResponse responseSet = null;

            // store request xml
            logRequestSet(requestSet);

            // do request
            responseSet = _sessionMgr.DoRequests(requestSet);

            // store response xml
            logResponseSet(responseSet);

            return responseSet;
        }

        /// <summary>
        /// Generate the xml request and track the response xml to log, if the develper enable the log
        /// </summary>
        /// <param name="xml">The xml request</param>
        /// <returns>IMsgSetResponse</returns>
        private IMsgSetResponse doRequestsXML(string xml)
        {
            // Sends a ready-made qbXML string; unlike doRequests, only the response is logged, not
            // the request.
            IMsgSetResponse responseSet = null;

            // do request
            responseSet = _sessionMgr.DoRequestsFromXMLString(xml);

            // store response xml
            logResponseSet(responseSet);

            return responseSet;
        }

        /// <summary>
        /// It will log the request
        /// </summary>
        /// <param name="requestSet">The oqbXML requset</param>
        private void logRequestSet(IMsgSetRequest requestSet)
        {
            // A null request set is ignored; otherwise the full request XML is serialised on every
            // call and handed to LogTrace.
            if (requestSet != null)
            {
                string requestXml = requestSet.ToXMLString();
                LogTrace(string.Format(MSG_LOG_SDK_REQUEST, requestXml));
            }
        }

        /// <summary>
        /// It will log the response
        /// </summary>
        /// <param name="responseSet">The oqbXML response</param>
        private void logResponseSet(IMsgSetResponse responseSet)
        {
            // A null response set is ignored; otherwise the full response XML is serialised on
            // every call and handed to LogTrace.
            if (responseSet != null)
            {
                string responseXml = responseSet.ToXMLString();
                LogTrace(string.Format(MSG_LOG_SDK_RESPONSE, responseXml));
            }
        }

        #endregion
    }
}
