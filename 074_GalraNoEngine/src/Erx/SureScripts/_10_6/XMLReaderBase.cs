/*
 * Maps parsed e-prescribing XML into contract objects: header routing data, prescribers, patients,
 * pharmacies, medications, benefits, approval responses and message status. Public and internal
 * entry points take an XmlNode or XmlNodeList from the caller and pass sub-elements to private
 * readers such as ReadName, ReadAddress, ReadIdentification and ReadContactNumbers. Leaf values
 * mostly come from GetNodeText, which turns a missing node or child into an empty string. The only
 * shared state is the enrollment type fixed at construction, which picks the header layout and
 * decides whether TransactionSupport is read into ServiceLevel. Most readers create their result
 * before checking the input, so a null node yields an empty object rather than null, while most
 * exceptions are rethrown to the caller.
 */
using System;
using System.Collections;
using System.Xml;
using GalraNo.Contract.Erx;
using GalraNo.Contract.Erx.InBound;

namespace GalraNo.Engine.Erx.SureScripts._10_6
{
	public class XMLReaderBase
	{
		/// <summary>
		/// Defaults the reader to the 9.0 enrollment type, which selects the
		/// Authentication/Security header layout in ReadHeader and skips TransactionSupport in the
		/// enrollment-dependent prescriber and pharmacy readers.
		/// </summary>
		public XMLReaderBase() : this(GalraNo.Contract.Erx.enumEnrollmentType.eSURESCRIPTS_9_0)
		{
		}

		/// <summary>
		/// Enrollment type consulted by ReadHeader, both ReadPrescriber overloads and the two
		/// ReadPharmacy overloads that take no namespace manager; a constructor sets it.
		/// </summary>
		private enumEnrollmentType meERxProvider = enumEnrollmentType.eSURESCRIPTS_9_0;

		 /// <summary>
		 /// Lets the caller pick the layout; a value other than 9.0, Canada or 10.6 makes
		 /// ReadHeader read only To, From, MessageID, RelatesToMessageID and SentTime.
		 /// </summary>
		 public XMLReaderBase(enumEnrollmentType Type)
		{
			meERxProvider = Type;
		}

