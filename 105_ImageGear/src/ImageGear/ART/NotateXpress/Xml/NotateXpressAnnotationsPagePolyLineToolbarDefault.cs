/*
 * XML data classes for the default settings of five toolbar tools: polyline, polygon, ellipse,
 * rectangle and text. System.Xml.Serialization.XmlSerializer maps each public field onto an
 * attribute or the text of one element. Every bool and enum attribute has a matching ignored
 * "…Specified" flag. On write, the serializer emits that attribute only when its flag is true, and
 * on read it sets the flag to true when the attribute is present. String attributes have no flag,
 * because a null string is left out on write and stays null when the attribute is absent. The
 * classes hold data only and do no checking of their own.
 */
using System.Drawing;
using System.Xml.Serialization;

namespace ImageGear.ART.NotateXpress.Xml
{
    /// <summary>
    /// Polyline defaults have pen attributes and state flags but no fill, hatch or back style
    /// attributes, unlike the polygon, ellipse and rectangle classes.
    /// </summary>
    public class NotateXpressAnnotationsPagePolyLineToolbarDefault
    {
        /// <summary>
        /// The color is kept as the raw attribute string and is not parsed here, so any format the
        /// file holds is carried through unchanged.
        /// </summary>
        [XmlAttributeAttribute()]
            public string PenColor;
        /// <summary>
        /// DataType "integer" marks this as an XML Schema integer, which XmlSerializer binds to a
        /// string field rather than an int. A caller must therefore parse it and handle null when
        /// the attribute is missing.
        /// </summary>
        [XmlAttributeAttribute(DataType = "integer")]
            public string PenWidth;
        /// <summary>
        /// When LockedSpecified is false, this value is not written and should not be read as a
        /// real setting. Its default of false cannot be told apart from an explicit false unless
        /// the flag is checked.
        /// </summary>
        [XmlAttributeAttribute()]
            public bool Locked;
        /// <summary>
        /// XmlSerializer finds this flag by its name, the field name plus "Specified". Renaming
        /// either field breaks the pairing without any error, and the attribute is then always
        /// written.
        /// </summary>
        [XmlIgnoreAttribute()]
            public bool LockedSpecified;
        [XmlAttributeAttribute()]
            public bool Visible;
        [XmlIgnoreAttribute()]
            public bool VisibleSpecified;
        [XmlAttributeAttribute()]
            public bool ShowHandles;
        [XmlIgnoreAttribute()]
            public bool ShowHandlesSpecified;
        [XmlAttributeAttribute()]
            public bool Moveable;
        [XmlIgnoreAttribute()]
            public bool MoveableSpecified;
        /// <summary>
        /// An enum attribute is written using its member name. A name the PenStyle enum does not
        /// define makes deserialization fail.
        /// </summary>
        [XmlAttributeAttribute()]
            public PenStyle PenStyle;
        [XmlIgnoreAttribute()]
            public bool PenStyleSpecified;
        [XmlAttributeAttribute()]
            public PenFillStyle PenFillStyle;
        [XmlIgnoreAttribute()]
            public bool PenFillStyleSpecified;
        [XmlAttributeAttribute()]
            public bool Selected;
        [XmlIgnoreAttribute()]
            public bool SelectedSpecified;
        [XmlAttributeAttribute()]
            public bool Sizeable;
        [XmlIgnoreAttribute()]
            public bool SizeableSpecified;
        [XmlAttributeAttribute()]
            public bool Fixed;
        [XmlIgnoreAttribute()]
            public bool FixedSpecified;
        /// <summary>
        /// The element's character content, if there is any, is bound here, while everything else
        /// in the element is bound to attributes.
        /// </summary>
        [XmlTextAttribute()]
            public string Value;
    }

