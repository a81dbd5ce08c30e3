/*
 * Drives bill and receive-payment exports against fresh companies from Host.NewCompany, then
 * checks the stored transactions that Host.Stored returns. Bill and Payment build the request XML
 * as strings. Export sends a request with optional name and value parameters, and Txn finds one
 * stored transaction by its RefNumber. Each test starts from its own company, so state carries
 * over only between the exports inside one test. That is what lets the duplicate-number and
 * balance checks see the effect of earlier calls.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace BSPQuickbooks.Tests
{
    public class BillAndPaymentTests
    {
        /// <summary>
        /// Builds a one-line BillAddRq. The purchase order number goes in an attribute of BillAdd
        /// rather than in an element, and the date is fixed, so only the arguments differ between
        /// bills.
        /// </summary>
        private static string Bill(string number, string purchaseOrder, string vendor, string item, string quantity, string cost) =>
            $"<BillAddRq><BillAdd PurchaseOrderNumber=\"{purchaseOrder}\"><VendorRef><FullName>{vendor}</FullName></VendorRef><TxnDate>2024-06-10</TxnDate>" +
            $"<RefNumber>{number}</RefNumber><ItemLineAdd><ItemRef><FullName>{item}</FullName></ItemRef><Quantity>{quantity}</Quantity><Cost>{cost}</Cost></ItemLineAdd></BillAdd></BillAddRq>";

        /// <summary>
        /// TotalAmount is always sent as 0, and each tuple adds one AppliedToTxnAdd whose TxnID
        /// carries an invoice number. The tests expect the stored total to be the sum of the
        /// applied amounts instead, e.g. 40.40 + 25.00 = 65.40.
        /// </summary>
        private static string Payment(string customer, params (string Invoice, string Amount)[] applied) =>
            $"<ReceivePaymentAddRq><ReceivePaymentAdd><CustomerRef><FullName>{customer}</FullName></CustomerRef><TxnDate>2024-06-15</TxnDate><TotalAmount>0</TotalAmount>" +
            string.Concat(applied.Select(a => $"<AppliedToTxnAdd><TxnID>{a.Invoice}</TxnID><PaymentAmount>{a.Amount}</PaymentAmount></AppliedToTxnAdd>")) +
            "</ReceivePaymentAdd></ReceivePaymentAddRq>";

        /// <summary>
        /// Returns null when no stored transaction of that kind has the number, so the asserts on
        /// refused documents test for null. Two matches would make SingleOrDefault throw.
        /// </summary>
        private static XElement Txn(string company, string kind, string number) =>
            Host.Stored(company, kind).SingleOrDefault(t => (string)t.Element("RefNumber") == number);

        [Fact]
        public void ABillForAnOpenPurchaseOrderIsLinkedToItsLines()
        {
            string company = Host.NewCompany();
            // Purchase order 7001 exists in the new company, so the bill links to it and its four
            // Widgets at 7.00 count as received. That leaves the order not fully received.
            XmlNode response = Host.Export(company, "Bill", Bill("B-1", "7001", "Blue Supply", "Widget", "4", "7.00"));
            Assert.Equal("Status OK", response.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);

            XElement bill = Txn(company, "Bill", "B-1");
            Assert.Equal("Widget", (string)bill.Element("ItemLineRet").Element("ItemRef").Element("FullName"));
            // LinkedTxn is what ties the bill to the purchase order; the next test shows it is
            // absent when no order matches.
            Assert.Equal("301-1700000000", (string)bill.Element("LinkedTxn").Element("TxnID"));
            XElement order = Txn(company, "PurchaseOrder", "7001");
            Assert.Equal("4", (string)order.Element("PurchaseOrderLineRet").Element("ReceivedQuantity"));
            Assert.Equal("false", (string)order.Element("IsFullyReceived"));
        }

        [Fact]
        public void TwoBillLinesOfOneItemAreBothReceived()
        {
            string company = Host.NewCompany();
            // The Replace inserts a second Widget line before the closing BillAdd tag, so one bill
            // carries quantities 1 and 2 of the same item.
            Host.Export(company, "Bill", Bill("B-9", "7001", "Blue Supply", "Widget", "1", "7.00")
                .Replace("</BillAdd>", "<ItemLineAdd><ItemRef><FullName>Widget</FullName></ItemRef><Quantity>2</Quantity><Cost>7.00</Cost></ItemLineAdd></BillAdd>"));
            // Both lines count against the order, so 1 + 2 = 3 are received and the amount due is
            // 3 × 7.00 = 21.00.
            Assert.Equal("3", (string)Txn(company, "PurchaseOrder", "7001").Element("PurchaseOrderLineRet").Element("ReceivedQuantity"));
            Assert.Equal("21.00", (string)Txn(company, "Bill", "B-9").Element("AmountDue"));
        }

        [Fact]
        public void ABillWithoutItsPurchaseOrderIsAnItemOrExpenseBill()
        {
            string company = Host.NewCompany();
            // No order 9999 exists, so the bill stays an item bill without a link, and its line
            // amount is 2 × 18.00 = 36.00.
            Host.Export(company, "Bill", Bill("B-2", "9999", "Northwind Parts", "Gadget", "2", "18.00"));
            XElement itemBill = Txn(company, "Bill", "B-2");
            Assert.Equal("36.00", (string)itemBill.Element("ItemLineRet").Element("Amount"));
            Assert.Null(itemBill.Element("LinkedTxn"));

            // The BillDocumentType parameter turns the same request into an expense bill. The item
            // line becomes an expense line with an account and an amount of 2 × 7.00 = 14.00.
            Host.Export(company, "Bill", Bill("B-3", "9999", "Northwind Parts", "Widget", "2", "7.00"), ("BillDocumentType", "Expense Bill"));
            XElement expenseBill = Txn(company, "Bill", "B-3");
            Assert.Null(expenseBill.Element("ItemLineRet"));
            Assert.Equal("14.00", (string)expenseBill.Element("ExpenseLineRet").Element("Amount"));
            Assert.NotNull(expenseBill.Element("ExpenseLineRet").Element("AccountRef"));
        }

        [Fact]
        public void AnExpenseBillTakesFractionalQuantitiesAndAnyItemName()
        {
            // The company text is edited before loading so that an item whose name has an
            // apostrophe exists.
            string company = Host.NewCompany(text => text.Replace("Gadget", "Bob's Gadget"));
            // Expense lines accept fractional quantities: 1.5 × 7.00 = 10.50.
            Host.Export(company, "Bill", Bill("B-10", "9999", "Northwind Parts", "Widget", "1.5", "7.00"), ("BillDocumentType", "Expense Bill"));
            Assert.Equal("10.50", (string)Txn(company, "Bill", "B-10").Element("ExpenseLineRet").Element("Amount"));
            Host.Export(company, "Bill", Bill("B-11", "9999", "Northwind Parts", "Bob's Gadget", "2", "18.00"), ("BillDocumentType", "Expense Bill"));
            Assert.Equal("36.00", (string)Txn(company, "Bill", "B-11").Element("ExpenseLineRet").Element("Amount"));

            // An item that is not in the company is still refused on an expense bill, with an
            // invalid-reference message.
            XmlNode unknown = Host.Export(company, "Bill", Bill("B-12", "9999", "Northwind Parts", "Sprocket", "2", "18.00"), ("BillDocumentType", "Expense Bill"));
            Assert.StartsWith("There is an invalid reference to QuickBooks Item \"Sprocket\"", unknown.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);
        }

        [Fact]
        public void ASecondBillWithTheSameNumberIsRefusedOrModifiesTheFirst()
        {
            string company = Host.NewCompany();
            Host.Export(company, "Bill", Bill("B-2", "9999", "Northwind Parts", "Gadget", "2", "18.00"));

            // Without DupDocNumHandle, a repeated RefNumber is refused and the first bill is left
            // as it was.
            XmlNode refused = Host.Export(company, "Bill", Bill("B-2", "9999", "Northwind Parts", "Gadget", "3", "18.00"));
            Assert.Equal("The Document Number already exists in QuickBooks.", refused.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);

            // With the update option, the second request replaces the first bill's line, so
            // quantity 3 at 18.00 gives 54.00 due.
            Host.Export(company, "Bill", Bill("B-2", "9999", "Northwind Parts", "Gadget", "3", "18.00"), ("DupDocNumHandle", "Update on Duplicate Document Number"));
            XElement bill = Txn(company, "Bill", "B-2");
            Assert.Equal("3", (string)bill.Element("ItemLineRet").Element("Quantity"));
            Assert.Equal("54.00", (string)bill.Element("AmountDue"));

            // An expense line keeps its place when its account's name has an apostrophe.
            string owners = Host.NewCompany(text => text.Replace(">Sales<", ">Owner's Sales<"));
            Host.Export(owners, "Bill", Bill("B-4", "9999", "Northwind Parts", "Widget", "2", "7.00"), ("BillDocumentType", "Expense Bill"));
            // The line id is read before the update so the assert can show that the expense line
            // kept its id while its amount became 3 × 7.00 = 21.00.
            string lineId = (string)Txn(owners, "Bill", "B-4").Element("ExpenseLineRet").Element("TxnLineID");
            Host.Export(owners, "Bill", Bill("B-4", "9999", "Northwind Parts", "Widget", "3", "7.00"), ("BillDocumentType", "Expense Bill"), ("DupDocNumHandle", "Update on Duplicate Document Number"));
            XElement expense = Txn(owners, "Bill", "B-4").Element("ExpenseLineRet");
            // Joining the id and the amount into one string checks both values in a single assert.
            Assert.Equal(lineId + " 21.00", (string)expense.Element("TxnLineID") + " " + (string)expense.Element("Amount"));
        }

        [Fact]
        public void APaymentIsAppliedToInvoicesByTheirNumbers()
        {
            string company = Host.NewCompany();
            // Invoices 1001 and 1004 are matched by their document numbers, even though the
            // request carries those numbers in TxnID.
            XmlNode response = Host.Export(company, "Receive Payment", Payment("Acme Stores", ("1001", "40.40"), ("1004", "25.00")));
            Assert.Equal("Status OK", response.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);

            XElement payment = Host.Stored(company, "ReceivePayment").Single();
            Assert.Equal("65.40", (string)payment.Element("TotalAmount"));
            // Each invoice's balance drops by its own applied amount, while the payment itself is
            // stored once.
            Assert.Equal("100.00", (string)Txn(company, "Invoice", "1001").Element("BalanceRemaining"));
            Assert.Equal("35.00", (string)Txn(company, "Invoice", "1004").Element("BalanceRemaining"));

            // The same on a machine that writes numbers with a decimal comma.
            string german = Host.NewCompany();
            // Under de-DE, 65.40 would format as 65,40, so this checks that the stored total keeps
            // the period.
            Host.InCulture("de-DE", () => Host.Export(german, "Receive Payment", Payment("Acme Stores", ("1001", "40.40"), ("1004", "25.00"))));
            Assert.Equal("65.40", (string)Host.Stored(german, "ReceivePayment").Single().Element("TotalAmount"));
        }

        [Fact]
        public void AMissingOrOverpaidInvoiceHoldsThePaymentBack()
        {
            string company = Host.NewCompany();
            // Invoice 1999 is absent, so the export fails with a message that names it.
            XmlNode missing = Host.Export(company, "Receive Payment", Payment("Acme Stores", ("1999", "10")));
            Assert.Contains("Invoice# 1999", missing.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);
            Assert.Contains("does not exist in QuickBooks.", missing.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);

            // Paying 500 against invoice 1002 exceeds its amount due, so the payment is refused.
            XmlNode overpaid = Host.Export(company, "Receive Payment", Payment("City Market", ("1002", "500")));
            Assert.StartsWith("You cannot pay more than the amount due for invoice# 1002", overpaid.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);
            // Neither failed export stores a payment, and invoice 1002 keeps its 30.00 balance, so
            // a refused payment changes nothing.
            Assert.Empty(Host.Stored(company, "ReceivePayment"));
            Assert.Equal("30.00", (string)Txn(company, "Invoice", "1002").Element("BalanceRemaining"));
        }
    }
}
