/*
 * Defines a set of internal classes that work through shared interfaces. FDE is an element whose
 * length, unit and kind values are built from its attributes on first read and then cached, and it
 * passes viewport and feature queries to helper objects made in its constructor. HDE and JDE split
 * attribute text into string lists when first asked, and HDE drops a cached list when its
 * attribute changes. NDE wraps an attribute or style value as a BBE length and resolves
 * percentages against a viewport. The event classes (QDE, SDE, TDE), style-sheet classes (UDE,
 * VDE) and value classes (ODE, WDE) are filled in by constructors or init methods. FEE walks a
 * source directory tree and writes converted files into a matching target tree.
 */
using System;
using System.Security.Permissions;
namespace A
{
    /// <summary>
    /// Every cached field below starts null and is filled on first read of its property. Only
    /// kindValue is reset, by ZL and AM, so the other lengths and the units value keep what they
    /// first read from the attributes.
    /// </summary>
    internal sealed class FDE : NSD, EDE, KSD, JSD, ISD, CSD, BSD, SSD, TSD, MSD, CTD
    {
/// <summary>
/// Holds the UYD built on first read of SL, with direction KDE.B.
/// </summary>
private TYD xLength;

private TYD yLength;

/// <summary>
/// Holds the AOE built on first read of UL. It is never cleared, so a later attribute change is not
/// seen.
/// </summary>
private LGE unitsValue;

private TYD widthLength;

private TYD heightLength;

/// <summary>
/// Holds the AOE built on first read of XL. It is set to null whenever the attribute it depends on
/// is rewritten.
/// </summary>
private LGE kindValue;

/// <summary>
/// Public and writable. AM assigns it directly, and YL builds it only when it is still null.
/// </summary>
public MFE AC;

private UAE viewportHelper;

private VAE featureHelper;
/// <summary>
/// The helpers get this element as their owner, so MG, NG and YF work as soon as construction
/// finishes.
/// </summary>
public FDE(string prefix, string localName, string namespaceUri, YEE document) : 
                base(prefix, localName, namespaceUri, document)
        {
            this.featureHelper = new VAE(this);
            this.viewportHelper = new UAE(this);
        }
public override bool IF
        {
            get
            {
                return false;
            }
        }
public override CEE JF
        {
            get
            {
                return CEE.H;
            }
        }
        
        /// <summary>
        /// Writes the marker value YOE.B(275) into the attribute that XL reads, so the next XL read
        /// yields 1. AC is left as it is, so a value YL built earlier stays in place.
        /// </summary>
        public void ZL()
        {
            // Clearing the cache first makes XL read the attribute again instead of returning the
            // old kind.
            this.kindValue = null;
            base.SetAttribute(YOE.B(15349), YOE.B(275));
        }
        
        /// <summary>
        /// Stores the reference's F text in the attribute that XL tests, and replaces AC with a GIE
        /// built from the reference, so YL returns it without rebuilding.
        /// </summary>
        public void AM(LBE reference)
        {
            this.kindValue = null;
            // Dereferences reference without a check, so a null argument throws here, after
            // kindValue has already been cleared.
            base.SetAttribute(YOE.B(15349), reference.F);
            this.AC = new GIE(reference);
        }
/// <summary>
/// Builds its length with direction KDE.B and default text YOE.B(837). TL uses the same default but
/// direction KDE.A.
/// </summary>
public TYD SL
        {
            get
            {
                if (this.xLength == null)
                {
                    this.xLength = new UYD(this, YOE.B(15362), KDE.B, YOE.B(837));
                }
                return this.xLength;
            }
        }
public TYD TL
        {
            get
            {
                if (this.yLength == null)
                {
                    this.yLength = new UYD(this, YOE.B(15371), KDE.A, YOE.B(837));
                }
                return this.yLength;
            }
        }
public LGE UL
        {
            get
            {
                if (this.unitsValue == null)
                {
                    // DGE.A is the result when the attribute is absent or holds any value other
                    // than the two tested below.
                    DGE units = DGE.A;
                    string text;
                    if ((text = this.GetAttribute(YOE.B(15380))) != null)
                    {
                        if (text == YOE.B(15403))
                        {
                            units = DGE.B;
                        }
                        else if (text == "" || text == YOE.B(15432))
                        {
                            units = DGE.C;
                        }
                    }
                    // The enum is stored as its ushort number inside an AOE.
                    this.unitsValue = new AOE((ushort)units);
                }
                return this.unitsValue;
            }
        }
/// <summary>
/// VL and WL share the default text YOE.B(15478) and differ only in direction (KDE.B or KDE.A), the
/// same split as SL and TL.
/// </summary>
public TYD VL
        {
            get
            {
                if (this.widthLength == null)
                {
                    this.widthLength = new UYD(this, YOE.B(15455), KDE.B, YOE.B(15478));
                }
                return this.widthLength;
            }
        }
public TYD WL
        {
            get
            {
                if (this.heightLength == null)
                {
                    this.heightLength = new UYD(this, YOE.B(15481), KDE.A, YOE.B(15478));
                }
                return this.heightLength;
            }
        }
public LGE XL
        {
            get
            {
                // The kind is 1 only when the attribute text equals YOE.B(275) exactly; any other
                // text, and a missing attribute, gives 2.
                if (this.kindValue == null)
                {
                    if (this.GetAttribute(YOE.B(15349)) == YOE.B(275))
                    {
                        this.kindValue = new AOE(1);
                    }
                    else
                    {
                        this.kindValue = new AOE(2);
                    }
                }
                return this.kindValue;
            }
        }
public MFE YL
        {
            get
            {
                if (this.AC == null)
                {
                    // Compares the number held in XL with EGE.C. On a match, the attribute text
                    // becomes the GIE's first argument; otherwise both arguments are the default
                    // YOE.B(837).
                    if (this.XL.D.Equals(EGE.C))
                    {
                        this.AC = new GIE(this.GetAttribute(YOE.B(15349)), YOE.B(837));
                    }
                    else
                    {
                        this.AC = new GIE(YOE.B(837), YOE.B(837));
                    }
                }
                return this.AC;
            }
        }
public BZD MG
        {
            get
            {
                // Delegates to the UAE made in the constructor. NDE reads this value through the
                // CTD interface to size percentages.
                return this.viewportHelper.MG;
            }
        }
public RWD NG
        {
            get
            {
                return this.viewportHelper.NG;
            }
        }
public VYD YF
        {
            get
            {
                return this.featureHelper.D;
            }
        }
    }
    
    
    /// <summary>
    /// Gives lazy, cached access to three string lists read from the owner's attributes. It
    /// subscribes to the owner's change event in its constructor so that a cache is dropped and
    /// rebuilt when its attribute changes.
    /// </summary>
    internal sealed class HDE : RSD
    {
private LSD owner;

private IDE requiredFeatures;

private IDE requiredExtensions;

private IDE systemLanguage;
public HDE(LSD owner)
        {
            this.owner = owner;
            // The subscription ties this object to the owner's event for the owner's lifetime.
            // Without it, the cached lists would keep stale attribute text.
            this.owner.D += new COE(this.OnAttributeChanged);
        }
/// <summary>
/// A single shared empty list, returned whenever an attribute is absent. Its mutators do nothing,
/// so sharing it across all HDE instances cannot leak entries between owners.
/// </summary>
private static readonly HDE.EmptyList EmptyInstance = new HDE.EmptyList();
/// <summary>
/// An absent attribute gives the shared empty list rather than null. A present attribute, even an
/// empty one, is parsed by JDE, which yields one empty entry for blank text.
/// </summary>
public IDE UF
        {
            get
            {
                if (this.requiredFeatures == null)
                {
                    if (this.owner.HasAttribute(YOE.B(15506)))
                    {
                        this.requiredFeatures = new JDE(this.owner.GetAttribute(YOE.B(15506)));
                    }
                    else
                    {
                        this.requiredFeatures = HDE.EmptyInstance;
                    }
                }
                return this.requiredFeatures;
            }
        }
public IDE VF
        {
            get
            {
                if (this.requiredExtensions == null)
                {
                    if (this.owner.HasAttribute(YOE.B(15539)))
                    {
                        this.requiredExtensions = new JDE(this.owner.GetAttribute(YOE.B(15539)));
                    }
                    else
                    {
                        this.requiredExtensions = HDE.EmptyInstance;
                    }
                }
                return this.requiredExtensions;
            }
        }
public IDE WF
        {
            get
            {
                if (this.systemLanguage == null)
                {
                    if (this.owner.HasAttribute(YOE.B(15576)))
                    {
                        this.systemLanguage = new JDE(this.owner.GetAttribute(YOE.B(15576)));
                    }
                    else
                    {
                        this.systemLanguage = HDE.EmptyInstance;
                    }
                }
                return this.systemLanguage;
            }
        }
        
