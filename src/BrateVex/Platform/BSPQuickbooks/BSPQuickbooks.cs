/*
 * Declares the private state and fixed strings of the QuickBooks plugin class, which derives from
 * BSPBasePlugin and holds a QBFC15 session manager. The instance fields keep the connection
 * settings, the open-state flags, filter values such as match names, date and number ranges, ship
 * details and sites, lists of transaction ids, and switches for verification and over-shipping.
 * The constants fall into families: framework parameter key names, item, partner and document type
 * codes, match criteria, file open mode and connection type values, qbXML element and attribute
 * names, and composite format strings whose {n} slots take values through string.Format. Since the
 * class is partial, every private member here is reachable from all of its other declarations.
 */
using Interop.QBFC15;
using System;
using System.Collections.Generic;
using System.Linq;
using BrateVex.Platform.BSPPlugin;
using BrateVex.Pub.Integration;
using BrateVex.Pub.Log;

namespace BrateVex.Platform.BSPQuickbooks
{
    /// <summary>
    /// This is the class that contains the implementation for the QuickBooks BSP Plugin.
    /// </summary>
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        #region PRIVATE VARIABLES

        #region OBJECT VARIABLES

        /// <summary>
        /// Logger for the plugin; like every reference-type field here it is null until something
        /// assigns it.
        /// </summary>
        private LogMgr _LogMgr;

        /// <summary>
        /// Company file path kept as text, next to the COMPANYPATH framework key declared below.
        /// </summary>
        private string _sCompanyPath;
        /// <summary>
        /// Connection type and open mode are held as QBFC-style enum types, while the
        /// CONNECTIONTYPE_* and FILEOPENMODE_* constants below hold the same choices as uppercase
        /// strings.
        /// </summary>
        private ENConnectionType _ConnectionType;
        private ENOpenMode _FileMode;

        /// <summary>
        /// QBFC session manager through which requests reach QuickBooks; it is null until created.
        /// </summary>
        private QBSessionManager _sessionMgr;

        /// <summary>
        /// Both flags start false; QBFC opens a connection and begins a session as two separate
        /// steps, so each step gets its own flag.
        /// </summary>
        private bool _bIsConnOpen;
        private bool _bIsSessionOpen;

        /// <summary>
        /// Item and partner type are kept as raw strings; the codes declared for them below are
        /// uppercase words such as INVENTORY or CUSTOMER.
        /// </summary>
        private string _ItemType;
        /// <summary>
        /// Partner type, compared against the PARTNERTYPE_* codes CUSTOMER and VENDOR by value, not
        /// by an enum.
        /// </summary>
        private string _PartnerType;
        //match information
        private string _sMatchSearchString;
        /// <summary>
        /// From and to names of a name range, kept apart from the single search string above; the
        /// match criteria codes below list RANGE beside NONE, STARTSWITH, CONTAINS and ENDSWITH.
        /// </summary>
        private string _sMatchRangeFromName;
        /// <summary>
        /// Upper bound of the name range; as a string it carries no order of its own.
        /// </summary>
        private string _sMatchRangeToName;
        /// <summary>
        /// Criteria code for the name match, held as text rather than an enum.
        /// </summary>
        private string _MatchCriteria;

        //document type
        private string _sDocumentType;

        //document date range
        private string _sDocumentStartDate;
        /// <summary>
        /// Both dates are kept as text, so any format or order check has to happen where they are
        /// parsed; MSG_ERROR_INVALID_DATE_FORMAT and MSG_ERROR_INVALID_DATE_RANGE below word those
        /// two failures.
        /// </summary>
        private string _sDocumentEndDate;

        //document number range
        private string _sDocumentStartNumber;
        /// <summary>
        /// Number bounds are strings; if compared as text, "10" sorts before "9", so numeric order
        /// only holds after conversion.
        /// </summary>
        private string _sDocumentEndNumber;

        //transaction key
        private string _sTransactionKeys;

        //export data
        private string _sExportData;

        //invoice ids (for ApplyPayment process)
        private string _sInvoiceIds;
        /// <summary>
        /// Invoice ids and over-paid invoices are single strings rather than lists; the settle
        /// payment messages below report a missing invoice number, an invoice not found and paying
        /// more than is due.
        /// </summary>
        private string _sInvoicesOverPayed;

        //UDF information
        private string _sUDFName;
        /// <summary>
        /// Value half of the UDF name/value pair; UDF_REPLACE_CHAR and the DataExt constants below
        /// belong to the same custom-field area.
        /// </summary>
        private string _sUDFValue;

        //ship information
        private string _sShipDate;
        /// <summary>
        /// The ship date choices below are Today, Tomorrow, Today and Tomorrow, This Week and
        /// Range; this flag and the two range dates that follow sit with the Range choice, and
        /// MSG_ERROR_NO_SHIPDATE_RANGE is the message for an unfilled range.
        /// </summary>
        private bool _bShipRange;
        /// <summary>
        /// Start and end of the ship date range, held as text like the document dates.
        /// </summary>
        private string _sDhipDateRangeStartDate;
        /// <summary>
        /// End of the ship date range; it has no default other than null.
        /// </summary>
        private string _sDhipDateRangeEndDate;
        /// <summary>
        /// Ship method as text; SHIPVIA is its framework key and ShipMethodRef its qbXML element.
        /// </summary>
        private string _sShipVia;

        //site information
        private string _sSites;

        //split by site information
        private bool _bSplitSite;
        /// <summary>
        /// Interval read under the INTERVAL key; as an int field it is 0 until set, beside the
        /// split-by-site flag keyed by REPORTITEMQUANTITYPERSITE.
        /// </summary>
        private int _iInterval;

        //ship address information
        private string _sShipAddrSearchString;
        /// <summary>
        /// Ship address filter with the same four parts as the name match above: search string,
        /// range from, range to and criteria.
        /// </summary>
        private string _sShipAddrRangeFromName;
        /// <summary>
        /// Upper bound of the ship address range.
        /// </summary>
        private string _sShipAddrRangeToName;
        /// <summary>
        /// Criteria code for the ship address filter.
        /// </summary>
        private string _sShipAddrCriteria;

        #endregion

        #region TXN ID LIST VARIABLES

        /// <summary>
        /// One transaction id list per document kind; each list is null until constructed, so
        /// adding to one first needs a new List&lt;string&gt;.
        /// </summary>
        private List<string> _InvoiceTxnIds;
        /// <summary>
        /// Purchase order transaction ids.
        /// </summary>
        private List<string> _PurchaseOrderTxnIds;
        /// <summary>
        /// Sales order transaction ids.
        /// </summary>
        private List<string> _SalesOrderTxnIds;
        /// <summary>
        /// Credit memo transaction ids.
        /// </summary>
        private List<string> _CreditMemoTxnIds;
        /// <summary>
        /// Inventory report ids, kept like the transaction lists.
        /// </summary>
        private List<string> _InventoryReportTxnIds;
        /// <summary>
        /// Catalog ids.
        /// </summary>
        private List<string> _CatalogTxnIds;
        /// <summary>
        /// Warnings collected as text, kept apart from the id lists above.
        /// </summary>
        private List<string> _QBDataExtModWarningList;
        /// <summary>
        /// List of names, null until created like the lists above.
        /// </summary>
        private List<string> _NameList;

        #endregion

        #region BLANK LIST VARIABLES

        /// <summary>
        /// Product name, country and qbXML major and minor versions; country and the two shorts are
        /// the three inputs QBFC's CreateMsgSetRequest takes, and both shorts are 0 until set.
        /// </summary>
        private string _sProductName;
        /// <summary>
        /// Country code as text.
        /// </summary>
        private string _sCountry;
        /// <summary>
        /// qbXML major version; a short, so it starts at 0.
        /// </summary>
        private short _qbXMLMajorVer;
        /// <summary>
        /// qbXML minor version; also 0 until set.
        /// </summary>
        private short _qbXMLMinorVer;
        /// <summary>
        /// Quantity verification setting as text; the values defined for it below are "Warn if Out
        /// of Stock" and "Error if Out of Stock".
        /// </summary>
        private string _sQuantityVerification;
        /// <summary>
        /// Last account id and transaction type seen, kept as text.
        /// </summary>
        private string _sLastAcctId;
        /// <summary>
        /// Last transaction type, paired with the account id above.
        /// </summary>
        private string _sLastTxnType;
        /// <summary>
        /// Configuration settings object, null until assigned.
        /// </summary>
        private ConfigSettings _oConfigSettings;
        /// <summary>
        /// General split switch, separate from _bSplitSite above; false by default.
        /// </summary>
        private bool _blnSplit;
        /// <summary>
        /// Auto-fulfil flag for non-inventory items, keyed by AUTOFULFILLNONINVENTORY; false by
        /// default.
        /// </summary>
        private bool _bAutoFulNonInventory;
        /// <summary>
        /// Over-ship switches; MSG_ERROR_OVERSHIP_ADDITIONAL_ITEM is the message for items missing
        /// from the sales order while this option is off.
        /// </summary>
        private bool _bAllowOverShipAdditionalItems;
        /// <summary>
        /// Over-ship switch for additional discount items, keyed by
        /// ALLOWOVERSHIPADDITIONALDISCOUNTITEMS.
        /// </summary>
        private bool _bAllowOverShipAdditionalDiscountItems;

