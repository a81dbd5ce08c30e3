/*
 * Checks that Connect answers with the company's host query and an OK status. It also checks that
 * a company path that does not exist makes Connect throw, with a message telling the user to open
 * QuickBooks or select the company file.
 */
using System;
using System.Xml;
using Xunit;

namespace BSPQuickbooks.Tests
{
    public class ConnectTests
    {
        [Fact]
        public void ConnectAnswersTheHostQueryOrGuidesToTheCompanyFile()
        {
            var plugin = new BrateVex.Platform.BSPQuickbooks.BSPQuickbooks();
            XmlNode response = plugin.Connect(Host.Request(Host.NewCompany()));
            plugin.Disconnect();

            Assert.Equal("QuickBooks Enterprise Solutions 24.0", response.SelectSingleNode("ResponseData/HostQueryRs/HostRet/ProductName").InnerText);
            Assert.EndsWith("Status OK", response.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);

            Exception missing = Assert.ThrowsAny<Exception>(() => new BrateVex.Platform.BSPQuickbooks.BSPQuickbooks().Connect(Host.Request("/no/such/company.xml")));
            Assert.StartsWith("Could not start QuickBooks.  Please open QuickBooks or select the company file", missing.Message);
        }
    }
}