        /// <summary>
        /// The polygon defaults add fill, highlight, back style and hatch attributes to the pen and
        /// state attributes of the polyline class.
        /// </summary>
        public class NotateXpressAnnotationsPagePolygonToolbarDefault
        {
            [XmlAttributeAttribute()]
                public string PenColor;
            /// <summary>
            /// A null FillColor is left out on write, the same way PenColor is.
            /// </summary>
            [XmlAttributeAttribute()]
                public string FillColor;
            [XmlAttributeAttribute(DataType = "integer")]
                public string PenWidth;
            /// <summary>
            /// This is a fill flag, with its own Specified partner just as each of the state flags
            /// has.
            /// </summary>
            [XmlAttributeAttribute()]
                public bool HighlightFill;
            [XmlIgnoreAttribute()]
                public bool HighlightFillSpecified;
            /// <summary>
            /// The back style is read together with FillColor and HighlightFill by whatever code
            /// interprets these defaults. This class only stores it.
            /// </summary>
            [XmlAttributeAttribute()]
                public BackStyle BackStyle;
            [XmlIgnoreAttribute()]
                public bool BackStyleSpecified;
            [XmlAttributeAttribute()]
                public bool Locked;
            [XmlIgnoreAttribute()]
                public bool LockedSpecified;
            [XmlAttributeAttribute()]
                public bool Visible;
            [XmlIgnoreAttribute()]
                public bool VisibleSpecified;
            [XmlAttributeAttribute()]
                public bool ShowHandles;
            [XmlIgnoreAttribute()]
                public bool ShowHandlesSpecified;
            [XmlAttributeAttribute()]
                public bool Moveable;
            [XmlIgnoreAttribute()]
                public bool MoveableSpecified;
            [XmlAttributeAttribute()]
                public bool Selected;
            [XmlIgnoreAttribute()]
                public bool SelectedSpecified;
            [XmlAttributeAttribute()]
                public bool Sizeable;
            [XmlIgnoreAttribute()]
                public bool SizeableSpecified;
            /// <summary>
            /// This HatchStyle is the enum type visible in this namespace. It is bound the same way
            /// as the other enum attributes, by member name, and only when HatchStyleSpecified is
            /// true.
            /// </summary>
            [XmlAttributeAttribute()]
                public HatchStyle HatchStyle;
            [XmlIgnoreAttribute()]
                public bool HatchStyleSpecified;
            /// <summary>
            /// HatchColor is a plain string with no Specified flag, so it appears in the XML only
            /// when it is not null.
            /// </summary>
            [XmlAttributeAttribute()]
                public string HatchColor;
            [XmlAttributeAttribute()]
                public bool Fixed;
            [XmlIgnoreAttribute()]
                public bool FixedSpecified;
            [XmlTextAttribute()]
                public string Value;
        }

        /// <summary>
        /// The ellipse defaults have exactly the same fields and bindings as the polygon class.
        /// </summary>
        public class NotateXpressAnnotationsPageEllipseToolbarDefault
        {
            [XmlAttributeAttribute()]
                public string PenColor;
            [XmlAttributeAttribute()]
                public string FillColor;
            [XmlAttributeAttribute(DataType = "integer")]
                public string PenWidth;
            [XmlAttributeAttribute()]
                public bool HighlightFill;
            [XmlIgnoreAttribute()]
                public bool HighlightFillSpecified;
            [XmlAttributeAttribute()]
                public BackStyle BackStyle;
            [XmlIgnoreAttribute()]
                public bool BackStyleSpecified;
            [XmlAttributeAttribute()]
                public bool Locked;
            [XmlIgnoreAttribute()]
                public bool LockedSpecified;
             [XmlAttributeAttribute()]
                public bool Visible;
            [XmlIgnoreAttribute()]
                public bool VisibleSpecified;
            [XmlAttributeAttribute()]
                public bool ShowHandles;
            [XmlIgnoreAttribute()]
                public bool ShowHandlesSpecified;
            [XmlAttributeAttribute()]
                public bool Moveable;
            [XmlIgnoreAttribute()]
                public bool MoveableSpecified;
            [XmlAttributeAttribute()]
                public bool Selected;
            [XmlIgnoreAttribute()]
                public bool SelectedSpecified;
            [XmlAttributeAttribute()]
                public bool Sizeable;
            [XmlIgnoreAttribute()]
                public bool SizeableSpecified;
            [XmlAttributeAttribute()]
                public HatchStyle HatchStyle;
            [XmlIgnoreAttribute()]
                public bool HatchStyleSpecified;
            [XmlAttributeAttribute()]
                public string HatchColor;
            [XmlAttributeAttribute()]
                public bool Fixed;
            [XmlIgnoreAttribute()]
                public bool FixedSpecified;
            [XmlTextAttribute()]
                public string Value;
        }

        /// <summary>
        /// The rectangle defaults match the polygon fields and add one more enum attribute,
        /// WangType.
        /// </summary>
        public class NotateXpressAnnotationsPageRectangleToolbarDefault
        {
            [XmlAttributeAttribute()]
                public string PenColor;
            [XmlAttributeAttribute()]
                public string FillColor;
            [XmlAttributeAttribute(DataType = "integer")]
                public string PenWidth;
            [XmlAttributeAttribute()]
                public bool HighlightFill;
            [XmlIgnoreAttribute()]
                public bool HighlightFillSpecified;
            [XmlAttributeAttribute()]
                public BackStyle BackStyle;
            [XmlIgnoreAttribute()]
                public bool BackStyleSpecified;
            [XmlAttributeAttribute()]
                public bool Locked;
            [XmlIgnoreAttribute()]
                public bool LockedSpecified;
            [XmlAttributeAttribute()]
                public bool Visible;
            [XmlIgnoreAttribute()]
                public bool VisibleSpecified;
            [XmlAttributeAttribute()]
                public bool ShowHandles;
            [XmlIgnoreAttribute()]
                public bool ShowHandlesSpecified;
            [XmlAttributeAttribute()]
                public bool Moveable;
            [XmlIgnoreAttribute()]
                public bool MoveableSpecified;
            [XmlAttributeAttribute()]
                public bool Selected;
            [XmlIgnoreAttribute()]
                public bool SelectedSpecified;
            [XmlAttributeAttribute()]
                public bool Sizeable;
            [XmlIgnoreAttribute()]
                public bool SizeableSpecified;
            [XmlAttributeAttribute()]
                public HatchStyle HatchStyle;
            [XmlIgnoreAttribute()]
                public bool HatchStyleSpecified;
            [XmlAttributeAttribute()]
                public string HatchColor;
            [XmlAttributeAttribute()]
                public bool Fixed;
            [XmlIgnoreAttribute()]
                public bool FixedSpecified;
            /// <summary>
            /// WangType follows the usual enum pattern and is written only when WangTypeSpecified
            /// is true. Among these classes, only the rectangle and text defaults carry it.
            /// </summary>
            [XmlAttributeAttribute()]
                public Wang WangType;
            [XmlIgnoreAttribute()]
                public bool WangTypeSpecified;
            [XmlTextAttribute()]
                public string Value;
        }