        #endregion

        #region CONSTANTS

        #region ASSEMBLY CONSTANTS

        /// <summary>
        /// Composite format with one slot; the version text goes into {0}.
        /// </summary>
        private const string INTEGRATION_VERSION = "Quickbooks Integration version: {0}";

        #endregion

        #region FRAMEWORK PARAMETER NODE LOGIC CONSTANTS

        //these constants are the key names for all of the necessary framework parameter nodes

        private const string FRAMEWORK_PARAM_COMPANYPATH = "COMPANYPATH";
        /// <summary>
        /// Top-level keys are single words, while grouped settings below use a dotted PARENT.CHILD
        /// form such as MATCHNAME.VALUE.
        /// </summary>
        private const string FRAMEWORK_PARAM_CONNECTIONTYPE = "CONNECTIONTYPE";
        /// <summary>
        /// Key for the file open mode; its values are the FILEOPENMODE_* strings.
        /// </summary>
        private const string FRAMEWORK_PARAM_FILEOPENMODE = "FILEOPENMODE";
        /// <summary>
        /// Key for the item type; its values are the ITEMTYPE_* codes.
        /// </summary>
        private const string FRAMEWORK_PARAM_ITEMTYPE = "ITEMTYPE";
        /// <summary>
        /// Key for the partner type; its values are the PARTNERTYPE_* codes.
        /// </summary>
        private const string FRAMEWORK_PARAM_PARTNERTYPE = "PARTNERTYPE";

        // Match information constants
        private const string FRAMEWORK_PARAM_MATCH_SEARCHSTRING = "MATCHNAME.VALUE";
        /// <summary>
        /// All four match keys share the MATCHNAME prefix: VALUE, RANGEFROM, RANGETO and CRITERIA.
        /// </summary>
        private const string FRAMEWORK_PARAM_MATCH_RANGE_FROMNAME = "MATCHNAME.RANGEFROM";
        /// <summary>
        /// Upper bound key for the name range.
        /// </summary>
        private const string FRAMEWORK_PARAM_MATCH_RANGE_TONAME = "MATCHNAME.RANGETO";
        /// <summary>
        /// Criteria key; its values are the MATCHCRITERIA_* codes.
        /// </summary>
        private const string FRAMEWORK_PARAM_MATCHCRITERIA = "MATCHNAME.CRITERIA";

        //document type constants
        private const string FRAMEWORK_PARAM_DOCUMENT_TYPE = "DOCUMENTTYPE";

        //document date range constants
        private const string FRAMEWORK_PARAM_DOCUMENT_STARTDATE = "DOCUMENTDATE.STARTDATE";
        /// <summary>
        /// Date range keys share the DOCUMENTDATE prefix with STARTDATE and ENDDATE children.
        /// </summary>
        private const string FRAMEWORK_PARAM_DOCUMENT_ENDDATE = "DOCUMENTDATE.ENDDATE";

        //document number range constants
        private const string FRAMEWORK_PARAM_DOCUMENT_STARTNUMBER = "DOCUMENTNUMBER.RANGEFROM";
        /// <summary>
        /// Number range keys reuse the RANGEFROM and RANGETO child names of the match keys under
        /// DOCUMENTNUMBER.
        /// </summary>
        private const string FRAMEWORK_PARAM_DOCUMENT_ENDNUMBER = "DOCUMENTNUMBER.RANGETO";

        //transaction key constants
        private const string FRAMEWORK_PARAM_TRANSACTIONKEY = "TRANSACTIONKEY";

        //export data
        private const string FRAMEWORK_PARAM_EXPORTDATA = "EXPORTDATA";

        //price verification constants
        private const string FRAMEWORK_PARAM_PRICE_VERIFICATION = "PRICEVERIFICATION";

        //quantity verification constants
        private const string FRAMEWORK_PARAM_QUANTITY_VERIFICATION = "QUANTITYVERIFICATION";

        //bill constants
        private const string FRAMEWORK_PARAM_BILLTYPE = "BILLDOCUMENTTYPE";

        // customer verification when export
        private const string FRAMEWORK_PARAM_ENABLE_CUSTOMER_CREATION_ON_EXPORT = "ENABLECUSTOMERCREATIONONEXPORT";
        /// <summary>
        /// Two export-time customer switches, one for creating a missing customer and one for
        /// verifying it.
        /// </summary>
        private const string FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT = "CUSTOMERVERIFICATIONONEXPORT";

        //auto fulfill non-inventory
        private const string FRAMEWORK_PARAM_AUTO_FUL_NON_INVENTORY = "AUTOFULFILLNONINVENTORY";

        //over ship
        private const string FRAMEWORK_PARAM_ALLOW_OVERSHIP_ADDITIONAL_ITEMS = "ALLOWOVERSHIPADDITIONALITEMS";
        /// <summary>
        /// The two over-ship keys differ only by the DISCOUNT word inside the second.
        /// </summary>
        private const string FRAMEWORK_PARAM_ALLOW_OVERSHIP_ADDITIONAL_DISCOUNT_ITEMS = "ALLOWOVERSHIPADDITIONALDISCOUNTITEMS";

        //UDF constants
        private const string FRMMEWORK_PARAM_UDFNAME = "UDFNAME";
        /// <summary>
        /// Key for the UDF value, paired with UDFNAME above.
        /// </summary>
        private const string FRMMEWORK_PARAM_UDFVALUE = "UDFVALUE";

        //ship information constants
        private const string FRAMEWORK_PARAM_SHIPDATE = "SHIPDATE";
        /// <summary>
        /// Ship date choices are mixed-case phrases, unlike the uppercase keys; an exact,
        /// case-sensitive comparison with "today" would not match "Today".
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPDATE_TODAY = "Today";
        /// <summary>
        /// Ship date choice for the next day.
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPDATE_TOMORROW = "Tomorrow";
        /// <summary>
        /// Combined choice written with spaces, "Today and Tomorrow".
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPDATE_TODAYANDTOMORROW = "Today and Tomorrow";
        /// <summary>
        /// Week choice, written "This Week".
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPDATE_THISWEEK = "This Week";
        /// <summary>
        /// Range choice; when picked, the SHIPDATERANGE keys that follow carry the bounds.
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPDATE_RANGE = "Range";
        /// <summary>
        /// Range bound keys under the SHIPDATERANGE prefix, separate from the SHIPDATE key itself.
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPDATERANGE_STARTDATE = "SHIPDATERANGE.STARTDATE";
        /// <summary>
        /// End date key for the ship date range.
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPDATERANGE_ENDDATE = "SHIPDATERANGE.ENDDATE";

        //ship address information constants
        private const string FRAMEWORK_PARAM_SHIPADDR_SEARCHSTRING = "SHIPADDR.VALUE";
        /// <summary>
        /// Ship address keys mirror the four MATCHNAME keys under the SHIPADDR prefix.
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPADDR_RANGE_FROMNAME = "SHIPADDR.RANGEFROM";
        /// <summary>
        /// Upper bound key for the ship address range.
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPADDR_RANGE_TONAME = "SHIPADDR.RANGETO";
        /// <summary>
        /// Criteria key for the ship address filter.
        /// </summary>
        private const string FRAMEWORK_PARAM_SHIPADDR_CRITERIA = "SHIPADDR.CRITERIA";

        //ship via constants
        private const string FRAMEWORK_PARAM_SHIPVIA = "SHIPVIA";

        //site constants
        private const string FRAMEWORK_PARAM_SITE = "SITE";

