/*
 * Declares two classes made only of auto-properties, with no behaviour. Callers set and read the
 * values, and each property starts at its type's default: null strings, zero numbers, false and
 * DateTime.MinValue.
 */
using System;

namespace BrateVex.Platform.BSPQuickbooks
{
    public class SalesOrderLine
    {
        public string ITEMNAME { get; set; }
        public bool ISGROUP { get; set; }
        /// <summary>
        /// Being a Double, the quantity can hold fractional amounts.
        /// </summary>
        public Double QUANTITY { get; set; }
        public string STXNLINEID { get; set; }
    }

    /*
     *  Store basic entries needed for Quickbook transactions.
     */
    public class Transactions
    {
        public string sTxnIDKey { get; set; }
        public string sTxnID { get; set; }
        public DateTime dtTxnDate { get; set; }
        public double dbTotalAmount { get; set; }

        public string sCustomerName { get; set; }
        public DateTime dtShipDate { get; set; }
        public string sShipMethod { get; set; }
        public string sShipAddress1 { get; set; }
        public string sShipAddress2 { get; set; }
        public string sShipAddress3 { get; set; }
        public string sShipAddress4 { get; set; }
        public string sShipAddress5 { get; set; }

    }
}
