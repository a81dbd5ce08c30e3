using System;
using System.IO;
using System.Linq;
using System.Xml;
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