        //split by site constants
        private const string FRAMEWORK_PARAM_SPLIT_BY_SITE = "REPORTITEMQUANTITYPERSITE";

        //status severity constants
        private const string FRAMEWORK_STATUS_SEVERITY_WARNING = "Warning";
        /// <summary>
        /// Severity words are capitalised, Warning, Info and Error, and STATUS_OK is a fixed phrase
        /// rather than a code.
        /// </summary>
        private const string FRAMEWORK_STATUS_SEVERITY_INFO = "Info";
        /// <summary>
        /// Severity word for errors.
        /// </summary>
        private const string FRAMEWORK_STATUS_SEVERITY_ERROR = "Error";
        /// <summary>
        /// Fixed status phrase, not a code.
        /// </summary>
        private const string STATUS_OK = "Status OK";

        //Interval constants
        private const string FRAMEWORK_INTERVAL = "INTERVAL";

        //Inventory Type constants
        private const string FRAMEWORK_INVENTORY_TYPE = "INVENTORYTYPE";

        //Pull Record Each Time
        private const string FRAMEWORK_PULL_RECORD_EACH_TIME = "PULLRECORDEACHTIME";

        #endregion

        #region ITEM TYPE CONSTANTS

        //item list types
        private const string ITEMTYPE_ALL = "ALL";
        /// <summary>
        /// ALL above shares its text with DOCUMENTTYPE_ALL and ACCOUNTID_ALL, so these constants
        /// cannot be told apart by value; with ALL there are thirteen item codes.
        /// </summary>
        private const string ITEMTYPE_SERVICE = "SERVICE";
        /// <summary>
        /// Code for non-inventory items.
        /// </summary>
        private const string ITEMTYPE_NONINVENTORY = "NONINVENTORY";
        /// <summary>
        /// Code for other-charge items.
        /// </summary>
        private const string ITEMTYPE_OTHERCHARGE = "OTHERCHARGE";
        /// <summary>
        /// INVENTORY is a prefix of INVENTORYASSEMBLY, so a starts-with test on the shorter code
        /// would also accept the longer one.
        /// </summary>
        private const string ITEMTYPE_INVENTORY = "INVENTORY";
        /// <summary>
        /// Code for inventory assembly items.
        /// </summary>
        private const string ITEMTYPE_INVENTORYASSEMBLY = "INVENTORYASSEMBLY";
        /// <summary>
        /// Code for fixed-asset items.
        /// </summary>
        private const string ITEMTYPE_FIXEDASSET = "FIXEDASSET";
        /// <summary>
        /// Code for subtotal items.
        /// </summary>
        private const string ITEMTYPE_SUBTOTAL = "SUBTOTAL";
        /// <summary>
        /// Code for discount items.
        /// </summary>
        private const string ITEMTYPE_DISCOUNT = "DISCOUNT";
        /// <summary>
        /// Code for payment items.
        /// </summary>
        private const string ITEMTYPE_PAYMENT = "PAYMENT";
        /// <summary>
        /// SALESTAX is likewise a prefix of SALESTAXGROUP.
        /// </summary>
        private const string ITEMTYPE_SALESTAX = "SALESTAX";
        /// <summary>
        /// Code for sales tax group items.
        /// </summary>
        private const string ITEMTYPE_SALESTAXGROUP = "SALESTAXGROUP";
        /// <summary>
        /// Code for group items.
        /// </summary>
        private const string ITEMTYPE_GROUP = "GROUP";

        #endregion

        #region PARTNER TYPE CONSTANTS

        //partner types
        private const string PARTNERTYPE_CUSTOMER = "CUSTOMER";
        /// <summary>
        /// Second of the two partner codes, after CUSTOMER.
        /// </summary>
        private const string PARTNERTYPE_VENDOR = "VENDOR";

        #endregion

        #region DOCUMENT TYPE CONSTANTS

        //QuickBooks document types
        private const string DOCUMENTTYPE_ALL = "ALL";
        /// <summary>
        /// Uppercase document codes without spaces, used as filter values; the display names below
        /// carry spaces instead.
        /// </summary>
        private const string DOCUMENTTYPE_INVOICE = "INVOICE";
        /// <summary>
        /// Code for purchase orders.
        /// </summary>
        private const string DOCUMENTTYPE_PURCHASEORDER = "PURCHASEORDER";
        /// <summary>
        /// Code for sales orders.
        /// </summary>
        private const string DOCUMENTTYPE_SALESORDER = "SALESORDER";
        /// <summary>
        /// Code for credit memos.
        /// </summary>
        private const string DOCUMENTTYPE_CREDITMEMO = "CREDITMEMO";
        /// <summary>
        /// Code for the inventory report.
        /// </summary>
        private const string DOCUMENTTYPE_INVENTORY_REPORT = "INVENTORYREPORT";

        //WSAInvoice node types
        private const string DOCUMENTTYPE_INVOICE_DISPLAY = "Invoice";
        /// <summary>
        /// Display names contain spaces, so sales receipts and sales orders each have two spellings
        /// here: "Sales Receipt" and "Sales Order" beside "SalesReceipt" and "SalesOrder" further
        /// down.
        /// </summary>
        private const string DOCUMENTTYPE_PURCHASEORDER_DISPLAY = "Purchase Order";
        /// <summary>
        /// Display name for sales receipts.
        /// </summary>
        private const string DOCUMENTTYPE_SALESRECEIPTS = "Sales Receipt";
        /// <summary>
        /// Display name for sales orders.
        /// </summary>
        private const string DOCUMENTTYPE_SALESORDER_DISPLAY = "Sales Order";
        /// <summary>
        /// Display name for warehouse shipping advice.
        /// </summary>
        private const string DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_DISPLAY = "Warehouse Shipping Advice";
        /// <summary>
        /// Four short suffix codes attached to the warehouse shipping advice type; their letters
        /// are used as given.
        /// </summary>
        private const string DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_SOI_SUFFIX = "SOI";
        /// <summary>
        /// Second suffix code.
        /// </summary>
        private const string DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_SOPI_SUFFIX = "SOPI";
        /// <summary>
        /// Third suffix code.
        /// </summary>
        private const string DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_SOTPI_SUFFIX = "SOTPI";
        /// <summary>
        /// Fourth suffix code.
        /// </summary>
        private const string DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_STPI_SUFFIX = "STPI";
        /// <summary>
        /// Display name for bills.
        /// </summary>
        private const string DOCUMENTTYPE_BILL_DISPLAY = "Bill";
        /// <summary>
        /// Display name for credit memos.
        /// </summary>
        private const string DOCUMENTTYPE_CREDITMEMO_DISPLAY = "Credit Memo";
        /// <summary>
        /// "Receive Payment" is a display name with no matching uppercase document code above.
        /// </summary>
        private const string DOCUMENTTYPE_RECEIVE_PAYMENT = "Receive Payment";
        /// <summary>
        /// Display name for the inventory report.
        /// </summary>
        private const string DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY = "Inventory Report";
        /// <summary>
        /// Space-free forms, written like qbXML names, next to the display names above.
        /// </summary>
        private const string DOCUMENTTYPE_SR = "SalesReceipt";
        /// <summary>
        /// Space-free form for sales orders.
        /// </summary>
        private const string DOCUMENTTYPE_SO = "SalesOrder";
        /// <summary>
        /// Estimate appears only in this space-free form.
        /// </summary>
        private const string DOCUMENTTYPE_ES = "Estimate";

        #endregion

        #region MATCH CRITERIA CONSTANTS

        //match types
        private const string MATCHCRITERIA_NONE = "NONE";
        /// <summary>
        /// Match criteria codes; NONE sits beside four real modes, so "no filter" is a code of its
        /// own rather than a null.
        /// </summary>
        private const string MATCHCRITERIA_STARTSWITH = "STARTSWITH";
        /// <summary>
        /// Code for a contains match.
        /// </summary>
        private const string MATCHCRITERIA_CONTAINS = "CONTAINS";
        /// <summary>
        /// Code for an ends-with match.
        /// </summary>
        private const string MATCHCRITERIA_ENDSWITH = "ENDSWITH";
        /// <summary>
        /// Code for a range match, the one that uses the from and to names.
        /// </summary>
        private const string MATCHCRITERIA_RANGE = "RANGE";

        #endregion

        #region SDK CONNECTION PROCESSOR CONSTANTS

        //FILE OPEN MODE VALUES