		/// <summary>
		/// Builds routing information from the message header element. 9.0 and Canada read
		/// credentials, test flag, versions and signature from direct children, while 10.6 reads
		/// sender, receiver and mailbox by absolute XPath; both then read the message ids and
		/// SentTime. A null node returns an empty RoutingInfo, not null.
		/// </summary>
		public  RoutingInfo ReadHeader(XmlNode node)
		{
			RoutingInfo oRouting = null;
			try
			{
				oRouting = new RoutingInfo();
				if(node!= null)
				{
				
					oRouting.To = GetNodeText(node,"To");
					oRouting.From = GetNodeText(node,"From");
					if(meERxProvider == enumEnrollmentType.eSURESCRIPTS_9_0 || meERxProvider == enumEnrollmentType.eSURESCRIPTS_CANADA)
					{
						// Credentials come from Authentication first; Security/UsernameToken is
						// consulted only when Authentication is absent. If Security exists without
						// UsernameToken, the chained indexer yields null and GetNodeText returns
						// empty strings.
						if(node["Authentication"] !=  null)
						{
							oRouting.LoginId = GetNodeText(node["Authentication"],"LoginID");
							oRouting.Password = GetNodeText(node["Authentication"],"Password");
						}
						else if(node["Security"] != null)
						{
							oRouting.LoginId = GetNodeText(node["Security"]["UsernameToken"],"Username");
							oRouting.Password = GetNodeText(node["Security"]["UsernameToken"],"Password");
						}
						// True when either credential is non-empty; two empty strings from
						// GetNodeText give false.
						oRouting.AuthenticateInd = (oRouting.LoginId != string.Empty || oRouting.Password != string.Empty);
						// Only the presence of a TestIndicator element matters; its text is
						// ignored, so even an empty element marks the message as a test.
						oRouting.TestMessageInd = (node["TestIndicator"] == null ? false : true);
						oRouting.SMSVersion = GetNodeText(node,"SMSVersion");
						// These chained lookups rely on GetNodeText accepting a null parent, so a
						// missing AppVersion or DigitalSignature block gives empty strings instead
						// of an exception.
						oRouting.AppVersion.ApplicationVersion = GetNodeText(node["AppVersion"],"ApplicationVersion");
						oRouting.AppVersion.AppName = GetNodeText(node["AppVersion"],"AppName");
						oRouting.AppVersion.VendorName = GetNodeText(node["AppVersion"],"VendorName");
						oRouting.DigitalSignature.DigestValue = GetNodeText(node["DigitalSignature"],"DigestValue");
						oRouting.DigitalSignature.SignatureValue = GetNodeText(node["DigitalSignature"],"SignatureValue");
						oRouting.DigitalSignature.X509Data = GetNodeText(node["DigitalSignature"],"X509Data");
					}
					else if(meERxProvider == enumEnrollmentType.eSURESCRIPTS_10_6)
					{
						// The 10.6 header is namespaced, so the prefix def is bound to the header
						// node's own namespace URI and used in every XPath step; in XPath an
						// unprefixed step matches only elements in no namespace.
						XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
						nameSpaceManager.AddNamespace("def", node.NamespaceURI);
						// PushScope opens a new scope above the one holding the def binding; the
						// binding stays visible because prefix lookups fall back to outer scopes.
						nameSpaceManager.PushScope();
						// Here the test flag depends on the text: only exactly "1" counts, so
						// "true" or an empty or missing TestMessage gives false.
						oRouting.TestMessageInd = GetNodeText(node,"TestMessage") == "1" ? true : false; 
						// These paths start at the document root, so they read /Message/Header
						// regardless of which node was passed in; a document with another root
						// element gives null nodes, and the readers then return empty objects.
						oRouting.Sender = ReadSecurity(node.SelectSingleNode("/def:Message/def:Header/def:Security/def:Sender", nameSpaceManager));
						oRouting.Receiver = ReadSecurity(node.SelectSingleNode("/def:Message/def:Header/def:Security/def:Receiver", nameSpaceManager));
						oRouting.MailBox = ReadMailbox(node.SelectSingleNode("/def:Message/def:Header/def:Mailbox", nameSpaceManager));
					}				
					// new Guid on an empty or malformed MessageID throws FormatException, which is
					// rethrown, so a header without a valid MessageID fails the whole read instead
					// of returning partial routing data.
					oRouting.MessageId = new Guid(GetNodeText(node,"MessageID"));
					oRouting.RelatesToMessageId = GetNodeText(node,"RelatesToMessageID");
					oRouting.SentTime = Utility.ConvertToDate(GetNodeText(node,"SentTime"));
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oRouting;
		}

		/// <summary>
		/// Reads the 10.6 Mailbox block; a null node yields a MailBox whose fields are left unset.
		/// </summary>
		private MailBox ReadMailbox(XmlNode Node)
		{
			MailBox oMailbox = null;
			try 
			{
				oMailbox = new MailBox();
				if (Node != null)
				{
					oMailbox.MailboxID = GetNodeText(Node, "MailboxID");
					oMailbox.AcknowledgementID = GetNodeText(Node, "AcknowledgementID");
					oMailbox.DeliveredID = GetNodeText(Node, "DeliveredID");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return oMailbox;
		}
		/// <summary>
		/// Reads the two identification fields of a 10.6 Sender or Receiver element. No null check
		/// is needed because GetNodeText returns empty strings for a null node, so a missing
		/// element still produces a SecurityEntity.
		/// </summary>
		private SecurityEntity ReadSecurity(XmlNode Node)
		{
			SecurityEntity oSecurity = null;
			try
			{
				oSecurity = new SecurityEntity();
				oSecurity.SecondaryIdentification = GetNodeText(Node, "SecondaryIdentification");
				oSecurity.TertiaryIdentification = GetNodeText(Node, "TertiaryIdentification");
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return oSecurity;
		}
		
		
		
	
		/// <summary>
		/// Returns the InnerText of the first child element of Node whose name equals NodeName, or
		/// an empty string when Node is null, the child is missing or the lookup throws; callers
		/// rely on it never returning null. The indexer compares the qualified name, so in a
		/// default-namespace document "To" matches an unprefixed To element but not one written as
		/// def:To. InnerText joins all descendant text, so a child with nested elements returns
		/// their texts run together.
		/// </summary>
		private string GetNodeText(XmlNode Node, string NodeName)
		{
			try
			{
				if(Node != null && Node[NodeName] != null)
				{
					return Node[NodeName].InnerText;
				}
			}
			catch(Exception ex)
			{
			}
			return string.Empty;
		}

		/// <summary>
		/// Same lookup as GetNodeText for an XmlElement argument; ReadContactNumbers uses it on
		/// each phone entry.
		/// </summary>
		private string GetElementText(XmlElement Node, string NodeName)
		{
			try
			{
				if(Node != null && Node[NodeName] != null)
				{
					return Node[NodeName].InnerText;
				}
			}
			catch(Exception ex)
			{
			}
			return string.Empty;
		}
		/// <summary>
		/// XPath-based prescriber reader. Each sub-path is XPathQuery with "/Alias:Child" appended,
		/// e.g. XPathQuery "//p:Prescriber" and Alias "p" give "//p:Prescriber/p:Address", and NSM
		/// must define Alias. The path is evaluated with Node as context, so a query starting with
		/// / or // searches the whole document and takes its first match. ClinicName, Email and
		/// TransactionSupport are still read as direct children of Node.
		/// </summary>
		internal Prescriber ReadPrescriber(XmlNode Node, XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			Prescriber oPrescriber = null;
			try
			{
				oPrescriber = new Prescriber();
				if(Node != null) 
				{
					oPrescriber.Name = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Name",Alias),NSM));
					oPrescriber.AgentName = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PrescriberAgent",Alias),NSM));
					oPrescriber.ClinicName =  GetNodeText(Node,"ClinicName");
					oPrescriber.EmailAddress = GetNodeText(Node,"Email");
					oPrescriber.Address = ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address",Alias),NSM));
					oPrescriber.PrescriberIDs = ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification",Alias),NSM));
					oPrescriber.ContactNumbers = ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers",Alias),NSM));
					// Specialty is located twice, once per field; a missing Specialty gives empty
					// code and qualifier.
					oPrescriber.SpecialtyCode = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Specialty",Alias),NSM),"SpecialtyCode");
					oPrescriber.SpecialtyQualifier = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Specialty",Alias),NSM),"Qualifier");
					// ServiceLevel is filled only for the 10.6 enrollment type; otherwise it keeps
					// whatever a new Prescriber holds.
					if(meERxProvider == enumEnrollmentType.eSURESCRIPTS_10_6)
					{
						oPrescriber.ServiceLevel = ReadTransactionSupport(Node["TransactionSupport"]);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oPrescriber;
		}
		/// <summary>
		/// Same prescriber mapping using only direct child lookups, so Node must be the Prescriber
		/// element itself; DispensedMedications uses this form for each dispensed item.
		/// </summary>
		internal Prescriber ReadPrescriber(XmlNode Node)
		{
			Prescriber oPrescriber = null;
			try
			{
				oPrescriber = new Prescriber();
				if(Node != null) 
				{
					oPrescriber.Name = ReadName(Node["Name"]);
					oPrescriber.AgentName = ReadName(Node["PrescriberAgent"]);
					oPrescriber.ClinicName =  GetNodeText(Node,"ClinicName");
					oPrescriber.EmailAddress = GetNodeText(Node,"Email");
					oPrescriber.Address = ReadAddress(Node["Address"]);
					oPrescriber.PrescriberIDs = ReadIdentification(Node["Identification"]);
					oPrescriber.ContactNumbers = ReadContactNumbers(Node["PhoneNumbers"]);
					oPrescriber.SpecialtyCode = GetNodeText(Node["Specialty"],"SpecialtyCode");
					oPrescriber.SpecialtyQualifier = GetNodeText(Node["Specialty"],"Qualifier");
					if(meERxProvider == enumEnrollmentType.eSURESCRIPTS_10_6 )
					{
						oPrescriber.ServiceLevel = ReadTransactionSupport(Node["TransactionSupport"]);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oPrescriber;
		}

		/// <summary>
		/// Turns each child element of an Identification block into an Identification, in document
		/// order and keeping duplicates. The type comes from the element name, compared exactly and
		/// case-sensitively including any prefix; a name not listed keeps the eSPI default, so a
		/// child named Foo with text 123 becomes an eSPI id "123".
		/// </summary>
		private IdentificationCollection ReadIdentification(XmlNode Node)
		{
			IdentificationCollection oIdCollection = null;
			try
			{
				oIdCollection = new IdentificationCollection();
				if(Node != null)
				{
					Identification oId; enumSureScriptsIDType oIdType;
					// The foreach casts every child to XmlElement, so a comment or text child
					// throws InvalidCastException, which reaches the caller through the rethrow.
					foreach(XmlElement oNode in Node.ChildNodes)
					{
						oId = new Identification();
						// The type is reset for every child so one element's type never carries
						// over to the next.
						oIdType = enumSureScriptsIDType.eSPI;
						oId.Id = oNode.InnerText;
						
						switch(oNode.Name)
						{
							case "SPI" :
								oIdType = enumSureScriptsIDType.eSPI;
								break;
							case "FileID" :
								oIdType = enumSureScriptsIDType.eFILE_ID;
								break;
							case "StateLicenseNumber" :
								oIdType = enumSureScriptsIDType.eSTATE_LICENSE_NUMBER;
								break;
							case "MedicareNumber" :
								oIdType = enumSureScriptsIDType.eMEDICARE_NUMBER;
								break;
							case "MedicaidNumber" :
								oIdType = enumSureScriptsIDType.eMEDICAID_NUMBER;
								break;
							case "DentistLicenseNumber" :
								oIdType = enumSureScriptsIDType.eDENTIST_LICENSE_NUMBER;
								break;
							case "UPIN" :
								oIdType = enumSureScriptsIDType.eUPIN;
								break;
							case "PPONumber" :
								oIdType = enumSureScriptsIDType.ePPO_NUMBER;
								break;
							case "DEANumber" :
								oIdType = enumSureScriptsIDType.eDEA_NUMBER;
								break;
							case "SocialSecurity" :
								oIdType = enumSureScriptsIDType.eSOCIAL_SECURITY;
								break;
							case "NPI" :
								oIdType = enumSureScriptsIDType.eNPI;
								break;
							case "PriorAuthorization" :
								oIdType = enumSureScriptsIDType.ePRIOR_AUTHORIZATION;
								break;
							case "NCPDPID" :
								oIdType = enumSureScriptsIDType.eNCPDP;
								break;
							case "PayerID" :
								oIdType = enumSureScriptsIDType.ePAYER_ID;
								break;
							case "BINLocationNumber" :
								oIdType = enumSureScriptsIDType.eBIN_LOCATION_NUMBER;
								break;
							case "HIN" :
								oIdType = enumSureScriptsIDType.eHIN;
								break;
							case "SecondaryCoverage" :
								oIdType = enumSureScriptsIDType.eSECONDARY_COVERAGE;
								break;
							case "NAICCode" :
								oIdType = enumSureScriptsIDType.eNAIC_CODE;
								break;
							case "PromotionNumber" :
								oIdType = enumSureScriptsIDType.ePROMOTION_NUMBER;
								break;
							case "PlanNumber" :
								oIdType = enumSureScriptsIDType.ePlanNumber;
								break;
							case "CardHolderID" :
								oIdType = enumSureScriptsIDType.eCardHolderID;
								break;
							case "GroupNumber" :
								oIdType = enumSureScriptsIDType.eGroupNumber;
								break;
							case "MutuallyDefined" :
								oIdType = enumSureScriptsIDType.eMutuallyDefined;
								break;
							case "PersonCode" :
								oIdType = enumSureScriptsIDType.ePersonCode;
								break;
							case "FormularyList" :
								oIdType = enumSureScriptsIDType.eFormularyList;
								break;
							case "CoverageListID" :
								oIdType = enumSureScriptsIDType.eCoverageListID;
								break;
							case "CoPayID" :
								oIdType = enumSureScriptsIDType.eCoPayID;
								break;
							case "PersonalIDNumber" :
								oIdType = enumSureScriptsIDType.ePersonalIDNumber;
								break;
							case "FacilityNumber" :
								oIdType = enumSureScriptsIDType.eFacilityNumber;
								break;
							case "ContractNumber" :
								oIdType = enumSureScriptsIDType.eContractNumber;
								break;
							case "ElectronicDevicePin" :
								oIdType = enumSureScriptsIDType.eElectronicDevicePin;
								break;
							case "HCFA" :
								oIdType = enumSureScriptsIDType.eHCFA;
								break;
							case "UserID" :
								oIdType = enumSureScriptsIDType.eUserID;
								break;
							case "FacilityNetworkNumber" :
								oIdType = enumSureScriptsIDType.eFacilityNetworkNumber;
								break;
							case "TIN" :
								oIdType = enumSureScriptsIDType.eTIN;
								break;
							case "SubmitterNumber" :
								oIdType = enumSureScriptsIDType.eSubmitterNumber;
								break;
							case "ProviderUID" :
								oIdType = enumSureScriptsIDType.eProviderUID;
								break;
						}
						
						oId.IdType = oIdType;

						oIdCollection.Add(oId);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return oIdCollection;
		}

		/// <summary>
		/// Reads name parts from direct children; the Prefix and Suffix elements fill PrefixName
		/// and SuffixName. A null node gives a Name with its parts unset.
		/// </summary>
		private Name ReadName(XmlNode Node)
		{
			Name oName = null;
			try 
			{
				oName = new Name();
				if(Node != null)
				{
					oName.FirstName = GetNodeText(Node,"FirstName");
					oName.LastName = GetNodeText(Node,"LastName");
					oName.MiddleName = GetNodeText(Node,"MiddleName");
					oName.PrefixName = GetNodeText(Node,"Prefix");
					oName.SuffixName = GetNodeText(Node,"Suffix");
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oName;
		}

		/// <summary>
		/// Reads address lines from direct children; the ZipCode element fills Zip. A null node
		/// gives an Address with its fields unset.
		/// </summary>
		internal   Address ReadAddress(XmlNode Node)
		{
			Address oAddress = null;
			try 
			{
				oAddress = new Address();
				if(Node != null)
				{
					oAddress.AddressLine1 =GetNodeText(Node,"AddressLine1");
					oAddress.AddressLine2 = GetNodeText(Node,"AddressLine2");
					oAddress.City = GetNodeText(Node,"City");
					oAddress.State = GetNodeText(Node,"State");
					oAddress.Zip = GetNodeText(Node,"ZipCode");
					oAddress.PlaceLocationQualifier=GetNodeText(Node,"PlaceLocationQualifier");
				}	
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oAddress;
		}

		/// <summary>
		/// XPath-based patient reader. PatientRelationship, Gender, DateOfBirth and Email are
		/// direct children of Node, while Name, Address, Identification and PhoneNumbers are found
		/// under XPathQuery with the alias prefix. A relationship value that Enum.Parse rejects
		/// fails the whole patient read.
		/// </summary>
		internal  erxPatient ReadPatient(XmlNode Node, XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			erxPatient oPatient = null;
			try
			{
				oPatient = new erxPatient();
				if(Node != null)
				{
					oPatient.PatientRelationship = ReadPatientRelationship(GetNodeText(Node, "PatientRelationship"));
					oPatient.Name = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Name",Alias),NSM));
					oPatient.Gender = ReadGender(Node,"Gender");
					oPatient.DateOfBirth = Utility.ConvertToDate(GetNodeText(Node,"DateOfBirth"));
					oPatient.EMailAddress = GetNodeText(Node,"Email");
					oPatient.Address = ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address",Alias),NSM));
					oPatient.PatientIds = ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification",Alias),NSM));
					oPatient.ContactNumbers = ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers",Alias),NSM));
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oPatient;
		}
		/// <summary>
		/// Enum.Parse accepts a member name or a numeric string, so "0" selects the value 0, and a
		/// numeric string such as "9" is accepted even when no member has that value; any other
		/// text throws ArgumentException, with no catch here.
		/// </summary>
		private  erxPatient.enumPatientRelationship ReadPatientRelationship(string Relationship) 
		{
			//If value is NULL return SELF
			string RelationshipVal = Relationship;
			if (string.IsNullOrEmpty(Relationship))
				RelationshipVal = "0";
			return (erxPatient.enumPatientRelationship) Enum.Parse(typeof(erxPatient.enumPatientRelationship), RelationshipVal);
		}

		/// <summary>
		/// Maps Gender text case-insensitively: "m" or "M" gives eMALE, "f" or "F" gives eFEMALE,
		/// and anything else, including a missing element or a null node, gives eUNKNOWN.
		/// </summary>
		private enumSureScriptsGender ReadGender(XmlNode Node, string Value)
		{
			enumSureScriptsGender enumSureScriptsgender = enumSureScriptsGender.eUNKNOWN;
			try 
			{
				if(Node != null)
				{
					// ToUpper is safe on this result because GetNodeText never returns null; it
					// uses the current culture.
					string sGender = GetNodeText(Node,Value).ToUpper();
					if(sGender == "M")
					{
						enumSureScriptsgender = enumSureScriptsGender.eMALE;
					}
					else if(sGender == "F")
					{
						enumSureScriptsgender = enumSureScriptsGender.eFEMALE;
					}
					else
					{
						enumSureScriptsgender = enumSureScriptsGender.eUNKNOWN;
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return enumSureScriptsgender;
		}

		

		/// <summary>
		/// Builds one ContactNumber per child of PhoneNumbers from its Number and Qualifier
		/// children, in document order. Unlisted qualifiers, including an empty one, keep eUNKNOWN;
		/// for example Number 555 with Qualifier "FX" becomes an eFAX entry. The same XmlElement
		/// cast as in ReadIdentification applies to non-element children.
		/// </summary>
		private ContactNumberCollection ReadContactNumbers(XmlNode Node)
		{
			ContactNumberCollection oContactNumberColl = null;
			try
			{
				oContactNumberColl = new ContactNumberCollection();
				if(Node != null)
				{
					ContactNumber oContact; enumSureScriptsCNType oContactType;
					foreach(XmlElement oNode in Node.ChildNodes)
					{
						oContact = new ContactNumber();
						oContactType = enumSureScriptsCNType.eUNKNOWN;
						oContact.Number = GetElementText(oNode,"Number");
						switch(GetElementText(oNode,"Qualifier"))
						{
							case "BN" :
								oContactType = enumSureScriptsCNType.ePAGER;
								break;
							case "CP" :
								oContactType = enumSureScriptsCNType.eCELL;
								break;
							case "FX" :
								oContactType = enumSureScriptsCNType.eFAX;
								break;
							case "HP" :
								oContactType = enumSureScriptsCNType.eHOME_PHONE;
								break;
							case "NP" :
								oContactType = enumSureScriptsCNType.eNIGHT_PHONE;
								break;
							case "TE" :
								oContactType = enumSureScriptsCNType.eTELEPHONE;
								break;
							case "WP" :
								oContactType = enumSureScriptsCNType.eWORK_PHONE;
								break;
							case "EM" :
								oContactType = enumSureScriptsCNType.eEMAIL;
								break;
						}
						
						oContact.Type = oContactType;

						oContactNumberColl.Add(oContact);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return oContactNumberColl;
		}

		/// <summary>
		/// XPath-based benefits reader: PayerIdentification is located under XPathQuery, while
		/// every other field is a direct child of Node. EffectiveDate and ExpirationDate pass
		/// through Utility.ConvertToDate.
		/// </summary>
		internal BenefitsCoordination ReadBenefitsCoordination(XmlNode Node,XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			BenefitsCoordination oBenCoordination = null;
			try 
			{
				oBenCoordination = new BenefitsCoordination();
				if(Node != null)
				{
					oBenCoordination.Consent = GetNodeText(Node,"Consent");
					oBenCoordination.PayerIDs = ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PayerIdentification",Alias),NSM));
					oBenCoordination.PayerName = GetNodeText(Node,"PayerName");
					oBenCoordination.CardholderID = GetNodeText(Node,"CardholderID");
					oBenCoordination.CardholderName = GetNodeText(Node,"CardholderName");
					oBenCoordination.GroupID = GetNodeText(Node,"GroupID");
					oBenCoordination.EffectiveDate = Utility.ConvertToDate(GetNodeText(Node,"EffectiveDate"));
					oBenCoordination.ExpirationDate = Utility.ConvertToDate(GetNodeText(Node,"ExpirationDate"));
					oBenCoordination.PBMMemberID = GetNodeText(Node,"PBMMemberID");
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oBenCoordination;
		}

		/// <summary>
		/// Reads each node with ReadMedication, passing the same NSM, Alias and XPathQuery every
		/// time, so only a path relative to the context node makes each medication's sub-lookups
		/// resolve inside its own element. A null list gives an empty ArrayList.
		/// </summary>
		internal ArrayList ReadMedications(XmlNodeList Nodes,XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			ArrayList oMedicationArray = null;
			try 
			{
				oMedicationArray = new ArrayList(); 
				if(Nodes != null)
				{
					Medication oMedication;
					foreach (XmlNode oNode in Nodes)
					{
						oMedication = new Medication();
						oMedication = ReadMedication(oNode,NSM,Alias,XPathQuery);						
						oMedicationArray.Add(oMedication);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oMedicationArray;
		}
		/// <summary>
		/// Maps one medication element: description, dates, directions, note, days supply and
		/// substitutions are direct children, while DrugCoded, Quantity, Refills, Diagnosis,
		/// PriorAuthorization and DrugCoverageStatusCode are found by XPath under XPathQuery.
		/// Quantity is located three times, once per field.
		/// </summary>
		public  Medication ReadMedication(XmlNode Node, XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			Medication oMedication = null;
			string smedstatus = string.Empty;
			try 
			{
				oMedication = new Medication();
				if(Node != null)
				{
					oMedication.DrugDescription = GetNodeText(Node,"DrugDescription");
					oMedication.DrugCoded = ReadDrugCode(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:DrugCoded",Alias),NSM));
					oMedication.QuantityQualifier = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity",Alias),NSM),"Qualifier");
					oMedication.Quantity = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity",Alias),NSM),"Value");
					oMedication.CodeListQualifier = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity",Alias),NSM),"CodeListQualifier");
					oMedication.DaysSupplied = GetNodeText(Node,"DaysSupply");
					oMedication.Directions = GetNodeText(Node,"Directions");
					oMedication.Refills = ReadRefills(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Refills",Alias),NSM));
					oMedication.WrittenDate = Utility.ConvertToDate(GetNodeText(Node,"WrittenDate"));
					oMedication.LastFillDate = Utility.ConvertToDate(GetNodeText(Node,"LastFillDate"));
					oMedication.EffectiveDate = Utility.ConvertToDate(GetNodeText(Node,"EffectiveDate"));
					oMedication.Note = GetNodeText(Node,"Note");
					smedstatus = GetNodeText(Node,"Substitutions");
					// Substitutions "1" or "7" disallow substitution; any other value, including
					// an absent element that reads as empty, allows it. For example "0" gives true
					// and "7" gives false.
					oMedication.SubstitutionAllowed = (smedstatus == "1" || smedstatus=="7" ? false:true); 
					oMedication.Diagnoses = ReadDiagnoses(Node.SelectNodes(string.Format(XPathQuery + "/{0}:Diagnosis",Alias),NSM));
					oMedication.PriorAuthorization = ReadPriorAuthorization(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PriorAuthorization",Alias),NSM));
					oMedication.DrugCoverageStatusCode = ReadDrugCoverageStatusCode(Node.SelectNodes(string.Format(XPathQuery + "/{0}:DrugCoverageStatusCode",Alias),NSM));
					// The hash input is the element's full outer markup, so any textual difference
					// in the element or its attributes changes what is hashed.
					oMedication.HashValue = Utility.HashValue(Node.OuterXml);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oMedication;
		}

		/// <summary>
		/// Sets one flag per recognised code across all matched nodes, so codes accumulate: nodes
		/// "PA" and "NF" set both PriorAuthorizationRequired and NonFormulary. Comparison is exact,
		/// so "pa" or an unknown code sets nothing, and an empty list leaves every flag at its
		/// default.
		/// </summary>
		private  DrugCoverageStatus ReadDrugCoverageStatusCode(XmlNodeList Nodes)
		{
			DrugCoverageStatus oDrugCoverage = null;
			try 
			{
				oDrugCoverage = new DrugCoverageStatus();
				if(Nodes != null && Nodes.Count > 0)
				{
					foreach(XmlNode oNode in Nodes)
					{
						if(oNode.InnerText == "AP") {oDrugCoverage.Approved = true;}
						if(oNode.InnerText == "CP") {oDrugCoverage.CompoundDrug = true;}
						if(oNode.InnerText == "CS") {oDrugCoverage.ControlledSubstance = true;}
						if(oNode.InnerText == "SI") {oDrugCoverage.DEAIFR = true;}
						if(oNode.InnerText == "DC") {oDrugCoverage.DifferentialCoPay = true;}
						if(oNode.InnerText == "NF") {oDrugCoverage.NonFormulary = true;}
						if(oNode.InnerText == "NR") {oDrugCoverage.NotReimbursed = true;}
						if(oNode.InnerText == "PR") {oDrugCoverage.Preferred = true;}
						if(oNode.InnerText == "PA") {oDrugCoverage.PriorAuthorizationRequired = true;}
						if(oNode.InnerText == "ST") {oDrugCoverage.StepTherapyRequired = true;}
						if(oNode.InnerText == "SP") {oDrugCoverage.Supplies = true;}
						if(oNode.InnerText == "UN") {oDrugCoverage.Unknown = true;}
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oDrugCoverage;
		}

		/// <summary>
		/// Reads Qualifier and Value of a PriorAuthorization element; a null node gives an object
		/// with both unset.
		/// </summary>
		private  PriorAuthorization ReadPriorAuthorization(XmlNode Node)
		{
			PriorAuthorization oPriorAuth = null;
			try 
			{
				oPriorAuth = new PriorAuthorization();
				if(Node != null)
				{
					oPriorAuth.Qualifier = GetNodeText(Node,"Qualifier");
					oPriorAuth.Value = GetNodeText(Node,"Value");
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oPriorAuth;
		}

		/// <summary>
		/// Builds one Diagnosis per matched node. A missing or empty ClinicalInformationQualifier
		/// becomes "None" before Enum.Parse, which accepts a member name or numeric string and
		/// throws ArgumentException on anything else, failing the whole medication. Primary and
		/// Secondary parts read as empty strings when absent.
		/// </summary>
		private  DiagnosisCollection ReadDiagnoses(XmlNodeList Nodes)
		{
			DiagnosisCollection oDiagnoses = null;
			string sClinicalInfoQualifier = string.Empty;
			try 
			{
				oDiagnoses = new DiagnosisCollection();
				if(Nodes != null)
				{
					foreach(XmlNode oNode in Nodes)
					{
						Diagnosis oDiagnosis = new Diagnosis();
						sClinicalInfoQualifier = GetNodeText(oNode,"ClinicalInformationQualifier");
						if(string.IsNullOrEmpty(sClinicalInfoQualifier))
							sClinicalInfoQualifier = "None";
						oDiagnosis.ClinicalInformationQualifier = (Diagnosis.enumClinicalInformationQualifier) Enum.Parse(typeof(Diagnosis.enumClinicalInformationQualifier), sClinicalInfoQualifier);
						oDiagnosis.Primary.Qualifier = GetNodeText(oNode["Primary"],"Qualifier");
						oDiagnosis.Primary.Value = GetNodeText(oNode["Primary"],"Value");
						oDiagnosis.Secondary.Qualifier = GetNodeText(oNode["Secondary"],"Qualifier");
						oDiagnosis.Secondary.Value = GetNodeText(oNode["Secondary"],"Value");
						oDiagnoses.Add(oDiagnosis);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oDiagnoses;
		}
		/// <summary>
		/// Maps the refill Qualifier codes R, A and P to their refill types; any other value,
		/// including an empty or absent qualifier, gives eAS_NEEDED. Quantity is kept as text, and
		/// a null node leaves RefillType unset.
		/// </summary>
		private  MedicationRefills ReadRefills(XmlNode Node)
		{
			MedicationRefills oRefills = null;
			string qualifier;
			try 
			{
				oRefills = new MedicationRefills();
				if(Node != null)
				{
					oRefills.Quantity = GetNodeText(Node,"Quantity");
					switch(qualifier= GetNodeText(Node,"Qualifier"))
					{
						case "R" :
							oRefills.RefillType = enumSureScriptRefillType.eNUMBER_OF_REFILLS;
							break;
						case "A" :
							oRefills.RefillType = enumSureScriptRefillType.eADDITIONAL_REFILLS_AUTHORIZED;
							break;
						case "P" :
							oRefills.RefillType = enumSureScriptRefillType.ePHARMACY_REQUESTED_REFILLS;
							break;
						default :
							oRefills.RefillType = enumSureScriptRefillType.eAS_NEEDED;
							break;
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oRefills;
		}


		/// <summary>
		/// Copies the coded drug fields from direct children; with no null check it relies on
		/// GetNodeText, so a missing DrugCoded element yields a CodedDrug of empty strings.
		/// </summary>
		private CodedDrug ReadDrugCode(XmlNode Node) 
		{
			CodedDrug oDrugCode = null;
			try 
			{
				oDrugCode = new CodedDrug();
				oDrugCode.DosageForm = GetNodeText(Node,"DosageForm");
				oDrugCode.DrugDBCode = GetNodeText(Node,"DrugDBCode");
				oDrugCode.DrugDBCodeQualifier = GetNodeText(Node,"DrugDBCodeQualifier");
				oDrugCode.Strength = GetNodeText(Node,"Strength");
				oDrugCode.StrengthUnits = GetNodeText(Node,"StrengthUnits");
				oDrugCode.ProductCode = GetNodeText(Node,"ProductCode");
				oDrugCode.ProductCodeQualifier = GetNodeText(Node,"ProductCodeQualifier");
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oDrugCode;
		}

		/// <summary>
		/// Maps dispensed medication elements. Drug, quantity and refill blocks plus Prescriber and
		/// Pharmacy are direct children read through the single-node readers, while Diagnosis,
		/// PriorAuthorization and DrugCoverageStatusCode use XPathQuery; as in ReadMedications,
		/// only a relative XPathQuery keeps those lookups inside each item. Each item's hash comes
		/// from its own OuterXml.
		/// </summary>
		internal ArrayList DispensedMedications(XmlNodeList Nodes,XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			ArrayList oMedicationsColl = null;
			try 
			{
				oMedicationsColl = new ArrayList();
				if(Nodes != null)
				{
					DispensedMedication oMedication;
					foreach(XmlNode oNode in Nodes)
						{
							oMedication = new DispensedMedication();
							oMedication.DrugDescription = GetNodeText(oNode,"DrugDescription");
							oMedication.DrugCoded = ReadDrugCode(oNode["DrugCoded"]);						
							oMedication.QuantityQualifier = GetNodeText(oNode["Quantity"],"Qualifier");
							oMedication.Quantity = GetNodeText(oNode["Quantity"],"Value");
							oMedication.CodeListQualifier = GetNodeText(oNode["Quantity"],"CodeListQualifier");
							oMedication.DaysSupplied = GetNodeText(oNode,"DaysSupply");
							oMedication.Directions = GetNodeText(oNode,"Directions");
							oMedication.Refills = ReadRefills(oNode["Refills"]);
							oMedication.WrittenDate = Utility.ConvertToDate(GetNodeText(oNode,"WrittenDate"));
							oMedication.LastFillDate = Utility.ConvertToDate(GetNodeText(oNode,"LastFillDate"));
							oMedication.EffectiveDate = Utility.ConvertToDate(GetNodeText(oNode,"EffectiveDate"));
							oMedication.Diagnoses = ReadDiagnoses(oNode.SelectNodes(string.Format(XPathQuery + "/{0}:Diagnosis",Alias),NSM));
							oMedication.PriorAuthorization = ReadPriorAuthorization(oNode.SelectSingleNode(string.Format(XPathQuery + "/{0}:PriorAuthorization",Alias),NSM));
							oMedication.DrugCoverageStatusCode = ReadDrugCoverageStatusCode(oNode.SelectNodes(string.Format(XPathQuery + "/{0}:DrugCoverageStatusCode",Alias),NSM));
							// These use the direct-child overloads, so ServiceLevel is read for
							// the prescriber and pharmacy only under the 10.6 enrollment type.
							oMedication.Prescriber = ReadPrescriber(oNode["Prescriber"]);
							oMedication.Pharmacy = ReadPharmacy(oNode["Pharmacy"]);
							oMedication.HashValue = Utility.HashValue(oNode.OuterXml);
							oMedicationsColl.Add(oMedication);
                    }
					
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oMedicationsColl;
		}

		/// <summary>
		/// XPath-based pharmacy reader. Address, Identification, PhoneNumbers, Pharmacist and
		/// PharmacistAgent are found under XPathQuery, while Email and StoreName are read from the
		/// element XPathQuery itself selects, so XPathQuery must address the pharmacy element.
		/// </summary>
		internal Pharmacy ReadPharmacy(XmlNode Node,XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			Pharmacy oPharmacy = null;
			try 
			{
				oPharmacy = new Pharmacy();
				if(Node != null)
				{
					oPharmacy.Address = ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address",Alias),NSM));
					oPharmacy.PharmacyIDs = ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification",Alias),NSM));
					oPharmacy.ContactNumbers = ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers",Alias),NSM));
					oPharmacy.Pharmacist = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Pharmacist",Alias),NSM));
					oPharmacy.EmailAddress = GetNodeText(Node.SelectSingleNode(XPathQuery,NSM),"Email");
					oPharmacy.StoreName = GetNodeText(Node.SelectSingleNode(XPathQuery,NSM),"StoreName");
					oPharmacy.PharmacistAgent = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PharmacistAgent",Alias),NSM));
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oPharmacy;
		}
		/// <summary>
		/// Direct-child pharmacy reader; Node must be the Pharmacy element. ServiceLevel is filled
		/// only for the 10.6 enrollment type.
		/// </summary>
		internal Pharmacy ReadPharmacy(XmlNode Node,string XPathQuery)
		{
			Pharmacy oPharmacy = null;
			try 
			{
				oPharmacy = new Pharmacy();
				if(Node != null)
				{
					oPharmacy.Address = ReadAddress(Node["Address"]);
					oPharmacy.PharmacyIDs = ReadIdentification(Node["Identification"]);
					oPharmacy.ContactNumbers = ReadContactNumbers(Node["PhoneNumbers"]);
					oPharmacy.EmailAddress = GetNodeText(Node,"Email");
					oPharmacy.StoreName = GetNodeText(Node,"StoreName");
					oPharmacy.PharmacistAgent = ReadName(Node["PharmacistAgent"]);
					if(meERxProvider == enumEnrollmentType.eSURESCRIPTS_10_6)
					{
						oPharmacy.ServiceLevel = ReadTransactionSupport(Node["TransactionSupport"]);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oPharmacy;
		}
		/// <summary>
		/// Same mapping as the overload above; DispensedMedications calls this form with each
		/// item's Pharmacy child.
		/// </summary>
		internal Pharmacy ReadPharmacy(XmlNode Node)
		{
			Pharmacy oPharmacy = null;
			try 
			{
				oPharmacy = new Pharmacy();
				if(Node != null)
				{
					oPharmacy.Address = ReadAddress(Node["Address"]);
					oPharmacy.PharmacyIDs = ReadIdentification(Node["Identification"]);
					oPharmacy.ContactNumbers = ReadContactNumbers(Node["PhoneNumbers"]);
					oPharmacy.EmailAddress = GetNodeText(Node,"Email");
					oPharmacy.StoreName = GetNodeText(Node,"StoreName");
					oPharmacy.PharmacistAgent = ReadName(Node["PharmacistAgent"]);
					if(meERxProvider == enumEnrollmentType.eSURESCRIPTS_10_6)
					{
						oPharmacy.ServiceLevel = ReadTransactionSupport(Node["TransactionSupport"]);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oPharmacy;
		}
		/// <summary>
		/// Encodes TransactionSupport codes as a bit mask returned as a decimal string, with NP 1,
		/// PR 2, PC 4, RF 8, CX 16, MH 32 and EL 64. Children NP, RF and CX give 1+8+16 = 25,
		/// returned as "25". Unrecognised codes add nothing, a null node gives "0", and a repeated
		/// code is added again, so two NP children give 2, the same value as one PR.
		/// </summary>
		public string ReadTransactionSupport(XmlNode Node)
		{
			int result = 0;
			if(Node !=null)
			{
				// Enumerating an XmlNode walks its direct children, and each child's full
				// InnerText is compared exactly.
				foreach(XmlNode oNode in Node)
				{
					if(oNode.InnerText == "NP"){result = result + 1;}
					if(oNode.InnerText == "PR"){result = result + 2;}
					if(oNode.InnerText == "PC"){result = result + 4;}
					if(oNode.InnerText == "RF"){result = result + 8;}
					if(oNode.InnerText == "CX"){result = result + 16;}
					if(oNode.InnerText == "MH"){result = result + 32;}
					if(oNode.InnerText == "EL"){result = result + 64;}
				}
			}
			return result.ToString();
		}
		/// <summary>
		/// List reader for pharmacy entries: unlike ReadPharmacy it reads ServiceLevel whatever the
		/// enrollment type, and also reads Status and LastModifiedDate into LastUpdate. A null list
		/// gives an empty ArrayList.
		/// </summary>
		internal ArrayList ReadPharmacies(XmlNodeList Nodes)
		{
			ArrayList oPharmacyArray = null;
			try 
			{
				oPharmacyArray = new ArrayList();
				if(Nodes != null)
				{
					Pharmacy oPharmacy;
					foreach(XmlNode Node in Nodes)
					{
						oPharmacy = new Pharmacy();
						oPharmacy.Address = ReadAddress(Node["Address"]);
						oPharmacy.PharmacyIDs = ReadIdentification(Node["Identification"]);
						oPharmacy.ContactNumbers = ReadContactNumbers(Node["PhoneNumbers"]);
						oPharmacy.EmailAddress = GetNodeText(Node,"Email");
						oPharmacy.StoreName = GetNodeText(Node,"StoreName");
						oPharmacy.PharmacistAgent = ReadName(Node["PharmacistAgent"]);
						oPharmacy.ServiceLevel = ReadTransactionSupport(Node["TransactionSupport"]);
						oPharmacy.Status = GetNodeText(Node,"Status");
						oPharmacy.LastUpdate = Utility.ConvertToDate(GetNodeText(Node,"LastModifiedDate"));
						oPharmacyArray.Add(oPharmacy);
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oPharmacyArray;
		}
		/// <summary>
		/// Combines the response readers: Approved and Response come from direct children of Node,
		/// ReasonCode and Note by XPath under XPathQuery. A null node yields an empty
		/// ApprovalStatus.
		/// </summary>
		internal  ApprovalStatus ReadResponseStatus(XmlNode Node,XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			ApprovalStatus oApproval = null;
			try 
			{
				oApproval = new ApprovalStatus();
				if (Node != null)
				{
					oApproval.Approved = ReadRxHistoryApproval(Node);
					oApproval.ReasonCode = ReadRxHistoryReasonCode(Node,NSM,Alias,XPathQuery);
					oApproval.Note = ReadRxHistoryReasonNote(Node,NSM,Alias,XPathQuery);
					oApproval.Response = ReadAprovalResponse(Node);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oApproval;
		}
		/// <summary>
		/// Checks the response's children in this order and returns on the first present: Approved,
		/// Filled and PartialFill give eAPPROVED, ApprovedWithChanges and
		/// DeniedNewPrescriptionToFollow give their own statuses, Denied gives eDENIED, and a node
		/// with none of these also gives eDENIED. Node must not be null; ReadResponseStatus checks
		/// that first.
		/// </summary>
		private enumSureScriptsRefillStatus ReadAprovalResponse(XmlNode Node)
		{
			if(Node["Approved"] != null)
			{
				return enumSureScriptsRefillStatus.eAPPROVED;
			}
			else if(Node["Filled"] != null)
			{
                return enumSureScriptsRefillStatus.eAPPROVED;
			}
			else if(Node["PartialFill"] != null)
			{
                return enumSureScriptsRefillStatus.eAPPROVED;
			}
			else if(Node["ApprovedWithChanges"] != null)
			{
				return enumSureScriptsRefillStatus.eAPPROVED_WITH_CHANGES;
			}
			else if(Node["Denied"] != null)
			{
				return enumSureScriptsRefillStatus.eDENIED;
			}
            else if (Node["DeniedNewPrescriptionToFollow"] != null)
            {
                return enumSureScriptsRefillStatus.eDENIED_NEWRX_TO_FOLLOW;
            }
            else
            {
                return enumSureScriptsRefillStatus.eDENIED;
            }
		}

		/// <summary>
		/// True for the four approving forms; a response with only Denied,
		/// DeniedNewPrescriptionToFollow or no recognised child gives false.
		/// </summary>
		private bool ReadRxHistoryApproval(XmlNode Node)
		{
			if(Node["Approved"] != null || Node["Filled"] != null ||  Node["PartialFill"] != null || Node["ApprovedWithChanges"] != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Picks the reason code by precedence Approved, ApprovedWithChanges, Denied, then Filled,
		/// whose Note is returned as the code. A response with only PartialFill or
		/// DeniedNewPrescriptionToFollow gets an empty string. For example a Denied element whose
		/// DenialReasonCode is X returns "X". Each branch evaluates its XPath twice.
		/// </summary>
		private string ReadRxHistoryReasonCode(XmlNode Node,XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			if(Node!= null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Approved",Alias),NSM) != null)
			{
				return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Approved",Alias),NSM),"ApprovalReasonCode");
			}
			else if(Node!= null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:ApprovedWithChanges",Alias),NSM) != null)
			{
				return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:ApprovedWithChanges",Alias),NSM),"ApprovalReasonCode");
			}
			if(Node!= null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Denied",Alias),NSM) != null)
			{
				return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Denied",Alias),NSM),"DenialReasonCode");
			}
			if(Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Filled",Alias),NSM) != null)
			{
				return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Filled",Alias),NSM),"Note");
			}
			return string.Empty;
		}
		/// <summary>
		/// Picks the note with its own precedence: Approved, Denied, Filled, ApprovedWithChanges,
		/// then DeniedNewPrescriptionToFollow. The two denial forms return their DenialReason text,
		/// the others their Note; PartialFill alone gives an empty string.
		/// </summary>
		private string ReadRxHistoryReasonNote(XmlNode Node,XmlNamespaceManager NSM, string Alias,string XPathQuery)
		{
			if(Node!= null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Approved",Alias),NSM) != null)
			{
				return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Approved",Alias),NSM),"Note");
			}
			if(Node!= null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Denied",Alias),NSM) != null)
			{
				return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Denied",Alias),NSM),"DenialReason");
			}
			if(Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Filled",Alias),NSM) != null)
			{
				return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Filled",Alias),NSM),"Note");
			}
			if(Node!= null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:ApprovedWithChanges",Alias),NSM) != null)
			{
				return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:ApprovedWithChanges",Alias),NSM),"Note");
			}
            if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:DeniedNewPrescriptionToFollow", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:DeniedNewPrescriptionToFollow", Alias), NSM), "DenialReason");
            }
			return string.Empty;
		}
		/// <summary>
		/// Exposes GetNodeText internally, with the same empty-string result for a null node or
		/// missing child.
		/// </summary>
		internal string ReadSingleNode(XmlNode Node,string NodeName)
		{
			return GetNodeText(Node,NodeName);
		}

		/// <summary>
		/// Reads portal, account, service level and the active window from direct children of Node;
		/// both times pass through Utility.ConvertToDate. A null node gives an empty
		/// DirectoryInformation.
		/// </summary>
		internal DirectoryInformation ReadDirectoryInfo(XmlNode Node,XmlNamespaceManager nsm, string Alias,string MessageLocator)
		{
			DirectoryInformation oDirInfo = null;
			try
			{
				oDirInfo = new DirectoryInformation();
				if(Node != null)
				{
					oDirInfo.PortalID  = GetNodeText(Node,"PortalID");
					oDirInfo.AccountID = GetNodeText(Node,"AccountID");
					oDirInfo.ServiceLevel = GetNodeText(Node,"ServiceLevel");
					oDirInfo.ActiveStartTime = Utility.ConvertToDate(GetNodeText(Node,"ActiveStartTime"));
					oDirInfo.ActiveEndTime = Utility.ConvertToDate(GetNodeText(Node,"ActiveEndTime"));
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return oDirInfo;
		}

		/// <summary>
		/// Unlike the other readers, exceptions here are swallowed and whatever was assigned so far
		/// is returned; a null node gives empty Code, Description and DescriptionCode through
		/// GetNodeText.
		/// </summary>
		internal MessageStatus ReadStatus(XmlNode Node)
		{
			MessageStatus oStatus = null;
			try 
			{
				oStatus = new MessageStatus();
				oStatus.Code = ReadSingleNode(Node,"Code");
				oStatus.Description = ReadSingleNode(Node,"Description");
				oStatus.DescriptionCode = ReadSingleNode(Node,"DescriptionCode");
			}
			catch(Exception ex)
			{}
			return oStatus;
		}
	}
}
