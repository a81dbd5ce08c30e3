// Part of the QuickBooks stand-in's engine: requests that change the company file.
using System.Xml.Linq;

namespace Interop.QBFC15
{
    internal partial class CompanyEngine
    {
        private XElement Change(XElement rq, string name, ref bool changed)
        {
            throw new QBError(3250, $"The request \"{name}\" is not supported by this QuickBooks.");
        }
    }
}
