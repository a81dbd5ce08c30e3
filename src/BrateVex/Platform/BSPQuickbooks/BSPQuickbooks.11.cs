/*
 * Builds and edits the framework response XML that the plugin returns after working with
 * QuickBooks through QBFC, and filters transaction lists before they are written. The list
 * overload of WriteFrameworkResponseXml opens a root element on an XmlTextWriter over a
 * MemoryStream. WriteResponseDataXml then writes the data section and WriteResponseStatusXml the
 * status section, and the stream is reloaded as an XmlDocument. Other helpers edit such documents
 * afterwards: they prepend price-verification warnings, build standalone Status nodes for
 * custom-field (DataExt) results, and fold DataExt errors into one error status. Invoice and
 * sales-order list results pass through SetPackShipFilters, whose filters share instance fields
 * and must run in their fixed order.
 */
using Interop.QBFC15;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BrateVex.Platform.BSPPlugin;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using BrateVex.Pub.Log;

namespace BrateVex.Platform.BSPQuickbooks
{
	public partial class BSPQuickbooks : BSPBasePlugin
	{
		#region Private Methods

		/// <summary>
		/// Clones a template status for each warning, stamps it with the warning and transaction
		/// attributes, and inserts it as the first child of the status node. Each insert goes
		/// before the current first child, so the order ends up reversed: warnings A then B give B,
		/// A, then the original statuses. The status node must already have a child to serve as the
		/// template. The same ParentXmlNode is returned, edited in place. An empty list leaves it
		/// unchanged.
		/// </summary>
		private XmlNode AppendPriceVerificationWarnings( XmlNode ParentXmlNode, List<string> lstVerifyPriceWarning, string sQBTransactionType, string sQBTransactionKey, string sQBTransactionID)
		{
			XmlNode xmlSelectNode = null;
			XmlNode xmlAppendNode = null;
			XmlAttribute xmlAppendAttribute = null;
			foreach (string warning in lstVerifyPriceWarning)
			{
				// The leading "//" makes the XPath search the whole owner document from its root,
				// not just the part below ParentXmlNode. Each pass finds the same status node
				// again.
				xmlSelectNode = ParentXmlNode.SelectSingleNode( String.Format( "//{0}//{1}", FRAMEWORK_RESPONSE_NODE, RESPONSE_STATUS_NODE ) );
				// Clone copies every attribute of the template, so any attribute not overwritten
				// below carries over from the existing status into each warning.
				xmlAppendNode = xmlSelectNode.FirstChild.Clone();
				// xmlAppendAttribute is passed by value and stays null here. Each SetNodes call
				// looks its attribute up afresh.
				SetNodes( xmlAppendNode, xmlAppendAttribute, STATUSCODE_ATTRIBUTE, "0" );
				SetNodes( xmlAppendNode, xmlAppendAttribute, STATUSSEVERITY_ATTRIBUTE, FRAMEWORK_STATUS_SEVERITY_WARNING );
				SetNodes( xmlAppendNode, xmlAppendAttribute, STATUSMESSAGE_ATTRIBUTE, warning );
				SetNodes( xmlAppendNode, xmlAppendAttribute, "TransactionType", sQBTransactionType );
				SetNodes( xmlAppendNode, xmlAppendAttribute, "TransactionKey", sQBTransactionKey );
				SetNodes( xmlAppendNode, xmlAppendAttribute, "TransactionID", sQBTransactionID );
				xmlSelectNode.InsertBefore( xmlAppendNode, xmlSelectNode.FirstChild );
			}
			return ParentXmlNode;
		}

		/// <summary>
		/// Sets an attribute on the node, creating it through the owner document when it is absent
		/// and replacing the value when it exists. The attribute parameter serves only as a local
		/// variable; the caller never sees what is assigned to it.
		/// </summary>
		private void SetNodes( XmlNode xmlAppendNode, XmlAttribute xmlAppendAttribute, string sAttribute, string sValue )
		{
			if ( ( xmlAppendAttribute = xmlAppendNode.Attributes[sAttribute]) == null)
			{
				xmlAppendAttribute = xmlAppendNode.OwnerDocument.CreateAttribute(sAttribute);
				xmlAppendNode.Attributes.SetNamedItem( xmlAppendAttribute );
			}
			xmlAppendAttribute.InnerText = sValue;
		}

		/// <summary>
		/// Maps the name of the export node's first child (an add request) to the element name of
		/// its line-add child. Any other name gives string.Empty, which callers can test for. If
		/// the node has no child, FirstChild is null and reading Name throws.
		/// </summary>
		private string GetExportTransactionType( XmlNode xmlExportDataNode )
		{
			string sExportTransactionType;

			switch (xmlExportDataNode.FirstChild.Name)
			{
				case XML_ELEMENT_INVOICEADDRQ:
					sExportTransactionType = XML_ELEMENT_INVOICELINEADD;
					break;
				case XML_ELEMENT_SALESORDERADDRQ:
					sExportTransactionType = XML_ELEMENT_SALESORDERLINEADD;
					break;
				case XML_ELEMENT_BILLADDRQ:
					sExportTransactionType = XML_ELEMENT_ITEMLINEADD;
					break;
				case XML_ELEMENT_SRADDRQ:
					sExportTransactionType = XML_ELEMENT_SRLINEADD;
					break;
				case XML_ELEMENT_ESTIMATEADDRQ:
					sExportTransactionType = XML_ELEMENT_ESTIMATELINEADD;
					break;
				default:
					sExportTransactionType = string.Empty;
					break;
			}

			return sExportTransactionType;
		}

