/*
 * Reads and writes QuickBooks Desktop data through the QBFC interop for one part of the plugin
 * class: invoice reference numbers, price levels, customer records and item prices. The methods
 * that begin a session share one pattern: build a message set with GetMsgSetRequest, send it with
 * doRequests, take the response with GetResponse, and read its Detail only when ResponseHasDetail
 * agrees; on any exception they close the connection and rethrow. Customer export runs through
 * GetCustomer, which looks up the incoming CustomerAdd qbXML string and then either sends it as an
 * add or rewrites it into a CustomerMod for the record it found. The list of customer fields read
 * from the FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT setting drives matching, the
 * required-field check and the building of missing names.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Xml;
using Interop.QBFC15;
using System.Collections.Generic;
using BrateVex.Platform.BSPPlugin;

namespace BrateVex.Platform.BSPQuickbooks
{
	public partial class BSPQuickbooks : BSPBasePlugin
	{
		/// <summary>
		/// Sends the given value as a TxnID filter on an invoice query and returns the RefNumber of
		/// the first invoice returned, or an empty string when nothing comes back.
		/// </summary>
		private string GetInvoiceRefID(string sInvoiceRefNumber)
		{
			string sInvoiceTxnID = string.Empty;

			try
			{
				// Empty input returns an empty string without opening a connection or session.
				if (sInvoiceRefNumber != string.Empty)
				{
					this.OpenConnection();

					this.BeginSession();

					IMsgSetRequest requestMsgSet = this.GetMsgSetRequest();

					IInvoiceQuery InvoiceQueryRq = requestMsgSet.AppendInvoiceQueryRq();

					// The argument goes into the TxnID list, so QuickBooks matches it against
					// transaction IDs. Only RefNumber is requested back, which keeps the response
					// small.
					InvoiceQueryRq.ORInvoiceQuery.TxnIDList.Add(sInvoiceRefNumber);
					InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);

					IMsgSetResponse responseMsgSet = this.doRequests(requestMsgSet);

					IResponseList oResponseList = responseMsgSet.ResponseList;

					IResponse oResponse = this.GetResponse(responseMsgSet);

					if (this.ResponseHasDetail(oResponse))
					{
						// Only the first invoice is read, since a single TxnID is sent.
						IInvoiceRetList oInvoiceRetList = (IInvoiceRetList)oResponse.Detail;

						if (oInvoiceRetList != null)
						{
							IInvoiceRet InvoiceRet = oInvoiceRetList.GetAt(0);

							if (InvoiceRet.RefNumber != null)
							{
								sInvoiceTxnID = InvoiceRet.RefNumber.GetValue();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The connection is closed only on this exception path. After a successful call
				// the connection and session opened above stay as they are.
				this.CloseConnection();

				throw ex;
			}

			return sInvoiceTxnID;
		}

		/// <summary>
		/// Same query as the method above: the argument is sent as a TxnID and the RefNumber of the
		/// first matching invoice is returned, or an empty string if there is no match.
		/// </summary>
		private string GetInvoiceRefNumber(string sInvoiceTxnID)
		{
			string sRefNumber = string.Empty;

			try
			{
				if (sInvoiceTxnID != string.Empty)
				{
					this.OpenConnection();

					this.BeginSession();

					IMsgSetRequest requestMsgSet = this.GetMsgSetRequest();

					IInvoiceQuery InvoiceQueryRq = requestMsgSet.AppendInvoiceQueryRq();

					InvoiceQueryRq.ORInvoiceQuery.TxnIDList.Add(sInvoiceTxnID);
					InvoiceQueryRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);

					IMsgSetResponse responseMsgSet = this.doRequests(requestMsgSet);

					string strReq = requestMsgSet.ToXMLString();

					IResponseList oResponseList = responseMsgSet.ResponseList;

					IResponse oResponse = this.GetResponse(responseMsgSet);

					string strRes = responseMsgSet.ToXMLString();

					// The response Detail is read only when ResponseHasDetail confirms there is
					// one, because the cast to IInvoiceRetList applies only to an invoice query
					// result.
					if (this.ResponseHasDetail(oResponse))
					{
						IInvoiceRetList oInvoiceRetList = (IInvoiceRetList)oResponse.Detail;

						if (oInvoiceRetList != null)
						{
							IInvoiceRet InvoiceRet = oInvoiceRetList.GetAt(0);

							if (InvoiceRet.RefNumber != null)
							{
								sRefNumber = InvoiceRet.RefNumber.GetValue();
							}
						}
					}
				}

				return sRefNumber;
			}
			catch (Exception ex)
			{
				this.CloseConnection();

				throw ex;
			}
		}

		/// <summary>
		/// Check price level type, get price percent or item customer price
		/// </summary>
		/// <param name="bRefCustPriceLvl">Customer reference price level ?</param>
		private Dictionary<string, double> GetPriceLevel(string sPriceLevelName, out string sPriceLevelType, string[] allItem, bool bRefCustPriceLvl)
		{
			// Returns an empty dictionary, or one keyed by the enum name of the fixed-percentage
			// type, or one keyed by item full name. The out parameter tells the caller which of
			// these it received.
			Dictionary<string, double> dicPriceType = new Dictionary<string, double>();
			sPriceLevelType = string.Empty;

			// price level type name for fixed percent
			string sPriceLevelTypeFixedPercent = Convert.ToString(ENORPriceLevelRet.orplrPriceLevelFixedPercentage);
			// Both type names come from the enum's string form and are compared with the string
			// form of the returned ortype, so the comparison stays tied to the QBFC enum names.
			string sPriceLevelTypeItemPrice = Convert.ToString(ENORPriceLevelRet.orplrPriceLevelPerItemRetCurrency);

			// The method returns before any session begins when the customer's price level should
			// not be used or no level name is given. The out type then stays empty.
			if (!bRefCustPriceLvl || string.IsNullOrEmpty(sPriceLevelName))
				return dicPriceType;

			try
			{
				this.BeginSession();

				IMsgSetRequest msgSetRequest = this.GetMsgSetRequest();

				IPriceLevelQuery priceLevel = msgSetRequest.AppendPriceLevelQueryRq();

				// price level name
				priceLevel.IncludeRetElementList.Add(XML_ELEMENT_NAME);
				// price level type
				priceLevel.IncludeRetElementList.Add("PriceLevelType");
				// price level fixed percent
				priceLevel.IncludeRetElementList.Add("PriceLevelFixedPercentage");
				// price level peritem ret
				priceLevel.IncludeRetElementList.Add("PriceLevelPerItemRet");
				// The price level is queried by full name. Only its name, type, fixed percentage
				// and per-item list are asked for.
				priceLevel.ORPriceLevelQuery.FullNameList.Add(sPriceLevelName);

				IMsgSetResponse responseMsgSet = this.doRequests(msgSetRequest);

				IResponse oResponse = this.GetResponse(responseMsgSet);

				if (this.ResponseHasDetail(oResponse))
				{
					IPriceLevelRetList PriceLevelRetList = (IPriceLevelRetList)oResponse.Detail;

					if (PriceLevelRetList != null)
					{
						IPriceLevelRet PriceLevelRet = PriceLevelRetList.GetAt(0);

						// The first result must carry exactly the requested name; otherwise the
						// dictionary stays empty.
						if (PriceLevelRet != null && PriceLevelRet.Name.GetValue() == sPriceLevelName && PriceLevelRet.PriceLevelType != null)
						{
							sPriceLevelType = Convert.ToString(PriceLevelRet.ORPriceLevelRet.ortype);

							if (sPriceLevelType == sPriceLevelTypeFixedPercent)
							{
								// A fixed-percentage level yields one entry. For example, a level
								// at 10 gives the entry (orplrPriceLevelFixedPercentage, 10).
								dicPriceType.Add(sPriceLevelTypeFixedPercent, PriceLevelRet.ORPriceLevelRet.PriceLevelFixedPercentage.GetValue());
								LogTrace(string.Format(MSG_LOG_PRICE_LEVLE_FIXED_DISCOUNT, sPriceLevelName, "fixed percent", Convert.ToString(PriceLevelRet.ORPriceLevelRet.PriceLevelFixedPercentage.GetValue())));
							}
							else if (sPriceLevelType == sPriceLevelTypeItemPrice)
							{
								// Per-item prices are read from the raw response XML instead of
								// the typed list. Every PriceLevelPerItemRet node in the whole
								// response is collected and then matched to the caller's items.
								XmlDocument xml = new XmlDocument();
								xml.LoadXml(responseMsgSet.ToXMLString());
								XmlNodeList itemList = xml.SelectNodes("//" + "PriceLevelPerItemRet");
								dicPriceType = GetItemCustomerPrice(allItem, itemList);
								LogTrace(string.Format(MSG_LOG_PRICE_LEVLE_PERITEM_DISCOUNT, sPriceLevelName, "item price level"));

							}
						}
					}
				}

				return dicPriceType;
			}
			catch (Exception ex)
			{
				this.CloseConnection();

				throw ex;
			}
		}

		/// <summary>
		/// Get all item price for customer
		/// </summary>
		private Dictionary<string, double> GetItemCustomerPrice(string[] allItem, XmlNodeList priceLevelList)
		{
			// Builds an item-to-custom-price map for the given item full names. Items with no
			// matching node are left out.
			Dictionary<string, double> dicPrice = new Dictionary<string, double>();

			// For each item, the first node whose ItemRef/FullName text is exactly equal
			// (case-sensitive) wins. The item A with a node CustomPrice 12.50 gives A → 12.5.
			foreach (string oneItem in allItem)
			{
				foreach (XmlNode oneNode in priceLevelList)
				{
					if (oneNode.SelectSingleNode("ItemRef/FullName").InnerXml.Equals(oneItem))
					{
						// CustomPrice is parsed with the invariant culture, so a decimal point is
						// expected whatever the machine locale. A repeated name in allItem makes
						// Dictionary.Add throw. A node without ItemRef/FullName or CustomPrice
						// makes SelectSingleNode return null, so the access throws.
						dicPrice.Add(oneItem, double.Parse(oneNode.SelectSingleNode("CustomPrice").InnerXml, CultureInfo.InvariantCulture));
						break;
					}
				}
			}

			return dicPrice;
		}

		/// <summary>
		/// Get customer price level from QuickBooks
		/// </summary>
		private string GetCustomerPriceLevel(string sCustomerFullName)
		{
			// Queries the customer by full name and returns the full name of its price level, or
			// an empty string when no returned customer carries it.
			try
			{
				this.BeginSession();

				IMsgSetRequest msgSetRequest = this.GetMsgSetRequest();

				ICustomerQuery CustomerQuery = msgSetRequest.AppendCustomerQueryRq();

				// Only FullName and PriceLevelRef are requested, which is all the loop below
				// reads.
				CustomerQuery.IncludeRetElementList.Add(XML_ELEMENT_FULLNAME);
				CustomerQuery.IncludeRetElementList.Add(XML_ELEMENT_PRICELEVELREF);
				CustomerQuery.ORCustomerListQuery.FullNameList.Add(sCustomerFullName);

				IMsgSetResponse responseMsgSet = this.doRequests(msgSetRequest);

				IResponse oResponse = this.GetResponse(responseMsgSet);

				if (this.ResponseHasDetail(oResponse))
				{
					ICustomerRetList CustomerRetList = (ICustomerRetList)oResponse.Detail;

					if (CustomerRetList != null)
					{
						for (int i = 0; i < CustomerRetList.Count; i++)
						{
							// Errors while reading one customer are swallowed, so a record that
							// cannot be read, for example one with no price level reference, is
							// skipped and the search goes on.
							try
							{
								ICustomerRet CustomerRet = CustomerRetList.GetAt(i);

								// The comparison is exact and case-sensitive; the first equal full
								// name ends the search.
								if (CustomerRet.FullName.GetValue() == sCustomerFullName)
								{
									return CustomerRet.PriceLevelRef.FullName.GetValue();
								}
							}
							catch
							{
								//Let it run 
							}
						}
					}
				}

				return string.Empty;
			}
			catch (Exception ex)
			{
				this.CloseConnection();

				throw ex;
			}
		}

		/// <summary>
		/// Get customer price level from CustomerRet
		/// </summary>
		private string GetCustomerPriceLevel(ICustomerRet retCust)
		{
			// Returns an empty string when the record, its PriceLevelRef or that reference's
			// FullName is null. No request is sent.
			string customerPrice = "";
			if (retCust != null && retCust.PriceLevelRef != null && retCust.PriceLevelRef.FullName != null)
				customerPrice = retCust.PriceLevelRef.FullName.GetValue();
			return customerPrice;
		}

		/// <summary>
		/// Finds the customer in QuickBooks, then updates it or creates it, and returns it
		/// </summary>
		/// <param name="newCustomerRq">CustomerAdd request xml</param>
		private ICustomerRet GetCustomer(string newCustomerRq, bool IsByName = false)
		{
			#region gets the current Customer from Quickbook to avoid duplicate customer creation

			// Stays null until a match is found or a record is created. If the add or mod response
			// has a different type, it keeps its prior value: null after an add, the queried
			// record after a mod.
			ICustomerRet oCustomerRet = null;

			// These are the only elements returned for each customer. ListID and EditSequence are
			// needed for the later mod request, and the name, contact and company fields are
			// needed for matching.
			string[] sQueryConditionFields = { XML_ELEMENT_LISTID, "EditSequence", XML_ELEMENT_FULLNAME,
				XML_ELEMENT_FIRSTNAME, XML_ELEMENT_LASTNAME, XML_ELEMENT_EMAIL,
				XML_ELEMENT_PHONE, XML_ELEMENT_PRICELEVELREF, XML_ELEMENT_COMPANYNAME,
				XML_ELEMENT_LISTID, "EditSequence", XML_ELEMENT_ISACTIVE
			};

			try
			{
				BeginSession();

				IMsgSetRequest msgSetRequest = GetMsgSetRequest();

				ICustomerQuery CustomerQuery = msgSetRequest.AppendCustomerQueryRq();

				// Both values come from the CustomerAdd element of the incoming request. A missing
				// element yields an empty string.
				string strCustomerName = ReadCustomerInfoByTag(newCustomerRq, XML_ELEMENT_CUSTOMERADD, XML_ELEMENT_NAME);
				string strLastName = ReadCustomerInfoByTag(newCustomerRq, XML_ELEMENT_CUSTOMERADD, XML_ELEMENT_LASTNAME);

				// Inactive customers are included, so an inactive match is reused and reactivated
				// by the update below instead of being added again.
				CustomerQuery.ORCustomerListQuery.CustomerListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
				foreach (string s in sQueryConditionFields)
				{
					CustomerQuery.IncludeRetElementList.Add(s);
				}
				if (IsByName)
				{
					// A name range from the name to the same name selects only customers whose
					// name equals that value.
					CustomerQuery.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.FromName.SetValue(strCustomerName);
					CustomerQuery.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameRangeFilter.ToName.SetValue(strCustomerName);
				}
				else
				{
					// Without IsByName the query is a contains match on the last name. It can
					// return many customers, and the configured fields then narrow them down.
					CustomerQuery.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcContains);
					CustomerQuery.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameFilter.Name.SetValue(IsByName ? strCustomerName : strLastName);
				}

				_LogMgr.LogMessage(new object[] { "Match name :" + (IsByName ? strCustomerName : strLastName) });

				IMsgSetResponse responseMsgSet = doRequests(msgSetRequest);

				IResponse oResponse = GetResponse(responseMsgSet);

				if (ResponseHasDetail(oResponse))
				{
					ICustomerRetList CustomerRetList = (ICustomerRetList)oResponse.Detail;

					if (CustomerRetList != null)
					{
						if (IsByName)
						{
							// By-name mode takes the first result without checking the
							// verification fields.
							oCustomerRet = CustomerRetList.GetAt(0);
							LogTrace("In GetCustomer Method, get customer object by search with Name.");
						}
						else
						{
							Dictionary<string, string> dictCustomerInfo = this.GetCustomerInfoDic(newCustomerRq);

							for (int i = 0; i < CustomerRetList.Count; i++)
							{
								ICustomerRet CustomerRet = CustomerRetList.GetAt(i);

								// The first record that passes every configured field check is
								// used. If the setting is empty, MatchByTags returns false for
								// every record, so a new customer is added.
								if (MatchByTags(CustomerRet, dictCustomerInfo))
								{
									LogTrace("In GetCustomer Method, get customer object.");
									oCustomerRet = CustomerRet;
									break;
								}
							}
						}
					}
				}

				#endregion

				if (oCustomerRet == null)
				{
					#region when the customer doesn't exist in Quickbook

					LogTrace(string.Format("Create new customer: {0}", newCustomerRq));

					try
					{
						msgSetRequest = GetMsgSetRequest();
						// The incoming CustomerAdd request is sent unchanged; CustomerAddingXML
						// relies on the session begun above.
						oResponse = CustomerAddingXML(newCustomerRq);
					}
					catch (Exception ex)
					{
						LogTrace("Create new customer failed!");
						throw ex;
					}

					if (ResponseHasDetail(oResponse))
					{
						if (oResponse.Type.GetValue() == (int)ENResponseType.rtCustomerAddRs)
						{
							oCustomerRet = ((ICustomerRet)oResponse.Detail);

							LogTrace("Get Customer After Create new customer");

							// Add message to inform user
							this._QBDataExtModWarningList.Add(string.Format(MSG_LOG_CUSTOMER_CREATED, strCustomerName));
						}
					}
					else
					{
						// An empty or missing response detail becomes an exception that carries
						// the customer name and, when present, QuickBooks' status message. The
						// outer catch then closes the connection.
						string strMessage = "Customer :" + ReadCustomerInfoByTag(newCustomerRq, XML_ELEMENT_CUSTOMERADD, XML_ELEMENT_NAME) + " insert failed!";
						if (oResponse != null)
						{
							strMessage += " StatusMessage:" + oResponse.StatusMessage;
						}
						throw new Exception(strMessage);
					}

					#endregion
				}
				else
				{
					#region customer update

					// The add request becomes a mod request by plain text replacement. Only these
					// exact tag texts are replaced, so the request must use them without
					// attributes or inner whitespace, or LoadXml and the mod lookup will not see a
					// CustomerMod element.
					XmlDocument xmldocCustomerMod = new XmlDocument();
					xmldocCustomerMod.LoadXml(
						newCustomerRq.Replace("<CustomerAdd>", "<CustomerMod>").Replace("</CustomerAdd>", "</CustomerMod>").
							Replace("<CustomerAddRq>", "<CustomerModRq>").Replace("</CustomerAddRq>", "</CustomerModRq>"));

					LogTrace(string.Format("Update customer: {0}", newCustomerRq));

					#region attibutes for update
					// ListID and EditSequence lead the Mod element and IsActive follows the Name,
					// in the order that qbXML requires.
					XmlNode xmldocCustomerModnode = xmldocCustomerMod.SelectSingleNode("//" + "CustomerMod");
					// ListID and EditSequence are taken from the record the query found.
					// QuickBooks uses EditSequence to check that the record has not changed since
					// it was read.
					string sCustomerModListID = oCustomerRet.ListID.GetValue();
					string sCustomerModEditSeq = oCustomerRet.EditSequence.GetValue();
					XmlNode xmlNodeListID = xmldocCustomerMod.CreateElement(XML_ELEMENT_LISTID);
					xmlNodeListID.InnerText = sCustomerModListID;
					XmlNode xmlNodeEditSeq = xmldocCustomerMod.CreateElement("EditSequence");
					xmlNodeEditSeq.InnerText = sCustomerModEditSeq;
					XmlNode xmldocCustomerModnodeisActive = xmldocCustomerMod.CreateElement(XML_ELEMENT_ISACTIVE);
					xmldocCustomerModnodeisActive.InnerText = "true";

					// EditSequence is prepended first and ListID second, so ListID ends up as the
					// first child. The element <CustomerMod><Name>X</Name>…</CustomerMod> becomes
					// <CustomerMod><ListID/><EditSequence/><Name>X</Name><IsActive>true</IsActive>….
					xmldocCustomerModnode.PrependChild(xmlNodeEditSeq);
					xmldocCustomerModnode.PrependChild(xmlNodeListID);
					// make sure the customer is not inactive in QB
					xmldocCustomerModnode.InsertAfter(xmldocCustomerModnodeisActive, xmldocCustomerModnode.SelectSingleNode(XML_ELEMENT_NAME) ?? xmlNodeEditSeq);
					#endregion

					try
					{
						msgSetRequest = GetMsgSetRequest();

						// The same CustomerAddingXML path sends the mod request, because it builds
						// the message set from whatever qbXML it is given.
						oResponse = this.CustomerAddingXML(xmldocCustomerMod.OuterXml);
					}
					catch (Exception ex)
					{
						LogTrace("Update customer failed!");
						throw ex;
					}

					if (ResponseHasDetail(oResponse))
					{
						// Only a CustomerModRs response replaces the record found by the query.
						// With any other type, the queried record is returned.
						if (oResponse.Type.GetValue() == (int)ENResponseType.rtCustomerModRs)
						{
							oCustomerRet = ((ICustomerRet)oResponse.Detail);

							LogTrace("Get Customer After Update new customer");
						}
					}
					else
					{
						string strMessage = "Customer :" + ReadCustomerInfoByTag(newCustomerRq, XML_ELEMENT_CUSTOMERADD, XML_ELEMENT_NAME) + " update failed!";
						if (oResponse != null)
						{
							strMessage = strMessage + " StatusMessage:" + oResponse.StatusMessage;
						}
						throw new Exception(strMessage);
					}

					#endregion
				}
			}
			catch (Exception ex)
			{
				// Every failure above, including the exceptions this method throws itself, closes
				// the connection before it is rethrown.
				CloseConnection();
				throw ex;
			}

			return oCustomerRet;
		}

		/// <summary>
		/// Parses the XML on every call. GetCustomerInfoDic therefore parses the same request five
		/// times.
		/// </summary>
		private string ReadCustomerInfoByTag(string strXml, string sBase, string sTag)
		{
			XmlDocument xmlExportDataNode = new XmlDocument();
			xmlExportDataNode.LoadXml(strXml);
			return ReadCustomerInfoByTag(xmlExportDataNode, sBase, sTag);

		}

		#region Add Customer (start)

		/// <summary>
		/// Gets the sTag Customer value
		/// </summary>
		/// <returns>The value of the sTag element under sBase</returns>
		private string ReadCustomerInfoByTag(XmlDocument xmlExportDataNode, string sBase, string sTag)
		{
			string sRetVal = "";
			// The XPath starts with "//", so the first sBase element anywhere in the document is
			// used, not only one at the root.
			XmlNode oNode = xmlExportDataNode.SelectSingleNode(string.Format("//{0}/{1}", sBase, sTag));
			if (oNode != null)
			{
				sRetVal = oNode.InnerText;
				// A missing element and an empty one both return an empty string and both log the
				// blank-info message. Callers cannot tell the two apart.
				if (string.IsNullOrEmpty(sRetVal))
				{
					LogTrace(string.Format(MSG_LOG_CUSTOMER_CUSTOMER_INFO_BLANK, sTag));
				}
				else
				{
					LogTrace(string.Format(MSG_LOG_CUSTOMER_INFO, sTag, sRetVal));
				}
			}
			else
			{
				LogTrace(string.Format(MSG_LOG_CUSTOMER_CUSTOMER_INFO_BLANK, sTag));
			}

			return sRetVal;
		}

		/// <summary>
		/// Returns false only when the verification setting is empty. Returns true when every
		/// configured field is present and non-empty. Throws when any configured field is missing
		/// or empty.
		/// </summary>
		private bool CheckCustomerInfoByTag(ref XmlDocument xmlExportDataNode)
		{
			bool bRetVal = true;
			string sFields = _oConfigSettings.GetValue(FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT, "", true);
			if (string.IsNullOrEmpty(sFields))
			{
				LogTrace(string.Format(MSG_LOG_BSP_NODE_BLANK, FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT));
				bRetVal = false;
			}
			else
			{
				// Spaces are removed and the text is upper-cased, and each field name is then
				// found by substring search. Any separator works, but one field name contained
				// inside another entry would also count as configured.
				sFields = sFields.Replace(" ", "").ToUpper();
				string[] sTags = new string[] { XML_ELEMENT_FIRSTNAME, XML_ELEMENT_LASTNAME, XML_ELEMENT_EMAIL, XML_ELEMENT_PHONE };
				string requiredTag = string.Empty;

				foreach (string tag in sTags)
				{
					if (sFields.IndexOf(tag.ToUpper()) != -1)
					{
						XmlNode oNode = xmlExportDataNode.SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_CUSTOMERADD, tag));
						// Missing fields are gathered into one comma-separated list, for example
						// "FirstName, Email", so a single exception reports all of them.
						if (oNode == null || string.IsNullOrEmpty(oNode.InnerText))
						{
							if (requiredTag == string.Empty)
							{
								requiredTag += tag;
							}
							else
							{
								requiredTag = requiredTag + ", " + tag;
							}
						}
					}
				}

				if (!string.IsNullOrEmpty(requiredTag))
				{
					LogTrace(string.Format(MSG_LOG_CUSTOMER_CUSTOMER_INFO_BLANK, requiredTag));
					bRetVal = false;
					throw new Exception(string.Format(MSG_LOG_CUSTOMER_CUSTOMER_INFO_BLANK, requiredTag));
				}
			}

			return bRetVal;
		}

		/// <summary>
		/// Verifies that the QuickBooks customer matches the configured customer fields of the export
		/// </summary>
		private bool MatchByTags(ICustomerRet oCustomerRet, Dictionary<string, string> dictCustomerInfo)
		{
			// An empty setting means no field to verify. That counts as no match, not as a match.
			string sFields = _oConfigSettings.GetValue(FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT, "", true);
			if (string.IsNullOrEmpty(sFields))
			{
				LogTrace(string.Format(MSG_LOG_BSP_NODE_BLANK, FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT));
				return false;
			}

			sFields = sFields.Replace(" ", "").ToUpper();

			bool bMatchInfo = true;

			if (oCustomerRet != null)
			{
				// Each configured field must match; the && stops calling MatchByTag after the
				// first mismatch, so later fields are not logged. The dictionary indexer throws if
				// a configured key is absent. GetCustomerInfoDic always supplies all four keys.
				if (sFields.IndexOf(XML_ELEMENT_FIRSTNAME.ToUpper()) != -1)
				{
					bMatchInfo = bMatchInfo && MatchByTag(oCustomerRet.FirstName, dictCustomerInfo[XML_ELEMENT_FIRSTNAME], XML_ELEMENT_FIRSTNAME);
				}
				if (sFields.IndexOf(XML_ELEMENT_LASTNAME.ToUpper()) != -1)
				{
					bMatchInfo = bMatchInfo && MatchByTag(oCustomerRet.LastName, dictCustomerInfo[XML_ELEMENT_LASTNAME], XML_ELEMENT_LASTNAME);
				}
				if (sFields.IndexOf(XML_ELEMENT_EMAIL.ToUpper()) != -1)
				{
					bMatchInfo = bMatchInfo && MatchByTag(oCustomerRet.Email, dictCustomerInfo[XML_ELEMENT_EMAIL], XML_ELEMENT_EMAIL);
				}
				if (sFields.IndexOf(XML_ELEMENT_PHONE.ToUpper()) != -1)
				{
					bMatchInfo = bMatchInfo && MatchByTag(oCustomerRet.Phone, dictCustomerInfo[XML_ELEMENT_PHONE], XML_ELEMENT_PHONE);
				}
			}
			else
			{
				bMatchInfo = false;
			}

			return bMatchInfo;
		}

		/// <summary>
		/// Gets Customer Info Dictionary
		/// </summary>
		private Dictionary<string, string> GetCustomerInfoDic(string strXml)
		{
			// Always holds five keys, each with a string value (empty when the element is absent).
			// This is the precondition MatchByTags needs for its indexer.
			Dictionary<string, string> dictCustomerInfo = new Dictionary<string, string>{
                {XML_ELEMENT_NAME,ReadCustomerInfoByTag(strXml,XML_ELEMENT_CUSTOMERADD,XML_ELEMENT_NAME)},
                {XML_ELEMENT_FIRSTNAME,ReadCustomerInfoByTag(strXml,XML_ELEMENT_CUSTOMERADD,XML_ELEMENT_FIRSTNAME)},
               {XML_ELEMENT_LASTNAME,ReadCustomerInfoByTag(strXml,XML_ELEMENT_CUSTOMERADD,XML_ELEMENT_LASTNAME)},
               {XML_ELEMENT_EMAIL,ReadCustomerInfoByTag(strXml,XML_ELEMENT_CUSTOMERADD,XML_ELEMENT_EMAIL)},
               {XML_ELEMENT_PHONE,ReadCustomerInfoByTag(strXml,XML_ELEMENT_CUSTOMERADD,XML_ELEMENT_PHONE)}};

			return dictCustomerInfo;
		}

		/// <summary>
		/// Compares a QuickBooks string field with the export value, ignoring case. A null
		/// QuickBooks field counts as empty.
		/// </summary>
		private bool MatchByTag(IQBStringType sInfoQuickbook, string sInfoTM, string sCustomerInfo)
		{
			LogTrace("MatchByTag method Element:" + sCustomerInfo + "Values:" + sInfoTM);
			bool bRetVal = true;
			string sQBInofValue = "";
			if (sInfoQuickbook != null)
				sQBInofValue = sInfoQuickbook.GetValue();
			// Only the export value is trimmed. QuickBooks "Smith" matches " smith ", but
			// QuickBooks "Smith " does not match "Smith".
			if (!sQBInofValue.ToUpper().Equals(sInfoTM.Trim().ToUpper()))
			{
				LogTrace(string.Format(MSG_LOG_CUSTOMER_INFO_NOT_MATCH, sCustomerInfo, sQBInofValue, sInfoTM));
				bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// Sets the customer Name element of the request to the given name
		/// </summary>
		private void RenameCustomerName(ref string strReq, string strName)
		{
			XmlDocument Doc = new XmlDocument();

			// The name is cut to XML_ELEMENT_FULLNAME_MAX_COUNT characters before it is written.
			// Longer names lose their tail.
			Doc.LoadXml(strReq);
			// Trim name to 41 characters
			if (strName.Length > XML_ELEMENT_FULLNAME_MAX_COUNT)
			{
				strName = strName.Substring(0, XML_ELEMENT_FULLNAME_MAX_COUNT);
			}

			XmlNode oRootNode = Doc.SelectSingleNode(string.Format("//{0}", XML_ELEMENT_CUSTOMERADD));
			if (oRootNode != null)
			{
				// The "//" path searches the whole document for CustomerAdd/Name, not only under
				// oRootNode. If there is no Name, a new one is appended as the last child of
				// CustomerAdd.
				XmlNode oNode = oRootNode.SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_CUSTOMERADD, XML_ELEMENT_NAME));
				if (oNode != null)
				{
					oNode.InnerText = strName;
				}
				else
				{
					oNode = Doc.CreateElement(XML_ELEMENT_NAME);
					oNode.InnerText = strName;
					oRootNode.AppendChild(oNode);
				}
			}

			// The request is replaced by the re-serialised document, even when there was no
			// CustomerAdd element and nothing changed.
			strReq = Doc.OuterXml;
		}

		/// <summary>
		/// Builds the customer name from the configured fields when the request has none, and returns it
		/// </summary>
		private string RenameCustomerNameByTags(ref string strReq)
		{
			LogTrace("RenameCustomerNameByTags Started");

			string sFullName = "";

			// With an empty verification setting, the method returns an empty name and leaves the
			// request untouched.
			string sFields = _oConfigSettings.GetValue(FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT, "", true);

			if (string.IsNullOrEmpty(sFields))
			{
				LogTrace(string.Format(MSG_LOG_BSP_NODE_BLANK, FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT));

				sFullName = "";

			}
			else
			{
				XmlDocument Doc = new XmlDocument();

				Doc.LoadXml(strReq);

				XmlNode oNode2 = Doc.SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_CUSTOMERADD, XML_ELEMENT_NAME));

				// Name element is already exist, using it directly
				if (oNode2 != null && !string.IsNullOrEmpty(oNode2.InnerText))
				{
					sFullName = oNode2.InnerText;
				}
				// we are missing customer name, create it and return the same
				else
				{
					sFields = sFields.Replace(" ", "").ToUpper();
					string[] sTags = new string[] { XML_ELEMENT_FIRSTNAME, XML_ELEMENT_LASTNAME, XML_ELEMENT_EMAIL, XML_ELEMENT_PHONE };

					// Present configured fields are joined in a fixed order (FirstName, LastName,
					// Email, Phone) with single spaces, and each is trimmed. FirstName "Ann" and
					// LastName "Lee" give "Ann Lee". If none is present, the Name is set to an
					// empty string.
					foreach (string tag in sTags)
					{
						if (sFields.IndexOf(tag.ToUpper()) != -1)
						{
							XmlNode oNode = Doc.SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_CUSTOMERADD, tag));
							if (oNode != null && !string.IsNullOrEmpty(oNode.InnerText))
							{
								if (string.IsNullOrEmpty(sFullName))
								{
									sFullName = oNode.InnerText.Trim();
								}
								else
								{
									sFullName = sFullName + " " + oNode.InnerText.Trim();
								}
							}
						}
					}
				}

				RenameCustomerName(ref strReq, sFullName);
			}

			LogTrace("RenameCustomerNameByTags Ended");

			return sFullName;
		}

		/// <summary>
		/// Sets the customer CompanyName element of the request to the Partner Name
		/// </summary>
		private string RenameCompanyNameByParternerName(ref string strReq, string sPartnerName)
		{
			LogTrace("RenameCompanyNameByParternerName(ref string strReq, string sPartnerName) Started");
			XmlDocument Doc = new XmlDocument();

			Doc.LoadXml(strReq);

			// An existing CompanyName is overwritten. Otherwise one is appended to CustomerAdd.
			// Nothing is added when the request has no CustomerAdd element, but strReq is still
			// re-serialised.
			XmlNode oNode = Doc.SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_CUSTOMERADD, XML_ELEMENT_COMPANYNAME));

			if (oNode != null)
			{
				oNode.InnerText = sPartnerName;
			}
			else
			{
				XmlElement oElement = Doc.CreateElement(XML_ELEMENT_COMPANYNAME);
				oElement.InnerText = sPartnerName;
				XmlNode oRootNode = Doc.SelectSingleNode(string.Format("//{0}", XML_ELEMENT_CUSTOMERADD));
				if (oRootNode != null)
				{
					oRootNode.AppendChild(oElement);
				}
			}

			strReq = Doc.OuterXml;

			LogTrace("RenameCompanyNameByParternerName(ref string strReq, string sPartnerName) Ended");
			return sPartnerName;
		}

		/// <summary>
		/// Change the customer CompanyName in QuickBooks by using Partner Name
		/// </summary>
		private ICustomerRet RenameCompanyNameByParternerName(string sListId, string sEditSequence, string sPartnerName)
		{
			LogTrace("RenameCompanyNameByParternerName(string sListId, string sEditSequence, string sPartnerName) Started");

			IMsgSetResponse responseMsgSet;
			ICustomerRet oCustomerRet = null;

			try
			{
				// An empty ListID returns null without beginning a session.
				if (sListId != string.Empty)
				{
					this.BeginSession();

					IMsgSetRequest msgSetRequest = this.GetMsgSetRequest();

					// Only CompanyName is changed. The mod needs the record's current
					// EditSequence, so the caller must pass the value from its latest read.
					ICustomerMod CustomerMod = msgSetRequest.AppendCustomerModRq();
					CustomerMod.ListID.SetValue(sListId);
					CustomerMod.CompanyName.SetValue(sPartnerName);
					CustomerMod.EditSequence.SetValue(sEditSequence);
					responseMsgSet = this.doRequests(msgSetRequest);

					IResponse oResponse = this.GetResponse(responseMsgSet);

					if (this.ResponseHasDetail(oResponse))
					{
						// Returns the updated record only for a CustomerModRs response, and null
						// in any other case.
						if (oResponse.Type.GetValue() == (int)ENResponseType.rtCustomerModRs)
						{
							oCustomerRet = ((ICustomerRet)oResponse.Detail);
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.CloseConnection();

				throw ex;
			}

			LogTrace("RenameCompanyNameByParternerName(string sListId, string sEditSequence, string sPartnerName) Ended");

			return oCustomerRet;
		}

		/// <summary>
		/// Executing to add or modify customer in QB
		/// </summary>
		private IResponse CustomerAddingXML(string xml)
		{
			IMsgSetResponse responseMsgSet;

			IMsgSetRequest msgSetRequest = this.GetAddTransactionMsgSet(xml);

			responseMsgSet = this.doRequests(msgSetRequest);

			return this.GetResponse(responseMsgSet);
		}

		#endregion Add Customer (End)

		/// <summary>
		/// Returns the price of the Item and the ItemExist in QB
		/// </summary>
		/// <returns>double</returns>
		private double GetItemStandardPirce(string sItemFullName, out bool bExistItemInQB)
		{
			// Returns the sales price of the item whose full name exactly equals the argument. If
			// no such priced item exists, it returns 0 with bExistItemInQB false. An empty name
			// returns at once without a query.
			bExistItemInQB = false;
			double dItemPrice = 0.00;

			// the item FullName was empty
			if (string.IsNullOrEmpty(sItemFullName))
				return 0.00;

			try
			{
				this.BeginSession();

				IMsgSetRequest msgSetRequest = this.GetMsgSetRequest();

				IItemQuery ItemQuery = msgSetRequest.AppendItemQueryRq();

				// A contains filter can return several items. A search for "Widget" may also
				// return "Widget Pro", so the switch below keeps only an exact, case-sensitive
				// full-name match.
				ItemQuery.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcContains);
				ItemQuery.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(sItemFullName);

				IMsgSetResponse responseMsgSet = this.doRequests(msgSetRequest);

				IResponse oResponse = this.GetResponse(responseMsgSet);

				if (this.ResponseHasDetail(oResponse))
				{
					IORItemRetList itemRetList = (IORItemRetList)oResponse.Detail;

					for (int i = 0; i < itemRetList.Count; i++)
					{
						try
						{
							IORItemRet itemRet = itemRetList.GetAt(i);

							switch (itemRet.ortype)
							{
								case ENORItemRet.orirItemServiceRet:
									// Service, non-inventory and other-charge items hold their
									// price either as a single price (SalesOrPurchase) or as a
									// sales price (SalesAndPurchase). An exact match with neither
									// is not counted, and the search continues.
									if (itemRet.ItemServiceRet.FullName.GetValue() == sItemFullName && itemRet.ItemServiceRet.ORSalesPurchase.SalesOrPurchase != null)
									{
										dItemPrice = itemRet.ItemServiceRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
										bExistItemInQB = true;
									}
									else if (itemRet.ItemServiceRet.FullName.GetValue() == sItemFullName && itemRet.ItemServiceRet.ORSalesPurchase.SalesAndPurchase != null)
									{
										dItemPrice = itemRet.ItemServiceRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
										bExistItemInQB = true;
									}
									break;
								case ENORItemRet.orirItemNonInventoryRet:
									if (itemRet.ItemNonInventoryRet.FullName.GetValue() == sItemFullName && itemRet.ItemNonInventoryRet.ORSalesPurchase.SalesOrPurchase != null)
									{
										dItemPrice = itemRet.ItemNonInventoryRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
										bExistItemInQB = true;
									}
									else if (itemRet.ItemNonInventoryRet.FullName.GetValue() == sItemFullName && itemRet.ItemNonInventoryRet.ORSalesPurchase.SalesAndPurchase != null)
									{
										dItemPrice = itemRet.ItemNonInventoryRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
										bExistItemInQB = true;
									}
									break;
								case ENORItemRet.orirItemOtherChargeRet:
									if (itemRet.ItemOtherChargeRet.FullName.GetValue() == sItemFullName && itemRet.ItemOtherChargeRet.ORSalesPurchase.SalesOrPurchase != null)
									{
										dItemPrice = itemRet.ItemOtherChargeRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
										bExistItemInQB = true;
									}
									else if (itemRet.ItemOtherChargeRet.FullName.GetValue() == sItemFullName && itemRet.ItemOtherChargeRet.ORSalesPurchase.SalesAndPurchase != null)
									{
										dItemPrice = itemRet.ItemOtherChargeRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
										bExistItemInQB = true;
									}
									break;
								case ENORItemRet.orirItemInventoryRet:
									if (itemRet.ItemInventoryRet.FullName.GetValue() == sItemFullName)
									{
										// Inventory and assembly items read SalesPrice directly,
										// so an exact match is counted without the branch check
										// used above.
										dItemPrice = itemRet.ItemInventoryRet.SalesPrice.GetValue();
										bExistItemInQB = true;
									}
									break;
								case ENORItemRet.orirItemInventoryAssemblyRet:
									if (itemRet.ItemInventoryAssemblyRet.FullName.GetValue() == sItemFullName)
									{
										dItemPrice = itemRet.ItemInventoryAssemblyRet.SalesPrice.GetValue();
										bExistItemInQB = true;
									}
									break;
								default:
									// Other item kinds are never priced by this method.
									bExistItemInQB = false;
									break;
							}
							// we have exist item, return the price
							if (bExistItemInQB)
								return dItemPrice;
						}
						catch
						{
							//Let it run 
						}
					}
				}
				return 0.00;
			}
			catch (Exception ex)
			{
				this.CloseConnection();

				throw ex;
			}
		}
	}
}
