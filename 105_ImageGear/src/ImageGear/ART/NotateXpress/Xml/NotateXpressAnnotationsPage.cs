/*
 * Holds one page of the NotateXpress annotation XML as XmlSerializer maps it. Fields with no
 * attribute become child elements named after the field: the text metadata, default fonts,
 * per-tool default blocks and repeated Layer elements. Fields marked XmlAttribute become
 * attributes on the page element. Each bool field ending in Specified and marked XmlIgnore pairs
 * with the value field just before it: the attribute is written only when the flag is true, and
 * the flag is set when the attribute is read. Attributes typed as integer are kept as strings and
 * are not parsed here.
 */
namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;
    
    public class NotateXpressAnnotationsPage
    {
        /// <summary>
        /// Author, Comments, Subject and Title are written as child elements in declaration order,
        /// ahead of the font and toolbar-default elements. A null field is left out.
        /// </summary>
        public string Author;
        
        public string Comments;
        
        public string Subject;
        
        public string Title;
        
        public string DefaultStampText;
        
        public string DefaultButtonText;
        
        /// <summary>
        /// All six default fonts share the Font class, so each becomes an element named after its
        /// field, with the Font attributes and text inside.
        /// </summary>
        public Font DefaultStampFont;
        
        public Font DefaultTextFont;
        
        public Font DefaultButtonFont;
        
        public Font DefaultRulerFont;
        
        public Font DefaultNoteFont;
        
        public Font DefaultProtractorFont;
        
        /// <summary>
        /// One default block per tool, each of its own type. A null block writes no element, and
        /// reading leaves the field null when the element is absent.
        /// </summary>
        public NotateXpressAnnotationsPageTextToolbarDefault TextToolbarDefault;
        
        public NotateXpressAnnotationsPageRectangleToolbarDefault RectangleToolbarDefault;
        
        public NotateXpressAnnotationsPageEllipseToolbarDefault EllipseToolbarDefault;
        
        public NotateXpressAnnotationsPagePolygonToolbarDefault PolygonToolbarDefault;
        
        public NotateXpressAnnotationsPagePolyLineToolbarDefault PolyLineToolbarDefault;
        
        public NotateXpressAnnotationsPageLineToolbarDefault LineToolbarDefault;
        
        public NotateXpressAnnotationsPageFreehandToolbarDefault FreehandToolbarDefault;
        
        public NotateXpressAnnotationsPageStampToolbarDefault StampToolbarDefault;
        
        public NotateXpressAnnotationsPageImageToolbarDefault ImageToolbarDefault;
        
        public NotateXpressAnnotationsPageButtonToolbarDefault ButtonToolbarDefault;
        
        public NotateXpressAnnotationsPageRulerToolbarDefault RulerToolbarDefault;
        
        public NotateXpressAnnotationsPageBlockHighlightToolbarDefault BlockHighlightToolbarDefault;
        
        public NotateXpressAnnotationsPageNoteToolbarDefault NoteToolbarDefault;
        
        public NotateXpressAnnotationsPageProtractorToolbarDefault ProtractorToolbarDefault;
        
        /// <summary>
        /// XmlElement("Layer") writes the array as repeated Layer elements placed directly inside
        /// the page, with no wrapping element. Reading gathers every Layer element back into the
        /// array, and a null array writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Layer")]
        public NotateXpressAnnotationsPageLayer[] Layer;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public InteractMode InteractMode;
        
        /// <summary>
        /// After a read this is true only if the InteractMode attribute was present, which is the
        /// only way to tell a missing attribute from the default value of InteractMode.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InteractModeSpecified;
        
        /// <summary>
        /// For this and the following bool attributes, false with its Specified flag unset looks
        /// the same as a missing attribute, so check the flag before relying on false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SaveAnnotations;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SaveAnnotationsSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool UseToolbarMenu;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseToolbarMenuSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool LoadAnnotations;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LoadAnnotationsSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FontScaling FontScaling;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FontScalingSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool MLECompatible;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MLECompatibleSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool NXPEditors;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NXPEditorsSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool UnicodeMode;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnicodeModeSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool TextToolArrows;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TextToolArrowsSpecified;
        
        /// <summary>
        /// DataType integer maps the xs:integer attribute to a string field. Code that needs the
        /// number must parse the text and must handle null when the attribute is absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string RecalibrateXdpi;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string RecalibrateYdpi;
        
        /// <summary>
        /// LineScaling has no DataType, so any text is accepted as it stands.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LineScaling;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string PageNumber;
        
        /// <summary>
        /// The mapping width and height are a pair of integer-typed strings, each of which may be
        /// absent independently.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ImageMappingWidth;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ImageMappingHeight;
        
        /// <summary>
        /// Each unit abbreviation is a plain string attribute. A null value is not written, and
        /// reading leaves it null when the attribute is missing.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string InchesAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FeetAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string YardsAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MilesAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MicroMetersAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MillimetersAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CentimetersAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DecimetersAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MetersAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DekametersAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string KilometersAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PixelsAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TwipsAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DegreesAbbreviation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RadiansAbbreviation;
        
        /// <summary>
        /// Both tooltip times are integer-typed strings with no Specified flag, so null alone marks
        /// them as absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ToolTipTimeEdit;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ToolTipTimeInteractive;
        
        /// <summary>
        /// The default colours are kept as raw strings; their format is not checked or converted
        /// here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DefaultPenColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DefaultTextColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DefaultBackColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DefaultFillColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string DefaultPenWidth;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DefaultHighlightBack;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultHighlightBackSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DefaultHighlightFill;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultHighlightFillSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Tool DefaultTool;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultToolSpecified;
        
        /// <summary>
        /// This page-level attribute is separate from the Version attribute on the root annotations
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string NotateXpressVersion;
        
        /// <summary>
        /// Virtual is the last attribute of the page, and like the other non-string attributes it
        /// is written only when VirtualSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Virtual Virtual;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VirtualSpecified;
    }
}