        private const string FILEOPENMODE_DONTCARE = "DONTCARE";
        /// <summary>
        /// The three open mode strings line up with QBFC's ENOpenMode choices for don't-care,
        /// multi-user and single-user.
        /// </summary>
        private const string FILEOPENMODE_MULTIUSER = "MULTIUSER";
        /// <summary>
        /// Single-user open mode.
        /// </summary>
        private const string FILEOPENMODE_SINGLEUSER = "SINGLEUSER";


        //CONNECTION TYPE VALUES
        private const string CONNECTIONTYPE_LOCAL = "LOCAL";
        /// <summary>
        /// Connection strings for local, remote and local with the QuickBooks UI launched, matching
        /// QBFC connection types of the same kinds.
        /// </summary>
        private const string CONNECTIONTYPE_REMOTE = "REMOTE";
        /// <summary>
        /// Local connection that also launches the QuickBooks UI.
        /// </summary>
        private const string CONNECTIONTYPE_LOCALLAUNCHUI = "LOCALLAUNCHUI";

        #endregion

        #region QBXML DOCUMENT CONSTANTS

        //XML ELEMENT NAMES
        private const string XML_ELEMENT_SHIPADDRESS = "ShipAddress";
        /// <summary>
        /// qbXML element names; XML is case-sensitive, so "FullName" must match the tag exactly.
        /// </summary>
        private const string XML_ELEMENT_VENDORADDRESS = "VendorAddress";
        /// <summary>
        /// Element name for FullName.
        /// </summary>
        private const string XML_ELEMENT_FULLNAME = "FullName";
        /// <summary>
        /// Element name for FirstName.
        /// </summary>
        private const string XML_ELEMENT_FIRSTNAME = "FirstName";
        /// <summary>
        /// Element name for LastName.
        /// </summary>
        private const string XML_ELEMENT_LASTNAME = "LastName";
        /// <summary>
        /// Element name for Email.
        /// </summary>
        private const string XML_ELEMENT_EMAIL = "Email";
        /// <summary>
        /// Element name for Phone.
        /// </summary>
        private const string XML_ELEMENT_PHONE = "Phone";
        /// <summary>
        /// Element name for CompanyName.
        /// </summary>
        private const string XML_ELEMENT_COMPANYNAME = "CompanyName";
        /// <summary>
        /// Element name for IsActive.
        /// </summary>
        private const string XML_ELEMENT_ISACTIVE = "IsActive";
        /// <summary>
        /// Element name for Name.
        /// </summary>
        private const string XML_ELEMENT_NAME = "Name";
        /// <summary>
        /// Element name for Item.
        /// </summary>
        private const string XML_ELEMENT_ITEM = "Item";
        /// <summary>
        /// "Ret" is the suffix of response element names such as AccountRet and ItemSitesRet below.
        /// </summary>
        private const string XML_ELEMENT_RET = "Ret";
        /// <summary>
        /// Element name for Parameter.
        /// </summary>
        private const string XML_ELEMENT_PARAMETER = "Parameter";
        /// <summary>
        /// Element name for TxnID.
        /// </summary>
        private const string XML_ELEMENT_TXNID = "TxnID";
        /// <summary>
        /// Element name for CustomerRef.
        /// </summary>
        private const string XML_ELEMENT_CUSTOMEREF = "CustomerRef";
        /// <summary>
        /// Element name for VendorRef.
        /// </summary>
        private const string XML_ELEMENT_VENDORREF = "VendorRef";
        /// <summary>
        /// CustomerAdd is the payload inside the CustomerAddRq request element that follows.
        /// </summary>
        private const string XML_ELEMENT_CUSTOMERADD = "CustomerAdd";
        /// <summary>
        /// Request wrapper element for adding a customer.
        /// </summary>
        private const string XML_ELEMENT_CUSTOMERADDRQ = "CustomerAddRq";
        /// <summary>
        /// Element name for TxnDate.
        /// </summary>
        private const string XML_ELEMENT_TXNDATE = "TxnDate";
        /// <summary>
        /// Element name for TxnType.
        /// </summary>
        private const string XML_ELEMENT_TXNTYPE = "TxnType";
        /// <summary>
        /// Element name for RefNumber.
        /// </summary>
        private const string XML_ELEMENT_REFNUMBER = "RefNumber";
        /// <summary>
        /// Element name for Subtotal.
        /// </summary>
        private const string XML_ELEMENT_SUBTOTAL = "Subtotal";
        /// <summary>
        /// Element name for SalesTaxTotal.
        /// </summary>
        private const string XML_ELEMENT_SALESTAXTOTAL = "SalesTaxTotal";
        /// <summary>
        /// Element name for TotalAmount.
        /// </summary>
        private const string XML_ELEMENT_TOTALAMOUNT = "TotalAmount";
        /// <summary>
        /// Element name for Quantity.
        /// </summary>
        private const string XML_ELEMENT_QUANTITY = "Quantity";

        //Invoice Add Node
        private const string XML_ELEMENT_INVOICEADD = "InvoiceAdd";
        /// <summary>
        /// Invoice lines come as single lines or as group lines, each with its own element.
        /// </summary>
        private const string XML_ELEMENT_INVOICELINEADD = "InvoiceLineAdd";
        /// <summary>
        /// Element name for InvoiceLineGroupAdd.
        /// </summary>
        private const string XML_ELEMENT_INVOICELINEGROUPADD = "InvoiceLineGroupAdd";

        //Bill Add Node
        private const string XML_ELEMENT_ITEMLINEADD = "ItemLineAdd";
        /// <summary>
        /// Bill lines come as item, item group or expense lines.
        /// </summary>
        private const string XML_ELEMENT_ITEMGROUPLINEADD = "ItemGroupLineAdd";
        /// <summary>
        /// Element name for ExpenseLineAdd.
        /// </summary>
        private const string XML_ELEMENT_EXPENSELINEADD = "ExpenseLineAdd";

        //Modify Node
        private const string XML_ELEMENT_BILLADD = "BillAdd";
        /// <summary>
        /// Reference elements name a list entry such as an item or account.
        /// </summary>
        private const string XML_ELEMENT_ITEMREF = "ItemRef";
        /// <summary>
        /// Element name for AccountRef.
        /// </summary>
        private const string XML_ELEMENT_ACCOUNTREF = "AccountRef";
        /// <summary>
        /// Element name for IncomeAccountRef.
        /// </summary>
        private const string XML_ELEMENT_INCOMEACCOUNTREF = "IncomeAccountRef";
        /// <summary>
        /// Element name for DepositToAccountRef.
        /// </summary>
        private const string XML_ELEMENT_DEPOSITTOACCOUNTREF = "DepositToAccountRef";
        /// <summary>
        /// Element name for ItemGroupRef.
        /// </summary>
        private const string XML_ELEMENT_ITEMGROUPREF = "ItemGroupRef";
        /// <summary>
        /// Per the messages below, TxnID and TxnLineID must appear as children of LinkToTxn for a
        /// line to link to its source transaction.
        /// </summary>
        private const string XML_ELEMENT_LINKTOTXN = "LinkToTxn";
        /// <summary>
        /// Element name for TxnLineID.
        /// </summary>
        private const string XML_ELEMENT_TXNLINEID = "TxnLineID";


        /// <summary>
        /// The constant name says APPLIEDPAYMENTADD but its value is "AppliedToTxnAdd"; go by the
        /// value.
        /// </summary>
        private const string XML_ELEMENT_APPLIEDPAYMENTADD = "AppliedToTxnAdd";
        /// <summary>
        /// Request wrapper for adding an invoice.
        /// </summary>
        private const string XML_ELEMENT_INVOICEADDRQ = "InvoiceAddRq";
        /// <summary>
        /// Request wrapper for adding a sales order.
        /// </summary>
        private const string XML_ELEMENT_SALESORDERADDRQ = "SalesOrderAddRq";

