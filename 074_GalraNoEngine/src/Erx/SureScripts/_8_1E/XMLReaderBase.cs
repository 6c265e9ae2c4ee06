/*
 * Turns prescription-message XML nodes into contract objects. ReadHeader fills routing details,
 * and the other Read methods build prescribers, patients, pharmacies, medications, benefits and
 * response statuses from element nodes. Each builder creates its result first and fills it only
 * when the node is present, so an absent section gives an empty object instead of null. Leaf text
 * comes through GetNodeText, which returns string.Empty for anything missing. Overloads that take
 * an XmlNamespaceManager, an alias and a base XPath find sub-elements by namespace-qualified
 * queries, while the others use plain child-name lookups. The enrollment type given at
 * construction is the only state, and it decides the header layout and whether transaction support
 * levels are read.
 */
namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    using System;
    using System.Collections;
    using System.Xml;
    using GalraNo.Contract.Erx;
    using GalraNo.Contract.ErxRefills;

    /// <summary>
    /// Holds no state except the enrollment type, so one instance can serve any number of reads.
    /// Outside the assembly only ReadHeader, ReadMedication and ReadTransactionSupport are
    /// reachable; the rest are internal or private.
    /// </summary>
    public class XMLReaderBase
    {
        /// <summary>
        /// Defaults to Standard. ReadHeader then expects the Authentication or Security layout, and
        /// TransactionSupport is skipped when reading prescribers and pharmacies.
        /// </summary>
        public XMLReaderBase()
            : this(enumEnrollmentType.Standard)
        {
        }

        /// <summary>
        /// Read by ReadHeader, by both ReadPrescriber overloads and by the two child-lookup
        /// ReadPharmacy overloads. Pilot switches the header to XPath lookups and turns on
        /// service-level reading. Nothing here changes it after construction.
        /// </summary>
        private enumEnrollmentType meERxProvider = enumEnrollmentType.Standard;

        /// <summary>
        /// Any enumEnrollmentType value is accepted. A value other than Standard, Conformant or
        /// Pilot makes ReadHeader fill only To, From, the two message ids and SentTime.
        /// </summary>
        public XMLReaderBase(enumEnrollmentType Type)
        {
            meERxProvider = Type;
            
        }

        /// <summary>
        /// Returns a new RoutingInfo even for a null node; in that case every field keeps its
        /// constructor default. Enrollment-specific fields are read in one of two branches, and the
        /// message ids and sent time are then read for every type.
        /// </summary>
        public RoutingInfo ReadHeader(XmlNode node)
        {
            RoutingInfo pInfo = null;
            try
            {
                // Created before the null check, so the caller gets an object back unless an
                // exception escapes.
                pInfo = new RoutingInfo();
                if (node != null)
                {
                    // GetNodeText looks only at direct children, so To and From must sit
                    // immediately under the header node.
                    pInfo.To = GetNodeText(node, "To");
                    pInfo.From = GetNodeText(node, "From");
                    if (meERxProvider == enumEnrollmentType.Standard || meERxProvider == enumEnrollmentType.Conformant)
                    {
                        // Authentication takes precedence. When both Authentication and Security
                        // are present, the Security credentials are ignored. With neither, LoginId
                        // and Password are not assigned here.
                        if (node["Authentication"] != null)
                        {
                            pInfo.LoginId = GetNodeText(node["Authentication"], "LoginID");
                            pInfo.Password = GetNodeText(node["Authentication"], "Password");
                        }
                        else if (node["Security"] != null)
                        {
                            // Assumes Security contains UsernameToken. If it does not, the inner
                            // indexer gives null and GetNodeText returns empty strings rather than
                            // throwing.
                            pInfo.LoginId = GetNodeText(node["Security"]["UsernameToken"], "Username");
                            pInfo.Password = GetNodeText(node["Security"]["UsernameToken"], "Password");
                        }
                        // True when either credential has text. For example, LoginID "abc" with no
                        // Password gives true, and both empty gives false.
                        pInfo.AuthenticateInd = (pInfo.LoginId != string.Empty || pInfo.Password != string.Empty);
                        // Only the presence of TestIndicator counts, so an empty or "0"
                        // TestIndicator element still marks the message as a test.
                        pInfo.TestMessageInd = (node["TestIndicator"] != null);

                        pInfo.SMSVersion = GetNodeText(node, "SMSVersion");
                        // AppVersion and DigitalSignature are written through, so RoutingInfo must
                        // supply non-null instances of them. A missing AppVersion or
                        // DigitalSignature element just leaves their fields empty, because
                        // GetNodeText accepts a null node.
                        pInfo.AppVersion.ApplicationVersion = GetNodeText(node["AppVersion"], "ApplicationVersion");
                        pInfo.AppVersion.AppName = GetNodeText(node["AppVersion"], "AppName");
                        pInfo.AppVersion.VendorName = GetNodeText(node["AppVersion"], "VendorName");

                        pInfo.DigitalSignature.DigestValue = GetNodeText(node["DigitalSignature"], "DigestValue");
                        pInfo.DigitalSignature.SignatureValue = GetNodeText(node["DigitalSignature"], "SignatureValue");
                        pInfo.DigitalSignature.X509Data = GetNodeText(node["DigitalSignature"], "X509Data");
                    }
                    else if (meERxProvider == enumEnrollmentType.Pilot)
                    {

                        // Needs the node to belong to a document, since OwnerDocument supplies the
                        // name table. The prefix def is bound to the header's own namespace so the
                        // absolute queries below match elements in it; in XPath an unprefixed name
                        // would match only elements with no namespace.
                        XmlNamespaceManager nsp = new XmlNamespaceManager(node.OwnerDocument.NameTable);
                        nsp.AddNamespace("def", node.NamespaceURI);
                        nsp.PushScope();
                        // Here the test flag depends on the text. Only exactly "1" counts, so
                        // "true" or " 1" give false.
                        pInfo.TestMessageInd = (GetNodeText(node, "TestMessage") == "1");
                        

                        // Sender node
                        pInfo.Sender = ReadSecurity(node.SelectSingleNode("/def:Message/def:Header/def:Security/def:Sender", nsp));
                        // Reciver Node
                        pInfo.Receiver = ReadSecurity(node.SelectSingleNode("/def:Message/def:Header/def:Security/def:Receiver", nsp));

                        // Mail Box Node
                        pInfo.MailBox = ReadMailbox(node.SelectSingleNode("/def:Message/def:Header/def:Mailbox", nsp));
                    }

                    // Read for every enrollment type, after the branch. These are direct-child
                    // lookups on the header node, so in the Pilot layout the elements must also
                    // sit directly under it.
                    pInfo.MessageId = GetNodeText(node, "MessageID");
                    pInfo.RelatesToMessageId = GetNodeText(node, "RelatesToMessageID");
                    // An absent SentTime passes an empty string to Utility.ConvertToDate, so the
                    // resulting date depends on how that helper treats empty input.
                    pInfo.SentTime = Utility.ConvertToDate(GetNodeText(node, "SentTime"));
                }
            }
            catch(Exception ex)
            {
                // Any failure, such as a missing OwnerDocument in the Pilot branch, reaches the
                // caller; no partial RoutingInfo is returned.
                throw ex;
            }
            return pInfo;
        }

        /// <summary>
        /// Returns an empty MailBox when the Pilot header has no Mailbox element, so callers can
        /// read its ids without a null check.
        /// </summary>
        private MailBox ReadMailbox(XmlNode Node)
        {
            MailBox pMailBox = null;
            try
            {
                pMailBox = new MailBox();
                if (Node != null)
                {
                    pMailBox.MailboxID = GetNodeText(Node, "MailboxID");
                    pMailBox.AcknowledgementID = GetNodeText(Node, "AcknowledgementID");
                    pMailBox.DeliveredID = GetNodeText(Node, "DeliveredID");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return pMailBox;
        }

        /// <summary>
        /// Has no null check of its own. A missing Sender or Receiver still yields a SecurityEntity
        /// with empty ids, because GetNodeText handles a null node.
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
        /// Leaf reader behind the builders. The XmlNode string indexer returns the first child
        /// element whose qualified Name equals NodeName. Only direct children match, and a prefixed
        /// element such as def:To is not found by "To". InnerText joins the text of all
        /// descendants. A null node, a missing child and any exception all give string.Empty, never
        /// null.
        /// </summary>
        private string GetNodeText(XmlNode Node, string NodeName)
        {
            try
            {
                if (Node != null && Node[NodeName] != null)
                    return Node[NodeName].InnerText;
                return string.Empty;
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        //GetNodeText for XmlElement 
        private string GetElementText(System.Xml.XmlElement Node, string NodeName)
        {
                // ReadContactNumbers calls this with each phone element. A missing Number or
                // Qualifier gives string.Empty, which falls through that method's switch to
                // eUNKNOWN.
                try
               {
                    if (Node != null && Node[NodeName] != null)
                    return Node[NodeName].InnerText;
                    return string.Empty;
                 }
           catch (Exception )
             {
             }
            return string.Empty;
       }

        /// <summary>
        /// Finds sub-elements by appending "/{alias}:Child" to XPathQuery. The result then passes
        /// through string.Format, so XPathQuery must not contain braces. For example, XPathQuery
        /// "/m:Message/m:Body/m:Prescriber" with Alias "m" queries
        /// "/m:Message/m:Body/m:Prescriber/m:Name". NSM must map the alias, or SelectSingleNode
        /// throws an XPathException. ClinicName and Email are instead direct-child lookups on Node
        /// by unprefixed name.
        /// </summary>
        internal Prescriber ReadPrescriber(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            Prescriber pPrescriber = null;
            try
            {
                pPrescriber = new Prescriber();
                if (Node != null)
                {
                    pPrescriber.Name = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Name", Alias), NSM));
                    pPrescriber.AgentName = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PrescriberAgent", Alias), NSM));
                    pPrescriber.ClinicName = GetNodeText(Node, "ClinicName");
                    pPrescriber.EmailAddress = GetNodeText(Node, "Email");
                    pPrescriber.Address = ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address", Alias), NSM));
                    pPrescriber.PrescriberIDs = ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification", Alias), NSM));
                    pPrescriber.ContactNumbers = ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers", Alias), NSM));
                    // Specialty is queried once per field. A missing Specialty gives an empty code
                    // and an empty qualifier.
                    pPrescriber.SpecialtyCode = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Specialty", Alias), NSM), "SpecialtyCode");
                    pPrescriber.SpecialtyQualifier = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Specialty", Alias), NSM), "Qualifier");
                    // Service level is read only in Pilot mode; otherwise ServiceLevel keeps the
                    // Prescriber default. TransactionSupport is a direct-child lookup even in this
                    // XPath overload.
                    if (this.meERxProvider == enumEnrollmentType.Pilot)
                    {
                        pPrescriber.ServiceLevel = this.ReadTransactionSupport(Node["TransactionSupport"]);
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return pPrescriber;
        }

        /// <summary>
        /// Reads the same fields as the XPath overload, but every sub-element is a direct child of
        /// Node found by unprefixed name. DispensedMedications uses it for the nested Prescriber
        /// element.
        /// </summary>
        internal Prescriber ReadPrescriber(XmlNode Node)
        {
            Prescriber pPrescriber = null;
            try
            {
                pPrescriber = new Prescriber();
                if (Node != null)
                {
                    pPrescriber.Name = ReadName(Node["Name"]);
                    pPrescriber.AgentName = ReadName(Node["PrescriberAgent"]);
                    pPrescriber.ClinicName = GetNodeText(Node, "ClinicName");
                    pPrescriber.EmailAddress = GetNodeText(Node, "Email");
                    pPrescriber.Address = ReadAddress(Node["Address"]);
                    pPrescriber.PrescriberIDs = ReadIdentification(Node["Identification"]);
                    pPrescriber.ContactNumbers = ReadContactNumbers(Node["PhoneNumbers"]);
                    pPrescriber.SpecialtyCode = GetNodeText(Node["Specialty"], "SpecialtyCode");
                    pPrescriber.SpecialtyQualifier = GetNodeText(Node["Specialty"], "Qualifier");
                    if (this.meERxProvider == enumEnrollmentType.Pilot)
                    {
                        pPrescriber.ServiceLevel = this.ReadTransactionSupport(Node["TransactionSupport"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return pPrescriber;
        }

        /// <summary>
        /// Turns each child element of the Identification node into one Identification. Its Id is
        /// the element's text and its IdType comes from the element name. Duplicates are kept as
        /// separate entries in document order. Every child must be an XmlElement, since the foreach
        /// casts; a comment child throws InvalidCastException. A null node gives an empty
        /// collection.
        /// </summary>
        private IdentificationCollection ReadIdentification(XmlNode Node)
        {
            IdentificationCollection oList = null;
            try
            {
                oList = new IdentificationCollection();
                if (Node != null)
                {
                    Identification oItem;
                    enumSureScriptsIDType oType;
                    foreach (XmlElement oID in Node.ChildNodes)
                    {
                        oItem = new Identification();
                        // Default for names not listed below. An unrecognised element such as
                        // "Foo" is stored with IdType eSPI and its text as Id.
                        oType = enumSureScriptsIDType.eSPI;
                        oItem.Id = oID.InnerText;
                        // Matches on Name, the qualified name, and is case-sensitive. "npi" or a
                        // prefixed "x:NPI" falls back to eSPI.
                        switch (oID.Name)
                        {
                            case "SPI":
                                oType = enumSureScriptsIDType.eSPI;
                                break;

                            case "FileID":
                                oType = enumSureScriptsIDType.eFILE_ID;
                                break;

                            case "StateLicenseNumber":
                                oType = enumSureScriptsIDType.eSTATE_LICENSE_NUMBER;
                                break;

                            case "MedicareNumber":
                                oType = enumSureScriptsIDType.eMEDICARE_NUMBER;
                                break;

                            case "MedicaidNumber":
                                oType = enumSureScriptsIDType.eMEDICAID_NUMBER;
                                break;

                            case "DentistLicenseNumber":
                                oType = enumSureScriptsIDType.eDENTIST_LICENSE_NUMBER;
                                break;

                            case "UPIN":
                                oType = enumSureScriptsIDType.eUPIN;
                                break;

                            case "PPONumber":
                                oType = enumSureScriptsIDType.ePPO_NUMBER;
                                break;

                            case "DEANumber":
                                oType = enumSureScriptsIDType.eDEA_NUMBER;
                                break;

                            case "SocialSecurity":
                                oType = enumSureScriptsIDType.eSOCIAL_SECURITY;
                                break;

                            case "NPI":
                                oType = enumSureScriptsIDType.eNPI;
                                break;

                            case "PriorAuthorization":
                                oType = enumSureScriptsIDType.ePRIOR_AUTHORIZATION;
                                break;

                            case "NCPDPID":
                                oType = enumSureScriptsIDType.eNCPDP;
                                break;

                            case "PayerID":
                                oType = enumSureScriptsIDType.ePAYER_ID;
                                break;

                            case "BINLocationNumber":
                                oType = enumSureScriptsIDType.eBIN_LOCATION_NUMBER;
                                break;

                            case "HIN":
                                oType = enumSureScriptsIDType.eHIN;
                                break;

                            case "SecondaryCoverage":
                                oType = enumSureScriptsIDType.eSECONDARY_COVERAGE;
                                break;

                            case "NAICCode":
                                oType = enumSureScriptsIDType.eNAIC_CODE;
                                break;

                            case "PromotionNumber":
                                oType = enumSureScriptsIDType.ePROMOTION_NUMBER;
                                break;

                            case "PlanNumber":
                                oType = enumSureScriptsIDType.ePlanNumber;
                                break;

                            case "CardHolderID":
                                oType = enumSureScriptsIDType.eCardHolderID;
                                break;

                            case "GroupNumber":
                                oType = enumSureScriptsIDType.eGroupNumber;
                                break;

                            case "MutuallyDefined":
                                oType = enumSureScriptsIDType.eMutuallyDefined;
                                break;

                            case "PersonCode":
                                oType = enumSureScriptsIDType.ePersonCode;
                                break;

                            case "FormularyList":
                                oType = enumSureScriptsIDType.eFormularyList;
                                break;

                            case "CoverageListID":
                                oType = enumSureScriptsIDType.eCoverageListID;
                                break;

                            case "CoPayID":
                                oType = enumSureScriptsIDType.eCoPayID;
                                break;

                            case "PersonalIDNumber":
                                oType = enumSureScriptsIDType.ePersonalIDNumber;
                                break;

                            case "FacilityNumber":
                                oType = enumSureScriptsIDType.eFacilityNumber;
                                break;

                            case "ContractNumber":
                                oType = enumSureScriptsIDType.eContractNumber;
                                break;

                            case "ElectronicDevicePin":
                                oType = enumSureScriptsIDType.eElectronicDevicePin;
                                break;

                            case "HCFA":
                                oType = enumSureScriptsIDType.eHCFA;
                                break;

                            case "UserID":
                                oType = enumSureScriptsIDType.eUserID;
                                break;

                            case "FacilityNetworkNumber":
                                oType = enumSureScriptsIDType.eFacilityNetworkNumber;
                                break;
                            case "TIN":
                                    oType = enumSureScriptsIDType.eTIN;
                                    break;

                            case "SubmitterNumber":
                                    oType = enumSureScriptsIDType.eSubmitterNumber;
                                    break;

                            case "ProviderUID":
                                    oType = enumSureScriptsIDType.eProviderUID;
                                    break;
                        }
                        // Set after the switch so every child, recognised or not, produces exactly
                        // one entry.
                        oItem.IdType = oType;
                        oList.Add(oItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oList;
        }

        /// <summary>
        /// Name, PrescriberAgent, Pharmacist and PharmacistAgent elements all come through here. A
        /// null node gives a Name whose fields keep their constructor defaults.
        /// </summary>
        private Name ReadName(XmlNode Node)
        {
            Name oName = null;
            try
            {
                oName = new Name();
                if (Node != null)
                {
                    oName.FirstName = GetNodeText(Node, "FirstName");
                    oName.LastName = GetNodeText(Node, "LastName");
                    oName.MiddleName = GetNodeText(Node, "MiddleName");
                    oName.PrefixName = GetNodeText(Node, "Prefix");
                    oName.SuffixName = GetNodeText(Node, "Suffix");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oName;
        }

        /// <summary>
        /// The ZipCode element feeds Zip; the other fields map one-to-one by element name. It is
        /// internal so other classes in the assembly can reuse it on any node with these address
        /// children.
        /// </summary>
        internal Address ReadAddress(XmlNode Node)
        {
            Address oAddress = null;
            try
            {
                oAddress = new Address();
                if (Node != null)
                {
                    oAddress.AddressLine1 = GetNodeText(Node, "AddressLine1");
                    oAddress.AddressLine2 = GetNodeText(Node, "AddressLine2");
                    oAddress.City = GetNodeText(Node, "City");
                    oAddress.State = GetNodeText(Node, "State");
                    oAddress.Zip = GetNodeText(Node, "ZipCode");
                    oAddress.PlaceLocationQualifier = GetNodeText(Node, "PlaceLocationQualifier");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oAddress;
        }

        /// <summary>
        /// Name, Address, Identification and PhoneNumbers come from XPath queries under XPathQuery.
        /// PatientRelationship, Gender, DateOfBirth and Email are direct children of Node. A
        /// PatientRelationship that names no enum member makes Enum.Parse throw, and that aborts
        /// the whole patient read.
        /// </summary>
        internal erxPatient ReadPatient(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            erxPatient oPatient = null;
            try
            {
                oPatient = new erxPatient();
                if (Node != null)
                {
                    oPatient.PatientRelationship = ReadPatientRelationship(GetNodeText(Node, "PatientRelationship"));
                    oPatient.Name = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Name", Alias), NSM));
                    oPatient.Gender = ReadGender(Node, "Gender");
                    oPatient.DateOfBirth = Utility.ConvertToDate(GetNodeText(Node, "DateOfBirth"));
                    oPatient.EMailAddress = GetNodeText(Node, "Email");
                    oPatient.Address = ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address", Alias), NSM));
                    oPatient.PatientIds = ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification", Alias), NSM));
                    oPatient.ContactNumbers = ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers", Alias), NSM));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oPatient;
        }

        /// <summary>
        /// Empty or missing text becomes "0", so the result is the enum value 0. Enum.Parse accepts
        /// case-sensitive member names or numeric strings. A number with no matching member still
        /// converts, so "9" gives the value 9, while an unknown name throws ArgumentException.
        /// </summary>
        private erxPatient.enumPatientRelationship ReadPatientRelationship(string Relationship)
        {
            string relationShip = Relationship;
            if (string.IsNullOrEmpty(Relationship))
                relationShip = "0";
            return (erxPatient.enumPatientRelationship)Enum.Parse(typeof(erxPatient.enumPatientRelationship), relationShip);
        }

        /// <summary>
        /// Case-insensitive. "m" or "M" gives eMALE, "f" or "F" gives eFEMALE, and anything else,
        /// including an empty or absent element, gives eUNKNOWN. Value is the child element's name,
        /// not the gender text.
        /// </summary>
        private enumSureScriptsGender ReadGender(XmlNode Node, string Value)
        {
            enumSureScriptsGender oGender = enumSureScriptsGender.eUNKNOWN;
            string strGender = null;
            try
            {
                if (Node != null)
                {
                    // GetNodeText never returns null, so ToUpper cannot fail on a missing element.
                    strGender = GetNodeText(Node, Value).ToUpper();
                    if (strGender == "M")
                        oGender = enumSureScriptsGender.eMALE;
                    else if (strGender == "F")
                        oGender = enumSureScriptsGender.eFEMALE;
                    else
                        oGender = enumSureScriptsGender.eUNKNOWN;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oGender;
        }

        /// <summary>
        /// Reads Number and Qualifier sub-elements from each child element, and the qualifier's
        /// two-letter code picks the type. For example, a child with Number "5551234" and Qualifier
        /// "FX" becomes a ContactNumber of type eFAX. Qualifiers are case-sensitive, and unknown or
        /// missing ones leave eUNKNOWN. Every child must be an element, or the cast throws.
        /// </summary>
        private ContactNumberCollection ReadContactNumbers(XmlNode Node)
        {
            ContactNumberCollection oList = null;
            try
            {
                oList = new ContactNumberCollection();
                if (Node != null)
                {
                    ContactNumber oItem;
                    enumSureScriptsCNType oType;

                    foreach (XmlElement oID in Node.ChildNodes)
                    {
                        oItem = new ContactNumber();
                        oType = enumSureScriptsCNType.eUNKNOWN;
                        oItem.Number = GetElementText(oID , "Number");
                        switch (GetElementText(oID, "Qualifier"))
                        {
                            case "BN":
                                oType = enumSureScriptsCNType.ePAGER;
                                break;

                            case "CP":
                                oType = enumSureScriptsCNType.eCELL;
                                break;

                            case "FX":
                                oType = enumSureScriptsCNType.eFAX;
                                break;

                            case "HP":
                                oType = enumSureScriptsCNType.eHOME_PHONE;
                                break;

                            case "NP":
                                oType = enumSureScriptsCNType.eNIGHT_PHONE;
                                break;

                            case "TE":
                                oType = enumSureScriptsCNType.eTELEPHONE;
                                break;

                            case "WP":
                                oType = enumSureScriptsCNType.eWORK_PHONE;
                                break;

                            case "EM":
                                oType = enumSureScriptsCNType.eEMAIL;
                                break;

  
                        }
                        oItem.Type = oType;
                        oList.Add(oItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oList;
        }

        /// <summary>
        /// Only PayerIdentification is found by XPath under XPathQuery; the other fields are direct
        /// children of Node. EffectiveDate and ExpirationDate go through Utility.ConvertToDate even
        /// when empty.
        /// </summary>
        internal BenefitsCoordination ReadBenefitsCoordination(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            BenefitsCoordination oBenfit = null;
            try
            {
                oBenfit = new BenefitsCoordination();
                if (Node != null)
                {
                    oBenfit.Consent = GetNodeText(Node, "Consent");
                    oBenfit.PayerIDs = ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PayerIdentification", Alias), NSM));
                    oBenfit.PayerName = GetNodeText(Node, "PayerName");
                    oBenfit.CardholderID = GetNodeText(Node, "CardholderID");
                    oBenfit.CardholderName = GetNodeText(Node, "CardholderName");
                    oBenfit.GroupID = GetNodeText(Node, "GroupID");
                    oBenfit.EffectiveDate = Utility.ConvertToDate(GetNodeText(Node, "EffectiveDate"));
                    oBenfit.ExpirationDate = Utility.ConvertToDate(GetNodeText(Node, "ExpirationDate"));
                    oBenfit.PBMMemberID = GetNodeText(Node, "PBMMemberID");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oBenfit;
        }

        /// <summary>
        /// Builds one Medication per node in list order, each read with the same NSM, Alias and
        /// XPathQuery. A null list gives an empty ArrayList. The first node that fails aborts the
        /// whole list.
        /// </summary>
        internal ArrayList ReadMedications(XmlNodeList Nodes, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            ArrayList oList = null;
            try
            {
                oList = new ArrayList();
                if (Nodes != null)
                {
                    Medication oItem;
                    foreach (XmlNode oNode in Nodes)
                    {
                        oItem = new Medication();
                        oItem = ReadMedication(oNode, NSM, Alias, XPathQuery);
                        oList.Add(oItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oList;
        }

        /// <summary>
        /// Mixes direct-child lookups with XPath queries. DrugDescription, DaysSupply, Directions,
        /// the dates, Note and Substitutions are direct children. DrugCoded, Quantity, Refills,
        /// Diagnosis, PriorAuthorization and DrugCoverageStatusCode are queried under XPathQuery. A
        /// null node yields a new Medication with defaults and no hash.
        /// </summary>
        public Medication ReadMedication(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            Medication oItem = null;
            string outputString = string.Empty;
            try
            {
                oItem = new Medication();
                if (Node != null)
                {
                    oItem.DrugDescription = GetNodeText(Node, "DrugDescription");
                    oItem.DrugCoded = ReadDrugCode(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:DrugCoded", Alias), NSM));
                    // Quantity is queried once for each of Qualifier, Value and CodeListQualifier.
                    // A missing Quantity leaves all three empty.
                    oItem.QuantityQualifier = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity", Alias), NSM), "Qualifier");
                    oItem.Quantity = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity", Alias), NSM), "Value");
                    oItem.CodeListQualifier = GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Quantity", Alias), NSM), "CodeListQualifier");
                    oItem.DaysSupplied = GetNodeText(Node, "DaysSupply");
                    oItem.Directions = GetNodeText(Node, "Directions");
                    oItem.Refills = ReadRefills(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Refills", Alias), NSM));
                    oItem.WrittenDate = Utility.ConvertToDate(GetNodeText(Node, "WrittenDate"));
                    oItem.LastFillDate = Utility.ConvertToDate(GetNodeText(Node, "LastFillDate"));
                    oItem.EffectiveDate = Utility.ConvertToDate(GetNodeText(Node, "EffectiveDate"));
                    oItem.Note = GetNodeText(Node, "Note");
                    outputString = GetNodeText(Node, "Substitutions");
                    // Substitution is disallowed only for the codes "1" and "7". Any other text,
                    // including "0" or an empty or absent Substitutions element, allows it.
                    oItem.SubstitutionAllowed = (outputString == "1" || outputString == "7") ? false : true;
                    // SelectNodes returns every matching Diagnosis in document order, so all of
                    // them are kept.
                    oItem.Diagnoses = ReadDiagnoses(Node.SelectNodes(string.Format(XPathQuery + "/{0}:Diagnosis", Alias), NSM));
                    oItem.PriorAuthorization = ReadPriorAuthorization(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PriorAuthorization", Alias), NSM));
                    oItem.DrugCoverageStatusCode = ReadDrugCoverageStatusCode(Node.SelectNodes(string.Format(XPathQuery + "/{0}:DrugCoverageStatusCode", Alias), NSM));
                    // The hash input is OuterXml, the full markup of this element including its
                    // own tag and attributes, so any textual change to the element changes what
                    // Utility.HashValue receives.
                    oItem.HashValue = Utility.HashValue(Node.OuterXml);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oItem;
        }

        /// <summary>
        /// Folds any number of status code elements into one set of flags. Each exact,
        /// case-sensitive text match sets its flag, unknown codes are ignored, and repeats have no
        /// extra effect. For example, nodes "PR" and "PA" set Preferred and
        /// PriorAuthorizationRequired. A null or empty list returns the object with its flags as
        /// constructed.
        /// </summary>
        private DrugCoverageStatus ReadDrugCoverageStatusCode(XmlNodeList Nodes)
        {
            DrugCoverageStatus oItem = null;
            try
            {
                oItem = new DrugCoverageStatus();
                if (Nodes != null && Nodes.Count > 0)
                {
                    foreach (XmlNode oNode in Nodes)
                    {
                        // InnerText includes surrounding whitespace, so " AP" matches none of the
                        // codes below.
                        if (oNode.InnerText == "AP")
                        {
                            oItem.Approved = true;
                        }

                        if (oNode.InnerText == "CP")
                        {
                            oItem.CompoundDrug = true;
                        }

                        if (oNode.InnerText == "CS")
                        {
                            oItem.ControlledSubstance = true;
                        }

                        if (oNode.InnerText == "SI")
                        {
                            oItem.DEAIFR = true;
                        }

                        if (oNode.InnerText == "DC")
                        {
                            oItem.DifferentialCoPay = true;
                        }

                        if (oNode.InnerText == "NF")
                        {
                            oItem.NonFormulary = true;
                        }

                        if (oNode.InnerText == "NR")
                        {
                            oItem.NotReimbursed = true;
                        }

                        if (oNode.InnerText == "PR")
                        {
                            oItem.Preferred = true;
                        }

                        if (oNode.InnerText == "PA")
                        {
                            oItem.PriorAuthorizationRequired = true;
                        }

                        if (oNode.InnerText == "ST")
                        {
                            oItem.StepTherapyRequired = true;
                        }

                        if (oNode.InnerText == "SP")
                        {
                            oItem.Supplies = true;
                        }

                        if (oNode.InnerText == "UN")
                        {
                            oItem.Unknown = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oItem;
        }

        /// <summary>
        /// A missing PriorAuthorization gives an object with Qualifier and Value at their defaults
        /// rather than null.
        /// </summary>
        private PriorAuthorization ReadPriorAuthorization(XmlNode Node)
        {
            PriorAuthorization oPrior = null;
            try
            {
                oPrior = new PriorAuthorization();
                if (Node != null)
                {
                    oPrior.Qualifier = GetNodeText(Node, "Qualifier");
                    oPrior.Value = GetNodeText(Node, "Value");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oPrior;
        }

        /// <summary>
        /// Builds one Diagnosis per node. Primary and Secondary are written through, so Diagnosis
        /// must create them; missing Primary or Secondary elements leave empty strings.
        /// </summary>
        private DiagnosisCollection ReadDiagnoses(XmlNodeList Nodes)
        {
            DiagnosisCollection oList = null;
            string outputString = string.Empty;
            try
            {
                oList = new DiagnosisCollection();
                if (Nodes != null)
                {
                    Diagnosis oItem;

                    foreach (XmlNode oNode in Nodes)
                    {
                        oItem = new Diagnosis();

                        // An empty or missing qualifier is replaced by "None" before parsing, so
                        // "None" must be a member of enumClinicalInformationQualifier. Any other
                        // text must be a member name or a number, or Enum.Parse throws and the
                        // whole list fails.
                        outputString = GetNodeText(oNode, "ClinicalInformationQualifier");
						if(string.IsNullOrEmpty(outputString))
                             outputString = "None";

                        oItem.ClinicalInformationQualifier = (Diagnosis.enumClinicalInformationQualifier)Enum.Parse(typeof(Diagnosis.enumClinicalInformationQualifier), outputString);

                        oItem.Primary.Qualifier = GetNodeText(oNode["Primary"], "Qualifier");
                        oItem.Primary.Value = GetNodeText(oNode["Primary"], "Value");

                        oItem.Secondary.Qualifier = GetNodeText(oNode["Secondary"], "Qualifier");
                        oItem.Secondary.Value = GetNodeText(oNode["Secondary"], "Value");

                        oList.Add(oItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oList;
        }

        /// <summary>
        /// Qualifiers "R", "A" and "P" map to their refill types. Every other value, including an
        /// empty or absent Qualifier, gives eAS_NEEDED. Quantity stays text. When Node is null,
        /// RefillType is not assigned here at all.
        /// </summary>
        private MedicationRefills ReadRefills(XmlNode Node)
        {
            MedicationRefills oRefill = null;
            try
            {
                oRefill = new MedicationRefills();
                if (Node != null)
                {
                    oRefill.Quantity = GetNodeText(Node, "Quantity");
                    switch (GetNodeText(Node, "Qualifier"))
                    {
                        case "R":
                            oRefill.RefillType = enumSureScriptRefillType.eNUMBER_OF_REFILLS;
                            break;

                        case "A":
                            oRefill.RefillType = enumSureScriptRefillType.eADDITIONAL_REFILLS_AUTHORIZED;
                            break;

                        case "P":
                            oRefill.RefillType = enumSureScriptRefillType.ePHARMACY_REQUESTED_REFILLS;
                            break;

                        default:
                            oRefill.RefillType = enumSureScriptRefillType.eAS_NEEDED;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oRefill;
        }

        /// <summary>
        /// Has no null check of its own. With a null node every field becomes string.Empty through
        /// GetNodeText, so a medication without DrugCoded still carries a CodedDrug.
        /// </summary>
        private CodedDrug ReadDrugCode(XmlNode Node)
        {
            CodedDrug oDrugCode = null;
            try
            {
                oDrugCode = new CodedDrug();
                oDrugCode.DosageForm = GetNodeText(Node, "DosageForm");
                oDrugCode.DrugDBCode = GetNodeText(Node, "DrugDBCode");
                oDrugCode.DrugDBCodeQualifier = GetNodeText(Node, "DrugDBCodeQualifier");
                oDrugCode.Strength = GetNodeText(Node, "Strength");
                oDrugCode.StrengthUnits = GetNodeText(Node, "StrengthUnits");
                oDrugCode.ProductCode = GetNodeText(Node, "ProductCode");
                oDrugCode.ProductCodeQualifier = GetNodeText(Node, "ProductCodeQualifier");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oDrugCode;
        }

        /// <summary>
        /// Builds one DispensedMedication per node. DrugCoded, Quantity and Refills are direct
        /// children of each node. Diagnosis, PriorAuthorization and DrugCoverageStatusCode are
        /// found by XPath under XPathQuery, with the node as context. The nested Prescriber and
        /// Pharmacy use the child-lookup overloads, so in Pilot mode their TransactionSupport is
        /// read as well.
        /// </summary>
        internal ArrayList DispensedMedications(XmlNodeList Nodes, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            ArrayList oList = null;
            try
            {
                oList = new ArrayList();
                if (Nodes != null)
                {
                    DispensedMedication oItem;
                    foreach (XmlNode oNode in Nodes)
                    {
                        oItem = new DispensedMedication();
                        oItem.DrugDescription = GetNodeText(oNode, "DrugDescription");
                        oItem.DrugCoded = ReadDrugCode(oNode["DrugCoded"]);
                        oItem.QuantityQualifier = GetNodeText(oNode["Quantity"], "Qualifier");
                        oItem.Quantity = GetNodeText(oNode["Quantity"], "Value");
                        oItem.CodeListQualifier = GetNodeText(oNode["Quantity"], "CodeListQualifier");
                        oItem.DaysSupplied = GetNodeText(oNode, "DaysSupply");
                        oItem.Directions = GetNodeText(oNode, "Directions");
                        oItem.Refills = ReadRefills(oNode["Refills"]);
                        oItem.WrittenDate = Utility.ConvertToDate(GetNodeText(oNode, "WrittenDate"));
                        oItem.LastFillDate = Utility.ConvertToDate(GetNodeText(oNode, "LastFillDate"));
                        oItem.EffectiveDate = Utility.ConvertToDate(GetNodeText(oNode, "EffectiveDate"));
                        oItem.Diagnoses = ReadDiagnoses(oNode.SelectNodes(string.Format(XPathQuery + "/{0}:Diagnosis", Alias), NSM));
                        oItem.PriorAuthorization = ReadPriorAuthorization(oNode.SelectSingleNode(string.Format(XPathQuery + "/{0}:PriorAuthorization", Alias), NSM));
                        oItem.DrugCoverageStatusCode = ReadDrugCoverageStatusCode(oNode.SelectNodes(string.Format(XPathQuery + "/{0}:DrugCoverageStatusCode", Alias), NSM));
                        oItem.Prescriber = ReadPrescriber((XmlNode)oNode["Prescriber"]);
                        oItem.Pharmacy = ReadPharmacy((XmlNode)oNode["Pharmacy"]);
                        // Each item is hashed from its own markup, the same way ReadMedication
                        // hashes a prescribed medication.
                        oItem.HashValue = Utility.HashValue(oNode.OuterXml);
                        oList.Add(oItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oList;
        }

        /// <summary>
        /// Address, Identification, PhoneNumbers, Pharmacist and PharmacistAgent are queried by
        /// appending "/{alias}:Child" to XPathQuery. Email and StoreName instead query XPathQuery
        /// itself and read direct children of the first match. Only this overload fills Pharmacist,
        /// and it never reads TransactionSupport, whatever the enrollment type.
        /// </summary>
        internal Pharmacy ReadPharmacy(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            Pharmacy oPharmacy = null;
            try
            {
                oPharmacy = new Pharmacy();
                if (Node != null)
                {
                    oPharmacy.Address = ReadAddress(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Address", Alias), NSM));
                    oPharmacy.PharmacyIDs = ReadIdentification(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Identification", Alias), NSM));
                    oPharmacy.ContactNumbers = ReadContactNumbers(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PhoneNumbers", Alias), NSM));
                    oPharmacy.Pharmacist = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Pharmacist", Alias), NSM));
                    oPharmacy.EmailAddress = GetNodeText(Node.SelectSingleNode(XPathQuery, NSM), "Email");
                    oPharmacy.StoreName = GetNodeText(Node.SelectSingleNode(XPathQuery, NSM), "StoreName");
                    oPharmacy.PharmacistAgent = ReadName(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:PharmacistAgent", Alias), NSM));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oPharmacy;
        }

        /// <summary>
        /// Reads the same direct children as the single-argument overload below, with ServiceLevel
        /// filled only in Pilot mode.
        /// </summary>
        internal Pharmacy ReadPharmacy(XmlNode Node, string XPathQuery)
        {
            Pharmacy oPharmacy = null;
            try
            {
                oPharmacy = new Pharmacy();
                if (Node != null)
                {
                    oPharmacy.Address = ReadAddress(Node["Address"]);
                    oPharmacy.PharmacyIDs = ReadIdentification(Node["Identification"]);
                    oPharmacy.ContactNumbers = ReadContactNumbers(Node["PhoneNumbers"]);
                    oPharmacy.EmailAddress = GetNodeText(Node, "Email");
                    oPharmacy.StoreName = GetNodeText(Node, "StoreName");
                    oPharmacy.PharmacistAgent = ReadName(Node["PharmacistAgent"]);
                    if (this.meERxProvider == enumEnrollmentType.Pilot)
                    {
                        oPharmacy.ServiceLevel = this.ReadTransactionSupport(Node["TransactionSupport"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oPharmacy;
        }

        /// <summary>
        /// Child-name overload used for the Pharmacy element nested in a dispensed medication. A
        /// null node gives an empty Pharmacy.
        /// </summary>
        internal Pharmacy ReadPharmacy(XmlNode Node)
        {
            Pharmacy oPharmacy = null;
            try
            {
                oPharmacy = new Pharmacy();
                if (Node != null)
                {
                    oPharmacy.Address = ReadAddress(Node["Address"]);
                    oPharmacy.PharmacyIDs = ReadIdentification(Node["Identification"]);
                    oPharmacy.ContactNumbers = ReadContactNumbers(Node["PhoneNumbers"]);
                    oPharmacy.EmailAddress = GetNodeText(Node, "Email");
                    oPharmacy.StoreName = GetNodeText(Node, "StoreName");
                    oPharmacy.PharmacistAgent = ReadName(Node["PharmacistAgent"]);
                    if (this.meERxProvider == enumEnrollmentType.Pilot)
                    {
                        oPharmacy.ServiceLevel = this.ReadTransactionSupport(Node["TransactionSupport"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oPharmacy;
        }

        /// <summary>
        /// Adds a bit value for each recognised child code and returns the sum as a decimal string:
        /// NP 1, PR 2, PC 4, RF 8, CX 16, MH 32, EL 64. For example, children NP, RF and CX give
        /// 1+8+16 = 25, so "25". Unknown codes add nothing and a null node gives "0". A repeated
        /// code adds its value again, so two NP children give 2, the same as one PR.
        /// </summary>
        public string ReadTransactionSupport(XmlNode Node)
        {
            int mlServiceLevel = 0;

            if (Node != null)
            {
                // Enumerating an XmlNode walks its child nodes. Matching is on exact,
                // case-sensitive InnerText.
                foreach (XmlNode oNode in Node)
                {
                    if (oNode.InnerText == "NP")
                    {
                        mlServiceLevel += 1;
                    }
                    if (oNode.InnerText == "PR")
                    {
                        mlServiceLevel += 2;
                    }
                    if (oNode.InnerText == "PC")
                    {
                        mlServiceLevel += 4;
                    }
                    if (oNode.InnerText == "RF")
                    {
                        mlServiceLevel += 8;
                    }
                    if (oNode.InnerText == "CX")
                    {
                        mlServiceLevel += 16;
                    }
                    if (oNode.InnerText == "MH")
                    {
                        mlServiceLevel += 32;
                    }
                    if (oNode.InnerText == "EL")
                    {
                        mlServiceLevel += 64;
                    }
                }
            }
            return mlServiceLevel.ToString();
        }

        /// <summary>
        /// Reads each node in a list by direct child names, and a null list gives an empty
        /// ArrayList. Unlike the ReadPharmacy overloads, it reads ServiceLevel for every enrollment
        /// type and also fills Status and LastUpdate, the latter from LastModifiedDate.
        /// </summary>
        internal ArrayList ReadPharmacies(XmlNodeList Nodes)
        {
            ArrayList oList = null;
            try
            {
                oList = new ArrayList();
                if (Nodes != null)
                {
                    Pharmacy oPharmacy;
                    foreach (XmlNode oNode in Nodes)
                    {
                        oPharmacy = new Pharmacy();
                        oPharmacy.Address = ReadAddress(oNode["Address"]);
                        oPharmacy.PharmacyIDs = ReadIdentification(oNode["Identification"]);
                        oPharmacy.ContactNumbers = ReadContactNumbers(oNode["PhoneNumbers"]);
                        oPharmacy.EmailAddress = GetNodeText(oNode, "Email");
                        oPharmacy.StoreName = GetNodeText(oNode, "StoreName");
                        oPharmacy.PharmacistAgent = ReadName(oNode["PharmacistAgent"]);
                        oPharmacy.ServiceLevel = ReadTransactionSupport(oNode["TransactionSupport"]);
                        oPharmacy.Status = GetNodeText(oNode, "Status");
                        oPharmacy.LastUpdate = Utility.ConvertToDate(GetNodeText(oNode, "LastModifiedDate"));
                        oList.Add(oPharmacy);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oList;
        }

        /// <summary>
        /// Node is expected to be the response element whose child is Approved, Filled,
        /// PartialFill, ApprovedWithChanges, Denied or DeniedNewPrescriptionToFollow. Approved and
        /// Response test direct children, while ReasonCode and Note use XPath under XPathQuery, so
        /// the results agree only when XPathQuery addresses Node. For example, a Denied child with
        /// DenialReasonCode "AA" gives Approved false, Response eDENIED and ReasonCode "AA".
        /// </summary>
        internal ApprovalStatus ReadResponseStatus(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            ApprovalStatus oStatus = null;
            try
            {
                oStatus = new ApprovalStatus();
                if (Node != null)
                {
                    oStatus.Approved = ReadRxHistoryApproval(Node);
                    oStatus.ReasonCode = ReadRxHistoryReasonCode(Node, NSM, Alias, XPathQuery);
                    oStatus.Note = ReadRxHistoryReasonNote(Node, NSM, Alias, XPathQuery);
                    oStatus.Response = ReadAprovalResponse(Node);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oStatus;
        }

        /// <summary>
        /// Checks the children in a fixed order and returns at the first hit. Approved, Filled and
        /// PartialFill all map to eAPPROVED, and with none present the result is eDENIED. Node must
        /// not be null, which ReadResponseStatus guarantees.
        /// </summary>
        private enumSureScriptsRefillStatus ReadAprovalResponse(XmlNode Node)
        {
            if (Node["Approved"] != null)
                return enumSureScriptsRefillStatus.eAPPROVED;
            else if (Node["Filled"] != null)
                return enumSureScriptsRefillStatus.eAPPROVED;
            else if (Node["PartialFill"] != null)
                return enumSureScriptsRefillStatus.eAPPROVED;
            else if (Node["ApprovedWithChanges"] != null)
                return enumSureScriptsRefillStatus.eAPPROVED_WITH_CHANGES;
            else if (Node["Denied"] != null)
                return enumSureScriptsRefillStatus.eDENIED;
            else if (Node["DeniedNewPrescriptionToFollow"] != null)
                return enumSureScriptsRefillStatus.eDENIED_NEWRX_TO_FOLLOW;
            return enumSureScriptsRefillStatus.eDENIED;
        }

        /// <summary>
        /// True for the four outcomes that ReadAprovalResponse maps to eAPPROVED or
        /// eAPPROVED_WITH_CHANGES. Denied, DeniedNewPrescriptionToFollow or no outcome gives false.
        /// </summary>
        private bool ReadRxHistoryApproval(XmlNode Node)
        {
            if (Node["Approved"] != null || Node["Filled"] != null || Node["PartialFill"] != null || Node["ApprovedWithChanges"] != null)
                return true;
            return false;
        }

        /// <summary>
        /// Tries Approved, ApprovedWithChanges, Denied and Filled in that order. The first present
        /// element supplies ApprovalReasonCode, DenialReasonCode or, for Filled, its Note.
        /// PartialFill and DeniedNewPrescriptionToFollow fall through to string.Empty.
        /// </summary>
        private string ReadRxHistoryReasonCode(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Approved", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Approved", Alias), NSM), "ApprovalReasonCode");
            }
            else if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:ApprovedWithChanges", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:ApprovedWithChanges", Alias), NSM), "ApprovalReasonCode");
            }
            else if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Denied", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Denied", Alias), NSM), "DenialReasonCode");
            }
            else if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Filled", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Filled", Alias), NSM), "Note");
            }
            return string.Empty;
        }

        /// <summary>
        /// Tries Approved, Denied, Filled, ApprovedWithChanges and DeniedNewPrescriptionToFollow in
        /// that order. Approved, Filled and ApprovedWithChanges supply Note, and the two denials
        /// supply DenialReason. A PartialFill alone gives string.Empty.
        /// </summary>
        private string ReadRxHistoryReasonNote(XmlNode Node, XmlNamespaceManager NSM, string Alias, string XPathQuery)
        {
            if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Approved", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Approved", Alias), NSM), "Note");
            }
            else if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Denied", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Denied", Alias), NSM), "DenialReason");
            }
            else if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Filled", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:Filled", Alias), NSM), "Note");
            }
            else if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:ApprovedWithChanges", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:ApprovedWithChanges", Alias), NSM), "Note");
            }
            else if (Node != null && Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:DeniedNewPrescriptionToFollow", Alias), NSM) != null)
            {
                return GetNodeText(Node.SelectSingleNode(string.Format(XPathQuery + "/{0}:DeniedNewPrescriptionToFollow", Alias), NSM), "DenialReason");
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives other classes in the assembly the same lookup as GetNodeText: direct child only,
        /// and string.Empty when anything is missing.
        /// </summary>
        internal string ReadSingleNode(XmlNode Node, string NodeName)
        {
            return GetNodeText(Node, NodeName);
        }

        /// <summary>
        /// All five fields are direct children of Node; ActiveStartTime and ActiveEndTime pass
        /// through Utility.ConvertToDate. A null node returns a DirectoryInformation with its
        /// defaults.
        /// </summary>
        internal DirectoryInformation ReadDirectoryInfo(XmlNode Node,
                                                                XmlNamespaceManager nsm, string Alias, string MessageLocator)
        {
            DirectoryInformation oInfo = null;
            try
            {
                oInfo = new DirectoryInformation();
                if (Node != null)
                {
                    oInfo.PortalID = GetNodeText(Node, "PortalID");
                    oInfo.AccountID = GetNodeText(Node, "AccountID");
                    oInfo.ServiceLevel = GetNodeText(Node, "ServiceLevel");
                    oInfo.ActiveStartTime = Utility.ConvertToDate(GetNodeText(Node, "ActiveStartTime"));
                    oInfo.ActiveEndTime = Utility.ConvertToDate(GetNodeText(Node, "ActiveEndTime"));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oInfo;
        }

        /// <summary>
        /// Has no null check, because ReadSingleNode returns string.Empty for a null node; a
        /// missing status element gives empty Code, Description and DescriptionCode. It does not
        /// rethrow, so it returns whatever was built, which is null only if construction failed.
        /// </summary>
        internal MessageStatus ReadStatus(XmlNode Node)
        {
            MessageStatus oStatus = null;
            try
            {
                oStatus = new MessageStatus();
                oStatus.Code = ReadSingleNode(Node, "Code");
                oStatus.Description = ReadSingleNode(Node, "Description");
                oStatus.DescriptionCode = ReadSingleNode(Node, "DescriptionCode");
            }
            catch (Exception)
            {
            }
            return oStatus;
        }
    }
}