        /// <summary>
        /// Scans VF by index from 0 to H minus 1 and returns true on the first entry equal to
        /// extension (ordinal string equality). With an absent attribute, H is 0 and the result is
        /// false.
        /// </summary>
        public bool XF(string extension)
        {
            bool found = false;
            uint index = 0u;
            // VF is read again on each pass, but it returns the cached list, so the list is parsed
            // only once unless the attribute changes mid-loop.
            while (index < this.VF.H)
            {
                if (this.VF.K(index) == extension)
                {
                    found = true;
                    break;
                }
                index++;
            }
            return found;
        }
        
        /// <summary>
        /// Resets a cached list to null so that the next property read parses the new attribute
        /// text. Only attributes with an empty namespace URI are matched, and other names are
        /// ignored.
        /// </summary>
        private void OnAttributeChanged(object sender, System.Xml.XmlNodeChangedEventArgs args)
        {
            System.Xml.XmlAttribute attribute = (sender as System.Xml.XmlAttribute);
            if (attribute.NamespaceURI.Length == 0)
            {
                string name = attribute.LocalName;
                if (name == YOE.B(15506))
                {
                    this.requiredFeatures = null;
                }
                else if (name == YOE.B(15539))
                {
                    this.requiredExtensions = null;
                }
                else if (name == YOE.B(15576))
                {
                    this.systemLanguage = null;
                }
            }
        }
        
        
        private sealed class EmptyList : IDE
        {
public EmptyList()
            {
            }
public uint H
            {
                get
                {
                    return 0u;
                }
            }
            
            public void I()
            {
            }
            
            public string J(string item)
            {
                return null;
            }
            
            public string K(uint index)
            {
                return null;
            }
            
            public string L(string item, uint index)
            {
                return null;
            }
            
            public string M(string item, uint index)
            {
                return null;
            }
            
            public string N(uint index)
            {
                return null;
            }
            
            public string O(string item)
            {
                return null;
            }
            
            public void P(string text)
            {
            }
            
