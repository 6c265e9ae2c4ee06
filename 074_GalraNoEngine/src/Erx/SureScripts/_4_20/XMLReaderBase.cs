using System;

using System.Collections;

using System.Xml;

using GalraNo.Contract.Erx;

namespace GalraNo.Engine.Erx.SureScripts._4_20
{
	/// <summary>
	/// This class contains methods that are commonly to read all segments of the ERx
	/// XML message.  Any XML structures that are reused in the SureScripts standard
	/// are read in this class and used by the classes that inherit from it.
	/// </summary>
	public class XMLReaderBase
	{		
		/// <summary>
		/// Always overwritten by the constructor, so this initializer only documents the default
		/// provider.
		/// </summary>
		private enumEnrollmentType meERxProvider = enumEnrollmentType.SureScripts;

		/// <summary>
		/// Constructor to create an instance of the class.
		/// </summary>
		public XMLReaderBase() : this(enumEnrollmentType.SureScripts)
		{
		}

		/// <summary>
		/// Constructor to create an instance of the class.
		/// </summary>
		/// <param name="Type">Enum to determine which ERx application will be contacted.</param>
		public XMLReaderBase(enumEnrollmentType Type)
		{
			this.meERxProvider = Type;
		}

		/// <summary>
		/// Method to read the Header segment of the ERx message constructing a 
		/// RoutingInfo object with the message information.
		/// </summary>
		/// <param name="node">XML Document node.</param>
		/// <returns>Routing information.</returns>
		public RoutingInfo ReadHeader(XmlNode node)
		{
			// Each reader in this class follows one pattern: it creates an empty result first and
			// swallows any exception. Callers get a non-null object whose fields are filled only
			// up to the point of failure.
			RoutingInfo _RoutingInfo = null;
			try
			{
				_RoutingInfo = new RoutingInfo();
				
				// A null node yields an empty RoutingInfo rather than null.
				if (node != null)
				{
					// GetNodeText returns string.Empty, never null, for a missing node or child.
					// That is what makes the string.Empty comparisons below reliable.
					_RoutingInfo.To = GetNodeText(node, "To");
					_RoutingInfo.From = GetNodeText(node, "From");
					
					if (this.meERxProvider == enumEnrollmentType.SureScripts)
					{
						// The Authentication block wins when both it and Security are present.
						// Security is read only as a fallback.
						if (node["Authentication"] != null)
						{
							_RoutingInfo.LoginId = GetNodeText(node["Authentication"], "LoginID");
							_RoutingInfo.Password = GetNodeText(node["Authentication"], "Password");
						}
						else
						{
							if (node["Security"] != null)
							{
								// If Security has no UsernameToken child, the indexer gives null.
								// GetNodeText then returns empty instead of throwing.
								_RoutingInfo.LoginId = GetNodeText(node["Security"]["UsernameToken"], "Username");
								_RoutingInfo.Password = GetNodeText(node["Security"]["UsernameToken"], "Password");
							}
						}

						// True when either the login or the password is present. For example, a
						// password with no login still counts as authenticated input.
						_RoutingInfo.AuthenticateInd = (_RoutingInfo.LoginId != string.Empty || _RoutingInfo.Password != string.Empty);
						// For SureScripts, the mere presence of TestIndicator marks a test
						// message, whatever its content.
						_RoutingInfo.TestMessageInd = (node["TestIndicator"] != null);
						_RoutingInfo.SMSVersion = GetNodeText(node, "SMSVersion");
						
						// A missing AppVersion element makes each of these fields empty, because
						// GetNodeText accepts a null node.
						_RoutingInfo.AppVersion.ApplicationVersion = GetNodeText(node["AppVersion"], "ApplicationVersion");
						_RoutingInfo.AppVersion.AppName = GetNodeText(node["AppVersion"], "AppName");
						_RoutingInfo.AppVersion.VendorName = GetNodeText(node["AppVersion"], "VendorName");
					}
					else if (this.meERxProvider == enumEnrollmentType.ERxNet)
					{
						// The "def" prefix is bound to the header node's own namespace, so the
						// XPath below can match namespaced elements. The paths are absolute from
						// the document root. They find nothing unless the root is Message in that
						// same namespace, whichever node was passed in.
						XmlNamespaceManager _nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
						_nsmgr.AddNamespace("def", node.NamespaceURI);
						_nsmgr.PushScope();
						
						// For ERxNet only the exact text "1" marks a test message. "true" or "01"
						// do not.
						_RoutingInfo.TestMessageInd = (this.GetNodeText(node, "TestMessage") == "1");
						// SelectSingleNode returns null when the path is absent. ReadSecurity then
						// yields an entity with empty fields.
						_RoutingInfo.Sender = this.ReadSecurity(node.SelectSingleNode("/def:Message/def:Header/def:Security/def:Sender", _nsmgr));
						_RoutingInfo.Receiver = this.ReadSecurity(node.SelectSingleNode("/def:Message/def:Header/def:Security/def:Receiver", _nsmgr));
						_RoutingInfo.MailBox = this.ReadMailbox(node.SelectSingleNode("/def:Message/def:Header/def:Mailbox", _nsmgr));
					}

					// new Guid throws on empty or malformed text. The catch then leaves
					// RelatesToMessageId and SentTime unset, while To, From and the provider
					// fields above keep their values. Keep the Guid parse after the other fields,
					// or they would be lost too.
					_RoutingInfo.MessageId = new Guid(GetNodeText(node, "MessageID"));
					_RoutingInfo.RelatesToMessageId = GetNodeText(node, "RelatesToMessageID");
					_RoutingInfo.SentTime = Utility.ConvertToDate(GetNodeText(node, "SentTime"));
				}
			}
			catch(Exception e)
			{			
			}

			return (_RoutingInfo);
		}