		/// <summary>
		/// Maps the name of the node itself (a Ret element) to a two-step relative path of group
		/// and line element names. For example, "BillRet" gives "ItemGroupLineRet/ItemLineRet".
		/// Unknown names give string.Empty.
		/// </summary>
		private string GetExportTransactionTypeByRet( XmlNode xmlExportDataNode )
		{
			string sExportTransactionType;

			switch (xmlExportDataNode.Name )
			{
				case "InvoiceRet":
					sExportTransactionType = "InvoiceLineGroupRet/InvoiceLineRet";
					break;
				case "SalesReceiptRet":
					sExportTransactionType = "SalesReceiptLineGroupRet/SalesReceiptLineRet";
					break;
				case "SalesOrderRet":
					sExportTransactionType = "SalesOrderLineGroupRet/SalesOrderLineRet";
					break;
				case "BillRet":
					sExportTransactionType = "ItemGroupLineRet/ItemLineRet";
					break;
				case "EstimateRet":
					sExportTransactionType = "EstimateLineGroupRet/EstimateLineRet";
					break;
				default:
					sExportTransactionType = string.Empty;
					break;
			}

			return sExportTransactionType;
		}

		/// <summary>
		/// Remembers only the last account and document pair. Configuration is requested and added
		/// only when either value differs from the previous call. Alternating (A,X), (B,X), (A,X)
		/// therefore requests every time. The non-short-circuit | gives the same result as || here,
		/// because both sides are plain comparisons.
		/// </summary>
		private void GetPartnerLevelConfigSettings( string sAcctId, string sDocument )
		{
			if ((sAcctId != _sLastAcctId) | (sDocument != _sLastTxnType))
			{
				string sSettings = RequestTransactionConfiguration( sAcctId, sDocument );

				LogTrace( "GetPartnerLevelConfigSettings(); " + sAcctId + ";" + sDocument + ";" + sSettings );

				// The last-seen fields are updated only after the request and Add return. If
				// either throws, they stay as they were and the next call with the same pair tries
				// again.
				_oConfigSettings.Add( sSettings, sAcctId, sDocument );

				_sLastAcctId = sAcctId;
				_sLastTxnType = sDocument;
			}
		}

		/// <summary>
		/// Replaces every rename element in the owner document with a new element whose name is
		/// taken from the rename attribute. The new element keeps the inner XML and the other
		/// attributes. Returns true if at least one element was replaced. A rename element without
		/// that attribute makes Attributes[...] return null, and reading Value then throws.
		/// </summary>
		private bool CheckAndRenameNodes(XmlNode xmlRequest)
		
		{
			bool bNodeRenamed = false;
			string sNewName = string.Empty;
			XmlDocument xmldocRequest = xmlRequest.OwnerDocument;

			// "//" searches the entire owner document, not only below xmlRequest. After each
			// replacement the query runs again, so rename elements nested in copied inner XML are
			// handled on later passes.
			XmlNode xmlRenameNode = xmlRequest.SelectSingleNode(String.Format("//{0}", XML_ELEMENT_RENAME));

			while ( xmlRenameNode != null )
			{
				bNodeRenamed = true;
				sNewName = xmlRenameNode.Attributes[XML_ATTRIBUTE_RENAME].Value;

				//create new "renamed" node
				XmlNode xmlRenamedNode = xmldocRequest.CreateElement(sNewName);
				
				//copy inner xml of "rename" node
				xmlRenamedNode.InnerXml = xmlRenameNode.InnerXml;

				//copy attributes
				foreach ( XmlAttribute Attr in xmlRenameNode.Attributes)
				{
					// The rename attribute itself is left out, so the new element carries only the
					// remaining attributes.
					if (Attr.Name != XML_ATTRIBUTE_RENAME)
					{
						XmlAttribute xAttrCopy = xmldocRequest.CreateAttribute(Attr.Name);
						xAttrCopy.Value = Attr.Value;
						xmlRenamedNode.Attributes.Append(xAttrCopy);
					}
				}

				//set current node to renamed node
				xmlRenameNode.ParentNode.ReplaceChild(xmlRenamedNode, xmlRenameNode);

                // look for further 'rename' nodes
                xmlRenameNode = xmlRequest.SelectSingleNode(String.Format("//{0}", XML_ELEMENT_RENAME));

            }

            return bNodeRenamed;
		}


		#region DataExt

