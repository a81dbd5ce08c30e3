/*
 * Declares the managed view of part of the QBFC15 COM type library. It holds integer-backed enums
 * that tag returned elements, open modes, pending filters, response and request kinds, error
 * handling, transaction kinds and iteration steps, plus two COM interfaces whose read-only
 * properties return further COM interfaces. Nothing here runs logic of its own. Each member is a
 * contract whose identity lies in its TypeIdentifier scope and name, its interface Guid, its enum
 * numbers and its DispIds, so all of these must keep matching the type library. A caller gets an
 * interface such as IAddress from a COM object and reads its properties, each of which hands back
 * another interface rather than a plain value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Interop.QBFC15
{
    /// <summary>
    /// Tells which of the alternative item kinds a returned item holds. Every TypeIdentifier in
    /// this namespace pairs the same scope string with the type's full name; the runtime uses that
    /// pair to treat this enum as equivalent to an identically identified type in another assembly,
    /// so renaming the type or editing either argument breaks that equivalence.
    /// </summary>
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENORItemRet")]
    public enum ENORItemRet
    {
        /// <summary>
        /// orirNA is -1 and sits below every real kind. default(ENORItemRet) is 0, which is
        /// orirItemServiceRet, so an uninitialized field reads as a service item rather than as
        /// orirNA.
        /// </summary>
        orirNA = -1,
        orirItemServiceRet = 0,
        orirItemNonInventoryRet = 1,
        orirItemOtherChargeRet = 2,
        orirItemInventoryRet = 3,
        orirItemInventoryAssemblyRet = 4,
        orirItemFixedAssetRet = 5,
        orirItemSubtotalRet = 6,
        orirItemDiscountRet = 7,
        orirItemPaymentRet = 8,
        orirItemSalesTaxRet = 9,
        orirItemSalesTaxGroupRet = 10,
        /// <summary>
        /// Real kinds run without gaps from 0 to 11, twelve values, so a range check 0 &lt;= v
        /// &amp;&amp; v &lt;= 11 accepts exactly the named kinds and rejects -1.
        /// </summary>
        orirItemGroupRet = 11
    }

    /// <summary>
    /// Same pattern as ENORItemRet with two real kinds. The numbers cross the COM boundary as plain
    /// integers, so a renumbered member would be read as a different kind on the other side.
    /// </summary>
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENORPriceLevelRet")]
    public enum ENORPriceLevelRet
    {
        /// <summary>
        /// As with orirNA, default(ENORPriceLevelRet) is 0 (orplrPriceLevelFixedPercentage), not
        /// this -1 marker, so an unset value is never mistaken for "not available".
        /// </summary>
        orplrNA = -1,
        orplrPriceLevelFixedPercentage = 0,
        orplrPriceLevelPerItemRetCurrency = 1
    }

    /// <summary>
    /// Separates a plain purchase order line (0) from a line group (1), with -1 for neither; the
    /// default value 0 reads as a plain line.
    /// </summary>
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENORPurchaseOrderLineRet")]
    public enum ENORPurchaseOrderLineRet
    {
        orpolrNA = -1,
        orpolrPurchaseOrderLineRet = 0,
        orpolrPurchaseOrderLineGroupRet = 1
    }

    // ENOpenMode
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENOpenMode")]
    public enum ENOpenMode
    {
        /// <summary>
        /// This enum has no -1 member, so default(ENOpenMode) is omSingleUser. Any integer outside
        /// 0..2 cast to this type is a value no member names.
        /// </summary>
        omSingleUser = 0,
        omMultiUser = 1,
        /// <summary>
        /// omDontCare is the highest value, 2; the three modes are contiguous from 0.
        /// </summary>
        omDontCare = 2
    }


    // ENPendingStatus
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENPendingStatus")]
    public enum ENPendingStatus
    {
        /// <summary>
        /// pensAll is 0 and therefore the default, so a filter field that is never assigned asks
        /// for all items rather than a pending subset.
        /// </summary>
        pensAll = 0,
        pensPendingOnly = 1,
        pensNotPendingOnly = 2
    }
   

    //  ENResponseType

    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENResponseType")]
    public enum ENResponseType
    {
        /// <summary>
        /// rtNA is -1, and numbering for real kinds starts at 1001, so no member has the value 0
        /// that default(ENResponseType) produces.
        /// </summary>
        rtNA = -1,
        /// <summary>
        /// Values are fixed by hand and are not a dense sequence: 1005, 1011 and 1017, for example,
        /// have no member. Casting such an integer gives an unnamed value, and Enum.IsDefined
        /// returns false for it.
        /// </summary>
        rtItemNonInventoryAddRs = 1001,
        rtEmployeeQueryRs = 1002,
        rtEntityQueryRs = 1003,
        rtItemDiscountModRs = 1004,
        rtVendorTypeQueryRs = 1006,
        rtDateDrivenTermsAddRs = 1007,
        rtHostQueryRs = 1008,
        rtItemInventoryAddRs = 1009,
        rtOtherNameQueryRs = 1010,
        rtItemOtherChargeModRs = 1012,
        rtJournalEntryAddRs = 1013,
        rtItemSubtotalAddRs = 1014,
        rtCustomerQueryRs = 1015,
        rtCustomerAddRs = 1016,
        rtSalesTaxCodeAddRs = 1018,
        rtItemGroupQueryRs = 1019,
        rtAccountModRs = 1020,
        rtCreditCardCreditQueryRs = 1022,
        rtItemQueryRs = 1023,
        rtTxnDelRs = 1024,
        rtEmployeeModRs = 1025,
        rtItemSalesTaxModRs = 1026,
        rtSalesRepModRs = 1027,
        rtJournalEntryQueryRs = 1028,
        rtCustomerMsgAddRs = 1029,
        rtShipMethodAddRs = 1030,
        rtCustomerTypeAddRs = 1031,
        rtCheckAddRs = 1032,
        rtReceivePaymentAddRs = 1033,
        rtVendorCreditAddRs = 1034,
        rtItemNonInventoryModRs = 1035,
        rtShipMethodQueryRs = 1036,
        rtCreditMemoQueryRs = 1037,
        rtClassQueryRs = 1038,
        rtItemDiscountQueryRs = 1039,
        rtItemServiceAddRs = 1040,
        rtPurchaseOrderQueryRs = 1041,
        rtItemInventoryQueryRs = 1042,
        rtSalesReceiptAddRs = 1043,
        rtSalesReceiptQueryRs = 1044,
        rtToDoModRs = 1045,
        rtEstimateQueryRs = 1046,
        rtItemServiceQueryRs = 1047,
        rtBillAddRs = 1048,
        rtVendorAddRs = 1050,
        rtItemInventoryModRs = 1051,
        rtVendorCreditQueryRs = 1052,
        rtItemPaymentAddRs = 1053,
        rtDateDrivenTermsQueryRs = 1054,
        rtCreditCardCreditAddRs = 1055,
        rtItemSubtotalModRs = 1056,
        rtCustomerModRs = 1057,
        rtVendorTypeAddRs = 1058,
        rtItemSalesTaxGroupAddRs = 1059,
        rtChargeAddRs = 1060,
        rtSalesTaxCodeModRs = 1061,
        rtClassAddRs = 1062,
        rtItemGroupAddRs = 1063,
        rtItemSalesTaxQueryRs = 1064,
        rtTimeTrackingQueryRs = 1065,
        rtPayrollItemWageQueryRs = 1066,
        rtCheckQueryRs = 1067,
        rtItemOtherChargeQueryRs = 1068,
        rtInvoiceQueryRs = 1069,
        rtChargeQueryRs = 1070,
        rtOtherNameAddRs = 1071,
        rtCreditMemoAddRs = 1072,
        rtToDoQueryRs = 1073,
        rtCreditCardChargeAddRs = 1074,
        rtPaymentMethodQueryRs = 1075,
        rtCompanyQueryRs = 1077,
        rtItemPaymentQueryRs = 1080,
        rtJobTypeQueryRs = 1081,
        rtAccountQueryRs = 1082,
        rtItemDiscountAddRs = 1083,
        rtItemServiceModRs = 1084,
        rtCustomerMsgQueryRs = 1085,
        rtVendorModRs = 1086,
        rtItemPaymentModRs = 1087,
        rtInvoiceAddRs = 1088,
        rtBillQueryRs = 1089,
        rtStandardTermsAddRs = 1090,
        rtItemOtherChargeAddRs = 1091,
        rtItemSubtotalQueryRs = 1092,
        rtReceivePaymentQueryRs = 1093,
        rtPaymentMethodAddRs = 1095,
        rtPurchaseOrderAddRs = 1096,
        rtCreditCardChargeQueryRs = 1097,
        rtItemSalesTaxGroupModRs = 1098,
        rtListDelRs = 1099,
        rtClassModRs = 1100,
        rtItemGroupModRs = 1101,
        rtItemNonInventoryQueryRs = 1102,
        rtTimeTrackingAddRs = 1103,
        rtEstimateAddRs = 1104,
        rtAccountAddRs = 1105,
        rtPreferencesQueryRs = 1106,
        rtJobTypeAddRs = 1107,
        rtToDoAddRs = 1108,
        rtCustomerTypeQueryRs = 1109,
        rtVendorQueryRs = 1110,
        rtTxnVoidRs = 1111,
        rtSalesRepQueryRs = 1112,
        rtStandardTermsQueryRs = 1113,
        rtEmployeeAddRs = 1114,
        rtItemSalesTaxAddRs = 1115,
        rtOtherNameModRs = 1116,
        rtSalesRepAddRs = 1117,
        rtTermsQueryRs = 1119,
        rtItemSalesTaxGroupQueryRs = 1120,
        rtSalesTaxCodeQueryRs = 1121,
        rtBillPaymentCreditCardQueryRs = 1122,
        rtBillPaymentCheckQueryRs = 1123,
        rtItemInventoryAssemblyQueryRs = 1124,
        rtInventoryAdjustmentQueryRs = 1125,
        rtListDeletedQueryRs = 1126,
        rtDataExtDefQueryRs = 1127,
        rtItemInventoryAssemblyAddRs = 1128,
        rtCustomDetailReportQueryRs = 1129,
        rtBillToPayQueryRs = 1130,
        rtBillPaymentCreditCardAddRs = 1131,
        rtGeneralSummaryReportQueryRs = 1132,
        rtDepositQueryRs = 1133,
        rtDataExtAddRs = 1134,
        rtPayrollItemWageAddRs = 1135,
        rtDataExtModRs = 1136,
        rtGeneralDetailReportQueryRs = 1137,
        rtJobReportQueryRs = 1138,
        rtBudgetSummaryReportQueryRs = 1139,
        rtBillPaymentCheckAddRs = 1140,
        rtDepositAddRs = 1141,
        rtDataExtDefAddRs = 1142,
        rtDataExtDelRs = 1143,
        rtDataExtDefModRs = 1144,
        rtTimeReportQueryRs = 1145,
        rtReceivePaymentToDepositQueryRs = 1146,
        rtCompanyActivityQueryRs = 1147,
        rtAgingReportQueryRs = 1148,
        rtInventoryAdjustmentAddRs = 1149,
        rtTxnDeletedQueryRs = 1150,
        rtSalesTaxPaymentCheckQueryRs = 1151,
        rtCustomSummaryReportQueryRs = 1152,
        rtDataExtDefDelRs = 1153,
        rtSalesOrderQueryRs = 1154,
        rtSalesOrderAddRs = 1155,
        rtPurchaseOrderModRs = 1156,
        rtInvoiceModRs = 1157,
        rtItemInventoryAssemblyModRs = 1158,
        rtPayrollDetailReportQueryRs = 1159,
        rtUIEventSubscriptionQueryRs = 1160,
        rtSalesOrderModRs = 1161,
        rtPayrollItemNonWageQueryRs = 1162,
        rtUIExtensionSubscriptionQueryRs = 1163,
        rtPayrollSummaryReportQueryRs = 1165,
        rtTemplateQueryRs = 1166,
        rtDataEventSubscriptionQueryRs = 1167,
        rtDataEventRecoveryInfoQueryRs = 1168,
        rtItemFixedAssetQueryRs = 1169,
        rtChargeModRs = 1170,
        rtEstimateModRs = 1171,
        rtItemFixedAssetModRs = 1172,
        rtItemFixedAssetAddRs = 1173,
        rtUIExtensionSubscriptionAddRs = 1174,
        rtUIEventSubscriptionAddRs = 1175,
        rtCreditMemoModRs = 1176,
        rtDataEventSubscriptionAddRs = 1177,
        rtItemReceiptQueryRs = 1179,
        /// <summary>
        /// rtQBXMLEvents (1180) follows the query and modify responses and has neither an Rq nor an
        /// Rs suffix.
        /// </summary>
        rtQBXMLEvents = 1180,
        rtBillModRs = 1181,
        /// <summary>
        /// From 1182 the enum holds request members (Rq) as well as responses, and the two
        /// interleave again later: 1352 is rtBudgetSummaryReportQueryRq and 1353 is
        /// rtTxnDisplayModRs. A member's direction can therefore be read from its name but not from
        /// any numeric range.
        /// </summary>
        rtCustomSummaryReportQueryRq = 1182,
        rtBillModRq = 1183,
        rtBillAddRq = 1184,
        rtReceivePaymentAddRq = 1185,
        rtItemInventoryAssemblyModRq = 1186,
        rtItemInventoryAssemblyAddRq = 1187,
        rtReceivePaymentQueryRq = 1188,
        rtToDoQueryRq = 1189,
        rtDataExtModRq = 1190,
        rtDataExtAddRq = 1191,
        rtAgingReportQueryRq = 1192,
        rtOtherNameQueryRq = 1193,
        rtCustomerMsgAddRq = 1194,
        rtCustomerTypeAddRq = 1195,
        rtPayrollDetailReportQueryRq = 1196,
        rtCheckQueryRq = 1197,
        rtUIEventSubscriptionQueryRq = 1198,
        rtCustomerMsgQueryRq = 1199,
        rtSalesReceiptQueryRq = 1200,
        rtVendorQueryRq = 1201,
        rtCustomDetailReportQueryRq = 1202,
        rtBillPaymentCreditCardQueryRq = 1203,
        rtItemOtherChargeModRq = 1204,
        rtItemOtherChargeAddRq = 1205,
        rtItemServiceQueryRq = 1206,
        rtSalesOrderModRq = 1207,
        rtSalesOrderAddRq = 1208,
        rtVendorTypeQueryRq = 1209,
        rtBillPaymentCheckQueryRq = 1210,
        rtPayrollItemNonWageQueryRq = 1211,
        rtReceivePaymentToDepositQueryRq = 1212,
        rtTimeTrackingAddRq = 1213,
        rtStandardTermsQueryRq = 1214,
        rtUIExtensionSubscriptionQueryRq = 1215,
        rtItemDiscountQueryRq = 1216,
        rtVendorTypeAddRq = 1217,
        rtCreditMemoQueryRq = 1218,
        rtItemReceiptQueryRq = 1219,
        rtBillPaymentCreditCardAddRq = 1220,
        rtVendorCreditQueryRq = 1221,
        rtItemSubtotalQueryRq = 1222,
        rtInventoryAdjustmentAddRq = 1223,
        rtEntityQueryRq = 1224,
        rtPurchaseOrderQueryRq = 1225,
        rtVendorCreditAddRq = 1226,
        rtPreferencesQueryRq = 1227,
        rtItemInventoryAssemblyQueryRq = 1228,
        rtGeneralSummaryReportQueryRq = 1229,
        rtInvoiceModRq = 1230,
        rtInvoiceAddRq = 1231,
        rtBillQueryRq = 1232,
        rtSalesTaxCodeAddRq = 1233,
        rtItemServiceModRq = 1234,
        rtItemServiceAddRq = 1235,
        rtSalesOrderQueryRq = 1236,
        rtSalesRepQueryRq = 1237,
        rtListDeletedQueryRq = 1238,
        rtAccountQueryRq = 1239,
        rtJournalEntryAddRq = 1240,
        rtPayrollSummaryReportQueryRq = 1241,
        rtInvoiceQueryRq = 1242,
        rtOtherNameModRq = 1243,
        rtOtherNameAddRq = 1244,
        rtTxnDisplayModRq = 1245,
        rtTxnDisplayAddRq = 1246,
        rtGeneralDetailReportQueryRq = 1247,
        rtToDoAddRq = 1248,
        rtDataExtDelRq = 1249,
        rtSalesRepModRq = 1250,
        rtSalesRepAddRq = 1251,
        rtItemPaymentQueryRq = 1252,
        rtPaymentMethodAddRq = 1253,
        rtCompanyQueryRq = 1254,
        rtDataExtDefModRq = 1255,
        rtDataExtDefAddRq = 1256,
        rtListDelRq = 1257,
        rtEmployeeModRq = 1258,
        rtEmployeeAddRq = 1259,
        rtChargeQueryRq = 1260,
        rtTemplateQueryRq = 1261,
        rtTxnDeletedQueryRq = 1262,
        rtJobTypeAddRq = 1263,
        rtItemSalesTaxGroupModRq = 1264,
        rtItemSalesTaxGroupAddRq = 1265,
        rtDateDrivenTermsQueryRq = 1266,
        rtItemGroupModRq = 1267,
        rtItemGroupAddRq = 1268,
        rtItemSalesTaxQueryRq = 1269,
        rtCreditCardCreditAddRq = 1270,
        rtDataEventSubscriptionQueryRq = 1271,
        rtCustomerQueryRq = 1272,
        rtDataEventRecoveryInfoQueryRq = 1273,
        rtItemSubtotalModRq = 1274,
        rtItemSubtotalAddRq = 1275,
        rtDepositQueryRq = 1276,
        rtAccountAddRq = 1277,
        rtSalesReceiptAddRq = 1278,
        rtCreditCardChargeAddRq = 1279,
        rtItemFixedAssetQueryRq = 1280,
        rtPayrollItemWageQueryRq = 1281,
        rtItemSalesTaxGroupQueryRq = 1282,
        rtClassAddRq = 1283,
        rtChargeModRq = 1284,
        rtChargeAddRq = 1285,
        rtListDisplayModRq = 1286,
        rtListDisplayAddRq = 1287,
        rtEstimateModRq = 1288,
        rtEstimateAddRq = 1289,
        rtItemFixedAssetModRq = 1290,
        rtItemFixedAssetAddRq = 1291,
        rtTermsQueryRq = 1292,
        rtBillPaymentCheckAddRq = 1293,
        rtClassQueryRq = 1294,
        rtPayrollItemWageAddRq = 1295,
        rtUIExtensionSubscriptionAddRq = 1296,
        rtSalesTaxCodeQueryRq = 1297,
        rtInventoryAdjustmentQueryRq = 1298,
        rtDepositAddRq = 1299,
        rtJournalEntryQueryRq = 1300,
        rtPaymentMethodQueryRq = 1301,
        rtTxnDelRq = 1302,
        rtItemSalesTaxModRq = 1303,
        rtItemSalesTaxAddRq = 1304,
        rtItemOtherChargeQueryRq = 1305,
        rtItemGroupQueryRq = 1306,
        rtTimeTrackingQueryRq = 1307,
        rtDataExtDefDelRq = 1308,
        rtUIEventSubscriptionAddRq = 1309,
        rtBillToPayQueryRq = 1310,
        rtDataEventRecoveryInfoDelRq = 1311,
        rtStandardTermsAddRq = 1312,
        rtTxnVoidRq = 1313,
        rtCreditMemoModRq = 1314,
        rtCreditMemoAddRq = 1315,
        rtCustomerModRq = 1316,
        rtCustomerAddRq = 1317,
        rtSalesTaxPaymentCheckQueryRq = 1318,
        rtCheckAddRq = 1319,
        rtCustomerTypeQueryRq = 1320,
        rtShipMethodQueryRq = 1321,
        rtCreditCardChargeQueryRq = 1322,
        rtDataEventSubscriptionAddRq = 1323,
        rtTimeReportQueryRq = 1324,
        rtItemNonInventoryModRq = 1325,
        rtItemNonInventoryAddRq = 1326,
        rtDateDrivenTermsAddRq = 1327,
        rtSubscriptionDelRq = 1328,
        rtCreditCardCreditQueryRq = 1329,
        rtEstimateQueryRq = 1330,
        rtShipMethodAddRq = 1331,
        rtItemQueryRq = 1332,
        rtEmployeeQueryRq = 1333,
        rtClearedStatusModRq = 1334,
        rtItemPaymentModRq = 1335,
        rtItemPaymentAddRq = 1336,
        rtItemInventoryQueryRq = 1337,
        rtJobTypeQueryRq = 1338,
        rtJobReportQueryRq = 1339,
        rtHostQueryRq = 1340,
        rtItemNonInventoryQueryRq = 1341,
        rtPurchaseOrderModRq = 1342,
        rtPurchaseOrderAddRq = 1343,
        rtCompanyActivityQueryRq = 1344,
        rtItemDiscountModRq = 1345,
        rtItemDiscountAddRq = 1346,
        rtItemInventoryModRq = 1347,
        rtItemInventoryAddRq = 1348,
        rtVendorModRq = 1349,
        rtVendorAddRq = 1350,
        rtDataExtDefQueryRq = 1351,
        rtBudgetSummaryReportQueryRq = 1352,
        rtTxnDisplayModRs = 1353,
        rtTxnDisplayAddRs = 1354,
        rtListDisplayModRs = 1355,
        rtListDisplayAddRs = 1356,
        rtDataEventRecoveryInfoDelRs = 1357,
        rtSubscriptionDelRs = 1358,
        rtClearedStatusModRs = 1359,
        /// <summary>
        /// The currency block skips numbers: requests are 1360, 1363 and 1364 and responses are
        /// 1366, 1369 and 1370, so values such as 1361 or 1365 name nothing.
        /// </summary>
        rtCurrencyQueryRq = 1360,
        rtCurrencyModRq = 1363,
        rtCurrencyAddRq = 1364,
        rtCurrencyQueryRs = 1366,
        rtCurrencyModRs = 1369,
        rtCurrencyAddRs = 1370,
        rtItemReceiptModRq = 1372,
        rtItemReceiptAddRq = 1373,
        rtTransactionQueryRq = 1374,
        rtItemReceiptModRs = 1375,
        rtItemReceiptAddRs = 1376,
        rtTransactionQueryRs = 1377,
        rtPriceLevelQueryRq = 1378,
        rtPriceLevelModRq = 1379,
        rtPriceLevelAddRq = 1380,
        rtPriceLevelQueryRs = 1381,
        rtPriceLevelModRs = 1382,
        rtPriceLevelAddRs = 1383,
        rtItemAssembliesCanBuildQueryRq = 1384,
        rtBuildAssemblyQueryRq = 1385,
        rtARRefundCreditCardQueryRq = 1386,
        rtSalesReceiptModRq = 1387,
        rtBuildAssemblyModRq = 1388,
        rtBuildAssemblyAddRq = 1389,
        rtARRefundCreditCardAddRq = 1390,
        rtItemAssembliesCanBuildQueryRs = 1391,
        rtBuildAssemblyQueryRs = 1392,
        rtARRefundCreditCardQueryRs = 1393,
        rtSalesReceiptModRs = 1394,
        rtBuildAssemblyModRs = 1395,
        rtBuildAssemblyAddRs = 1396,
        rtARRefundCreditCardAddRs = 1397,
        rtReceivePaymentModRq = 1398,
        rtVehicleMileageAddRq = 1399,
        rtBillingRateAddRq = 1400,
        rtTimeTrackingModRq = 1401,
        rtJournalEntryModRq = 1402,
        rtVehicleModRq = 1403,
        rtVehicleAddRq = 1404,
        rtCreditCardCreditModRq = 1405,
        rtVehicleQueryRq = 1406,
        rtAccountModRq = 1407,
        rtCreditCardChargeModRq = 1408,
        rtBillPaymentCheckModRq = 1409,
        rtSpecialItemAddRq = 1410,
        rtVehicleMileageQueryRq = 1411,
        rtCheckModRq = 1412,
        rtSpecialAccountAddRq = 1413,
        rtBillingRateQueryRq = 1414,
        rtReceivePaymentModRs = 1415,
        rtVehicleMileageAddRs = 1416,
        rtBillingRateAddRs = 1417,
        rtTimeTrackingModRs = 1418,
        rtJournalEntryModRs = 1419,
        rtVehicleModRs = 1420,
        rtVehicleAddRs = 1421,
        rtCreditCardCreditModRs = 1422,
        rtVehicleQueryRs = 1423,
        rtCreditCardChargeModRs = 1424,
        rtBillPaymentCheckModRs = 1425,
        rtSpecialItemAddRs = 1426,
        rtVehicleMileageQueryRs = 1427,
        rtCheckModRs = 1428,
        rtSpecialAccountAddRs = 1429,
        rtBillingRateQueryRs = 1430,
        rtWorkersCompCodeQueryRq = 1431,
        rtUnitOfMeasureSetQueryRq = 1432,
        rtDepositModRq = 1433,
        rtListMergeRq = 1434,
        rtAccountTaxLineInfoQueryRq = 1435,
        rtUnitOfMeasureSetAddRq = 1436,
        rtWorkersCompCodeModRq = 1437,
        rtWorkersCompCodeAddRq = 1438,
        rtWorkersCompCodeQueryRs = 1439,
        rtUnitOfMeasureSetQueryRs = 1440,
        rtDepositModRs = 1441,
        rtListMergeRs = 1442,
        rtAccountTaxLineInfoQueryRs = 1443,
        rtUnitOfMeasureSetAddRs = 1444,
        rtWorkersCompCodeModRs = 1445,
        rtWorkersCompCodeAddRs = 1446,
        rtSalesTaxReturnQueryRq = 1447,
        rtVendorCreditModRq = 1448,
        rtSalesTaxCodeModRq = 1449,
        rtForm1099CategoryAccountMappingQueryRq = 1450,
        rtSalesTaxReturnLineQueryRq = 1451,
        rtClassModRq = 1452,
        rtPayrollLastPeriodQueryRq = 1453,
        rtForm1099CategoryAccountMappingModRq = 1454,
        rtSalesTaxReturnQueryRs = 1455,
        rtVendorCreditModRs = 1456,
        rtForm1099CategoryAccountMappingQueryRs = 1457,
        rtSalesTaxReturnLineQueryRs = 1458,
        rtPayrollLastPeriodQueryRs = 1459,
        rtForm1099CategoryAccountMappingModRs = 1460,
        rtInventoryAdjustmentModRq = 1461,
        rtToDoModRq = 1462,
        rtInventorySiteModRq = 1463,
        rtInventorySiteAddRq = 1464,
        rtTransferInventoryModRq = 1465,
        rtTransferInventoryAddRq = 1466,
        rtSalesTaxPaymentCheckModRq = 1467,
        rtSalesTaxPaymentCheckAddRq = 1468,
        rtInventorySiteQueryRq = 1469,
        rtSalesTaxPayableQueryRq = 1470,
        rtTransferInventoryQueryRq = 1471,
        rtInventoryAdjustmentModRs = 1472,
        rtInventorySiteModRs = 1473,
        rtInventorySiteAddRs = 1474,
        rtTransferInventoryModRs = 1475,
        rtTransferInventoryAddRs = 1476,
        rtSalesTaxPaymentCheckModRs = 1477,
        rtSalesTaxPaymentCheckAddRs = 1478,
        rtInventorySiteQueryRs = 1479,
        rtSalesTaxPayableQueryRs = 1480,
        rtTransferInventoryQueryRs = 1481,
        rtItemSitesQueryRq = 1482,
        rtItemSitesQueryRs = 1483,
        rtBarCodeQueryRq = 1484,
        rtTransferQueryRq = 1485,
        rtTransferModRq = 1486,
        rtTransferAddRq = 1487,
        rtBarCodeQueryRs = 1488,
        rtTransferQueryRs = 1489,
        rtTransferModRs = 1490,
        rtTransferAddRs = 1491,
        rtLeadModRq = 1492,
        rtLeadAddRq = 1493,
        rtLeadQueryRq = 1494,
        rtLeadModRs = 1495,
        rtLeadAddRs = 1496,
        rtLeadQueryRs = 1497,
        /// <summary>
        /// This member's name stands as written and has the highest value, 1498. Any integer can
        /// still be cast to this enum, so a switch over it needs a default branch to handle values
        /// outside the named set.
        /// </summary>
        rtThisIsNotTheLast_MoreToComeInTheFuture = 1498
    }

    /// <summary>
    /// Three values from 0 to 2. roeStop is 0, so an unset field of this type selects roeStop.
    /// </summary>
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENRqOnError")]
    public enum ENRqOnError
    {
        roeStop = 0,
        roeContinue = 1,
        roeRollback = 2
    }
    // ENTxnDelType
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENTxnDelType")]
    public enum ENTxnDelType
    {
        /// <summary>
        /// Transaction kinds that appear in ENTxnDelType, 25 members numbered 0 to 24 without gaps.
        /// Values 0 to 15 carry the same numbers as the matching members of ENTxnType, but the two
        /// enums diverge after that.
        /// </summary>
        tdtARRefundCreditCard = 0,
        tdtBill = 1,
        tdtBillPaymentCheck = 2,
        tdtBillPaymentCreditCard = 3,
        tdtBuildAssembly = 4,
        tdtCharge = 5,
        tdtCheck = 6,
        tdtCreditCardCharge = 7,
        tdtCreditCardCredit = 8,
        tdtCreditMemo = 9,
        tdtDeposit = 10,
        tdtEstimate = 11,
        tdtInventoryAdjustment = 12,
        tdtInvoice = 13,
        tdtItemReceipt = 14,
        tdtJournalEntry = 15,
        /// <summary>
        /// Here the numbering splits from ENTxnType: 16 is tdtPurchaseOrder in this enum but
        /// ttLiabilityAdjustment there. A conversion between the two must map by name, because an
        /// integer cast from 16 would turn a purchase order into a liability adjustment.
        /// </summary>
        tdtPurchaseOrder = 16,
        tdtReceivePayment = 17,
        tdtSalesOrder = 18,
        tdtSalesReceipt = 19,
        tdtSalesTaxPaymentCheck = 20,
        /// <summary>
        /// tdtTimeTracking, tdtTransferInventory and tdtVehicleMileage have no same-named member in
        /// ENTxnType, which has ttTransfer instead, so a name-based mapping needs a case for names
        /// that do not match.
        /// </summary>
        tdtTimeTracking = 21,
        tdtTransferInventory = 22,
        tdtVehicleMileage = 23,
        tdtVendorCredit = 24
    }

    /// <summary>
    /// Transaction kinds, 27 members numbered 0 to 26 without gaps. It shares 0 to 15 with
    /// ENTxnDelType and then inserts ttLiabilityAdjustment, ttPaycheck and ttPayrollLiabilityCheck,
    /// which shifts the later kinds upward.
    /// </summary>
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENTxnType")]
    public enum ENTxnType
    {
        ttARRefundCreditCard = 0,
        ttBill = 1,
        ttBillPaymentCheck = 2,
        ttBillPaymentCreditCard = 3,
        ttBuildAssembly = 4,
        ttCharge = 5,
        ttCheck = 6,
        ttCreditCardCharge = 7,
        ttCreditCardCredit = 8,
        ttCreditMemo = 9,
        ttDeposit = 10,
        ttEstimate = 11,
        ttInventoryAdjustment = 12,
        ttInvoice = 13,
        ttItemReceipt = 14,
        ttJournalEntry = 15,
        ttLiabilityAdjustment = 16,
        ttPaycheck = 17,
        ttPayrollLiabilityCheck = 18,
        /// <summary>
        /// ttPurchaseOrder is 19 here, against 16 for tdtPurchaseOrder, which shows how the shift
        /// after 15 changes the numbers of same-named kinds.
        /// </summary>
        ttPurchaseOrder = 19,
        ttReceivePayment = 20,
        ttSalesOrder = 21,
        ttSalesReceipt = 22,
        ttSalesTaxPaymentCheck = 23,
        ttTransfer = 24,
        ttVendorCredit = 25,
        ttYTDAdjustment = 26
    }
    /// <summary>
    /// Three values from 0 to 2; itStart is 0 and therefore the default for an unassigned field of
    /// this type.
    /// </summary>
    [TypeIdentifier("26d049b7-5d02-4ff9-a803-c783f54a307e", "Interop.QBFC15.ENiterator")]
    public enum ENiterator
    {
        itStart = 0,
        itContinue = 1,
        itStop = 2
    }

    /// <summary>
    /// A COM interface identified by the Guid in ComImport. The parameterless TypeIdentifier makes
    /// the runtime match it with other types that carry the same Guid. It derives from IQBBase, so
    /// an object reached through it also exposes every IQBBase member.
    /// </summary>
    [ComImport, System.Runtime.InteropServices.Guid("38400112-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IAccountQuery : IQBBase
    {
        // IBSTRList	IncludeRetElementList 
        [DispId(6)]
        IBSTRList IncludeRetElementList
        {
            // InternalCall means the runtime supplies the body, and the call goes to the
            // underlying COM object. MarshalAs(Interface) wraps the returned pointer as an
            // IBSTRList interface, so the caller works on the list that object hands back.
            // Late-bound callers find the property by DispId 6, while early-bound calls go by slot
            // position, so reordering or inserting members in this interface changes which native
            // slot a call reaches.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6)]
            get;
        }

    }//IAccountQuery

    /// <summary>
    /// A COM interface with five read-only address line properties, Addr1 to Addr5. They carry
    /// DispIds 4 to 8 in declaration order, and each returns an IQBStringType.
    /// </summary>
    [ComImport, System.Runtime.InteropServices.Guid("38400748-CFF8-49F4-AFD0-34F53CB19496")]
    [TypeIdentifier]
    public interface IAddress : IQBBase
    {
        // IQBStringType Addr1
        [DispId(4)]
        IQBStringType Addr1
        {
            // Each getter repeats its property's DispId, and both must stay equal.
            // MarshalAs(Interface) returns an IQBStringType object, not a System.String, so
            // reading the text takes a further call on that object.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(4)]
            get;
        }

        // IQBStringType Addr2
        [DispId(5)]
        IQBStringType Addr2
        {
            // Addr2 uses DispId 5, one above Addr1. Position in this list decides the native slot
            // for early-bound calls, so the order Addr1 to Addr5 must not change.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(5)]
            get;
        }

        // IQBStringType Addr3
        [DispId(6)]
        IQBStringType Addr3
        {
            // Addr3 follows the same getter pattern with DispId 6. There is no setter, so a caller
            // changes the line through the returned IQBStringType rather than by assigning the
            // property.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6)]
            get;
        }

        // IQBStringType Addr4
        [DispId(7)]
        IQBStringType Addr4
        {
            // Addr4 uses DispId 7. Like the other lines, it returns an interface that the runtime
            // wraps for managed code.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(7)]
            get;
        }

        // IQBStringType Addr5
        [DispId(8)]
        IQBStringType Addr5
        {
            // Addr5 is the last property, with DispId 8. A new member added after it would take
            // the next slot, so its DispId and position must match the type library.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(8)]
            get;
        }

    }//IAddress

} // end of namespace Interop.QBFC15