		/// <summary>
		/// Returns an empty MailBox, not null, when the node is missing.
		/// </summary>
		private MailBox ReadMailbox(XmlNode Node)
		{
			MailBox _MailBox = null;

			try
			{
				_MailBox = new MailBox();

				if (Node != null)
				{
					_MailBox.MailboxID = this.GetNodeText(Node, "MailboxID");
					_MailBox.AcknowledgementID = this.GetNodeText(Node, "AcknowledgementID");
					_MailBox.DeliveredID = this.GetNodeText(Node, "DeliveredID");
				}

			}
			catch(Exception e)
			{
			}

			return (_MailBox);
		}

		/// <summary>
		/// No null check is needed here because GetNodeText tolerates a null node. A missing Sender
		/// or Receiver gives empty identifications.
		/// </summary>
		private SecurityEntity ReadSecurity(XmlNode Node)
		{
			SecurityEntity _Security = null;

			try
			{
				_Security = new SecurityEntity();

				_Security.SecondaryIdentification = this.GetNodeText(Node, "SecondaryIdentification");
				_Security.TertiaryIdentification = this.GetNodeText(Node, "TertiaryIdentification");
			}
			catch(Exception e)
			{
			}

			return (_Security);
		}

		/// <summary>
		/// Method to retrieve the inner text value of the node.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <param name="NodeName">Name of the node to retrieve the value.</param>
		/// <returns>A string representation of the node value.</returns>
		private string GetNodeText(XmlNode Node, string NodeName)
		{
			try
			{
				// The indexer returns the first child element with this name. Later siblings of
				// the same name are ignored.
				if (Node != null && Node[NodeName] != null)
				{
					return Node[NodeName].InnerText;
				}
				else
				{
					return string.Empty;
				}
			}
			catch(Exception e)
			{
			}

			return string.Empty;
		}

		/// <summary>
		/// Method to retrieve the inner text value of the element node.
		/// </summary>
		/// <param name="Node">XML Document Element Node.</param>
		/// <param name="NodeName">Name of the node to retrieve the value.</param>
		/// <returns>A string representation of the node value.</returns>
		private string GetElementText(XmlElement Node, string NodeName)
		{
			// Same lookup as GetNodeText, but typed for XmlElement, which is what the
			// contact-number loop iterates.
			try
			{
				if (Node != null && Node[NodeName] != null)
				{
					return Node[NodeName].InnerText;
				}
				else
				{
					return string.Empty;
				}
			}
			catch(Exception e)
			{
			}

			return string.Empty;
		}

