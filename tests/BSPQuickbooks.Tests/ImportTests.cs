/*
 * Checks ImportTransactions against a fresh copy of the test company. Each test builds a
 * TransactionKey parameter from (type, TxnID) pairs, runs the plugin in the Import caller context
 * through Host.Run, and reads the Transaction elements under ResponseData. Together they pin the
 * order of the returned records, their TransactionKey and TransactionID attributes, how custom
 * fields appear, and the switch to an alternate element name.
 */
using System.Linq;
using System.Xml;
using Xunit;

namespace BSPQuickbooks.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Each pair becomes a Value element with the type in its TransactionType attribute and the
        /// TxnID as its text. The result is set as the raw inner XML of the parameter, so it must
        /// be well-formed.
        /// </summary>
        private static string Keys(params (string Type, string TxnID)[] keys) =>
            string.Concat(keys.Select(k => $"<Value TransactionType=\"{k.Type}\">{k.TxnID}</Value>"));

        /// <summary>
        /// Every call uses its own new company copy, so no test sees another's changes.
        /// </summary>
        private static XmlNode Import(params (string, string)[] parameters) =>
            Host.Run((p, r) => p.ImportTransactions(r), Host.Request(Host.NewCompany(), parameters), BrateVex.Pub.Integration.Enumerations.CallerContext.Import);

        [Fact]
        public void ImportTransactionsReturnsTheFullRecordsWithLinesAndCustomFields()
        {
            XmlNode response = Import(("TransactionKey", Keys(("Invoice", "101-1700000000"), ("Sales Order", "201-1700000000"),
                ("Purchase Order", "301-1700000000"), ("Credit Memo", "401-1700000000"))));

            XmlNodeList transactions = response.SelectNodes("ResponseData/Transaction");
            // Records come back grouped by kind in the order invoice, purchase order, sales order,
            // credit memo, not in the order the keys were given. TransactionID carries the record
            // number, e.g. 1001 for 101-1700000000.
            Assert.Equal(new[] { "101-1700000000/1001", "301-1700000000/7001", "201-1700000000/5001", "401-1700000000/9001" },
                transactions.Cast<XmlNode>().Select(t => t.Attributes["TransactionKey"].Value + "/" + t.Attributes["TransactionID"].Value));
            XmlNode invoice = response.SelectSingleNode("ResponseData/Transaction/InvoiceRet");
            Assert.Equal(2, invoice.SelectNodes("InvoiceLineRet").Count);
            // A custom field is expected as a child element named after the field, both on the
            // header and on lines, with no DataExtRet element left in the output.
            Assert.Equal("D-17", invoice["UDF_DEPT_CODE"].InnerText);
            Assert.Equal("Blue", invoice.SelectSingleNode("InvoiceLineRet/UDF_COLOR").InnerText);
            Assert.Equal(2, response.SelectNodes("ResponseData/Transaction/SalesOrderRet/SalesOrderLineRet").Count);
            Assert.Null(response.SelectSingleNode("//DataExtRet"));
        }

        [Fact]
        public void AnEmptyTransactionKeyAnswersWithNoRecords()
        {
            // An empty key list still yields a framework response, only without Transaction
            // elements.
            XmlNode response = Import(("TransactionKey", string.Empty));
            Assert.Equal("TcBspFrameworkResponse", response.Name);
            Assert.Empty(response.SelectNodes("ResponseData/Transaction"));
        }

        [Fact]
        public void ATransactionWithoutANumberHasAnEmptyTransactionID()
        {
            XmlNode response = Host.Run((p, r) => p.ImportTransactions(r), Host.Request(Host.NewCompany(text => text.Replace("<RefNumber>1002</RefNumber>", "")),
                ("TransactionKey", Keys(("Invoice", "101-1700000000"), ("Invoice", "102-1700000000")))), BrateVex.Pub.Integration.Enumerations.CallerContext.Import);
            // Invoice 1002, stripped of its RefNumber, stays in the response with an empty
            // TransactionID rather than being dropped.
            Assert.Equal(new[] { "1001", "" }, response.SelectNodes("ResponseData/Transaction/@TransactionID").Cast<XmlNode>().Select(a => a.Value));
        }

        [Fact]
        public void KeysAreSortedByTheirQuickBooksTypeWhateverTheGivenType()
        {
            // The TransactionType given with a key does not decide its kind; QuickBooks' own does.
            XmlNode response = Import(("TransactionKey", Keys(("Invoice", "402-1700000000"), ("Invoice", "202-1700000000"), ("Invoice", "no-such-id"))));
            // The unknown id yields nothing, and 202 comes before 402 because sales orders precede
            // credit memos.
            Assert.Equal(new[] { "SalesOrderRet", "CreditMemoRet" }, response.SelectNodes("ResponseData/Transaction/*").Cast<XmlNode>().Select(n => n.Name));
        }

        [Fact]
        public void AMatchingCustomFieldRenamesTheInvoiceToItsAlternate()
        {
            // Only when the named field holds exactly the given value does InvoiceRet become
            // AlternateInvoiceRet.
            XmlNode matching = Import(("TransactionKey", Keys(("Invoice", "101-1700000000"))), ("UDFName", "UDF_DEPT_CODE"), ("UDFValue", "D-17"));
            Assert.NotNull(matching.SelectSingleNode("ResponseData/Transaction/AlternateInvoiceRet"));

            XmlNode other = Import(("TransactionKey", Keys(("Invoice", "101-1700000000"))), ("UDFName", "UDF_DEPT_CODE"), ("UDFValue", "D-99"));
            Assert.NotNull(other.SelectSingleNode("ResponseData/Transaction/InvoiceRet"));
        }
    }
}