        /// <summary>
        /// Request wrapper for adding a bill.
        /// </summary>
        private const string XML_ELEMENT_BILLADDRQ = "BillAddRq";
        /// <summary>
        /// Element name for SalesOrderAdd.
        /// </summary>
        private const string XML_ELEMENT_SALESORDERADD = "SalesOrderAdd";
        /// <summary>
        /// Element name for Rate.
        /// </summary>
        private const string XML_ELEMENT_RATE = "Rate";
        /// <summary>
        /// Element name for SalesOrderLineAdd.
        /// </summary>
        private const string XML_ELEMENT_SALESORDERLINEADD = "SalesOrderLineAdd";
        /// <summary>
        /// qbXML modify requests need the object's current EditSequence, which is why that element
        /// sits in this group.
        /// </summary>
        private const string XML_ELEMENT_BILLMOD = "BillMod";
        /// <summary>
        /// Element name for ItemLineMod.
        /// </summary>
        private const string XML_ELEMENT_ITEMLINEMOD = "ItemLineMod";
        /// <summary>
        /// Element name for ExpenseLineMod.
        /// </summary>
        private const string XML_ELEMENT_EXPENSELINEMOD = "ExpenseLineMod";
        /// <summary>
        /// Same text as XML_ELEMENT_EDITSEQUENCE below; both resolve to "EditSequence".
        /// </summary>
        private const string XML_ELEMENT_EDITSEQ = "EditSequence";

        //Query Rq node
        private const string XML_ELEMENT_ACCOUNTRET = "AccountRet";
        /// <summary>
        /// Element name for PriceLevelRef.
        /// </summary>
        private const string XML_ELEMENT_PRICELEVELREF = "PriceLevelRef";
        /// <summary>
        /// Element name for ListID.
        /// </summary>
        private const string XML_ELEMENT_LISTID = "ListID";
        /// <summary>
        /// Holds the same "EditSequence" text as XML_ELEMENT_EDITSEQ above.
        /// </summary>
        private const string XML_ELEMENT_EDITSEQUENCE = "EditSequence";
        /// <summary>
        /// Element name for ItemQueryRs.
        /// </summary>
        private const string XML_ELEMENT_ITEMQUERYRS = "ItemQueryRs";

        //Cost
        private const string XML_ELEMENT_AMOUNT = "Amount";
        /// <summary>
        /// Element name for Cost, next to Amount above.
        /// </summary>
        private const string XML_ELEMENT_COST = "Cost";

        //SalesReceipts Node
        private const string XML_ELEMENT_SRADDRQ = "SalesReceiptAddRq";
        /// <summary>
        /// Element name for SalesReceiptLineAdd.
        /// </summary>
        private const string XML_ELEMENT_SRLINEADD = "SalesReceiptLineAdd";

        /// <summary>
        /// Element name for PONumber.
        /// </summary>
        private const string XML_ELEMENT_PONUM = "PONumber";
        /// <summary>
        /// The names and values here do not line up: INVRET holds "InvoiceLineRet", INVLINERET
        /// holds "SalesReceiptLineRet", and SOLINEGROUPADD holds "SalesOrderLineGroupRet".
        /// </summary>
        private const string XML_ELEMENT_INVRET = "InvoiceLineRet";
        /// <summary>
        /// Holds "SalesReceiptLineRet".
        /// </summary>
        private const string XML_ELEMENT_INVLINERET = "SalesReceiptLineRet";
        /// <summary>
        /// Element name for CheckNumber.
        /// </summary>
        private const string XML_ELEMENT_CHKNUM = "CheckNumber";
        /// <summary>
        /// Element name for SalesOrderLineRet.
        /// </summary>
        private const string XML_ELEMENT_SOLINERET = "SalesOrderLineRet";
        /// <summary>
        /// Holds a Ret element name despite ADD in its name.
        /// </summary>
        private const string XML_ELEMENT_SOLINEGROUPADD = "SalesOrderLineGroupRet";

        //Estimate
        private const string XML_ELEMENT_ESTIMATEADDRQ = "EstimateAddRq";
        /// <summary>
        /// Estimate request and line elements follow the same Add/Ret pattern as the sales order
        /// ones.
        /// </summary>
        private const string XML_ELEMENT_ESTIMATELINEADD = "EstimateLineAdd";
        /// <summary>
        /// Element name for EstimateLineRet.
        /// </summary>
        private const string XML_ELEMENT_ESLINERET = "EstimateLineRet";
        /// <summary>
        /// Element name for EstimateLineGroupRet.
        /// </summary>
        private const string XML_ELEMENT_ESLINEGROUPADD = "EstimateLineGroupRet";

        //Shipping Date
        private const string XML_ELEMENT_SHIPDATE = "ShipDate";

        //ShipMethodRef
        private const string XML_ELEMENT_SHIPMETHODREF = "ShipMethodRef";

        //ItemSitesRs
        private const string XML_ELEMENT_ITEMSITESRET = "ItemSitesRet";
        /// <summary>
        /// Site elements: the item sites response, inventory site details and references to
        /// inventory and assembly items and to sites.
        /// </summary>
        private const string XML_ELEMENT_INVENTORYSITESRET = "InventorySiteRet";
        /// <summary>
        /// Name says INVENTORYSITEREF but the value is "ItemInventoryRef".
        /// </summary>
        private const string XML_ELEMENT_ITEMINVENTORYSITEREF = "ItemInventoryRef";
        /// <summary>
        /// Element name for ItemInventoryAssemblyRef.
        /// </summary>
        private const string XML_ELEMENT_ITEMINVENTORYASSEMBLYREF = "ItemInventoryAssemblyRef";
        /// <summary>
        /// Element name for InventorySiteRef.
        /// </summary>
        private const string XML_ELEMENT_INVENTORYSITEREF = "InventorySiteRef";

        //Inventory Report
        private const string XML_ELEMENT_DESC = "Desc";
        /// <summary>
        /// Element name for UnitOfMeasure.
        /// </summary>
        private const string XML_ELEMENT_UOM = "UnitOfMeasure";
        /// <summary>
        /// Element name for RatePercent.
        /// </summary>
        private const string XML_ELEMENT_RATE_PERCENT = "RatePercent";
        /// <summary>
        /// Element name for Other1.
        /// </summary>
        private const string XML_ELEMENT_OTHER_1 = "Other1";
        /// <summary>
        /// Element name for Other2.
        /// </summary>
        private const string XML_ELEMENT_OTHER_2 = "Other2";

        //Data Ext
        private const string XML_ELEMENT_DATAEXT = "DataExt";
        /// <summary>
        /// OwnerID, DataExtName and DataExtValue also appear as UDF_OWNERID, UDF_NAME and UDF_VALUE
        /// below with identical text.
        /// </summary>
        private const string XML_ELEMENT_OWNER_ID = "OwnerID";
        /// <summary>
        /// Element name for DataExtName.
        /// </summary>
        private const string XML_ELEMENT_DATAEXT_NAME = "DataExtName";
        /// <summary>
        /// Element name for DataExtValue.
        /// </summary>
        private const string XML_ELEMENT_DATAEXT_VAL = "DataExtValue";

        //Class Name
        private const string XML_ELEMENT_CLASSREF = "ClassRef";

        // sales tax
        private const string XML_ELEMENT_SALESTAXCODEREF = "SalesTaxCodeRef";

        //export data constants
        private const string XML_ELEMENT_TRANSACTION = "Transaction";
        /// <summary>
        /// "Transactions" is the container and "Transaction" the single entry within export data.
        /// </summary>
        private const string XML_ELEMENT_TRANSACTIONS = "Transactions";
        /// <summary>
        /// Element name for TransactionType.
        /// </summary>
        private const string XML_ELEMENT_TRANSACTIONTYPE = "TransactionType";
        /// <summary>
        /// Element name for TransactionKey.
        /// </summary>
        private const string XML_ELEMENT_TRANSACTIONKEY = "TransactionKey";
        /// <summary>
        /// Element name for TransactionID.
        /// </summary>
        private const string XML_ELEMENT_TRANSACTIONID = "TransactionID";
        /// <summary>
        /// Element name for TransactionDate.
        /// </summary>
        private const string XML_ELEMENT_TRANSACTIONDATE = "TransactionDate";
        /// <summary>
        /// Element name for TransactionAmount.
        /// </summary>
        private const string XML_ELEMENT_TRANSACTIONAMOUNT = "TransactionAmount";
        /// <summary>
        /// Element name for CustomerName.
        /// </summary>
        private const string XML_ELEMENT_CUSTOMERNAME = "CustomerName";
        /// <summary>
        /// Element name for PaymentAmount.
        /// </summary>
        private const string XML_ELEMENT_PAYMENT_AMOUNT = "PaymentAmount";
        /// <summary>
        /// Element name for AccountID.
        /// </summary>
        private const string XML_ELEMENT_ACCOUNTID = "AccountID";