		/// <summary>
		/// Method to read the prescriber information within the ERx Message.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>Prescriber object populated with data from the message.</returns>
		internal Prescriber ReadPrescriber(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
		{
			Prescriber _Prescriber = null;
			
			try
			{
				_Prescriber = new Prescriber();
				
				if (Node != null)
				{
					// set the name for both the prescriber name and the agent
					// this class is not used by the pharmacy, so reader methods
					// return what they think is the prescriber or agent, either one they find
					_Prescriber.Name = this.ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Name", Alias), NSM));
					_Prescriber.AgentName = this.ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PrescriberAgent", Alias), NSM));
					// ClinicName and Email are looked up as direct children of Node, not through
					// XPathQuery. They are found only when Node is itself the prescriber element.
					_Prescriber.ClinicName = this.GetNodeText(Node, "ClinicName");
					_Prescriber.EmailAddress = this.GetNodeText(Node, "Email");
					_Prescriber.Address = this.ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address", Alias), NSM));
					_Prescriber.PrescriberIDs = this.ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification", Alias), NSM));
					_Prescriber.ContactNumbers = this.ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers", Alias), NSM));

					// normally would do more error handling, but because the surescripts XPath query may
					// return an empty node here, don't want to throw an exception
					_Prescriber.SpecialtyCode = this.GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Specialty", Alias), NSM), "SpecialtyCode");
					_Prescriber.SpecialtyQualifier = this.GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Specialty", Alias), NSM), "Qualifier");
				
					if (this.meERxProvider == enumEnrollmentType.ERxNet)
					{
						// The service level is filled only for ERxNet and stays unset for
						// SureScripts.
						_Prescriber.ServiceLevel = this.ReadTransactionSupport(Node["TransactionSupport"]);
					}
				}
			}
			catch(Exception Ex)
			{
			}
			
			return (_Prescriber);
		}

		/// <summary>
		/// Method to construct an Identification collection.
		/// </summary>
		/// <param name="Node">XML Document node.</param>
		/// <returns>Collection of Identification objects.</returns>
		private IdentificationCollection ReadIdentification(XmlNode Node)
		{
			IdentificationCollection _Collection = null;

			try
			{
				_Collection = new IdentificationCollection();

				if (Node != null)
				{
					Identification _ID;

					enumSureScriptsIDType eIDType;

					// Each child is cast to XmlElement. A comment or other non-element child
					// throws InvalidCastException, and the collection is returned with only the
					// IDs read before it.
					foreach(XmlElement EachNode in Node.ChildNodes)
					{
						_ID = new Identification();
						// Reset per element. Any element name not listed in the switch is
						// therefore stored as an SPI.
						eIDType = enumSureScriptsIDType.eSPI;

						// InnerText concatenates all descendant text, so a nested element
						// contributes all of its text as one ID.
						_ID.Id = EachNode.InnerText;

						switch(EachNode.Name)
						{
							case "SPI":
								eIDType = enumSureScriptsIDType.eSPI;
								break;

							case "FileID":
								eIDType = enumSureScriptsIDType.eFILE_ID;
								break;

							case "StateLicenseNumber":
								eIDType = enumSureScriptsIDType.eSTATE_LICENSE_NUMBER;
								break;

							case "MedicareNumber":
								eIDType = enumSureScriptsIDType.eMEDICARE_NUMBER;
								break;

							case "MedicaidNumber":
								eIDType = enumSureScriptsIDType.eMEDICAID_NUMBER;
								break;

							case "DentistLicenseNumber":
								eIDType = enumSureScriptsIDType.eDENTIST_LICENSE_NUMBER;
								break;

							case "UPIN":
								eIDType = enumSureScriptsIDType.eUPIN;
								break;

							case "PPONumber":
								eIDType = enumSureScriptsIDType.ePPO_NUMBER;
								break;

							case "DEANumber":
								eIDType = enumSureScriptsIDType.eDEA_NUMBER;
								break;

							case "SocialSecurity":
								eIDType = enumSureScriptsIDType.eSOCIAL_SECURITY;
								break;

							case "NPI":
								eIDType = enumSureScriptsIDType.eNPI;
								break;

							case "PriorAuthorization":
								eIDType = enumSureScriptsIDType.ePRIOR_AUTHORIZATION;
								break;

							case "NCPDPID":
								eIDType = enumSureScriptsIDType.eNCPDP;
								break;

							case "PayerID":
								eIDType = enumSureScriptsIDType.ePAYER_ID;
								break;

							case "BINLocationNumber":
								eIDType = enumSureScriptsIDType.eBIN_LOCATION_NUMBER;
								break;

							case "HIN":
								eIDType = enumSureScriptsIDType.eHIN;
								break;

							case "SecondaryCoverage":
								eIDType = enumSureScriptsIDType.eSECONDARY_COVERAGE;
								break;

							case "NAICCode":
								eIDType = enumSureScriptsIDType.eNAIC_CODE;
								break;

							case "PromotionNumber":
								eIDType = enumSureScriptsIDType.ePROMOTION_NUMBER;
								break;

							case "PlanNumber":
								eIDType = enumSureScriptsIDType.ePlanNumber;
								break;

							case "CardHolderID":
								eIDType = enumSureScriptsIDType.eCardHolderID;
								break;

							case "GroupNumber":
								eIDType = enumSureScriptsIDType.eGroupNumber;
								break;

							case "MutuallyDefined":
								eIDType = enumSureScriptsIDType.eMutuallyDefined;
								break;

							case "PersonCode":
								eIDType = enumSureScriptsIDType.ePersonCode;
								break;

							case "FormularyList":
								eIDType = enumSureScriptsIDType.eFormularyList;
								break;

							case "CoverageListID":
								eIDType = enumSureScriptsIDType.eCoverageListID;
								break;

							case "CoPayID":
								eIDType = enumSureScriptsIDType.eCoPayID;
								break;

							case "PersonalIDNumber":
								eIDType = enumSureScriptsIDType.ePersonalIDNumber;
								break;

							case "FacilityNumber":
								eIDType = enumSureScriptsIDType.eFacilityNumber;
								break;

							case "ContractNumber":
								eIDType = enumSureScriptsIDType.eContractNumber;
								break;

							case "ElectronicDevicePin":
								eIDType = enumSureScriptsIDType.eElectronicDevicePin;
								break;

							case "HCFA":
								eIDType = enumSureScriptsIDType.eHCFA;
								break;

							case "UserID":
								eIDType = enumSureScriptsIDType.eUserID;
								break;

							case "FacilityNetworkNumber":
								eIDType = enumSureScriptsIDType.eFacilityNetworkNumber;
								break;

							case "TIN":
								eIDType = enumSureScriptsIDType.eTIN;
								break;

							case "SubmitterNumber":
								eIDType = enumSureScriptsIDType.eSubmitterNumber;
								break;


							case "ProviderUID":
								eIDType = enumSureScriptsIDType.eProviderUID;
								break;
						}
													
						// Every child element is added, including unrecognized ones, so the
						// collection count equals the number of element children.
						_ID.IdType = eIDType;
						_Collection.Add(_ID);
					}				
				}
			}
			catch(Exception e)
			{
			}

			return (_Collection);
		}

		/// <summary>
		/// Method to read a Name Node and create the Name object.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>Name object.</returns>
		private Name ReadName(XmlNode Node)
		{
			Name _Name = null;

			try
			{
				_Name = new Name();

				// A null node yields a Name with all parts unset rather than null.
				if (Node != null)
				{
					_Name.FirstName = this.GetNodeText(Node, "FirstName");
					_Name.LastName = this.GetNodeText(Node, "LastName");
					_Name.MiddleName= this.GetNodeText(Node, "MiddleName");
					_Name.PrefixName = this.GetNodeText(Node, "Prefix");
					_Name.SuffixName = this.GetNodeText(Node, "Suffix"); 
				}
			}
			catch(Exception e)
			{
			}

			return (_Name);
		}

		/// <summary>
		/// Method to read the Address object.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>Address object.</returns>
		internal Address ReadAddress(XmlNode Node)
		{
			Address _Address = null;

			try
			{
				_Address = new Address();

				if (Node != null)
				{
					_Address.AddressLine1 = this.GetNodeText(Node, "AddressLine1");
					_Address.AddressLine2 = this.GetNodeText(Node, "AddressLine2");
					_Address.City = this.GetNodeText(Node, "City");
					_Address.State = this.GetNodeText(Node, "State");
					_Address.Zip = this.GetNodeText(Node, "ZipCode");
				}
			}
			catch(Exception e)
			{
			}

			return (_Address);
		}

		/// <summary>
		/// Method to read the Patient information within the ERx Message.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>Patient object populated with data from the message.</returns>
		internal erxPatient ReadPatient(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
		{
			erxPatient _Patient = null;

			try
			{
				_Patient = new erxPatient();

				if (Node != null)
				{
					_Patient.Name = this.ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Name", Alias), NSM));
					// Gender and DateOfBirth are read as direct children of Node. Name, Address
					// and the other groups go through the XPath.
					_Patient.Gender = this.ReadGender(Node, "Gender");
					_Patient.DateOfBirth = Utility.ConvertToDate(this.GetNodeText(Node, "DateOfBirth"));
					_Patient.EMailAddress = this.GetNodeText(Node, "Email");
					_Patient.Address = this.ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address", Alias), NSM));
					_Patient.PatientIds = this.ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification", Alias), NSM));
					_Patient.ContactNumbers = this.ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers", Alias), NSM));
				}
			}
			catch(Exception e)
			{
			}
			return (_Patient);
		}

		/// <summary>
		/// Method to read the Gender node and return the appropriate enum.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <param name="Value">Gender node value.</param>
		/// <returns>Gender enum.</returns>
		private enumSureScriptsGender ReadGender(XmlNode Node, string Value)
		{
			enumSureScriptsGender _Gender = enumSureScriptsGender.eUNKNOWN;

			try
			{
				if (Node != null)
				{
					// The comparison is case-insensitive, so "m" and "f" are accepted. Empty or
					// any other value gives eUNKNOWN.
					string _Val = this.GetNodeText(Node, Value).ToUpper();

					if (_Val == "M")
					{
						_Gender = enumSureScriptsGender.eMALE;
					}
					else if (_Val == "F")
					{
						_Gender = enumSureScriptsGender.eFEMALE;
					}
					else
					{
						_Gender = enumSureScriptsGender.eUNKNOWN;
					}
				}
			}
			catch(Exception e)
			{
			}

			return (_Gender);
		}

		/// <summary>
		/// Method to read a contact number node.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>ContactNumberCollection.</returns>
		private ContactNumberCollection ReadContactNumbers(XmlNode Node)
		{
			ContactNumberCollection _ContactNumbers = null;

			try
			{
				_ContactNumbers = new ContactNumberCollection();

				if (Node != null)
				{
					ContactNumber _ContactNumber;
					enumSureScriptsCNType eCNType;

					// As in ReadIdentification, a non-element child throws on the cast and ends
					// the loop early.
					foreach(XmlElement EachNode in Node.ChildNodes)
					{
						_ContactNumber = new ContactNumber();
						// Reset per entry. A qualifier not in the switch, or a missing one, stays
						// eUNKNOWN, but the number is still added.
						eCNType = enumSureScriptsCNType.eUNKNOWN;

						_ContactNumber.Number = this.GetElementText(EachNode, "Number");
						
						// Qualifier matching is exact and case-sensitive, so "fx" is not a fax.
						switch(this.GetElementText(EachNode, "Qualifier"))
						{
							case "BN":
								eCNType = enumSureScriptsCNType.ePAGER;
								break;

							case "CP":
								eCNType = enumSureScriptsCNType.eCELL;
								break;

							case "FX":
								eCNType = enumSureScriptsCNType.eFAX;
								break;

							case "HP":
								eCNType = enumSureScriptsCNType.eHOME_PHONE;
								break;

							case "NP":
								eCNType = enumSureScriptsCNType.eNIGHT_PHONE;
								break;

							case "TE":
								eCNType = enumSureScriptsCNType.eTELEPHONE;
								break;

							case "WP":
								eCNType = enumSureScriptsCNType.eWORK_PHONE;
								break;

							case "EM":
								eCNType = enumSureScriptsCNType.eEMAIL;
								break;
						}

						_ContactNumber.Type = eCNType;
						_ContactNumbers.Add(_ContactNumber);
					}
				}
			}
			catch(Exception e)
			{
			}

			return (_ContactNumbers);
		}

		/// <summary>
		/// Method to read the Benefits Coordination node and return the 
		/// BenefitsCoordination object.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>BenefitsCoordination object.</returns>
		internal BenefitsCoordination ReadBenefitsCoordination(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
		{
			BenefitsCoordination _BenefitsCoordination = null;

			try
			{
				_BenefitsCoordination = new BenefitsCoordination();

				if (Node != null)
				{
					// Get the consent
					_BenefitsCoordination.Consent = this.GetNodeText(Node, "Consent");

					// Get all the ids that are available
					_BenefitsCoordination.PayerIDs = this.ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PayerIdentification", Alias), NSM));
					
					// Get the payer name
					_BenefitsCoordination.PayerName = this.GetNodeText(Node, "PayerName");

					// Get the Cardholder Id
					_BenefitsCoordination.CardholderID = this.GetNodeText(Node, "CardholderID");

					// Get the Cardholder Name
					_BenefitsCoordination.CardholderName = this.GetNodeText(Node, "CardholderName");
					
					// Get Group id
					_BenefitsCoordination.GroupID = this.GetNodeText(Node, "GroupID");
					
					// Get Coverage Effective Date
					_BenefitsCoordination.EffectiveDate = Utility.ConvertToDate(this.GetNodeText(Node, "EffectiveDate"));
					
					// Get Coverage Expiration Date
					_BenefitsCoordination.ExpirationDate = Utility.ConvertToDate(this.GetNodeText(Node, "ExpirationDate"));

					// Get PBM Member id
					_BenefitsCoordination.PBMMemberID = this.GetNodeText(Node, "PBMMemberID");
				}
			}
			catch(Exception e)
			{
			}

			return(_BenefitsCoordination);
		}

		/// <summary>
		/// Method to read the Medication node(s) and return the Medication object(s).
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>An ArrayList of Medication objects.</returns>
		internal ArrayList ReadMedications(XmlNodeList Nodes, XmlNamespaceManager NSM, string Alias, string XPathQuery)
		{
			ArrayList Medications = null;

			try
			{
				Medications = new ArrayList();

				// One Medication is added per node, in document order, even when a node yields
				// only empty fields.
				if (Nodes != null)
				{
					Medication _Medication;

					foreach(XmlNode Node in Nodes)
					{
						_Medication = new Medication();
						_Medication = this.ReadMedication(Node, NSM, Alias, XPathQuery);

						Medications.Add(_Medication);
					}
				}
			}
			catch(Exception e)
			{
			}

			return (Medications);
		}

		/// <summary>
		/// Method to read the Medication node.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>Medication object.</returns>
		private Medication ReadMedication(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
		{
			Medication _Medication = null;

			try
			{
				_Medication = new Medication();

				if (Node != null)
				{
					_Medication.DrugDescription = this.GetNodeText(Node, "DrugDescription");
					_Medication.DrugCoded = this.ReadDrugCode(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:DrugCoded", Alias), NSM));
					// Qualifier, Value and CodeListQualifier all come from the same Quantity
					// element. A missing Quantity leaves all three empty.
					_Medication.QuantityQualifier = this.GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity", Alias), NSM), "Qualifier");
					_Medication.Quantity = this.GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity", Alias), NSM), "Value");
					_Medication.CodeListQualifier = this.GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity", Alias), NSM), "CodeListQualifier");
					_Medication.DaysSupplied = this.GetNodeText(Node, "DaysSupply");
					_Medication.Directions = this.GetNodeText(Node, "Directions");
					_Medication.Refills = this.ReadRefills(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Refills", Alias), NSM));
					_Medication.WrittenDate = Utility.ConvertToDate(this.GetNodeText(Node, "WrittenDate"));
					_Medication.LastFillDate = Utility.ConvertToDate(this.GetNodeText(Node, "LastFillDate"));
					_Medication.Note = this.GetNodeText(Node, "Note");
					// Only the exact text "1" allows substitution. Empty or any other code
					// disallows it.
					_Medication.SubstitutionAllowed = (this.GetNodeText(Node, "Substitutions") == "1"? true : false);
					// The hash covers the raw OuterXml. Any change in whitespace, attribute order
					// or prefixes yields a different hash for the same medication.
					_Medication.HashValue = Utility.HashValue(Node.OuterXml);
				}
			}
			catch(Exception e)
			{
			}

			return (_Medication);
		}

		private MedicationRefills ReadRefills(XmlNode Node)
		{
			MedicationRefills _Refills = null;

			try
			{
				_Refills = new MedicationRefills();

				if (Node != null)
				{
					_Refills.Quantity = this.GetNodeText(Node, "Quantity");

					// Only "R" means repeat refills. Any other qualifier, including an empty or
					// missing one, is treated as as-needed.
					if (this.GetNodeText(Node, "Qualifier") == "R")
					{
						_Refills.RefillType = enumSureScriptRefillType.eREPEAT;
					}
					else
					{
						_Refills.RefillType = enumSureScriptRefillType.eAS_NEEDED; 
					}
				}
			}
			catch(Exception e)
			{
			}

			return (_Refills);
		}

		/// <summary>
		/// Method to read drug code node.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>CodedDrug object.</returns>
		private CodedDrug ReadDrugCode(XmlNode Node)
		{
			// No null check is needed, since GetNodeText tolerates a null node. A missing
			// DrugCoded gives a CodedDrug with all fields empty.
			CodedDrug _CodedDrug = null;

			try
			{
				_CodedDrug = new CodedDrug();
	
				_CodedDrug.DosageForm = this.GetNodeText(Node, "DosageForm");
				_CodedDrug.DrugDBCode = this.GetNodeText(Node, "DrugDBCode");
				_CodedDrug.DrugDBCodeQualifier = this.GetNodeText(Node, "DrugDBCodeQualifier");
				_CodedDrug.Strength = this.GetNodeText(Node, "Strength"); 
				_CodedDrug.StrengthUnits = this.GetNodeText(Node, "StrengthUnits");
				_CodedDrug.ProductCode = this.GetNodeText(Node, "ProductCode");
				_CodedDrug.ProductCodeQualifier = this.GetNodeText(Node, "ProductCodeQualifier");
			}
			catch(Exception e)
			{
			}

			return (_CodedDrug);
		}

		/// <summary>
		/// Method to read the pharmacy information.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>Pharmacy object.</returns>
		internal Pharmacy ReadPharmacy(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
		{
			Pharmacy _Pharmacy = null;

			try
			{
				_Pharmacy = new Pharmacy();

				if (Node != null)
				{
					_Pharmacy.Address = this.ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address", Alias), NSM));
					_Pharmacy.PharmacyIDs = this.ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification", Alias), NSM));
					_Pharmacy.ContactNumbers = this.ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers", Alias), NSM));
					_Pharmacy.Pharmacist = this.ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Pharmacist", Alias), NSM));
					// EmailAddress and StoreName are read from the node at XPathQuery itself, not
					// from a sub-path. This overload uses the element name EmailAddress, while the
					// other pharmacy readers use Email.
					_Pharmacy.EmailAddress = this.GetNodeText(Node.SelectSingleNode(XPathQuery, NSM), "EmailAddress");
					_Pharmacy.StoreName = this.GetNodeText(Node.SelectSingleNode(XPathQuery, NSM), "StoreName");
					_Pharmacy.PharmacistAgent = this.ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PharmacistAgent", Alias), NSM));
				}
			}
			catch(Exception e)
			{
			}

			return (_Pharmacy);
		}

		/// <summary>
		/// Method to read the pharmacy information.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>Pharmacy object.</returns>
		internal Pharmacy ReadPharmacy(XmlNode Node, string XPathQuery)
		{
			// This overload ignores XPathQuery and reads only direct children of Node by
			// unprefixed name.
			Pharmacy _Pharmacy = null;

			try
			{
				_Pharmacy = new Pharmacy();

				if (Node != null)
				{
					_Pharmacy.Address = this.ReadAddress(Node["Address"]);
					_Pharmacy.PharmacyIDs = this.ReadIdentification(Node["Identification"]);
					_Pharmacy.ContactNumbers = this.ReadContactNumbers(Node["PhoneNumbers"]);
					_Pharmacy.EmailAddress = this.GetNodeText(Node, "Email");
					_Pharmacy.StoreName = this.GetNodeText(Node, "StoreName");
					_Pharmacy.PharmacistAgent = this.ReadName(Node["PharmacistAgent"]);

					if (this.meERxProvider == enumEnrollmentType.ERxNet)
					{
						_Pharmacy.ServiceLevel = this.ReadTransactionSupport(Node["TransactionSupport"]);
					}
				}
			}
			catch(Exception e)
			{
			}

			return (_Pharmacy);
		}

		/// <summary>
		/// Builds a bit-flag total from the transaction codes: NP=1, PR=2, PC=4, RF=8, CX=16,
		/// MH=32, EL=64. For example, NP and RF give 1+8=9, and all seven give 127. Unknown codes
		/// add nothing, and a null node gives "0".
		/// </summary>
		public string ReadTransactionSupport(XmlNode Node)
		{
			int iServiceLevel = 0;

			// loop thru the node, if values match, add corresponding number
			// this isn't the best way to do this, but eRx adds more options as we go along
			// so this will be easier to manage
			if (Node != null)
			{
				// Every child of Node is checked and each match adds its value. A code that
				// appears twice adds twice, so NP twice gives 2, the same total as PR. Matching is
				// exact and case-sensitive.
				foreach(XmlNode EachNode in Node)
				{
					if (EachNode.InnerText == "NP")
					{
						iServiceLevel += 1;
					}
					if (EachNode.InnerText == "PR")
					{
						iServiceLevel += 2;
					}
					if (EachNode.InnerText == "PC")
					{
						iServiceLevel += 4;
					}
					if (EachNode.InnerText == "RF")
					{
						iServiceLevel += 8;
					}
					if (EachNode.InnerText == "CX")
					{
						iServiceLevel += 16;
					}
					if (EachNode.InnerText == "MH")
					{
						iServiceLevel += 32;
					}
					if (EachNode.InnerText == "EL")
					{
						iServiceLevel += 64;
					}
				}
			}

			// server is expecting value as a string, so join the total
			return iServiceLevel.ToString();
		}

		/// <summary>
		/// Method to read the pharmacy information.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <returns>An ArrayList of Pharmacy elements.</returns>
		internal ArrayList ReadPharmacies(XmlNodeList Nodes)
		{
			ArrayList _Pharmacies = null;

			// Only one try surrounds the loop. An exception on one pharmacy stops the loop, and
			// the pharmacies already added are returned.
			try
			{
				_Pharmacies = new ArrayList();

				if (Nodes != null)
				{
					Pharmacy _Pharmacy;

					foreach(XmlNode Node in Nodes)
					{
						_Pharmacy = new Pharmacy();

						_Pharmacy.Address = this.ReadAddress(Node["Address"]);
						_Pharmacy.PharmacyIDs = this.ReadIdentification(Node["Identification"]);
						_Pharmacy.ContactNumbers = this.ReadContactNumbers(Node["PhoneNumbers"]);
						_Pharmacy.EmailAddress = this.GetNodeText(Node, "Email");
						_Pharmacy.StoreName = this.GetNodeText(Node, "StoreName");
						_Pharmacy.PharmacistAgent = this.ReadName(Node["PharmacistAgent"]);
						// Unlike the ReadPharmacy overloads, the service level is read here for
						// every provider type.
						_Pharmacy.ServiceLevel = this.ReadTransactionSupport(Node["TransactionSupport"]);
						_Pharmacy.Status = this.GetNodeText(Node, "Status");
						_Pharmacy.LastUpdate = Utility.ConvertToDate(this.GetNodeText(Node, "LastModifiedDate"));


						_Pharmacies.Add(_Pharmacy);
					}
				}
			}
			catch(Exception e)
			{
			}

			return (_Pharmacies);
		}

		/// <summary>
		/// Method to return the inner text value of the node name.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <param name="NodeName">Name of the node to retrieve the value.</param>
		/// <returns></returns>
		internal string ReadSingleNode(XmlNode Node, string NodeName)
		{
			// Exposes the private GetNodeText to callers in the assembly, with the same
			// empty-string result for a missing node.
			return (this.GetNodeText(Node, NodeName));
		}

		/// <summary>
		/// Method to read the directory information from the Erx Provider.
		/// </summary>
		/// <param name="Node">XML Document Node.</param>
		/// <param name="nsm">XML namesapce node.</param>
		/// <param name="Alias">Namespace alias.</param>
		/// <param name="MessageLocator">Message locator to use in the search.</param>
		/// <returns>DirectoryInformation object.</returns>
		internal DirectoryInformation ReadDirectoryInfo(XmlNode Node, XmlNamespaceManager nsm, string Alias, string MessageLocator)
		{
			DirectoryInformation _Directory = null;

			try
			{
				_Directory = new DirectoryInformation();

				// A null node gives a DirectoryInformation with no fields set. Only direct
				// children of Node are read.
				if (Node != null)
				{
					_Directory.PortalID = this.GetNodeText(Node, "PortalID");
					_Directory.AccountID = this.GetNodeText(Node, "AccountID");
					_Directory.ServiceLevel = this.GetNodeText(Node, "ServiceLevel");
					_Directory.ActiveStartTime = Utility.ConvertToDate(this.GetNodeText(Node, "ActiveStartTime"));
					_Directory.ActiveEndTime = Utility.ConvertToDate(this.GetNodeText(Node, "ActiveEndTime"));
				}
			}
			catch(Exception e)
			{
			}

			return (_Directory);
		}
	}
}