		/// <summary>
		/// This method pulls all DataExtModRq nodes out of a framework request and collects them into one document.
		/// This allows them to be processed separately and also to be re-inserted into the appropriate documents.
		/// </summary>
		/// <param name="txn">Transaction XML.</param>
		/// <returns>UDF document, or null if none were found.</returns>
		public XmlDocument BackupUDFDoc(XmlNode txn)
		{
			// Removes each matching node from the tree as it is collected, so afterwards the
			// transaction holds none. With no matches, null is returned and nothing changes.
			XmlDocument XDoc = null;
			string sInnerXML = "";

			// The "//" path searches the whole owner document of txn, not only its subtree.
			XmlNodeList udfNodes = txn.SelectNodes("//DataExtModRq");

			if (udfNodes.Count > 0)
			{
				foreach( XmlNode udfn in udfNodes){
					sInnerXML += udfn.OuterXml;
					udfn.ParentNode.RemoveChild(udfn);
				}
				if (!string.IsNullOrEmpty(sInnerXML))
				{
					XDoc = new XmlDocument();
					// The collected nodes are siblings with no shared root. The wrapper element
					// gives LoadXml the single root it requires.
					XDoc.LoadXml("<xml>" + sInnerXML + "</xml>");
				}
			}
			return XDoc;
		}

		/// <summary>
		/// Builds a standalone Status element describing one custom-field request's outcome, with
		/// wording chosen by severity. Each lookup falls back to the literal text "null" when its
		/// node is missing: SelectSingleNode returns null, reading InnerText throws, and the catch
		/// sets the fallback. Info and any unrecognised severity share the information wording. The
		/// returned node belongs to a new XmlDocument, so it must be imported before it can be
		/// inserted into another document.
		/// </summary>
		private XmlNode WriteFrameworkDataExtResponse(XmlNode xmlRequest, XmlDocument xmlSuccessTxnCreation, string sStatusMessage, string sStatusCode, string sStatusSeverity)
		{
			string sTypeNode, sTNRefNumber;

			try
			{
				// The ref number is searched with "//" across the whole creation result, so the
				// first match in document order is used.
				XmlNode xSNode = xmlSuccessTxnCreation.DocumentElement.SelectSingleNode(String.Format("//{0}", XML_ELEMENT_REFNUMBER));
				sTNRefNumber = xSNode.InnerText;
			}
			catch
			{
				sTNRefNumber = "null";
			}

			try
			{
				sTypeNode = xmlRequest.SelectSingleNode(UDF_TXNTYPE).InnerText;
			}
			catch
			{
				sTypeNode = "null";
			}

			string sFieldName;
			try
			{
				// DataExtName and DataExtValue are read as direct children of xmlRequest, because
				// the paths have no leading slash.
				sFieldName = xmlRequest.SelectSingleNode("DataExtName").InnerText;
			}
			catch
			{
				sFieldName = "null";
			}

			string sFieldValue;
			try
			{
				sFieldValue = xmlRequest.SelectSingleNode("DataExtValue").InnerText;
			}
			catch
			{
				sFieldValue = "null";
			}
			string sMsg = string.Empty;

			switch (sStatusSeverity)
			{
				case FRAMEWORK_STATUS_SEVERITY_ERROR:
					sMsg = string.Format("Error when processing Custom Fields in {0} TxnNumber {1}.\nCustom Field '{2}' with Value '{3}' was not set and returned error.\nSDK ERROR: {4}",
												sTypeNode, sTNRefNumber, sFieldName, sFieldValue, sStatusMessage);
					break;
				case FRAMEWORK_STATUS_SEVERITY_WARNING:
					sMsg = string.Format("Warning when processing Custom Fields in {0} TxnNumber {1}.\nCustom Field '{2}' with Value '{3}' returned a warning.\nSDK Warning: {4}",
												sTypeNode, sTNRefNumber, sFieldName, sFieldValue, sStatusMessage);
					break;
				case FRAMEWORK_STATUS_SEVERITY_INFO:
				default:
					sMsg = string.Format("When processing Custom Fields in {0} TxnNumber {1}.\nCustom Field '{2}' with Value '{3}' returned additional Information.\nSDK Information: {4}",
												sTypeNode, sTNRefNumber, sFieldName, sFieldValue, sStatusMessage);
					break;
			}

			XElement statusNode = new XElement(STATUS_NODE);
			statusNode.SetAttributeValue(STATUSCODE_ATTRIBUTE, sStatusCode);
			statusNode.SetAttributeValue(STATUSSEVERITY_ATTRIBUTE, sStatusSeverity);
			statusNode.SetAttributeValue(STATUSMESSAGE_ATTRIBUTE, sMsg);

			// Converting the XElement through a reader yields a document whose first child is the
			// Status element itself, since no declaration is written.
			using (XmlReader reader = statusNode.CreateReader())
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(reader);
				return doc.FirstChild;
			}
		}