        /// <summary>
        /// The text defaults replace fill attributes with text, back and highlight attributes, and
        /// add the orientation, justification and text-lock settings. Unlike the other four
        /// classes, this one has no XmlText Value field.
        /// </summary>
        public class NotateXpressAnnotationsPageTextToolbarDefault
        {
                /// <summary>
                /// This field has no Xml attribute. XmlSerializer therefore maps it to a child
                /// element instead of an attribute, using the field name as the element name.
                /// </summary>
                public Font TextToolbarDefaultFont;
                /// <summary>
                /// This field also has no attribute, so it becomes a child element named after the
                /// field.
                /// </summary>
                public string TextToolbarDefaultString;
            [XmlAttributeAttribute()]
                public string PenColor;
            /// <summary>
            /// TextColor and BackColor are raw strings like PenColor, and they appear only when not
            /// null.
            /// </summary>
            [XmlAttributeAttribute()]
                public string TextColor;
            [XmlAttributeAttribute()]
                public string BackColor;
            [XmlAttributeAttribute(DataType = "integer")]
                public string PenWidth;
            [XmlAttributeAttribute()]
                public bool HighlightBack;
            [XmlIgnoreAttribute()]
                public bool HighlightBackSpecified;
            [XmlAttributeAttribute()]
                public BackStyle BackStyle;
            [XmlIgnoreAttribute()]
                public bool BackStyleSpecified;
            [XmlAttributeAttribute()]
                public bool Locked;
            [XmlIgnoreAttribute()]
                public bool LockedSpecified;
            [XmlAttributeAttribute()]
                public bool Visible;
            [XmlIgnoreAttribute()]
                public bool VisibleSpecified;
            [XmlAttributeAttribute()]
                public bool ShowHandles;
            [XmlIgnoreAttribute()]
                public bool ShowHandlesSpecified;
            [XmlAttributeAttribute()]
                public bool Moveable;
            [XmlIgnoreAttribute()]
                public bool MoveableSpecified;
            /// <summary>
            /// The orientation is an enum attribute and is only meaningful when
            /// TextOrientationSpecified is true.
            /// </summary>
            [XmlAttributeAttribute()]
                public TextOrientation TextOrientation;
            [XmlIgnoreAttribute()]
                public bool TextOrientationSpecified;
            [XmlAttributeAttribute()]
                public bool Selected;
            [XmlIgnoreAttribute()]
                public bool SelectedSpecified;
            [XmlAttributeAttribute()]
                public bool Sizeable;
            [XmlIgnoreAttribute()]
                public bool SizeableSpecified;
            /// <summary>
            /// TextLocked is a separate flag from Locked, and each has its own Specified partner,
            /// so the two can be present or absent independently.
            /// </summary>
            [XmlAttributeAttribute()]
                public bool TextLocked;
            [XmlIgnoreAttribute()]
                public bool TextLockedSpecified;
            [XmlAttributeAttribute()]
                public HatchStyle HatchStyle;
            [XmlIgnoreAttribute()]
                public bool HatchStyleSpecified;
            [XmlAttributeAttribute()]
                public string HatchColor;
            /// <summary>
            /// The justification is bound by its enum member name and is written only when
            /// TextJustificationSpecified is set.
            /// </summary>
            [XmlAttributeAttribute()]
                public TextJustification TextJustification;
            [XmlIgnoreAttribute()]
                public bool TextJustificationSpecified;
            [XmlAttributeAttribute()]
                public bool Fixed;
            [XmlIgnoreAttribute()]
                public bool FixedSpecified;
            /// <summary>
            /// WangType here mirrors the rectangle field, with the same name and the same Specified
            /// rule.
            /// </summary>
            [XmlAttributeAttribute()]
                public Wang WangType;
            [XmlIgnoreAttribute()]
                public bool WangTypeSpecified;
        }
}