            public System.Collections.Generic.IEnumerator<string> GetEnumerator()
            {
                return new System.Collections.Generic.List<string>().GetEnumerator();
            }
            
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new System.Collections.Generic.List<string>().GetEnumerator();
            }
        }
    }
    
    /// <summary>
    /// A string list filled by P from one attribute text.
    /// </summary>
    internal sealed class JDE : PAE<string>, IDE
    {
public JDE()
        {
        }
public JDE(string text)
        {
            this.P(text);
        }
        
        /// <summary>
        /// Clears the list, then fills it from text. Null leaves it empty. Text that is blank after
        /// trimming yields a single empty-string entry, so for example "  " gives a count of 1.
        /// Otherwise the trimmed text is split with the YOE.B(13252) regex, and every token is
        /// added in order.
        /// </summary>
        public void P(string text)
        {
            // Clearing first makes P a full replacement, so repeated calls never pile up entries.
            this.I();
            if (text != null)
            {
                text = text.Trim();
                if (text.Length > 0)
                {
                    System.Text.RegularExpressions.Regex splitter = new System.Text.RegularExpressions.Regex(YOE.B(13252));
                    foreach (string token in splitter.Split(text))
                    {
                        // A zero-length token from the split throws DomException with code CBE.L.
                        // The entries added before it stay in the list, because the clear has
                        // already happened.
                        if (token.Length == 0)
                        {
                            throw new SharpVectors.Dom.DomException(CBE.L);
                        }
                        this.O(token);
                    }
                    return;
                }
                this.O(string.Empty);
            }
        }
    }
    
    /// <summary>
    /// Wraps one named value as a BBE length tied to an owner and a direction. The length comes
    /// from the owner's attribute, its style, or text passed in, with defaultText used when the
    /// text is empty.
    /// </summary>
    internal sealed class NDE : MDE
    {
private string defaultText;

private string attributeName;

private LDE source;

private LSD owner;

private KDE direction;

private BBE length;
/// <summary>
/// Only source LDE.B or value 0 reads the length right away. LDE.C, which the chained constructors
/// below pass, leaves length unset so that they can build it from their own value.
/// </summary>
public NDE(LSD owner, string name, LDE source, KDE direction, string defaultValue)
        {
            this.owner = owner;
            this.attributeName = name;
            this.direction = direction;
            this.defaultText = defaultValue;
            this.source = source;
            if (((this.source == LDE.B) || ((int)this.source == 0)))
            {
                this.ReadLength();
            }
        }
public NDE(LSD owner, string name, KDE direction, string value) : 
                this(owner, name, direction, value, string.Empty)
        {
        }
/// <summary>
/// Empty or null value falls back to defaultValue, then to "", and the text goes through YFE.G
/// before parsing. For example, value "" with default "5" parses "5".
/// </summary>
public NDE(LSD owner, string name, KDE direction, string value, string defaultValue) : 
                this(owner, name, LDE.C, direction, defaultValue)
        {
            if (string.IsNullOrEmpty(value))
            {
                value = ((defaultValue != null) ? defaultValue : string.Empty);
            }
            value = YFE.G(value);
            this.length = new BBE(new ABE(value, false), name, owner);
        }
/// <summary>
/// Has no default text, so a null value becomes "" before YFE.G and parsing. defaultText stays
/// null.
/// </summary>
public NDE(string name, string value, LSD owner, KDE direction)
        {
            this.owner = owner;
            this.attributeName = name;
            this.direction = direction;
            if (value == null)
            {
                value = string.Empty;
            }
            value = YFE.G(value);
            this.length = new BBE(new ABE(value, false), name, owner);
        }
public NDE(string name, string value, string defaultValue, LSD owner, KDE direction)
        {
            this.owner = owner;
            this.attributeName = name;
            this.direction = direction;
            this.defaultText = defaultValue;
            if (string.IsNullOrEmpty(value))
            {
                value = ((defaultValue != null) ? defaultValue : string.Empty);
            }
            value = YFE.G(value);
            this.length = new BBE(new ABE(value, false), name, owner);
        }
/// <summary>
/// Takes its text from owner.DQ(name) instead of the attribute, with the same fallback to
/// defaultValue and then "".
/// </summary>
public NDE(string name, NSD owner, KDE direction, string defaultValue)
        {
            this.owner = owner;
            this.attributeName = name;
            this.direction = direction;
            this.defaultText = defaultValue;
            string text = owner.DQ(name);
            if (string.IsNullOrEmpty(text))
            {
                text = ((defaultValue != null) ? defaultValue : string.Empty);
            }
            text = YFE.G(text);
            this.length = new BBE(new ABE(text, false), name, owner);
        }
private static System.Text.RegularExpressions.Regex Pattern = new System.Text.RegularExpressions.Regex(string.Concat(NVD.B, YOE.B(6420)));
public string N
        {
            get
            {
                return this.attributeName;
            }
        }
/// <summary>
/// Reports the unit kind of the underlying BBE by casting its VIE unit number to UHE.
/// </summary>
public UHE H
        {
            get
            {
                return ((UHE)(int)this.length.SB);
            }
        }
/// <summary>
/// Resolves the length to a plain number. Absolute kinds B and D through K are converted to VIE.F.
/// Kind C is a percentage: it becomes a fraction when the owner is a ZIE, and otherwise scales by
/// the owner's viewport size. Kind A throws. Any kind not listed leaves 0.
/// </summary>
public double I
        {
            get
            {
                double result = 0d;
                switch (this.H)
                {
                    case UHE.B:
                    case UHE.D:
                    case UHE.E:
                    case UHE.F:
                    case UHE.G:
                    case UHE.H:
                    case UHE.I:
                    case UHE.J:
                    case UHE.K:
                        // All the listed kinds share one conversion, so they differ only in how
                        // BBE maps each unit to VIE.F.
                        result = this.length.UB(VIE.F);
                        break;
                    case UHE.C:
                        double percent = this.length.UB(VIE.C);
                        if ((this.owner is ZIE))
                        {
                            // With a ZIE owner the percentage is not sized against anything. For
                            // example, 50 becomes 0.5.
                            result = (percent / 100d);
                        }
                        else
                        {
                            double width = 0d;
                            double height = 0d;
                            // The viewport size comes from owner.HF when it exists, and otherwise
                            // from owner.SP.QK. Note that width reads L and height reads K in the
                            // fallback.
                            if ((this.owner.HF != null))
                            {
                                CTD viewport = ((CTD)(object)this.owner.HF);
                                width = viewport.MG.D.H;
                                height = viewport.MG.D.I;
                            }
                            else
                            {
                                width = this.owner.SP.QK.L;
                                height = this.owner.SP.QK.K;
                            }
                            if ((this.direction == KDE.B))
                            {
                                result = ((percent * width) / 100d);
                            }
                            else
                            {
                                if (((int)this.direction == 0))
                                {
                                    result = ((percent * height) / 100d);
                                }
                                else
                                {
                                    // Any direction other than KDE.B or 0 uses the diagonal
                                    // divided by √2. For example, width 300 and height 400 give
                                    // √250000 = 500, divided by 1.4142 gives about 353.55, and at
                                    // 50 percent the result is about 176.78.
                                    result = ((System.Math.Sqrt(((width * width) + (height * height))) / System.Math.Sqrt(2d)) * (percent / 100d));
                                }
                            }
                        }
                        break;
                    case UHE.A:
                        throw new SharpVectors.Dom.Svg.SvgException(WIE.B, YOE.B(15605));
                }
                if (double.IsNaN(result))
                {
                    // A NaN from any branch is replaced by 10 instead of being passed on.
                    result = 10d;
                }
                return result;
            }
            // Writes the value as VIE.F, then calls M with the previous unit so that the stored
            // length is converted back and keeps its original unit kind. Without the second step,
            // the unit would change to VIE.F after every set.
            set
            {
                // Captured before TB, because TB changes SB to VIE.F.
                VIE unitType = this.length.SB;
                this.length.TB(VIE.F, value);
                this.M(((UHE)unitType));
            }
        }
/// <summary>
/// Reads and writes the value in whatever unit the length currently has, without converting it.
/// </summary>
public double J
        {
            get
            {
                return this.length.UB(this.length.SB);
            }
            set
            {
                this.length.TB(this.length.SB, value);
            }
        }
/// <summary>
/// The setter replaces the whole BBE, parsing the new text with an empty name. It skips the YFE.G
/// step that the constructors apply.
/// </summary>
public string K
        {
            get
            {
                return this.length.EB;
            }
            set
            {
                this.length = new BBE(new ABE(value, false), "", this.owner);
            }
        }
        
        public void L(UHE unitType, double value)
        {
            this.length.TB(((VIE)unitType), value);
        }
        
        /// <summary>
        /// Reads the value in unitType and stores it back in that unit, which converts the stored
        /// length to that unit.
        /// </summary>
        public void M(UHE unitType)
        {
            double value = this.length.UB(((VIE)unitType));
            this.length.TB(((VIE)unitType), value);
        }
        
        /// <summary>
        /// Source value 0 takes the length from the owner's style, looked up by attribute name. A
        /// style value that is missing or not an ABE throws DomException. Any other source reads
        /// the attribute, using the same default fallback and YFE.G step as the constructors.
        /// </summary>
        private void ReadLength()
        {
            KTD style;
            ABE cssValue;
            if (((int)this.source == 0))
            {
                style = this.owner.WE(string.Empty);
                cssValue = (style.K(this.attributeName) as ABE);
                if ((cssValue != null))
                {
                    this.length = new BBE(cssValue, this.attributeName, this.owner);
                    return;
                }
                throw new SharpVectors.Dom.DomException(CBE.L, YOE.B(15636));
            }
            string text = this.owner.GetAttribute(this.attributeName);
            if (string.IsNullOrEmpty(text))
            {
                text = ((this.defaultText != null) ? this.defaultText : string.Empty);
            }
            text = YFE.G(text);
            this.length = new BBE(new ABE(text, false), this.attributeName, this.owner);
        }
    }
    
    /// <summary>
    /// Keeps a number parsed from text by YFE.H together with an unchanged copy of the first value.
    /// </summary>
    internal sealed class ODE : CUD
    {
private double value;

private double originalValue;
/// <summary>
/// Both fields start equal. After that, only C can change, and D keeps the first parsed value.
/// </summary>
public ODE(string text)
        {
            this.value = YFE.H(text);
            this.originalValue = this.value;
        }
public double C
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
public double D
        {
            get
            {
                return this.originalValue;
            }
        }
    }
    
    
    /// <summary>
    /// A significant-whitespace XML node that can act as an event target. Each DSD and ESD member
    /// forwards to a JME created for this node, and changing Value notifies the owning SEE
    /// document.
    /// </summary>
    internal class PDE : System.Xml.XmlSignificantWhitespace, CSD, BSD, ESD, DSD
    {
private JME eventTarget;
public PDE(string data, SEE document) : 
                base(data, document)
        {
            // Created in the constructor, so every explicit interface member below can forward to
            // it without a null check.
            this.eventTarget = new JME(this);
        }
        
        void DSD.FE(string type, FZD listener, bool useCapture)
        {
            this.eventTarget.FE(type, listener, useCapture);
        }
        
        void DSD.GE(string type, FZD listener, bool useCapture)
        {
            this.eventTarget.GE(type, listener, useCapture);
        }
        
        bool DSD.HE(DZD evt)
        {
            return this.eventTarget.HE(evt);
        }
        
        void DSD.IE(string namespaceUri, string type, FZD listener, bool useCapture, object group)
        {
            this.eventTarget.IE(namespaceUri, type, listener, useCapture, group);
        }
        
        void DSD.JE(string namespaceUri, string type, FZD listener, bool useCapture)
        {
            this.eventTarget.JE(namespaceUri, type, listener, useCapture);
        }
        
        bool DSD.KE(string namespaceUri, string type)
        {
            return this.eventTarget.KE(namespaceUri, type);
        }
        
        bool DSD.LE(string namespaceUri, string type)
        {
            return this.eventTarget.LE(namespaceUri, type);
        }
public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // The base value is stored before document.IM runs, so the document sees the new
                // text. Nodes whose owner is not an SEE get no notification.
                base.Value = value;
                SEE document = (this.OwnerDocument as SEE);
                if (document != null)
                {
                    document.IM(this);
                }
            }
        }
        
        void ESD.ME(DZD evt)
        {
            this.eventTarget.ME(evt);
        }
    }
    
    
    /// <summary>
    /// An event carrying a view and a long detail. The parameterised constructors call YB or ZB,
    /// which first run the base init (TB or its namespaced form UB) and then store the two extra
    /// fields.
    /// </summary>
    internal class QDE : XAE, EZD, DZD
    {
private HOE view;

private long detail;
public QDE()
        {
        }
public QDE(string eventType, bool canBubble, bool cancelable, HOE view, long detail)
        {
            this.YB(eventType, canBubble, cancelable, view, detail);
        }
public QDE(string namespaceUri, string eventType, bool canBubble, bool cancelable, HOE view, long detail)
        {
            this.ZB(namespaceUri, eventType, canBubble, cancelable, view, detail);
        }
public HOE WB
        {
            get
            {
                return this.view;
            }
        }
public long XB
        {
            get
            {
                return this.detail;
            }
        }
        
        /// <summary>
        /// TB receives the type and flags, and this method then sets view and detail. Calling it
        /// again re-initialises the same event object.
        /// </summary>
        public void YB(string eventType, bool canBubble, bool cancelable, HOE view, long detail)
        {
            this.TB(eventType, canBubble, cancelable);
            this.view = view;
            this.detail = detail;
        }
        
        public void ZB(string namespaceUri, string eventType, bool canBubble, bool cancelable, HOE view, long detail)
        {
            this.UB(namespaceUri, eventType, canBubble, cancelable);
            this.view = view;
            this.detail = detail;
        }
    }
    
    
    /// <summary>
    /// An event that adds a string of data. KC and LC call the base TB or UB directly and write
    /// this class's own view field.
    /// </summary>
    internal class SDE : QDE, RDE
    {
private HOE view;

private string data;
public SDE()
        {
        }
public SDE(string eventType, bool canBubble, bool cancelable, HOE view, string data)
        {
            this.KC(eventType, canBubble, cancelable, view, data);
        }
public SDE(string namespaceUri, string eventType, bool canBubble, bool cancelable, HOE view, string data)
        {
            this.LC(namespaceUri, eventType, canBubble, cancelable, view, data);
        }
public string JC
        {
            get
            {
                return this.data;
            }
        }
        
        public void KC(string eventType, bool canBubble, bool cancelable, HOE view, string data)
        {
            this.TB(eventType, canBubble, cancelable);
            this.view = view;
            this.data = data;
        }
        
        public void LC(string namespaceUri, string eventType, bool canBubble, bool cancelable, HOE view, string data)
        {
            this.UB(namespaceUri, eventType, canBubble, cancelable);
            this.view = view;
            this.data = data;
        }
    }
    
    
    /// <summary>
    /// A keyboard-style event carrying a key identifier, a location and five modifier flags. HC and
    /// IC reuse QDE's init with detail fixed at 0 and then store the extra values.
    /// </summary>
    internal class TDE : QDE, MBE
    {
private string keyIdentifier;

private QJE keyLocation;

private bool ctrlKey;

private bool shiftKey;

private bool altKey;

private bool metaKey;

private bool altGraphKey;
public TDE()
        {
        }
public TDE(string eventType, bool canBubble, bool cancelable, HOE view, string keyIdentifier, QJE keyLocation, bool ctrlKey, bool shiftKey, bool altKey, bool metaKey, bool altGraphKey)
        {
            this.HC(eventType, canBubble, cancelable, view, keyIdentifier, keyLocation, ctrlKey, shiftKey, altKey, metaKey, altGraphKey);
        }
public TDE(string namespaceUri, string eventType, bool canBubble, bool cancelable, HOE view, string keyIdentifier, QJE keyLocation, bool ctrlKey, bool shiftKey, bool altKey, bool metaKey, bool altGraphKey)
        {
            this.IC(namespaceUri, eventType, canBubble, cancelable, view, keyIdentifier, keyLocation, ctrlKey, shiftKey, altKey, metaKey, altGraphKey);
        }
public string AC
        {
            get
            {
                return this.keyIdentifier;
            }
        }
public QJE BC
        {
            get
            {
                return this.keyLocation;
            }
        }
public bool CC
        {
            get
            {
                return this.ctrlKey;
            }
        }
public bool DC
        {
            get
            {
                return this.shiftKey;
            }
        }
public bool EC
        {
            get
            {
                return this.altKey;
            }
        }
public bool FC
        {
            get
            {
                return this.metaKey;
            }
        }
public bool GC
        {
            get
            {
                return this.altGraphKey;
            }
        }
        
        public void HC(string eventType, bool canBubble, bool cancelable, HOE view, string keyIdentifier, QJE keyLocation, bool ctrlKey, bool shiftKey, bool altKey, bool metaKey, bool altGraphKey)
        {
            // Detail is always 0 for this event type, whatever the caller passes elsewhere.
            this.YB(eventType, canBubble, cancelable, view, 0L);
            this.keyIdentifier = keyIdentifier;
            this.keyLocation = keyLocation;
            this.ctrlKey = ctrlKey;
            this.shiftKey = shiftKey;
            this.altKey = altKey;
            this.metaKey = metaKey;
            this.altGraphKey = altGraphKey;
        }
        
        public void IC(string namespaceUri, string eventType, bool canBubble, bool cancelable, HOE view, string keyIdentifier, QJE keyLocation, bool ctrlKey, bool shiftKey, bool altKey, bool metaKey, bool altGraphKey)
        {
            this.ZB(namespaceUri, eventType, canBubble, cancelable, view, 0L);
            this.keyIdentifier = keyIdentifier;
            this.keyLocation = keyLocation;
            this.ctrlKey = ctrlKey;
            this.shiftKey = shiftKey;
            this.altKey = altKey;
            this.metaKey = metaKey;
            this.altGraphKey = altGraphKey;
        }
    }
    
    
    /// <summary>
    /// A style-sheet record with media, title, href and type, built from a processing instruction,
    /// an element, or explicit values. The sheet text is read from the owner element or fetched
    /// from href on first use.
    /// </summary>
    internal class UDE : KXD
    {
private bool loaded;

private bool loadSucceeded;

private MME media;

private string title;

private string href;

private KXD parentSheet;

private System.Xml.XmlNode ownerNode;

private bool disabled;

private string type;

private string text;
/// <summary>
/// Empty or null media gives an empty MME. Title, href and type start as "" so the getters never
/// return null after this constructor.
/// </summary>
protected UDE(string media)
        {
            this.title = string.Empty;
            this.href = string.Empty;
            this.type = string.Empty;
            if (string.IsNullOrEmpty(media))
            {
                this.media = new MME();
            }
            else
            {
                this.media = new MME(media);
            }
        }
/// <summary>
/// Scans the instruction data with a regex and takes each match's two named groups as a name and a
/// value. Four names are recognised, and for each one the last match wins. Unknown names are
/// skipped.
/// </summary>
public UDE(System.Xml.XmlProcessingInstruction instruction) : 
                this(string.Empty)
        {
            System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(YOE.B(15673));
            System.Text.RegularExpressions.Match match = pattern.Match(instruction.Data);
            for (
            ; match.Success; 
            match = match.NextMatch())
            {
                string name = match.Groups[YOE.B(1933)].Value;
                string value = match.Groups[YOE.B(1942)].Value;
                if (name == YOE.B(15754))
                {
                    this.href = value;
                }
                else if (name == YOE.B(7898))
                {
                    this.type = value;
                }
                else if (name == YOE.B(212))
                {
                    this.title = value;
                }
                else if (name == YOE.B(15763))
                {
                    this.media = new MME(value);
                }
            }
            this.ownerNode = instruction;
        }
/// <summary>
/// Copies up to four attributes from the element when present. An absent attribute keeps the "" or
/// empty-media defaults set by the chained constructor.
/// </summary>
public UDE(System.Xml.XmlElement element) : 
                this(string.Empty)
        {
            if (element.HasAttribute(YOE.B(15754)))
            {
                this.href = element.Attributes[YOE.B(15754)].Value;
            }
            if (element.HasAttribute(YOE.B(7898)))
            {
                this.type = element.Attributes[YOE.B(7898)].Value;
            }
            if (element.HasAttribute(YOE.B(212)))
            {
                this.title = element.Attributes[YOE.B(212)].Value;
            }
            if (element.HasAttribute(YOE.B(15763)))
            {
                this.media = new MME(element.Attributes[YOE.B(15763)].Value);
            }
            this.ownerNode = element;
        }
public UDE(System.Xml.XmlNode ownerNode, string href, string type, string title, string media) : 
                this(media)
        {
            this.ownerNode = ownerNode;
            this.href = href;
            this.type = type;
            this.title = title;
        }
/// <summary>
/// An element owner returns its inner text directly and never fetches anything. Otherwise the first
/// read calls CB, and later reads reuse the fetched text, or "" if the fetch failed.
/// </summary>
internal string AB
        {
            get
            {
                if ((this.S is System.Xml.XmlElement))
                {
                    return this.S.InnerText;
                }
                if ((this.loaded == false))
                {
                    this.CB();
                }
                if (this.loadSucceeded)
                {
                    return this.text;
                }
                return string.Empty;
            }
        }
        
        protected internal virtual void V(System.Xml.XmlElement element, string pseudoElement, MME mediaList, MTD declaration)
        {
        }
        
        /// <summary>
        /// Walks up the parent chain until it finds a sheet with an owner node. R is cast to UDE,
        /// so a parent of another type, or a null parent at the top, throws.
        /// </summary>
        internal System.Xml.XmlNode BB()
        {
            if ((this.S != null))
            {
                return this.S;
            }
            return ((UDE)(object)this.R).BB();
        }
        
        /// <summary>
        /// Fetches the text at DB and records success. Any failure is caught and leaves
        /// loadSucceeded false and text empty. Because loaded is set before the attempt, a failed
        /// fetch is not retried by AB.
        /// </summary>
        internal void CB()
        {
            // DB is evaluated before loaded is set, so an InvalidDataException from DB leaves
            // loaded false, and the next AB call tries again.
            System.Net.WebRequest request = new SharpVectors.Net.ExtendedHttpWebRequest(this.DB);
            this.loaded = true;
            try
            {
                System.Net.WebResponse response = request.GetResponse();
                this.loadSucceeded = true;
                // Reads with the default encoding but lets the StreamReader detect a byte-order
                // mark.
                System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.Default, true);
                this.text = reader.ReadToEnd();
                reader.Close();
            }
            catch
            {
                this.loadSucceeded = false;
                this.text = string.Empty;
            }
        }