        //FRAMEWORK REQUEST/RESPONSE CONSTANTS
        //response node
        private const string FRAMEWORK_RESPONSE_NODE = "TcBspFrameworkResponse";
        /// <summary>
        /// Response nodes: the framework response root, its ResponseStatus child and Status
        /// entries.
        /// </summary>
        private const string RESPONSE_STATUS_NODE = "ResponseStatus";
        /// <summary>
        /// Element name for Status.
        /// </summary>
        private const string STATUS_NODE = "Status";
        /// <summary>
        /// Account id value meaning all accounts; same text as the other ALL codes.
        /// </summary>
        private const string ACCOUNTID_ALL = "ALL";

        //These strings are the attribtue names for the response of status node
        private const string STATUSCODE_ATTRIBUTE = "StatusCode";
        /// <summary>
        /// Status attributes carry severity and message, and the transaction attributes tie a
        /// status to one transaction.
        /// </summary>
        private const string STATUSSEVERITY_ATTRIBUTE = "StatusSeverity";
        /// <summary>
        /// Attribute name for StatusMessage.
        /// </summary>
        private const string STATUSMESSAGE_ATTRIBUTE = "StatusMessage";
        /// <summary>
        /// Attribute name for TransactionType.
        /// </summary>
        private const string TRANSACTIONTYPE_ATTRIBUTE = "TransactionType";
        /// <summary>
        /// Attribute name for TransactionKey.
        /// </summary>
        private const string TRANSACTIONKEY_ATTRIBUTE = "TransactionKey";
        /// <summary>
        /// Attribute name for TransactionID.
        /// </summary>
        private const string TRANSACTIONID_ATTRIBUTE = "TransactionID";

        #endregion

        #region LOGGING MESSAGE CONSTANTS

        //request response logging constants
        private const string MSG_LOG_FRAMEWORK_REQUEST = "Framework Request Xml: {0}";
        /// <summary>
        /// Each takes one slot for the XML text being logged.
        /// </summary>
        private const string MSG_LOG_SDK_REQUEST = "QuickBooks SDK QBXML Request sent for processing: {0}";
        /// <summary>
        /// Log format for the SDK response, with one slot.
        /// </summary>
        private const string MSG_LOG_SDK_RESPONSE = "QuickBooks SDK QBXML Response returned: {0}";

        //transaction/document creation logging constants
        private const string MSG_LOG_START_EXPORT = "Preparing to create a {0} QuickBooks transaction.";

        /// <summary>
        /// One slot for the TxnId being modified.
        /// </summary>
        private const string MSG_LOG_START_MODIFY = "Preparing to modify TxnId {0} Header values.";

        // logging output constants
        private const string MSG_LOG_SALESORDER_REFERENCE_NUMBER = "Sales Order customer reference number found: {0}";
        /// <summary>
        /// This message states the rule that SalesOrderNumber must be an attribute on the
        /// InvoiceAdd node.
        /// </summary>
        private const string MSG_LOG_SALESORDER_REFERENCE_NUMBER_NOTFOUND = "The SalesOrderNumber attribute could not be located. This must be an attribute of the InvoiceAdd xml node.";
        /// <summary>
        /// One slot for the customer reference number being looked up.
        /// </summary>
        private const string MSG_LOG_SALESORDER_IDENTIFIER_LOCATE = "Locating Sales Order QuickBooks unique identifier for customer reference number {0}";
        /// <summary>
        /// Fully invoiced and manually closed are two separate reasons that stop new invoices from
        /// a sales order.
        /// </summary>
        private const string MSG_LOG_SALESORDER_FULLYINVOICED = "The Sales Order is already fully invoiced. No new invoices can be created from this Sales Order.";
        /// <summary>
        /// Message for a manually closed sales order.
        /// </summary>
        private const string MSG_LOG_SALESORDER_MANUALLYCLOSED = "The Sales Order has been manually closed. No new invoices can be created from this Sales Order.";
        /// <summary>
        /// One slot for the located identifier.
        /// </summary>
        private const string MSG_LOG_SALESORDER_IDENTIFIER_FOUND = "Sales Order QuickBooks unique identifier located: {0}";
        /// <summary>
        /// Message when no sales order identifier is found.
        /// </summary>
        private const string MSG_LOG_SALESORDER_IDENTIFIER_NOTFOUND = "Could not locate Sales Order QuickBooks unique identifier.";
        /// <summary>
        /// One slot for the sales order the invoice is based on.
        /// </summary>
        private const string MSG_LOG_SALESORDER_INVOICE_LINK = "Preparing to create a QuickBooks Invoice based on Sales Order {0}";
        /// <summary>
        /// Start, success and failure of linking one invoice line, each with the line in {0}.
        /// </summary>
        private const string MSG_LOG_SALESORDER_INVOICELINE_LINK = "Establishing a new invoice line item link for Sales Order Line: {0}";
        /// <summary>
        /// Success message for one linked invoice line.
        /// </summary>
        private const string MSG_LOG_SALESORDER_INVOICELINE_LINK_SUCCESS = "An invoice line link was successfully created for Sales Order Line: {0}";
        /// <summary>
        /// Failure message for one invoice line link.
        /// </summary>
        private const string MSG_LOG_SALESORDER_INVOICELINE_LINK_FAILURE = "Could not create an invoice link for Sales Order Line: {0}";
        /// <summary>
        /// Message before retrieving sales order lines.
        /// </summary>
        private const string MSG_LOG_SALESORDER_RETRIEVE_DETAIL = "Retrieving line items from the existing QuickBooks Sales Order.";
        /// <summary>
        /// One slot for the line count, for example 3 gives "3 line items found on Sales Order."
        /// </summary>
        private const string MSG_LOG_SALESORDER_LINE_COUNT = "{0} line items found on Sales Order.";
        private const string MSG_LOG_SALESORDER_LINE_DETAIL = "Sales Order Line {0}: TxnID: {1}: TxnLineID: {2}: Item: {3}";
        /// <summary>
        /// Two slots: the source item and the matched link item.
        /// </summary>
        private const string MSG_LOG_LINE_ASSOCIATION_FOUND = "Line item match located. Source Transaction Item: {0}. Link Transaction Item: {1}";
        /// <summary>
        /// Message when no matching line item is found for the source item in {0}.
        /// </summary>
        private const string MSG_LOG_LINE_ASSOCIATION_NOTFOUND = "Could not locate a matching line item in the link transaction for source transaction item {0}. Please verify that the ItemRef node exists and that items in the source and link transactions match.";
        /// <summary>
        /// Message when a LinkToTxn node is absent from a link line.
        /// </summary>
        private const string MSG_LOG_LINKTOTXN_NOTFOUND = "A LinkToTxn node could not be located for one or more line items in the link transaction. This is required to establish a link with the source transaction.";
        /// <summary>
        /// Message when TxnID is absent under LinkToTxn.
        /// </summary>
        private const string MSG_LOG_TXNID_NOTFOUND = "A TxnID node could not be located for one or more line items in the link transaction. This is required to establish a link with the source transaction and must be located as a child of the LinkToTxn node.";
        /// <summary>
        /// Message when TxnLineID is absent under LinkToTxn.
        /// </summary>
        private const string MSG_LOG_TXNLINEID_NOTFOUND = "A TxnLineID node could not be located for one or more line items in the link transaction. This is required to establish a link with the source transaction and must be located as a child of the LinkToTxn node.";
        /// <summary>
        /// States the rule that line order in the link transaction must match the source
        /// transaction.
        /// </summary>
        private const string MSG_LOG_LINE_REORDER = "Reordering line items in the link transaction to match the line sequence on the source transaction. The line sequence must match for the linked transaction to be created.";
        /// <summary>
        /// Message for a sales order fully invoiced on complete shipment.
        /// </summary>
        private const string MSG_LOG_FULL_INVOICED_SO = "Fully Inoviced the Order when order is shipped completely";
        /// <summary>
        /// Message for a purchase order fully billed on complete shipment.
        /// </summary>
        private const string MSG_LOG_FULL_BILLED_PO = "Fully Billed the Order when order is shipped completely";
        /// <summary>
        /// Duplicate 945 lines have their quantities combined, per this message.
        /// </summary>
        private const string MSG_LOG_LINE_COMBINE_QUANTITY = "Checking for duplicate line items on the 945. The quantities for these will be combined.";
        /// <summary>
        /// Message before checking whether the order shipped completely.
        /// </summary>
        private const string MSG_LOG_SALESORDER_SHIPED_COMPLETE = "Checking the order is shipped completely or not.";

