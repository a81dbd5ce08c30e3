// Part of the QuickBooks SDK stand-in: one XML-backed implementation of every SDK interface.
// A request object writes the qbXML element of each member it is asked for (created when first
// written); a response object reads the child element of the member's name and answers null when
// it is absent. Value types parse or format the element's text; OR choices are transparent (they
// stand for the element that holds the choice); lists are the children of one name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Interop.QBFC15
{
    public class XmlProxy : DispatchProxy
    {
        private XElement _element;
        private XmlProxy _parent;
        private string _name;
        private bool _writable;
        private Type _type;
        private string[] _itemNames;

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, MethodInfo> Creators = new();

        internal XElement Element => _element;

        internal static T Wrap<T>(XElement element, bool writable) => (T)Create(typeof(T), element, null, null, writable);

        private static object Create(Type type, XElement element, XmlProxy parent, string name, bool writable, string[] itemNames = null)
        {
            MethodInfo create = Creators.GetOrAdd(type, t => typeof(DispatchProxy).GetMethods()
                .First(m => m.Name == "Create" && m.IsGenericMethodDefinition).MakeGenericMethod(t, typeof(XmlProxy)));
            XmlProxy proxy = (XmlProxy)create.Invoke(null, null);
            proxy._type = type;
            proxy._element = element;
            proxy._parent = parent;
            proxy._name = name;
            proxy._writable = writable;
            proxy._itemNames = itemNames;
            return proxy;
        }

        /// <summary>
        /// The element, created under its parent when a request first writes it. An OR choice or a
        /// list has no name of its own: its element is the one of the object that holds it.
        /// </summary>
        private XElement Materialize()
        {
            if (_element == null)
            {
                XElement parent = _parent.Materialize();
                if (_name == null) return _element = parent;
                _element = new XElement(_name);
                parent.Add(_element);
            }
            return _element;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            string name = method.Name.StartsWith("get_") || method.Name.StartsWith("set_") ? method.Name.Substring(4) : method.Name;
            Type returns = method.ReturnType;

            if (_type == typeof(IMsgSetRequest) || _type == typeof(IMsgSetResponse))
            {
                XElement msgs = _element.Elements().First();
                if (name == "ToXMLString") return QBXml.Write(_element.Document);
                if (name == "Attributes") return Create(typeof(IAttributes), msgs, null, null, true);
                if (name == "ResponseList") return Create(typeof(IResponseList), msgs, null, null, false);
                XElement rq = new XElement(name.Substring("Append".Length), new XAttribute("requestID", msgs.Elements().Count() + 1));
                msgs.Add(rq);
                // For AppendHostQueryRq and AppendSalesTaxCodeQueryRq, which return void in this
                // stub, the request element is still added and numbered, but no query object comes
                // back. The SDK returns one for each.
                return returns == typeof(void) ? null : Create(returns, rq, null, null, true);
            }
            if (_type == typeof(IAttributes))
            {
                _element.SetAttributeValue("onError", QBXml.OnErrorText((ENRqOnError)args[0]));
                return null;
            }
            if (_type == typeof(IResponseList))
            {
                List<XElement> responses = _element.Elements().ToList();
                return name == "Count" ? responses.Count : Create(typeof(IResponse), responses[(int)args[0]], null, null, false);
            }
            if (_type == typeof(IResponse)) return ResponseMember(name);
            if (_type == typeof(IResponseType)) return (short)Enum.Parse<ENResponseType>("rt" + _element.Name.LocalName);

            if (typeof(IBasicPropertyType).IsAssignableFrom(_type)) return ValueMember(method, args);
            if (_itemNames != null) return ListMember(name, returns, args);
            return NodeMember(name, returns);
        }

        private object ResponseMember(string name)
        {
            switch (name)
            {
                case "StatusCode": return (int)_element.Attribute("statusCode");
                case "StatusSeverity": return (string)_element.Attribute("statusSeverity");
                case "StatusMessage": return (string)_element.Attribute("statusMessage");
                case "iteratorRemainingCount": return (int?)_element.Attribute("iteratorRemainingCount") ?? 0;
                case "iteratorID": return (string)_element.Attribute("iteratorID");
                case "Type": return Create(typeof(IResponseType), _element, null, null, false);
            }
            // Detail: the list of records of a query, the record of an add or a change.
            List<XElement> rets = _element.Elements().Where(e => e.Name.LocalName.EndsWith("Ret")).ToList();
            if (rets.Count == 0) return null;
            string rs = _element.Name.LocalName;
            string ret = rets[0].Name.LocalName;
            string[] candidates = rs.EndsWith("QueryRs")
                ? new[] { "I" + ret + "List", "IOR" + rs.Substring(0, rs.Length - "QueryRs".Length) + "RetList", "I" + ret }
                : new[] { "I" + ret };
            Type type = candidates.Select(c => typeof(IQBBase).Assembly.GetType("Interop.QBFC15." + c)).FirstOrDefault(t => t != null);
            if (type == null) return Create(typeof(IQBBase), rets[0], null, null, false);
            if (type.GetMethod("GetAt") == null) return Create(type, rets[0], null, null, false);
            return Create(type, _element, null, null, false, rets.Select(r => r.Name.LocalName).Distinct().ToArray());
        }

        private object NodeMember(string name, Type returns)
        {
            if (name == "ortype")
            {
                // The element an OR list item stands for, or the child that holds the choice.
                var present = new[] { _element?.Name.LocalName }.Concat(OrMembers(_type).Where(m => _element?.Element(m) != null)).Where(n => n != null);
                string value = Enum.GetNames(returns).FirstOrDefault(n => present.Any(p => n.EndsWith(p))) ?? Enum.GetNames(returns).First(n => n.EndsWith("NA"));
                return Enum.Parse(returns, value);
            }

            if (name == "iterator" || name == "iteratorID")
            {
                return Create(returns, _element, this, "@" + name, _writable);
            }

            if (returns.GetMethod("GetAt") != null || returns == typeof(IGUIDList))
            {
                string[] items;
                Type itemType = returns.GetMethod("GetAt")?.ReturnType;
                if (itemType != null && itemType.Name.StartsWith("IOR")) items = OrMembers(itemType).ToArray();
                else items = new[] { name.Substring(0, name.Length - "List".Length) };
                if (!_writable && (_element == null || !_element.Elements().Any(e => items.Contains(e.Name.LocalName)))) return null;
                return Create(returns, _element, this, null, _writable, items);
            }

            if (returns.Name.StartsWith("IOR"))
            {
                // An OR choice has no element of its own: it stands for the element that holds it.
                if (!_writable && (_element == null || !OrMembers(returns).Any(m => _element.Name.LocalName == m || _element.Element(m) != null))) return null;
                return Create(returns, _element, this, null, _writable);
            }

            // The member may be the element an OR choice wraps (a record of an OR list).
            XElement child = _element == null ? null : _element.Name.LocalName == name ? _element : _element.Element(name);
            if (!_writable && child == null) return null;
            return Create(returns, child, this, name, _writable);
        }

        private static IEnumerable<string> OrMembers(Type orType) =>
            orType.GetProperties().Select(p => p.Name).Where(n => n != "ortype");

        private object ListMember(string name, Type returns, object[] args)
        {
            List<XElement> items = _element == null ? new List<XElement>()
                : _element.Elements().Where(e => _itemNames.Contains(e.Name.LocalName)).ToList();
            switch (name)
            {
                case "Add":
                    Materialize().Add(new XElement(_itemNames[0], (string)args[0]));
                    return null;
                case "Count":
                    return items.Count;
                default:
                    XElement item = items[(int)args[0]];
                    return returns == typeof(string) ? item.Value : Create(returns, item, null, null, _writable);
            }
        }

        private object ValueMember(MethodInfo method, object[] args)
        {
            bool attribute = _name != null && _name.StartsWith("@");
            if (method.Name == "SetValue")
            {
                string text = QBXml.Format(args[0], args.Length > 1 && (bool)args[1]);
                if (attribute) _parent.Materialize().SetAttributeValue(_name.Substring(1), text);
                else Materialize().Value = text;
                return null;
            }
            string value = attribute ? (string)_element?.Attribute(_name.Substring(1)) : _element?.Value;
            return QBXml.Parse(value, method.ReturnType);
        }
    }

    /// <summary>qbXML text: writing documents and the text form of values.</summary>
    internal static class QBXml
    {
        internal static string Write(XDocument doc)
        {
            var settings = new System.Xml.XmlWriterSettings { Indent = true, IndentChars = "  ", Encoding = new System.Text.UTF8Encoding(false) };
            using var stream = new System.IO.MemoryStream();
            using (var writer = System.Xml.XmlWriter.Create(stream, settings)) doc.Save(writer);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        internal static string OnErrorText(ENRqOnError value) => value switch
        {
            ENRqOnError.roeContinue => "continueOnError",
            ENRqOnError.roeRollback => "rollbackOnError",
            _ => "stopOnError"
        };

        /// <summary>The qbXML name of an SDK enum value: its name without the lower-case prefix.</summary>
        internal static string EnumText(Enum value)
        {
            string name = value.ToString();
            return name.Substring(name.TakeWhile(char.IsLower).Count());
        }

        internal static string Format(object value, bool asDateOnly) => value switch
        {
            bool b => b ? "true" : "false",
            DateTime d when asDateOnly || d.TimeOfDay == TimeSpan.Zero => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            DateTime d => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            double n => n.ToString(CultureInfo.InvariantCulture),
            Enum e => EnumText(e),
            _ => Convert.ToString(value, CultureInfo.InvariantCulture)
        };

        internal static object Parse(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(double)) return string.IsNullOrEmpty(text) ? 0d : double.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(int)) return string.IsNullOrEmpty(text) ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return text == "true";
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (type.IsEnum) return Enum.GetValues(type).Cast<Enum>().First(v => EnumText(v) == text);
            throw new NotSupportedException(type.Name);
        }
    }
}