public LME O
        {
            get
            {
                return this.media;
            }
        }
public string P
        {
            get
            {
                return this.title;
            }
        }
public string Q
        {
            get
            {
                return this.href;
            }
        }
/// <summary>
/// Resolves href against the owner node's BaseURI. With no owner node or a null BaseURI this throws
/// InvalidDataException instead of returning null. A relative BaseURI makes the Uri constructor
/// throw.
/// </summary>
public System.Uri DB
        {
            get
            {
                System.Uri address = null;
                if ((this.ownerNode != null))
                {
                    if ((this.ownerNode.BaseURI != null))
                    {
                        address = new System.Uri(new System.Uri(this.ownerNode.BaseURI), this.Q);
                    }
                }
                if ((address == null))
                {
                    throw new System.IO.InvalidDataException();
                }
                return address;
            }
        }
public KXD R
        {
            get
            {
                return this.parentSheet;
            }
            set
            {
                this.parentSheet = value;
            }
        }
public System.Xml.XmlNode S
        {
            get
            {
                return this.ownerNode;
            }
        }
public bool T
        {
            get
            {
                return this.disabled;
            }
            set
            {
                this.disabled = value;
            }
        }
public string U
        {
            get
            {
                return this.type;
            }
        }
    }
    
    
    /// <summary>
    /// A style rule made of a selector list and a declaration body. KB parses it from the front of
    /// a text buffer, and X applies the body to an element when one of the selectors matches.
    /// </summary>
    internal class VDE : HTD, OXD, GTD
    {
internal static string H;

internal static string I;

internal static string J;

private static string WrappedPattern;

private static System.Text.RegularExpressions.Regex Matcher;

private GNE[] selectors;

private LTD body;
/// <summary>
/// Each capture of the YOE.B(15815) group becomes one selector after trimming and the base IB step.
/// Captures that end up empty are dropped, so the array can be shorter than the capture count.
/// </summary>
internal VDE(System.Text.RegularExpressions.Match match, object owner, bool flag, System.Collections.Generic.IList<string> names, HNE context) : 
                base(owner, flag, names, context)
        {
            System.Text.RegularExpressions.Group inputs = match.Groups[YOE.B(15815)];
            int count = inputs.Captures.Count;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            for (int i = 0; (i < count); i++)
            {
                string text = base.IB(inputs.Captures[i].Value.Trim());
                if ((text.Length > 0))
                {
                    list.Add(new GNE(text));
                }
            }
            this.selectors = ((GNE[])list.ToArray(typeof(GNE)));
        }
static VDE()
        {
            VDE.H = YOE.B(15832);
            VDE.I = YOE.B(15887) + VDE.H + YOE.B(15912);
            string[] parts = new string[7];
            parts[0] = YOE.B(16062);
            parts[1] = VDE.H;
            parts[2] = YOE.B(16075);
            parts[3] = VDE.H;
            parts[4] = YOE.B(16359);
            parts[5] = VDE.I;
            parts[6] = YOE.B(16438);
            VDE.J = string.Concat(parts);
            VDE.WrappedPattern = YOE.B(16696) + VDE.J + YOE.B(16727);
            VDE.Matcher = new System.Text.RegularExpressions.Regex(VDE.WrappedPattern);
        }
        
        /// <summary>
        /// Tries the rule pattern on text. On a non-empty match it builds the rule, cuts
        /// match.Length characters off the front of text, and lets LTD parse the body from what
        /// remains, advancing text through ref. A failed or empty match returns null and leaves
        /// text unchanged.
        /// </summary>
        internal static HTD KB(ref string text, object owner, bool flag, System.Collections.Generic.IList<string> names, HNE context)
        {
            System.Text.RegularExpressions.Match match = VDE.Matcher.Match(text);
            if (match.Success)
            {
                if ((match.Length > 0))
                {
                    VDE rule = new VDE(match, owner, flag, names, context);
                    // The cut counts from index 0, so it lines up with the match only when the
                    // match begins at the start of text.
                    text = text.Substring(match.Length);
                    rule.body = new LTD(ref text, rule, flag, context);
                    return rule;
                }
            }
            return null;
        }
        
        protected internal override void X(System.Xml.XmlElement element, string pseudoElement, MME mediaList, MTD declaration)
        {
            System.Xml.XPath.XPathNavigator navigator = element.CreateNavigator();
            foreach (GNE selector in this.selectors)
            {
                if ((selector != null))
                {
                    if (selector.V(navigator))
                    {
                        ((LTD)(this.Y)).S(declaration, selector.I);
                        return;
                    }
                }
            }
            return;
        }
/// <summary>
/// Appends each selector's C followed by the YOE.B(4818) text, then removes only the final
/// character of the result. With no selectors, the joined text is empty and Substring(0, -1) throws
/// ArgumentOutOfRangeException.
/// </summary>
public string Z
        {
            get
            {
                string result = string.Empty;
                foreach (GNE selector in this.selectors)
                {
                    result = (result + (selector.C + YOE.B(4818)));
                }
                return result.Substring(0, (result.Length - 1));
            }
            set
            {
                throw new System.NotImplementedException(YOE.B(15774));
            }
        }
/// <summary>
/// Combines the selector text, the body's O text and two literal pieces into one string.
/// </summary>
public override string W
        {
            get
            {
                return (((this.Z + YOE.B(1930)) + ((LTD)this.Y).O) + YOE.B(1989));
            }
        }
public KTD Y
        {
            get
            {
                return this.body;
            }
        }
public override PXD V
        {
            get
            {
                return PXD.B;
            }
        }
    }
    
    
    /// <summary>
    /// A number held either as a plain value (unit VIE.B) or as a percentage (unit VIE.C). UB
    /// converts between the two on a 0–255 and 0–100 scale.
    /// </summary>
    internal sealed class WDE : ZAE
    {
/// <summary>
/// An int is formatted with WWD.B for the base text, then stored as a double with unit VIE.B.
/// </summary>
public WDE(int value, bool readOnly) : 
                base(value.ToString(WWD.B), readOnly)
        {
            this.TB(((double)value));
            this.JC(VIE.B);
        }
public WDE(string text, bool readOnly) : 
                base(text, readOnly)
        {
            this.AC(text);
        }
        
        /// <summary>
        /// Text ending in YOE.B(1346) loses its final character and is marked VIE.C; any other text
        /// is marked VIE.B. The rest is passed to TB for parsing.
        /// </summary>
        protected override void AC(string text)
        {
            if (text.EndsWith(YOE.B(1346)))
            {
                text = text.Remove((text.Length - 1), 1);
                this.JC(VIE.C);
            }
            else
            {
                this.JC(VIE.B);
            }
            this.TB(text);
        }
        
        /// <summary>
        /// Same-unit requests return T unchanged. Plain to percent computes T/255×100, and percent
        /// to plain computes T/100×255. For example, 50 percent read as plain gives 127.5. Any
        /// other unit pair leaves NaN, which throws DomException CBE.O.
        /// </summary>
        public override double UB(VIE unitType)
        {
            double result = double.NaN;
            VIE requested = unitType;
            switch (requested)
            {
                case VIE.B:
                    if ((this.SB == VIE.B))
                    {
                        result = this.T;
                    }
                    else
                    {
                        if ((this.SB == VIE.C))
                        {
                            result = ((this.T / 100d) * 255d);
                        }
                    }
                    break;
                case VIE.C:
                    if ((this.SB == VIE.C))
                    {
                        result = this.T;
                    }
                    else
                    {
                        if ((this.SB == VIE.B))
                        {
                            result = ((this.T / 255d) * 100d);
                        }
                    }
                    break;
            }
            if (double.IsNaN(result))
            {
                throw new SharpVectors.Dom.DomException(CBE.O);
            }
            return result;
        }
/// <summary>
/// Always formats the plain value. Convert.ToInt32 rounds half to even, so 127.5 becomes 128 and
/// 126.5 becomes 126.
/// </summary>
public override string EB
        {
            get
            {
                double value = this.UB(VIE.B);
                return System.Convert.ToInt32(value).ToString();
            }
        }
    }
    
    /// <summary>
    /// Converts matching files from a source directory into a target directory, optionally
    /// recursing, copying security descriptors and including hidden entries. It counts converted
    /// files and keeps the path of a file that failed and a flag for writer warnings.
    /// </summary>
    internal sealed class FEE : LUD
    {
private int convertedCount;

private bool overwrite;

private bool recursive;

private bool includeHidden;

private bool copySecurity;

private bool hadWarnings;

private bool converterFlag;

private string errorFile;

private System.IO.DirectoryInfo sourceDirectory;

private System.IO.DirectoryInfo targetDirectory;
/// <summary>
/// Overwrite and recursion start on. Security copying, hidden entries and the converter flag start
/// off.
/// </summary>
public FEE(RJE settings) : 
                base(settings)
        {
            this.overwrite = true;
            this.recursive = true;
        }
public bool VB
        {
            get
            {
                return this.recursive;
            }
            set
            {
                this.recursive = value;
            }
        }
        
        public bool WB
        {
            get
            {
                return this.overwrite;
            }
            set
            {
                this.overwrite = value;
            }
        }
        
        public bool XB
        {
            get
            {
                return this.copySecurity;
            }
            set
            {
                this.copySecurity = value;
            }
        }
        
        public bool YB
        {
            get
            {
                return this.includeHidden;
            }
            set
            {
                this.includeHidden = value;
            }
        }
        
        /// <summary>
        /// Once set by a writer error, this stays true for the life of the instance, because JB
        /// does not clear it.
        /// </summary>
        public bool CB
        {
            get
            {
                return this.hadWarnings;
            }
        }
        
        public bool DB
        {
            get
            {
                return this.converterFlag;
            }
            set
            {
                this.converterFlag = value;
            }
        }
public System.IO.DirectoryInfo ZB
        {
            get
            {
                return this.sourceDirectory;
            }
        }
public System.IO.DirectoryInfo AC
        {
            get
            {
                return this.targetDirectory;
            }
        }
/// <summary>
/// Null after a run in which the last directory converted cleanly. When a conversion throws, it
/// holds the path of the file that failed.
/// </summary>
public string BC
        {
            get
            {
                return this.errorFile;
            }
        }
        
        /// <summary>
        /// Checks the arguments, resets the count, records both roots, prepares the target root,
        /// and then converts the tree. A missing target is created with the source's access rules
        /// (when copying is on) and the source's attributes. An existing target only gets the
        /// access rules applied.
        /// </summary>
        public void JB(System.IO.DirectoryInfo source, System.IO.DirectoryInfo target)
        {
            if ((source == null))
            {
                throw new System.ArgumentNullException(YOE.B(16758), YOE.B(16779));
            }
            if ((target == null))
            {
                throw new System.ArgumentNullException(YOE.B(16878), YOE.B(16895));
            }
            if ((source.Exists == false))
            {
                throw new System.ArgumentException(YOE.B(17004), YOE.B(16758));
            }
            this.convertedCount = 0;
            this.sourceDirectory = source;
            this.targetDirectory = target;
            // Stays null unless copySecurity is on, and that null chooses the plain Create call
            // and skips SetAccessControl.
            System.Security.AccessControl.DirectorySecurity security = null;
            if (this.copySecurity)
            {
                security = source.GetAccessControl();
            }
            if ((target.Exists == false))
            {
                if ((security != null))
                {
                    target.Create(security);
                }
                else
                {
                    target.Create();
                }
                target.Attributes = source.Attributes;
            }
            else
            {
                if ((security != null))
                {
                    target.SetAccessControl(security);
                }
            }
            this.ConvertTree(this.sourceDirectory, this.targetDirectory);
        }
        
        /// <summary>
        /// Converts this directory's files before visiting subdirectories, so a failure in a file
        /// stops the walk before any deeper level. When recursive is off, only the top directory is
        /// handled.
        /// </summary>
        private void ConvertTree(System.IO.DirectoryInfo source, System.IO.DirectoryInfo target)
        {
            this.ConvertFiles(source, target);
            if ((this.recursive == false))
            {
                return;
            }
            System.IO.DirectoryInfo[] directories = source.GetDirectories();
            int count = ((directories == null) ? 0 : directories.Length);
            for (int i = 0; (i < count); i++)
            {
                System.IO.DirectoryInfo directory = directories[i];
                System.IO.FileAttributes attributes = directory.Attributes;
                // A hidden subdirectory is skipped, along with everything below it, unless
                // includeHidden is set.
                if (((this.includeHidden || ((attributes & System.IO.FileAttributes.Hidden) != System.IO.FileAttributes.Hidden)) 
                            == true))
                {
                    System.IO.DirectoryInfo subdirectory = null;
                    if (this.copySecurity)
                    {
                        subdirectory = target.CreateSubdirectory(directory.Name, directory.GetAccessControl());
                    }
                    else
                    {
                        subdirectory = target.CreateSubdirectory(directory.Name);
                    }
                    // Copies the source directory's attributes onto the created one, including
                    // Hidden when such folders are included.
                    subdirectory.Attributes = attributes;
                    this.ConvertTree(directory, subdirectory);
                }
            }
        }
        
        /// <summary>
        /// Creates one converter per directory from the base settings Y, Z and BB. It enumerates
        /// the top-level files that KUD.H returns, keeps only the two extensions
        /// (case-insensitive), skips hidden files unless they are allowed, and writes each output
        /// into target under the same base name with the YOE.B(3916) suffix.
        /// </summary>
        private void ConvertFiles(System.IO.DirectoryInfo source, System.IO.DirectoryInfo target)
        {
            // Cleared for each directory, so a successful later directory leaves it null.
            this.errorFile = null;
            SvgToWpfConverter converter = new SvgToWpfConverter(this.Y, this.Z, this.BB);
            converter.SaveXaml = this.converterFlag;
            string targetPath = target.ToString();
            string outputFile;
            System.Collections.Generic.IEnumerable<string> files = KUD.H(source, YOE.B(3085), System.IO.SearchOption.TopDirectoryOnly);
            string file;
            string extension;
            System.IO.FileAttributes attributes;
            System.Collections.Generic.IEnumerator<string> enumerator = files.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    file = enumerator.Current;
                    extension = System.IO.Path.GetExtension(file);
                    if (((string.Equals(extension, YOE.B(17071), System.StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(extension, YOE.B(9215), System.StringComparison.OrdinalIgnoreCase)) == false))
                    {
                        continue;
                    }
                    try
                    {
                        // Read inside the try, so a failure reading attributes also records
                        // errorFile before the exception is rethrown.
                        attributes = System.IO.File.GetAttributes(file);
                        if (((this.includeHidden == false) && ((attributes & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden)))
                        {
                            continue;
                        }
                        outputFile = System.IO.Path.Combine(targetPath, (System.IO.Path.GetFileNameWithoutExtension(file) + YOE.B(3916)));
                        converter.Convert(file, outputFile);
                        // The output gets the source file's attributes, so a read-only or hidden
                        // source gives an output with the same flags.
                        System.IO.File.SetAttributes(outputFile, attributes);
                        if (this.copySecurity)
                        {
                            System.IO.File.SetAccessControl(outputFile, System.IO.File.GetAccessControl(file));
                        }
                        this.convertedCount++;
                        // Checked after counting, so a file whose writer reported an error still
                        // counts as converted.
                        if (converter.WriterError)
                        {
                            this.hadWarnings = true;
                        }
                    }
                    catch
                    {
                        // Records the failing path and rethrows the original exception. The
                        // finally block still disposes the enumerator, and the files converted
                        // before this one stay on disk.
                        this.errorFile = file;
                        throw;
                    }
                }
            }
            finally
            {
                if ((enumerator != null))
                {
                    enumerator.Dispose();
                }
            }
        }
    }
    
}