        //purchase order export specific constants
        private const string MSG_LOG_PURCHASEORDER_REFERENCE_NUMBER = "Purchase Order reference number found: {0}";
        /// <summary>
        /// Purchase order messages mirror the sales order ones above, with bills in place of
        /// invoices.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_REFERENCE_NUMBER_NOTFOUND = "Could not locate Purchase Order reference number.";
        /// <summary>
        /// One slot for the purchase order reference number.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_IDENTIFIER_LOCATE = "Locating Purchase Order QuickBooks unique identifier for reference number {0}";
        /// <summary>
        /// One slot for the located identifier.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_IDENTIFIER_FOUND = "Purchase Order QuickBooks unique identifier located: {0}";
        /// <summary>
        /// Message when no purchase order identifier is found.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_IDENTIFIER_NOTFOUND = "Could not locate Purchase Order QuickBooks unique identifier.";
        /// <summary>
        /// One slot for the purchase order the bill is based on.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_BILL_LINK = "Preparing to create a QuickBooks Bill based on Purchase Order {0}";
        /// <summary>
        /// Used when no purchase order is found, leading to a stand-alone bill.
        /// </summary>
        private const string MSG_LOG_BILL_CREATE = "A Purchase Order could not be located. Preparing to create a stand alone Bill in QuickBooks.";
        /// <summary>
        /// Message before retrieving purchase order lines.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_RETRIEVE_DETAIL = "Retrieving line items from the existing QuickBooks Purchase Order.";
        /// <summary>
        /// Fully received and manually closed block new bills.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_FULLYRECEIVED = "The Purchase Order is already fully received. No new bills can be created from this Purchase Order.";
        /// <summary>
        /// Message for a manually closed purchase order.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_MANUALLYCLOSED = "The Purchase Order has been manually closed. No new bills can be created from this Purchase Order.";
        /// <summary>
        /// One slot for the purchase order line count.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_LINE_COUNT = "{0} line items found on Purchase Order.";
        /// <summary>
        /// Same four slots as the sales order line detail.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_LINE_DETAIL = "Purchase Order Line {0}: TxnID: {1}: TxnLineID: {2}: Item: {3}";
        /// <summary>
        /// One slot for the purchase order line being linked.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_BILLLINE_LINK = "Establishing a new Bill line item link for Purchase Order Line: {0}";
        /// <summary>
        /// Success message for one linked bill line.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_BILLLINE_LINK_SUCCESS = "A bill line link was successfully created for Purchase Order Line: {0}";
        /// <summary>
        /// Failure message for one bill line link.
        /// </summary>
        private const string MSG_LOG_PURCHASEORDER_BILLLINE_LINK_FAILURE = "Could not create a bill link for Purchase Order Line: {0}";

        //other import export constants
        private const string MSG_LOG_SDK_TRANSACTION_ADD = "Sending transaction add request to the QuickBooks SDK for processing.";
        /// <summary>
        /// Message sent before a custom field modify request.
        /// </summary>
        private const string MSG_LOG_SDK_CUSTOMFIELD_MODIFY = "Sending Custom Field Modify request to the QuickBooks SDK for processing.";
        /// <summary>
        /// One slot for the caller's running context.
        /// </summary>
        private const string MSG_LOG_CONNECTION_CONTEXT = "Establishing a connection with the accounting package. The caller is running in the context: {0}";

        //price/quantity verification logging constants
        private const string MSG_LOG_PRICE_DIFFERENCE = "Price Difference for Item: {0} EDI price: {1} QuickBooks price: {2}";
        /// <summary>
        /// Three slots: item, EDI price and QuickBooks price, or PO price in the second form.
        /// </summary>
        private const string MSG_LOG_PO_PRICE_DIFFERENCE = "Price Difference for Item: {0} EDI price: {1} QuickBooks PO price: {2}";
        /// <summary>
        /// One slot for the item name, quoted in the message.
        /// </summary>
        private const string MSG_LOG_QUANTITY_INSUFICIENT = "Insufficient Inventory for Item '{0}'";

        //create customer
        private const string MSG_LOG_CUSTOMER_CREATED = "Customer '{0}' was successfully created in QuickBooks.";
        /// <summary>
        /// Message for a blank customer full name.
        /// </summary>
        private const string MSG_LOG_CUSTOMER_FULL_NAME_BLANK = "Customer full name is blank.";
        /// <summary>
        /// One slot for the missing customer field.
        /// </summary>
        private const string MSG_LOG_CUSTOMER_CUSTOMER_INFO_BLANK = "Please provide {0} for customer creation.";
        /// <summary>
        /// One slot for the blank FrameworkParameters node name.
        /// </summary>
        private const string MSG_LOG_BSP_NODE_BLANK = "FrameworkParameters node {0} is blank/lost in BSP.";

        //verification logging constants
        private const string MSG_LOG_CUSTOMER_FULL_NAME = "Customer full name: {0}.";
        /// <summary>
        /// Two slots for a field name and its value.
        /// </summary>
        private const string MSG_LOG_CUSTOMER_INFO = "Customer {0}:{1}";
        /// <summary>
        /// Three slots: the QuickBooks customer field and the two export values it differed from.
        /// </summary>
        private const string MSG_LOG_CUSTOMER_INFO_NOT_MATCH = "QuickBooks customer {0} is not same to Export xml: {1}, {2}";
        /// <summary>
        /// Message for a blank export transaction type.
        /// </summary>
        private const string MSG_LOG_EXPORT_TRANSACTION_TYPE_BLANK = "Export transaction type is blank.";
        /// <summary>
        /// One slot for the price verification setting.
        /// </summary>
        private const string MSG_LOG_PRICE_VERIFICATION_SETTING = "Price verification setting: {0}.";
        /// <summary>
        /// Message for a blank price verification setting.
        /// </summary>
        private const string MSG_LOG_PRICE_VERIFICATION_BLANK = "Price verification setting is blank.";
        /// <summary>
        /// One slot for the quantity verification setting.
        /// </summary>
        private const string MSG_LOG_QUANTITY_VERIFICATION_SETTING = "Quantity verification setting: {0}.";
        /// <summary>
        /// Message for a blank quantity verification setting.
        /// </summary>
        private const string MSG_LOG_QUANTITY_VERIFICATION_BLANK = "Quantity verification setting is blank.";
        /// <summary>
        /// One slot for the customer's price level name.
        /// </summary>
        private const string MSG_LOG_PRICE_LEVLE_NAME = "Customer price level name: {0}.";
        /// <summary>
        /// Message for a blank item full name.
        /// </summary>
        private const string MSG_LOG_ITEM_FULL_NAME_BLANK = "Item full name is blank.";
        /// <summary>
        /// One slot for the item full name.
        /// </summary>
        private const string MSG_LOG_ITEM_FULL_NAME = "Item full name: {0}.";
        /// <summary>
        /// Two slots: item name and EDI unit price.
        /// </summary>
        private const string MSG_LOG_EDI_UNIT_PRICE = "Item full name: {0} EDI unit pirce: {1}.";
        /// <summary>
        /// One slot for an item not set up in QuickBooks.
        /// </summary>
        private const string MSG_LOG_ITEM_NOT_SET_IN_QB = "Item full name: {0} is not set up in QuickBooks.";
        /// <summary>
        /// Two slots: item name and QuickBooks unit price.
        /// </summary>
        private const string MSG_LOG_QUICKBOOKS_UNIT_PRICE = "Item full name: {0} QuickBooks unit price: {1}";
        /// <summary>
        /// A literal % follows the third slot, so 10 gives "Discount percent: 10%.".
        /// </summary>
        private const string MSG_LOG_PRICE_LEVLE_FIXED_DISCOUNT = "Price level: {0} Type: {1} Discount percent: {2}%.";
        /// <summary>
        /// Two slots: price level name and type.
        /// </summary>
        private const string MSG_LOG_PRICE_LEVLE_PERITEM_DISCOUNT = "Price level: {0} Type:{1}.";