		/// <summary>
		/// Builds the same kind of detached Status element, but with an empty status code and
		/// warning severity.
		/// </summary>
		private XmlNode WriteDirectWarning(string sNewStatusMessage)
		{
			XElement xNewStatus = new XElement(STATUS_NODE);
			xNewStatus.SetAttributeValue(STATUSCODE_ATTRIBUTE, "");
			xNewStatus.SetAttributeValue(STATUSSEVERITY_ATTRIBUTE, FRAMEWORK_STATUS_SEVERITY_WARNING);
			xNewStatus.SetAttributeValue(STATUSMESSAGE_ATTRIBUTE, sNewStatusMessage);

			using (XmlReader reader = xNewStatus.CreateReader())
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(reader);
				return doc.FirstChild;
			}
		}

		/// <summary>
		/// Joins the message attribute of every error node, each followed by a newline, into one
		/// error-severity Status. That Status is added as the last child of the response status
		/// element. The result comes from a new document, and FrameworkResponse itself is left
		/// unchanged. An empty list still adds a Status, with an empty message. Every node must
		/// carry the message attribute, or GetNamedItem returns null and reading Value throws.
		/// </summary>
		private XmlNode IncludeDataExtModErrorResponses(XmlNode FrameworkResponse, List<XmlNode> ErrorNodeList)
		{
			// Parsing OuterXml gives a detached copy, which is why the edits below never reach the
			// caller's node.
			XElement FResponse = XElement.Parse(FrameworkResponse.OuterXml);
			// Element looks only at direct children. If the status element is not a direct child
			// of the root, this is null and Add throws.
			XElement ResponseStatusNode = FResponse.Element(RESPONSE_STATUS_NODE);
			string responseMessage = string.Empty;
			foreach (XmlNode n in ErrorNodeList)
			{
				responseMessage += n.Attributes.GetNamedItem(STATUSMESSAGE_ATTRIBUTE).Value + "\n";
			}
			XElement newstatus = new XElement(STATUS_NODE);
			newstatus.SetAttributeValue(STATUSCODE_ATTRIBUTE, "");
			newstatus.SetAttributeValue(STATUSSEVERITY_ATTRIBUTE, FRAMEWORK_STATUS_SEVERITY_ERROR);
			newstatus.SetAttributeValue(STATUSMESSAGE_ATTRIBUTE, responseMessage);
			ResponseStatusNode.Add(newstatus);
			using (XmlReader reader = FResponse.CreateReader())
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(reader);
				return doc.FirstChild;
			}
		}

		#endregion
		/// <summary>
		/// Writes the data section before the status section under one root element. The root is
		/// closed and the writer flushed before the stream is read back.
		/// </summary>
		private XmlNode WriteFrameworkResponseXml( List<IMsgSetResponse> QBResponseList, string sResponseDataMode, TransactionMode TransactionMode )
		{
			XmlDocument xmldocResult = new XmlDocument();
			MemoryStream mainStream = new MemoryStream();
			XmlTextWriter mainWriter = new XmlTextWriter( mainStream, Encoding.UTF8);

			mainWriter.WriteStartElement(FRAMEWORK_RESPONSE_NODE);

			WriteResponseDataXml(mainWriter, QBResponseList, sResponseDataMode, TransactionMode);
			WriteResponseStatusXml(mainWriter, QBResponseList, TransactionMode);

			mainWriter.WriteEndElement();
			mainWriter.Flush();
			// Rewinding is required: without it Load would start reading at the end of the stream
			// and find no root element.
			mainStream.Position = 0;
			xmldocResult.Load(mainStream);

			return xmldocResult.DocumentElement;
		}

		/// <summary>
		/// Builds a fixed response: an empty ResponseData element carrying only Mode, and a single
		/// Status with the given values. The three closing WriteEndElement calls close, in order,
		/// Status, the response status element, and the root.
		/// </summary>
		private XmlNode WriteFrameworkResponseXml( int statusCode, string statusSeverity, string statusMessage, string sResponseDataMode, TransactionMode TransactionMode )
		{
			XmlDocument xmldocResult = new XmlDocument();
			MemoryStream mainStream = new MemoryStream();
			XmlTextWriter mainWriter = new XmlTextWriter( mainStream, Encoding.UTF8);

			mainWriter.WriteStartElement(FRAMEWORK_RESPONSE_NODE);

			mainWriter.WriteStartElement("ResponseData");
			mainWriter.WriteAttributeString("Mode", sResponseDataMode);
			mainWriter.WriteEndElement();

			mainWriter.WriteStartElement(RESPONSE_STATUS_NODE);

			mainWriter.WriteStartElement(STATUS_NODE);
			mainWriter.WriteAttributeString(STATUSCODE_ATTRIBUTE, statusCode.ToString());
			mainWriter.WriteAttributeString(STATUSSEVERITY_ATTRIBUTE, statusSeverity);
			mainWriter.WriteAttributeString(STATUSMESSAGE_ATTRIBUTE, statusMessage);
			mainWriter.WriteEndElement();

			mainWriter.WriteEndElement();

			mainWriter.WriteEndElement();
			mainWriter.Flush();
			mainStream.Position = 0;
			xmldocResult.Load(mainStream);

			return xmldocResult.DocumentElement;
		}

		/// <summary>
		/// Writes the ResponseData element with its Mode attribute and the transaction data, e.g. <ResponseData Mode="xml"/>
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="QBResponseList"></param>
		/// <param name="sResponseDataMode"></param>
		private void WriteResponseDataXml( XmlTextWriter writer, IList<IMsgSetResponse> QBResponseList, string sResponseDataMode, TransactionMode tmTransactionMode )
		{
			// The index counts only non-null responses and is passed to the import writer as a
			// 1-based position. The total count also includes null entries.
			int iTransactionIndex = 1;
			int iTransactionCount = QBResponseList.Count;
			writer.WriteStartElement("ResponseData");
			writer.WriteAttributeString("Mode", sResponseDataMode);

			// In AddThenModify import mode, a wrapper transaction element with key "0" and an
			// empty ID is opened before any responses are written.
			if ((ProcessingMode  == ImportProcessingMode.AddThenModify) && ( tmTransactionMode == TransactionMode.Import ) )
			{
				writer.WriteStartElement(XML_ELEMENT_TRANSACTION);
				writer.WriteAttributeString("TransactionKey", "0");
				writer.WriteAttributeString("TransactionID", "");
			}

			if (tmTransactionMode == TransactionMode.List)
			{
				writer.WriteStartElement(XML_ELEMENT_TRANSACTIONS);
			}

			foreach (IMsgSetResponse queryResponse in QBResponseList)
			{
				if ( queryResponse != null )
				{
					switch (tmTransactionMode)
					{
						case TransactionMode.None:
							// WriteRaw skips escaping and well-formedness checks, so the trimmed
							// SDK text must already be valid XML or the later Load fails.
							String str = queryResponse.ToXMLString();
							String wrappedstr = TrimQuickbooksResponse(str);
							writer.WriteRaw(wrappedstr);
							break;
						case TransactionMode.List:
							WriteTransactionListXml(writer, queryResponse, ProcessingMode);
							break;
						case TransactionMode.Import:
							WriteTransactionImportXml(writer, queryResponse, iTransactionIndex, iTransactionCount);
							break;
						// Export mode writes no data, so ResponseData holds only its Mode
						// attribute.
						case TransactionMode.Export:
							// No need to write data anywhere
							break;
					}

					iTransactionIndex++;
				}
			}

			// With more than one response, two elements are closed here instead of one, innermost
			// first. With zero or one response, only the wrapper is closed.
			if ((ProcessingMode == ImportProcessingMode.AddThenModify) && ( tmTransactionMode == TransactionMode.Import ) )
		    {	
				if (iTransactionCount > 1)
					writer.WriteEndElement();
 
                // Close Transactions Element
                writer.WriteEndElement();
			}
		
			// In AddThenModify mode, WriteTransactionListXml ignores its response argument and
			// calls WriteTransactions(writer). The loop therefore made that call once per non-null
			// response, and this adds one more call with a null response.
			if (tmTransactionMode == TransactionMode.List)
			{
				if (ProcessingMode == ImportProcessingMode.AddThenModify)
				{
					IMsgSetResponse msgSetResponse = null;
					WriteTransactionListXml(writer, msgSetResponse, ProcessingMode);
				}

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the Framework Response Status node with attributes and statusmessages from QBResponseList.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="QBResponseList"></param>
		private void WriteResponseStatusXml( XmlTextWriter writer, IList<IMsgSetResponse> QBResponseList, TransactionMode tmTransactionMode )
		{
			// An empty list writes no status element at all. In AddThenModify mode, count passes 1
			// after the first entry whether or not that entry gave a response. So only the first
			// entry can produce a Status there; otherwise every entry with a response does.
			if (QBResponseList.Count != 0)
			{
				int count = 1;
				writer.WriteStartElement(RESPONSE_STATUS_NODE);

				foreach (IMsgSetResponse queryResponse in QBResponseList)
				{
					if ((ProcessingMode != ImportProcessingMode.AddThenModify) || (count <= 1))
					{
						IResponse queryResponseItem = GetResponse(queryResponse);
						if (queryResponseItem != null)
						{
							ENResponseType rsType = (ENResponseType)queryResponseItem.Type.GetValue();

							writer.WriteStartElement(STATUS_NODE);
							writer.WriteAttributeString(STATUSCODE_ATTRIBUTE, queryResponseItem.StatusCode.ToString());
							writer.WriteAttributeString(STATUSSEVERITY_ATTRIBUTE, queryResponseItem.StatusSeverity);

							if (tmTransactionMode == TransactionMode.Export)
							{
								// For status code 3120 in export mode, the message is split on
								// double quotes and the second piece is looked up through
								// GetInvoiceRefNumber. For example, text containing "ABC" yields
								// ABC. A message with no quote gives a one-element array, and
								// index 1 throws.
								if (queryResponseItem.StatusCode == 3120)
								{
									string[] sInvNum = queryResponseItem.StatusMessage.Split('"');
									string sRefNum = GetInvoiceRefNumber(sInvNum[1]);
									writer.WriteAttributeString(STATUSMESSAGE_ATTRIBUTE, string.Format(Invoice_NotFound_TP, sRefNum));
								}
								else
								{
									writer.WriteAttributeString(STATUSMESSAGE_ATTRIBUTE, queryResponseItem.StatusMessage);

									// Transaction identifiers are written inside this Status
									// element only when the response carries detail.
									if (ResponseHasDetail(queryResponseItem))
									{
										WriteTransactionIdentifiers(writer, queryResponse, rsType);
									}
								}
							}
							else
							{
								// Outside export mode, each message is formatted together with the
								// response type's enum name.
								writer.WriteAttributeString(STATUSMESSAGE_ATTRIBUTE, string.Format(MSG_RESPONSE_STATUS, ((ENResponseType)rsType).ToString(), queryResponseItem.StatusMessage));
							}
							writer.WriteEndElement();
						}
						count++;
					}

				}

				// The payment summary is written only when the first entry is null and one of the
				// two invoice fields is non-empty. It is placed inside the status element, after
				// the per-response statuses.
				if (QBResponseList[0] == null)
				{
					if ((_sInvoiceIds != string.Empty) || (_sInvoicesOverPayed != string.Empty))
					{
						// Write the stuff about the invoices that were successfully and unsuccessfully Payed
						WriteReceivePaymentMessages(writer, _sInvoiceIds, _sInvoicesOverPayed);
					}
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Branches on the ProcessingMode property, not on the processingMode parameter. Outside
		/// AddThenModify, only invoice, purchase-order, sales-order and credit-memo query results
		/// with detail produce output; anything else writes nothing. Invoices and sales orders are
		/// converted and filtered first, while purchase orders and credit memos are written
		/// unfiltered.
		/// </summary>
		private void WriteTransactionListXml(XmlTextWriter writer, IMsgSetResponse msgSetResponse, ImportProcessingMode processingMode)
		{
			if (ProcessingMode != ImportProcessingMode.AddThenModify)
			{
				IResponse queryResponse = GetResponse(msgSetResponse);
				if (ResponseHasDetail(queryResponse))
				{
					ENResponseType rType = (ENResponseType)queryResponse.Type.GetValue();

					switch (rType)
					{
						case ENResponseType.rtInvoiceQueryRs:
							{
								IInvoiceRetList invoiceRetList = (IInvoiceRetList)queryResponse.Detail;
								// write elements from  custom object - invoice list
								List<Transactions> lst = ConvertInvoiceRetList(invoiceRetList);

								// Apply the Client Pick/Pack/Ship List filters
								SetPackShipFilters(ref lst);

								WriteTransactions(writer, lst  , rType);
							}
							break;
						case ENResponseType.rtPurchaseOrderQueryRs:
							{
								IPurchaseOrderRetList purchaseOrderRetList = (IPurchaseOrderRetList)queryResponse.Detail;
								// write elements from list
								WriteTransactions(writer,    purchaseOrderRetList);
							}
							break;
						case ENResponseType.rtSalesOrderQueryRs:
							{
								ISalesOrderRetList salesOrderRetList = (ISalesOrderRetList)queryResponse.Detail;
								// write elements from  custom object - sales order list
								List<Transactions> lst = ConvertSalesOrderRetList(salesOrderRetList);

								// Apply the Client Pick/Pack/Ship List filters
								SetPackShipFilters(ref lst);

								WriteTransactions(writer, lst, rType);
							}
							break;
						case ENResponseType.rtCreditMemoQueryRs:
							{
								ICreditMemoRetList creditMemoRetList = (ICreditMemoRetList)queryResponse.Detail;
								WriteTransactions(writer,    creditMemoRetList);
							}
							break;
                    }
				}
			}
			else
			{
				WriteTransactions(writer);
			}
		}


		#region Client Pick/Pack/Ship Filters
		/// <summary>
		/// Each filter may replace the list through ref, so a transaction must pass every active
		/// filter. The date filter must run before the range filter, because it resets and sets
		/// _bShipRange.
		/// </summary>
		private void SetPackShipFilters(ref List<Transactions> TransactionList)
		{
			SetShipDateFilter(ref TransactionList);
			SetShipDateRangeFilter(ref TransactionList);
			SetShipAddressFilter(ref TransactionList);
			SetShipViaFilter(ref TransactionList);
		}

		/// <summary>
		/// Compares ship methods without regard to case by upper-casing both sides, with a null
		/// method treated as "". A null _sShipVia is stored back as empty, and an empty value
		/// leaves the list unchanged.
		/// </summary>
		private void SetShipViaFilter(ref List<Transactions> TransactionList)
		{
			List<Transactions> lstTransactions = null;
			_sShipVia = (_sShipVia == null) ? string.Empty : _sShipVia;

			if (_sShipVia != string.Empty)
			{
				lstTransactions = TransactionList.Where(trans => ((trans.sShipMethod == null) ? "" : trans.sShipMethod.ToUpper()) == _sShipVia.ToUpper()).ToList();
			}

			if (lstTransactions != null)
			{
				TransactionList = lstTransactions;
			}
		}


		/// <summary>
		/// With no criterion, the list is unchanged. An empty search string with any criterion
		/// other than range rewrites the stored criterion to none, which stays in effect for later
		/// calls. That criterion, like range, matches no case below, so the list is left as it was.
		/// </summary>
		private void SetShipAddressFilter(ref List<Transactions> TransactionList)
		{
			List<Transactions> lstTransactions = null;

			if (_sShipAddrCriteria == MATCHCRITERIA_NONE)
			{
				lstTransactions = TransactionList;
			}
			else
			{
				if ((_sShipAddrSearchString == string.Empty) && (_sShipAddrCriteria != MATCHCRITERIA_RANGE))
				{
					_sShipAddrCriteria = MATCHCRITERIA_NONE;
				}

				switch (_sShipAddrCriteria)
				{
					// Starts-with and ends-with test each of the five address lines separately, so
					// the whole match must fall within a single line.
					case (MATCHCRITERIA_STARTSWITH):
						lstTransactions = TransactionList.Where(trans => (
																							((trans.sShipAddress1 == null) ? "" : trans.sShipAddress1.ToUpper()).StartsWith(_sShipAddrSearchString.ToUpper())
																							|| ((trans.sShipAddress2 == null) ? "" : trans.sShipAddress2.ToUpper()).StartsWith(_sShipAddrSearchString.ToUpper())
																							|| ((trans.sShipAddress3 == null) ? "" : trans.sShipAddress3.ToUpper()).StartsWith(_sShipAddrSearchString.ToUpper())
																							|| ((trans.sShipAddress4 == null) ? "" : trans.sShipAddress4.ToUpper()).StartsWith(_sShipAddrSearchString.ToUpper())
																							|| ((trans.sShipAddress5 == null) ? "" : trans.sShipAddress5.ToUpper()).StartsWith(_sShipAddrSearchString.ToUpper())
																						)).ToList();
						break;
					case (MATCHCRITERIA_ENDSWITH):
						lstTransactions = TransactionList.Where(trans => (
																							((trans.sShipAddress1 == null) ? "" : trans.sShipAddress1.ToUpper()).EndsWith(_sShipAddrSearchString.ToUpper())
																							|| ((trans.sShipAddress2 == null) ? "" : trans.sShipAddress2.ToUpper()).EndsWith(_sShipAddrSearchString.ToUpper())
																							|| ((trans.sShipAddress3 == null) ? "" : trans.sShipAddress3.ToUpper()).EndsWith(_sShipAddrSearchString.ToUpper())
																							|| ((trans.sShipAddress4 == null) ? "" : trans.sShipAddress4.ToUpper()).EndsWith(_sShipAddrSearchString.ToUpper())
																							|| ((trans.sShipAddress5 == null) ? "" : trans.sShipAddress5.ToUpper()).EndsWith(_sShipAddrSearchString.ToUpper())
																						)).ToList();
						break;
					case (MATCHCRITERIA_CONTAINS):
						// Contains joins the five lines with spaces, so a search can span lines.
						// For example, lines "12 MAIN" and "ST" join to "12 MAIN ST ...", which
						// matches "MAIN ST".
						lstTransactions = TransactionList.Where(trans => string.Concat(trans.sShipAddress1 == null ? "" : trans.sShipAddress1.ToUpper()
																																						, " "
		                                                                                                                , trans.sShipAddress2 == null ? "" : trans.sShipAddress2.ToUpper()
		                                                                                                                , " "
                                                                                                                        , trans.sShipAddress3 == null ? "" : trans.sShipAddress3.ToUpper()
                                                                                                                        , " "
                                                                                                                        , trans.sShipAddress4 == null ? "" : trans.sShipAddress4.ToUpper()
                                                                                                                        , " "
                                                                                                                        , trans.sShipAddress5 == null ? "" : trans.sShipAddress5.ToUpper()
                                                                                                                        ).Contains(_sShipAddrSearchString.ToUpper())).ToList();
						break;
				}

			}

			if (lstTransactions != null)
			{
				TransactionList = lstTransactions;
			}
		}

		/// <summary>
		/// Runs only when SetShipDateFilter set _bShipRange in the same pass. Both bounds are
		/// inclusive and are parsed by Convert.ToDateTime for each transaction. A bound alone gives
		/// an open-ended range, while neither bound throws. Null bounds are stored back as empty
		/// strings.
		/// </summary>
		private void SetShipDateRangeFilter(ref List<Transactions> TransactionList)
		{
			List<Transactions> lstTransactions = null;

			if (_bShipRange)
			{
				_sDhipDateRangeStartDate = (_sDhipDateRangeStartDate == null) ? string.Empty : _sDhipDateRangeStartDate;
				_sDhipDateRangeEndDate = (_sDhipDateRangeEndDate == null) ? string.Empty : _sDhipDateRangeEndDate;
				if ((_sDhipDateRangeStartDate != string.Empty) && (_sDhipDateRangeEndDate != string.Empty))
				{
					lstTransactions = TransactionList.Where(trans => (trans.dtShipDate >= Convert.ToDateTime(_sDhipDateRangeStartDate)) && (trans.dtShipDate <= Convert.ToDateTime(_sDhipDateRangeEndDate))).ToList();
				}
				else if (_sDhipDateRangeStartDate != string.Empty)
				{
					lstTransactions = TransactionList.Where(trans => (trans.dtShipDate >= Convert.ToDateTime(_sDhipDateRangeStartDate))).ToList();
				}
				else if (_sDhipDateRangeEndDate != string.Empty)
				{
					lstTransactions = TransactionList.Where(trans => (trans.dtShipDate <= Convert.ToDateTime(_sDhipDateRangeEndDate))).ToList();
				}
				else
				{
					throw new Exception( MSG_ERROR_NO_SHIPDATE_RANGE );
				}
			}

			if (lstTransactions != null)
			{
				TransactionList = lstTransactions;
			}

		}


		private void SetShipDateFilter(ref List<Transactions> TransactionList)
		{
			List<Transactions> lstTransactions = null;
			// Resetting here means the range filter applies only when this call picked the range
			// keyword. An unknown keyword, or a null value, leaves the list unchanged.
			_bShipRange = false;

			if (_sShipDate != string.Empty)
			{
				switch (_sShipDate)
				{
					case FRAMEWORK_PARAM_SHIPDATE_TODAY:
						lstTransactions = SetShipDateForToday(TransactionList);
						break;
					case FRAMEWORK_PARAM_SHIPDATE_TOMORROW:
						lstTransactions = SetShipDateForTomorrow(TransactionList);
						break;
					case FRAMEWORK_PARAM_SHIPDATE_TODAYANDTOMORROW:
						lstTransactions = SetShipDateForTodayAndTomorrow(TransactionList);
						break;
					case FRAMEWORK_PARAM_SHIPDATE_THISWEEK:
						lstTransactions = SetShipDateForThisWeek(TransactionList);
						break;								
					case FRAMEWORK_PARAM_SHIPDATE_RANGE:
						_bShipRange = true;
						break;
				}
			}

			if (lstTransactions != null)
			{
				TransactionList = lstTransactions;
			}
		}

		private List<Transactions> SetShipDateForThisWeek(List<Transactions> TransactionList)
		{
			// DayOfWeek counts Sunday as 0, so the week runs Sunday to Saturday. On a Wednesday
			// (3), the bounds are 3 days back and 3 days ahead. Formatting and reparsing drops the
			// time of day, so both bounds fall at midnight and the upper bound is Saturday 00:00.
			string sThisWeekFirstDay = DateTime.Now.AddDays(0 - Convert.ToInt16(DateTime.Now.DayOfWeek)).ToString("yyyy-MM-dd");
			string sThisWeekLastDay = DateTime.Now.AddDays(6 - Convert.ToInt16(DateTime.Now.DayOfWeek)).ToString("yyyy-MM-dd");
			return TransactionList.Where(trans => (trans.dtShipDate >= Convert.ToDateTime(sThisWeekFirstDay)) && (trans.dtShipDate <= Convert.ToDateTime(sThisWeekLastDay))).ToList();
		}

		private List<Transactions> SetShipDateForTodayAndTomorrow(List<Transactions> TransactionList)
		{
			string sTodayDate = DateTime.Now.ToString("yyyy-MM-dd");
			string sTomorrowDate = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
			// The range runs inclusively from midnight today to midnight tomorrow, so ship dates
			// later on tomorrow with a time part are excluded.
			return TransactionList.Where(trans => (trans.dtShipDate >= Convert.ToDateTime(sTodayDate)) && (trans.dtShipDate <= Convert.ToDateTime(sTomorrowDate))).ToList();
		}

		private List<Transactions> SetShipDateForTomorrow(List<Transactions> TransactionList)
		{
			string sTomorrowDate = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
			// Exact equality with tomorrow's midnight matches only ship dates that have no
			// time-of-day part.
			return TransactionList.Where(trans => (trans.dtShipDate == Convert.ToDateTime(sTomorrowDate))).ToList();
		}

		private List<Transactions> SetShipDateForToday(List<Transactions> TransactionList)
		{
			string sTodayDate = DateTime.Now.ToString("yyyy-MM-dd");
			// As with tomorrow, only ship dates exactly at today's midnight match.
			return TransactionList.Where(trans => (trans.dtShipDate == Convert.ToDateTime(sTodayDate))).ToList();
		}
        #endregion

        #endregion
    }
}
