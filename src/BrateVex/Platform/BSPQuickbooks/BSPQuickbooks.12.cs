/*
 * Turns QuickBooks query results for sales orders, invoices, purchase orders and credit memos into
 * transaction records, either as Transactions objects or as XML elements written to a caller's
 * XmlTextWriter. The two Convert methods build List<Transactions>, and the list overload of
 * WriteTransactions serializes that list, picking the type label from an ENResponseType. The other
 * overloads write XML directly from the interop return lists. Each written element carries type,
 * key (TxnID), ID (RefNumber), a sortable date, an invariant-culture amount and a party name.
 * Invoice amounts are computed as subtotal plus sales tax. The parameterless overload writes one
 * placeholder element whose type depends on the shared _sInventoryType field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Interop.QBFC15;
using BrateVex.Platform.BSPPlugin;
using System.Linq.Expressions;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BrateVex.Platform.BSPPlugin.BSPBasePlugin
    {
        /// <summary>
        /// Maps each sales order in the interop list to a Transactions object, in list order. A
        /// null list gives an empty list rather than null, so callers can iterate the result
        /// without checking.
        /// </summary>
        private List<Transactions> ConvertSalesOrderRetList(ISalesOrderRetList SalesOrderRetList)
        {
            List<Transactions> listTransactions = new List<Transactions>();
            if (SalesOrderRetList != null)
            {
                // The interop list is indexed from 0 to Count - 1 through GetAt rather than
                // enumerated.
                for (int i = 0; i < SalesOrderRetList.Count; i++)
                {
                    // A fresh object per record, so a field absent on this order stays as the
                    // constructor left it instead of inheriting the previous order's value.
                    Transactions TransactionData = new Transactions();
                    ISalesOrderRet SalesOrderRet = SalesOrderRetList.GetAt(i);
                    // Each optional value is read through GetValue only after a null check,
                    // because an element absent from the response comes back as a null property.
                    if (SalesOrderRet.CustomerRef.FullName != null)
                    {
                        TransactionData.sCustomerName = SalesOrderRet.CustomerRef.FullName.GetValue();
                    }
                    if (SalesOrderRet.TxnID != null)
                    {
                        // TxnID goes to sTxnIDKey and RefNumber to sTxnID, which is the same
                        // key/ID split the XML writers emit as TransactionKey and TransactionID.
                        TransactionData.sTxnIDKey = SalesOrderRet.TxnID.GetValue();
                    }
                    if (SalesOrderRet.RefNumber != null)
                    {
                        TransactionData.sTxnID = SalesOrderRet.RefNumber.GetValue();
                    }
                    if (SalesOrderRet.TxnDate != null)
                    {
                        TransactionData.dtTxnDate = SalesOrderRet.TxnDate.GetValue();
                    }
                    if (SalesOrderRet.TotalAmount != null)
                    {
                        // Sales orders carry their own TotalAmount, which is copied as is after
                        // conversion to double; invoices below compute theirs instead.
                        TransactionData.dbTotalAmount = Convert.ToDouble(SalesOrderRet.TotalAmount.GetValue());
                    }
                    if (SalesOrderRet.ShipDate != null)
                    {
                        TransactionData.dtShipDate = SalesOrderRet.ShipDate.GetValue();
                    }
                    //Ship Via
                    if (SalesOrderRet.ShipMethodRef != null)
                    {
                        // The ship method reference and its FullName are both optional, so both
                        // levels are checked before reading the name.
                        if (SalesOrderRet.ShipMethodRef.FullName != null)
                        {
                            TransactionData.sShipMethod = SalesOrderRet.ShipMethodRef.FullName.GetValue();
                        }
                    }
                    //Ship To Address
                    if (SalesOrderRet.ShipAddress != null)
                    {
                        // The five address lines are copied independently, so an address with only
                        // Addr1 and Addr3 fills those two fields and leaves the others untouched.
                        if (SalesOrderRet.ShipAddress.Addr1 != null)
                        {
                            TransactionData.sShipAddress1 = SalesOrderRet.ShipAddress.Addr1.GetValue();
                        }
                        if (SalesOrderRet.ShipAddress.Addr2 != null)
                        {
                            TransactionData.sShipAddress2 = SalesOrderRet.ShipAddress.Addr2.GetValue();
                        }

                        if (SalesOrderRet.ShipAddress.Addr3 != null)
                        {
                            TransactionData.sShipAddress3 = SalesOrderRet.ShipAddress.Addr3.GetValue();
                        }

                        if (SalesOrderRet.ShipAddress.Addr4 != null)
                        {
                            TransactionData.sShipAddress4 = SalesOrderRet.ShipAddress.Addr4.GetValue();
                        }
                        if (SalesOrderRet.ShipAddress.Addr5 != null)
                        {
                            TransactionData.sShipAddress5 = SalesOrderRet.ShipAddress.Addr5.GetValue();
                        }
                    }

                    listTransactions.Add(TransactionData);
                }
            }
            return listTransactions;
        }

        /// <summary>
        /// Same mapping as ConvertSalesOrderRetList but for invoices, except that the amount is
        /// derived from subtotal and tax rather than read from a total field.
        /// </summary>
        private List<Transactions> ConvertInvoiceRetList(IInvoiceRetList InvoiceRetList)
        {
            List<Transactions> listTransactions = new List<Transactions>();

            if (InvoiceRetList != null)
            {
                for (int i = 0; i < InvoiceRetList.Count; i++)
                {
                    Transactions TransactionData = new Transactions();
                    IInvoiceRet InvoiceRet = InvoiceRetList.GetAt(i);
                    // Both parts start at zero per invoice, so a missing part contributes nothing
                    // to the sum.
                    double dbSubTotal = 0;
                    double dbTaxTotal = 0;
                    if (InvoiceRet.CustomerRef.FullName != null)
                    {
                        TransactionData.sCustomerName = InvoiceRet.CustomerRef.FullName.GetValue();
                    }
                    if (InvoiceRet.TxnID != null)
                    {
                        TransactionData.sTxnIDKey = InvoiceRet.TxnID.GetValue();
                    }
                    if (InvoiceRet.RefNumber != null)
                    {
                        TransactionData.sTxnID = InvoiceRet.RefNumber.GetValue();
                    }
                    if (InvoiceRet.TxnDate != null)
                    {
                        TransactionData.dtTxnDate = InvoiceRet.TxnDate.GetValue();
                    }
                    //Invoice Subtotal
                    if (InvoiceRet.Subtotal != null)
                    {
                        dbSubTotal = Convert.ToDouble(InvoiceRet.Subtotal.GetValue());
                    }
                    //Invoice Tax
                    if (InvoiceRet.SalesTaxTotal != null)
                    {
                        dbTaxTotal = Convert.ToDouble(InvoiceRet.SalesTaxTotal.GetValue());
                    }
                    // For example, Subtotal 100 and SalesTaxTotal 8.25 give 108.25; with no
                    // Subtotal in the response the amount is just the tax.
                    TransactionData.dbTotalAmount = dbSubTotal + dbTaxTotal;
                    if (InvoiceRet.ShipDate != null)
                    {
                        TransactionData.dtShipDate = InvoiceRet.ShipDate.GetValue();
                    }
                    //Ship Via
                    if (InvoiceRet.ShipMethodRef != null)
                    {
                        if (InvoiceRet.ShipMethodRef.FullName != null)
                        {
                            TransactionData.sShipMethod = InvoiceRet.ShipMethodRef.FullName.GetValue();
                        }
                    }
                    //Ship To Address
                    if (InvoiceRet.ShipAddress != null)
                    {
                        if (InvoiceRet.ShipAddress.Addr1 != null)
                        {
                            TransactionData.sShipAddress1 = InvoiceRet.ShipAddress.Addr1.GetValue();
                        }
                        if (InvoiceRet.ShipAddress.Addr2 != null)
                        {
                            TransactionData.sShipAddress2 = InvoiceRet.ShipAddress.Addr2.GetValue();
                        }

                        if (InvoiceRet.ShipAddress.Addr3 != null)
                        {
                            TransactionData.sShipAddress3 = InvoiceRet.ShipAddress.Addr3.GetValue();
                        }

                        if (InvoiceRet.ShipAddress.Addr4 != null)
                        {
                            TransactionData.sShipAddress4 = InvoiceRet.ShipAddress.Addr4.GetValue();
                        }
                        if (InvoiceRet.ShipAddress.Addr5 != null)
                        {
                            TransactionData.sShipAddress5 = InvoiceRet.ShipAddress.Addr5.GetValue();
                        }
                    }
                    listTransactions.Add(TransactionData);
                }
            }
            return listTransactions;
        }

        /// <summary>
        /// Writes one transactions element per invoice straight from the interop list, in list
        /// order, with the invoice type label and the subtotal-plus-tax amount.
        /// </summary>
        private void WriteTransactions(XmlTextWriter writer, IInvoiceRetList InvoiceRetList)
        {
            // These locals are declared once outside the loop and reused for every invoice in the
            // list.
            string TransactionKey = string.Empty;
            string TransactionID = string.Empty;
            DateTime TransactionDate;
            string TransactionDateText = string.Empty;
            string sCustomerName = string.Empty;
            double dbAmount = 0;

            if (InvoiceRetList != null)
            {
                for (int i = 0; i < InvoiceRetList.Count; i++)
                {
                    IInvoiceRet InvoiceRet = InvoiceRetList.GetAt(i);
                    double dbSubTotal = 0;
                    double dbTaxTotal = 0;

                    if (InvoiceRet.CustomerRef.FullName != null)
                    {
                        sCustomerName = InvoiceRet.CustomerRef.FullName.GetValue();
                    }
                    // The element is opened only after the customer name is read, and the name is
                    // written last, just before the element is closed.
                    writer.WriteStartElement(XML_ELEMENT_TRANSACTIONS);
                    writer.WriteElementString("TransactionType", DOCUMENTTYPE_INVOICE_DISPLAY);
                    if (InvoiceRet.TxnID != null)
                    {
                        TransactionKey = InvoiceRet.TxnID.GetValue();
                        // Key and ID elements are written only when present, so a record can lack
                        // either child element entirely.
                        writer.WriteElementString("TransactionKey", TransactionKey);
                    }
                    if (InvoiceRet.RefNumber != null)
                    {
                        TransactionID = InvoiceRet.RefNumber.GetValue();
                        writer.WriteElementString("TransactionID", TransactionID);
                    }
                    if (InvoiceRet.TxnDate != null)
                    {
                        TransactionDate = InvoiceRet.TxnDate.GetValue();
                        // The "s" format gives the sortable pattern yyyy-MM-ddTHH:mm:ss, which
                        // does not depend on the current culture.
                        TransactionDateText = TransactionDate.ToString("s");
                        writer.WriteElementString(XML_ELEMENT_TRANSACTIONDATE, TransactionDateText);
                    }
                    //Invoice Subtotal
                    if (InvoiceRet.Subtotal != null)
                    {
                        dbSubTotal = Convert.ToDouble(InvoiceRet.Subtotal.GetValue());
                    }
                    //Invoice Tax
                    if (InvoiceRet.SalesTaxTotal != null)
                    {
                        dbTaxTotal = Convert.ToDouble(InvoiceRet.SalesTaxTotal.GetValue());
                    }
                    // Same derivation as ConvertInvoiceRetList: subtotal plus sales tax, with any
                    // missing part counted as zero.
                    dbAmount = dbSubTotal + dbTaxTotal;
                    // InvariantCulture keeps a period as the decimal separator, so 1234.5 is
                    // written as "1234.5" even where the current culture would write "1234,5".
                    writer.WriteElementString(XML_ELEMENT_TRANSACTIONAMOUNT, dbAmount.ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString(XML_ELEMENT_CUSTOMERNAME, sCustomerName);
                    // Closes the element opened above; every path through the loop body reaches
                    // this, keeping start and end calls paired.
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes purchase orders the same way as the invoice overload, but reads the party name
        /// from VendorRef and takes TotalAmount directly.
        /// </summary>
        private void WriteTransactions(XmlTextWriter writer, IPurchaseOrderRetList PurchaseOrderRetList)
        {
            string TransactionKey = string.Empty;
            string TransactionID = string.Empty;
            DateTime TransactionDate;
            string TransactionDateText = string.Empty;
            string sVendorName = string.Empty;
            double dbAmount = 0;

            if (PurchaseOrderRetList != null)
            {
                for (int i = 0; i < PurchaseOrderRetList.Count; i++)
                {
                    IPurchaseOrderRet PurchaseOrderRet = PurchaseOrderRetList.GetAt(i);

                    if (PurchaseOrderRet.VendorRef.FullName != null)
                    {
                        sVendorName = PurchaseOrderRet.VendorRef.FullName.GetValue();
                    }
                    writer.WriteStartElement(XML_ELEMENT_TRANSACTIONS);
                    writer.WriteElementString("TransactionType", DOCUMENTTYPE_PURCHASEORDER_DISPLAY);
                    if (PurchaseOrderRet.TxnID != null)
                    {
                        TransactionKey = PurchaseOrderRet.TxnID.GetValue();
                        writer.WriteElementString("TransactionKey", TransactionKey);
                    }
                    if (PurchaseOrderRet.RefNumber != null)
                    {
                        TransactionID = PurchaseOrderRet.RefNumber.GetValue();
                        writer.WriteElementString("TransactionID", TransactionID);
                    }
                    if (PurchaseOrderRet.TxnDate != null)
                    {
                        TransactionDate = PurchaseOrderRet.TxnDate.GetValue();
                        TransactionDateText = TransactionDate.ToString("s");
                        writer.WriteElementString(XML_ELEMENT_TRANSACTIONDATE, TransactionDateText);
                    }
                    if (PurchaseOrderRet.TotalAmount != null)
                    {
                        dbAmount = Convert.ToDouble(PurchaseOrderRet.TotalAmount.GetValue());
                    }
                    writer.WriteElementString(XML_ELEMENT_TRANSACTIONAMOUNT, dbAmount.ToString(CultureInfo.InvariantCulture));
                    // The vendor name is written under the customer-name element, so consumers see
                    // purchase orders with the same child layout as sales documents.
                    writer.WriteElementString(XML_ELEMENT_CUSTOMERNAME, sVendorName);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes sales orders directly from the interop list, reading TotalAmount as the amount,
        /// with the same element layout as the other overloads.
        /// </summary>
        private void WriteTransactions(XmlTextWriter writer, ISalesOrderRetList SalesOrderRetList)
        {
            string TransactionKey = string.Empty;
            string TransactionID = string.Empty;
            DateTime TransactionDate;
            string TransactionDateText = string.Empty;
            string sCustomerName = string.Empty;
            double dbAmount = 0;

            if (SalesOrderRetList != null)
            {
                for (int i = 0; i < SalesOrderRetList.Count; i++)
                {
                    ISalesOrderRet SalesOrderRet = SalesOrderRetList.GetAt(i);

                    if (SalesOrderRet.CustomerRef.FullName != null)
                    {
                        sCustomerName = SalesOrderRet.CustomerRef.FullName.GetValue();
                    }
                    writer.WriteStartElement(XML_ELEMENT_TRANSACTIONS);
                    writer.WriteElementString("TransactionType", DOCUMENTTYPE_SALESORDER_DISPLAY);
                    if (SalesOrderRet.TxnID != null)
                    {
                        TransactionKey = SalesOrderRet.TxnID.GetValue();
                        writer.WriteElementString("TransactionKey", TransactionKey);
                    }
                    if (SalesOrderRet.RefNumber != null)
                    {
                        TransactionID = SalesOrderRet.RefNumber.GetValue();
                        writer.WriteElementString("TransactionID", TransactionID);
                    }
                    if (SalesOrderRet.TxnDate != null)
                    {
                        TransactionDate = SalesOrderRet.TxnDate.GetValue();
                        TransactionDateText = TransactionDate.ToString("s");
                        writer.WriteElementString(XML_ELEMENT_TRANSACTIONDATE, TransactionDateText);
                    }
                    if (SalesOrderRet.TotalAmount != null)
                    {
                        dbAmount = Convert.ToDouble(SalesOrderRet.TotalAmount.GetValue());
                    }
                    writer.WriteElementString(XML_ELEMENT_TRANSACTIONAMOUNT, dbAmount.ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString(XML_ELEMENT_CUSTOMERNAME, sCustomerName);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Serializes an already converted list, such as one from ConvertInvoiceRetList or
        /// ConvertSalesOrderRetList, with TransType choosing the type label for every entry.
        /// </summary>
        private void WriteTransactions(XmlTextWriter writer, List<Transactions> TransactionList, ENResponseType TransType)
        {
            string TransactionDateText = string.Empty;

            if (TransactionList != null)
            {
                foreach (Transactions t in TransactionList)
                {
                    writer.WriteStartElement(XML_ELEMENT_TRANSACTIONS);
                    // Only invoice and sales order response types map to a label; for any other
                    // TransType the element is written with no TransactionType child.
                    switch (TransType)
                    {
                        case ENResponseType.rtInvoiceQueryRs:
                            writer.WriteElementString("TransactionType", DOCUMENTTYPE_INVOICE_DISPLAY);
                            break;
                        case ENResponseType.rtSalesOrderQueryRs:
                            writer.WriteElementString("TransactionType", DOCUMENTTYPE_SALESORDER_DISPLAY);
                            break;
                    }
                    // Unlike the direct writers, key, ID, date and customer name are each skipped
                    // when the stored value is null, while the amount is always written.
                    if (t.sTxnIDKey != null)
                    {
                        writer.WriteElementString("TransactionKey", t.sTxnIDKey);
                    }
                    if (t.sTxnID != null)
                    {
                        writer.WriteElementString("TransactionID", t.sTxnID);
                    }
                    if (t.dtTxnDate != null)
                    {
                        TransactionDateText = t.dtTxnDate.ToString("s");
                        writer.WriteElementString(XML_ELEMENT_TRANSACTIONDATE, TransactionDateText);
                    }
                    // The stored amount is written with InvariantCulture, so an invoice entry
                    // shows its computed subtotal-plus-tax value in the same format as the direct
                    // writers.
                    writer.WriteElementString(XML_ELEMENT_TRANSACTIONAMOUNT, t.dbTotalAmount.ToString(CultureInfo.InvariantCulture));
                    if (t.sCustomerName != null)
                    {
                        writer.WriteElementString(XML_ELEMENT_CUSTOMERNAME, t.sCustomerName);
                    }
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes credit memos directly from the interop list, with the credit memo type label and
        /// TotalAmount as the amount.
        /// </summary>
        private void WriteTransactions(XmlTextWriter writer, ICreditMemoRetList CreditMemoRetList)
        {
            string TransactionKey = string.Empty;
            string TransactionID = string.Empty;
            DateTime TransactionDate;
            string TransactionDateText = string.Empty;
            string sCustomerName = string.Empty;
            double dbAmount = 0;

            if (CreditMemoRetList != null)
            {
                for (int i = 0; i < CreditMemoRetList.Count; i++)
                {
                    ICreditMemoRet CreditMemoRet = CreditMemoRetList.GetAt(i);

                    if (CreditMemoRet.CustomerRef.FullName != null)
                    {
                        sCustomerName = CreditMemoRet.CustomerRef.FullName.GetValue();
                    }
                    writer.WriteStartElement(XML_ELEMENT_TRANSACTIONS);
                    writer.WriteElementString("TransactionType", DOCUMENTTYPE_CREDITMEMO_DISPLAY);
                    if (CreditMemoRet.TxnID != null)
                    {
                        TransactionKey = CreditMemoRet.TxnID.GetValue();
                        writer.WriteElementString("TransactionKey", TransactionKey);
                    }
                    if (CreditMemoRet.RefNumber != null)
                    {
                        TransactionID = CreditMemoRet.RefNumber.GetValue();
                        writer.WriteElementString("TransactionID", TransactionID);
                    }
                    if (CreditMemoRet.TxnDate != null)
                    {
                        TransactionDate = CreditMemoRet.TxnDate.GetValue();
                        TransactionDateText = TransactionDate.ToString("s");
                        writer.WriteElementString(XML_ELEMENT_TRANSACTIONDATE, TransactionDateText);
                    }

                    if (CreditMemoRet.TotalAmount != null)
                    {
                        dbAmount = Convert.ToDouble(CreditMemoRet.TotalAmount.GetValue());
                    }
                    writer.WriteElementString(XML_ELEMENT_TRANSACTIONAMOUNT, dbAmount.ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString(XML_ELEMENT_CUSTOMERNAME, sCustomerName);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes exactly one placeholder transactions element for whole-inventory output, with
        /// fixed values instead of data from a query result.
        /// </summary>
        private void WriteTransactions(XmlTextWriter writer)
        {
            writer.WriteStartElement(XML_ELEMENT_TRANSACTIONS);
            // The comparison with "Catalog" is ordinal and case-sensitive, so only that exact
            // value selects the catalog label; null, empty or any other value falls through to the
            // inventory report label.
            if (!string.IsNullOrEmpty(_sInventoryType) && _sInventoryType == "Catalog")
            {
                writer.WriteElementString("TransactionType", "Catalog");
            }
            else
            {
                writer.WriteElementString("TransactionType", DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY);
            }
            // Key "0", an empty ID, amount "0" and customer "ALL" fill the same children a real
            // transaction has, so the element layout matches the other overloads.
            writer.WriteElementString("TransactionKey", "0");
            writer.WriteElementString("TransactionID", "");
            // The date is the local time at the moment of writing, in the same "s" format as
            // transaction dates.
            writer.WriteElementString(XML_ELEMENT_TRANSACTIONDATE, DateTime.Now.ToString("s"));
            writer.WriteElementString(XML_ELEMENT_TRANSACTIONAMOUNT, "0");
            writer.WriteElementString(XML_ELEMENT_CUSTOMERNAME, "ALL");
            writer.WriteEndElement();
        }
    }
}