        //error messages
        private const string MSG_ERROR_INVALID_DATE_FORMAT = "The specified start date: {0}, or end date: {1}, is in an invalid format.";
        /// <summary>
        /// Two slots for the start and end dates that failed parsing or ordering.
        /// </summary>
        private const string MSG_ERROR_INVALID_DATE_RANGE = "The specified start date: {0} is greater than the end date: {1}.";
        /// <summary>
        /// Group items cannot ship partially, so this message calls for manual invoice creation.
        /// </summary>
        private const string MSG_ERROR_SHIP_NOT_COMPLETE = "Group item is not able to be partial-shipped. The invoice needs to be created manually.";
        /// <summary>
        /// Message for items missing from the sales order while over-ship additional items is off.
        /// </summary>
        private const string MSG_ERROR_OVERSHIP_ADDITIONAL_ITEM = "There're items which cannot be located in sales order. Allow overship additional items option is not enabled.";
        /// <summary>
        /// Message for an empty ship date range.
        /// </summary>
        private const string MSG_ERROR_NO_SHIPDATE_RANGE = "Please populate the 'Ship Date Range'.";
        /// <summary>
        /// One slot for the site name that was not recognised.
        /// </summary>
        private const string MSG_ERROR_INVALID_SITE = "Error: Invalid Site '{0}'.";
        /// <summary>
        /// Message when inventory sites are not available.
        /// </summary>
        private const string MSG_ERROR_INVENTORY_SITE_NOT_AVAILABLE = "Error: Inventory Sites are not available. Please make sure Multiple Inventory Sites is enabled in QuickBooks if necessary.";

        //status messages
        private const string MSG_RESPONSE_STATUS = "{0}: {1}";

        //for sdk connection processor

        private const string SDK_CONNECTION_APPNAME = "AllaDex QuickBooks Integration";
        /// <summary>
        /// QBFC connections take an application id and name; these two strings have that shape.
        /// </summary>
        private const string SDK_CONNECTION_APPID = "AllaDex";

        //SDK response modes
        private const string RESPONSE_DATA_MODE_XML = "Xml";
        /// <summary>
        /// Three response data modes: Xml, Native and Raw.
        /// </summary>
        private const string RESPONSE_DATA_MODE_NATIVE = "Native";
        /// <summary>
        /// Raw response data mode.
        /// </summary>
        private const string RESPONSE_DATA_MODE_RAW = "Raw";

        //price verification values
        private const string PRICE_VER_QB_PRICE = "Assign the QuickBooks Unit Price";
        /// <summary>
        /// Price verification choices; the two Validate forms differ only in "QB" versus
        /// "QuickBooks", so both spellings count as the same setting text.
        /// </summary>
        private const string PRICE_VER_EDI_PRICE = "Assign the EDI Unit Price (Warning)";
        /// <summary>
        /// Validate choice written with "QB".
        /// </summary>
        private const string PRICE_VER_VALIDATE = "Validate EDI/QB Price (Error if Different)";
        /// <summary>
        /// Validate choice written with "QuickBooks".
        /// </summary>
        private const string PRICE_VER_VALIDATE2 = "Validate EDI/QuickBooks Price (Error if Different)";

        //quantity verification values
        private const string QUANTITY_WARN_OUT_OF_STOCK = "Warn if Out of Stock";
        /// <summary>
        /// Error variant of the out-of-stock setting, beside the warning one.
        /// </summary>
        private const string QUANTITY_ERR_OUT_OF_STOCK = "Error if Out of Stock";

        //UDF special value to replace
        private const string UDF_REPLACE_CHAR = "_";

        //UDF related constants
        private const string UDF_NODE = "DataExtRet";
        /// <summary>
        /// Custom field names for DataExt records and the DataExtMod request; requestID is an
        /// attribute name, not an element.
        /// </summary>
        private const string UDF_NAME = "DataExtName";
        /// <summary>
        /// Element name for DataExtValue.
        /// </summary>
        private const string UDF_VALUE = "DataExtValue";
        /// <summary>
        /// Attribute name for requestID.
        /// </summary>
        private const string UDF_REQUESTID = "requestID";
        /// <summary>
        /// Element name for OwnerID.
        /// </summary>
        private const string UDF_OWNERID = "OwnerID";
        /// <summary>
        /// Element name for TxnID.
        /// </summary>
        private const string UDF_TXNID = "TxnID";
        /// <summary>
        /// Request wrapper for modifying a custom field.
        /// </summary>
        private const string UDF_DATAEXTMODRQ = "DataExtModRq";
        /// <summary>
        /// Payload element inside the custom field modify request.
        /// </summary>
        private const string UDF_DATAEXTMOD = "DataExtMod";
        /// <summary>
        /// Element name for TxnDataExtType.
        /// </summary>
        private const string UDF_TXNTYPE = "TxnDataExtType";

        /// <summary>
        /// Values for the BILLDOCUMENTTYPE key: item bill, expense bill or both.
        /// </summary>
        private const string VALUE_ITEM_BILL = "Item Bill";
        /// <summary>
        /// Expense bill value.
        /// </summary>
        private const string VALUE_EXPENSE_BILL = "Expense Bill";
        /// <summary>
        /// Combined item and expense bill value.
        /// </summary>
        private const string VALUE_ITEM_EXPENSE_BILL = "Item + Expense Bill";



        #endregion

        #region settle payment message

        /// <summary>
        /// Define messages related to SETTLE PAYMENT business object data type:
        /// </summary>
        /// 
        private const string Invoice_ID_Not_Found = "Invoice# {0} does not exist in QuickBooks.";
        /// <summary>
        /// One slot for the invoice number paid beyond its amount due.
        /// </summary>
        private const string Invoice_ID_Overpayed = "You cannot pay more than the amount due for invoice# {0}.";
        /// <summary>
        /// Message when no invoice number was supplied.
        /// </summary>
        private const string Invoice_Not_Sent = "Invoice Number was not supplied";
        /// <summary>
        /// Lists only the first missing invoice number in {0}.
        /// </summary>
        private const string Invoice_NotFound_TP = "One or more Invoice Numbers were not found for Trading Partner. First Invoice# {0}";
        /// <summary>
        /// Message when the payment amount is not supplied.
        /// </summary>
        private const string Payment_Node_Blank = "Payment Amount not supplied.";

        #endregion settle payment message

        #region blank error message
        /// <summary>
        /// Instance flags rather than constants; both start false.
        /// </summary>
        bool blank;
        /// <summary>
        /// Second flag in this group, false until set.
        /// </summary>
        bool bPaymentMissing;
        #endregion

        #region xml request/response string constants

        /// <summary>
        /// Two slots: a label, then the XML text.
        /// </summary>
        private const string REQUEST_STRING = "{0} xmlRequest : {1}";
        /// <summary>
        /// Response counterpart of the request format, with the same two slots.
        /// </summary>
        private const string RESPONSE_STRING = "{0} xmlResponse : {1}";

        #endregion

        #region used xml/node/attribute constants to reassign for strange BSP node orders
        /// <summary>
        /// Placeholder element and attribute names for reassigning nodes whose order arrives
        /// unexpectedly.
        /// </summary>
        private const string XML_ELEMENT_RENAME = "RenameMe";
        /// <summary>
        /// Attribute that carries the new name.
        /// </summary>
        private const string XML_ATTRIBUTE_RENAME = "NewName";

        #endregion

        #region settings frequently used
        /// <summary>
        /// Setting names; SETTING_UPDATE_ON_DUP_DOCNUM holds a spaced phrase, which reads as a
        /// value of DupDocNumHandle rather than a key.
        /// </summary>
        private const string SETTING_USE_PRTNR_LEVEL = "UsePartnerLevelSettings";
        /// <summary>
        /// Setting name for duplicate document number handling.
        /// </summary>
        private const string SETTING_DUPDOCNUMHANDLE = "DupDocNumHandle";
        /// <summary>
        /// Setting name for the customer price level reference.
        /// </summary>
        private const string SETTING_REFCUSTPRICELVL = "RefCustPriceLvl";
        /// <summary>
        /// Spaced phrase, unlike the single-word setting names around it.
        /// </summary>
        private const string SETTING_UPDATE_ON_DUP_DOCNUM = "Update on Duplicate Document Number";
        /// <summary>
        /// Setting name for the document type created on PO export.
        /// </summary>
        private const string SETTING_DOCTYPECREATIONONPOEXPORT = "DocTypeCreationOnPOExport";
        /// <summary>
        /// Setting name for sales order creation on export.
        /// </summary>
        private const string SETTING_SOCREATIONONEXPORT = "SOCreationOnExport";

        #endregion

        #region constants total 41 chars
        /// <summary>
        /// Length cap of 41 kept next to the FullName element name.
        /// </summary>
        private const int XML_ELEMENT_FULLNAME_MAX_COUNT = 41;
        #endregion
        #endregion

        #endregion
    }
}
