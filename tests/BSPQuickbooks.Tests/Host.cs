using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using BrateVex.Platform.BSPQuickbooks;
using BrateVex.Pub.Integration.Enumerations;

namespace BSPQuickbooks.Tests
{
    /// <summary>Plays the host platform's part for the tests: a copy of the company file, requests, runs.</summary>
    internal static class Host
    {
        /// <summary>A fresh copy of the test company file, so that a test's changes stay its own.</summary>
        public static string NewCompany()
        {
            string path = Path.Combine(Path.GetTempPath(), "qbtest-" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "company.xml"), path);
            return path;
        }

        /// <summary>A fresh copy of the test company file with its text changed by edit.</summary>
        public static string NewCompany(Func<string, string> edit)
        {
            string path = NewCompany();
            File.WriteAllText(path, edit(File.ReadAllText(path)));
            return path;
        }

        /// <summary>Runs work on a machine whose regional settings are those of culture, such as a comma decimal separator.</summary>
        public static T InCulture<T>(string culture, Func<T> work)
        {
            CultureInfo current = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                return work();
            }
            finally
            {
                CultureInfo.CurrentCulture = current;
            }
        }

        public static XmlElement Request(string company, params (string Name, string Value)[] parameters)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Request><Parameters/></Request>");
            foreach ((string name, string value) in new[] { ("Company Path", company) }.Concat(parameters))
            {
                XmlElement parameter = doc.CreateElement("Parameter");
                parameter.SetAttribute("Type", "Transactions");
                parameter.SetAttribute("Name", name);
                parameter.InnerXml = value;
                doc.DocumentElement.FirstChild.AppendChild(parameter);
            }
            return doc.DocumentElement;
        }

        /// <summary>An export request: the company configuration first, then the transaction to export.</summary>
        public static XmlElement ExportRequest(string company, string type, string body, params (string Name, string Value)[] configuration)
        {
            XmlElement request = Request(company, ("ExportData", $"<Transactions><Transaction TransactionType=\"{type}\">{body}</Transaction></Transactions>"));
            XmlNode parameters = request.FirstChild;
            foreach ((string name, string value) in configuration.Prepend(("UsePartnerLevelSettings", "false")).Reverse())
            {
                XmlElement parameter = request.OwnerDocument.CreateElement("Parameter");
                parameter.SetAttribute("Type", "Configuration");
                parameter.SetAttribute("Name", name);
                parameter.InnerText = value;
                parameters.PrependChild(parameter);
            }
            return request;
        }

        public static XmlNode Export(string company, string type, string body, params (string Name, string Value)[] configuration) =>
            Run((p, r) => p.ExportTransactions(r), ExportRequest(company, type, body, configuration), CallerContext.Export);

        /// <summary>The records of one kind stored in the company file.</summary>
        public static XElement[] Stored(string company, string kind) => XDocument.Load(company).Root.Elements(kind + "Ret").ToArray();

        /// <summary>Connects, runs one operation with the same request and disconnects, as the platform does.</summary>
        public static XmlNode Run(Func<BrateVex.Platform.BSPQuickbooks.BSPQuickbooks, XmlNode, XmlNode> operation, XmlElement request, CallerContext context = CallerContext.None)
        {
            var plugin = new BrateVex.Platform.BSPQuickbooks.BSPQuickbooks { CallerContext = context };
            plugin.Connect(request);
            try
            {
                return operation(plugin, request);
            }
            finally
            {
                plugin.Disconnect();
            }
        }
    }
}
