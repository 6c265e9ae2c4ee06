/*
 * Holds one level of paragraph formatting (alignment, tab size, indent, margins, direction,
 * spacing, a run style and a bullet format) and layers DrawingML paragraph properties onto it.
 * Values start from fixed defaults, and UpdateAttributes overwrites only the attributes that the
 * given properties carry, so repeated calls stack inherited levels. The UpdatedWith overloads
 * first copy the instance through the copy constructor and leave the receiver unchanged. The
 * exception is a null font reference or table cell text style, which returns the same instance.
 * Pres yields the pres object's C when a pres is set, else the stored theme.
 */
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using Dml = DocumentFormat.OpenXml.Drawing;

namespace A
{
    internal class UWC
    {
        #region Constructors
        /// <summary>
        /// The spacing values stay null here, which means no spacing has been read yet; the run
        /// style is built with this instance passed to it.
        /// </summary>
        public UWC(MJD pres)
        {
            m_pres = pres;

            // Setting default not-null values:
            Alignment = TextAlignmentTypeValues.Left;
            DefaultTabSize = 0;
            Indent = 0;
            MarginLeft = 0;
            MarginRight = 0;
            Direction = System.Windows.FlowDirection.LeftToRight;

            RunStyle = new EED(this);
            BulletStyle = new BulletFormat();
        }

        /// <summary>
        /// Copy constructor. The run style and bullet style are copied through their own copy
        /// methods, so the result can be updated without changing orig.
        /// </summary>
        /// <summary>
        /// A style drawing on a theme that is not a slide master's (a workbook's), with no list
        /// style.
        /// </summary>
        public UWC(WSC theme)
            : this((MJD)null)
        {
            // The chained constructor leaves m_pres null, so Pres falls back to this theme.
            m_theme = theme;
        }

        public UWC(UWC orig)
        {
            m_pres = orig.m_pres;
            m_theme = orig.m_theme;
            Alignment = orig.Alignment;
            DefaultTabSize = orig.DefaultTabSize;
            Indent = orig.Indent;
            MarginLeft = orig.MarginLeft;
            MarginRight = orig.MarginRight;
            Direction = orig.Direction;

            // The spacing pairs are copied as they are, so the rule that at most one value of each
            // points/percent pair is set carries over to the copy.
            RunStyle = orig.RunStyle.U();
            SpacingBeforePoints = orig.SpacingBeforePoints;
            SpacingBeforePercent = orig.SpacingBeforePercent;
            SpacingAfterPoints = orig.SpacingAfterPoints;
            SpacingAfterPercent = orig.SpacingAfterPercent;
            LineSpacingPoints = orig.LineSpacingPoints;
            LineSpacingPercent = orig.LineSpacingPercent;
            BulletStyle = orig.BulletStyle.Clone();
        }

        public UWC(TextParagraphPropertiesType ppr, bool isTextBody)
            : this((MJD)null)
        {
            // The text-body defaults are set before ppr is applied, so an Indent or LeftMargin in
            // ppr replaces them.
            if (isTextBody)
            {
                Indent = -342900;
                MarginLeft = 347663;
            }

            UpdateAttributes(ppr);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Prefers the pres object's C over the stored theme; the theme is used only while no pres
        /// is set, and SetPres can change that.
        /// </summary>
        public WSC Pres
        {
            get
            {
                if (m_pres == null)
                    return m_theme;

                return m_pres.C;
            }
        }

        public Dml.TextAlignmentTypeValues Alignment { get; private set; }
        public int DefaultTabSize { get; private set; }
        public int Indent { get; private set; }

        public int MarginLeft { get; private set; }
        public int MarginRight { get; private set; }

        public System.Windows.FlowDirection Direction { get; private set; }

        public EED RunStyle { get; private set; }

        public double? SpacingBeforePoints { get; private set; }

        public double? SpacingBeforePercent { get; private set; }

        public double? SpacingAfterPoints { get; private set; }

        public double? SpacingAfterPercent { get; private set; }

        public double? LineSpacingPoints { get; private set; }

        public double? LineSpacingPercent { get; private set; }

        public BulletFormat BulletStyle { get; private set; }
        #endregion

        #region Methods
        public UWC Duplicate()
        {
            UWC result = new UWC(this);
            return result;
        }

        public void UpdateAttributes(TextParagraphPropertiesType ppr)
        {
            // A null ppr leaves every value untouched, so UpdatedWith(null) returns a plain copy.
            if (ppr == null)
                return;

            // Each ?? keeps the current value when the attribute is absent, so only attributes
            // written at this level override the inherited ones.
            Alignment = ppr.Alignment ?? Alignment;
            DefaultTabSize = (int)(ppr.DefaultTabSize ?? DefaultTabSize);
            Indent = (int)(ppr.Indent ?? Indent);
            MarginLeft = (int)(ppr.LeftMargin ?? MarginLeft);
            MarginRight = (int)(ppr.RightMargin ?? MarginRight);

            // Direction changes only when the rtl attribute is present; otherwise the inherited
            // direction stays.
            if (ppr.RightToLeft != null)
                Direction = (bool)ppr.RightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight;

            var spcBefore = ppr.SpaceBefore;
            if (spcBefore != null)
            {
                // Points win over percent when both are present, and setting one clears the other,
                // so at most one value of the pair is non-null. Points are divided by 100, so 1200
                // becomes 12.0; percent is divided by 1000, so 150000 becomes 150.0.
                if (spcBefore.SpacingPoints != null)
                {
                    SpacingBeforePoints = (int)spcBefore.SpacingPoints.Val / 100.0;
                    SpacingBeforePercent = null;
                }
                else if (spcBefore.SpacingPercent != null)
                {
                    SpacingBeforePercent = (int)spcBefore.SpacingPercent.Val / 1000.0;
                    SpacingBeforePoints = null;
                }
            }

            // Same points-over-percent rule and scaling as for the spacing before.
            var spcAfter = ppr.SpaceAfter;
            if (spcAfter != null)
            {
                if (spcAfter.SpacingPoints != null)
                {
                    SpacingAfterPoints = (int)spcAfter.SpacingPoints.Val / 100.0;
                    SpacingAfterPercent = null;
                }
                else if (spcAfter.SpacingPercent != null)
                {
                    SpacingAfterPercent = (int)spcAfter.SpacingPercent.Val / 1000.0;
                    SpacingAfterPoints = null;
                }
            }

            // Same rule again; for example, a percent val of 100000 gives a LineSpacingPercent of
            // 100.0 and clears LineSpacingPoints.
            var spcLine = ppr.LineSpacing;
            if (spcLine != null)
            {
                if (spcLine.SpacingPoints != null)
                {
                    LineSpacingPoints = (int)spcLine.SpacingPoints.Val / 100.0;
                    LineSpacingPercent = null;
                }
                else if (spcLine.SpacingPercent != null)
                {
                    LineSpacingPercent = (int)spcLine.SpacingPercent.Val / 1000.0;
                    LineSpacingPoints = null;
                }
            }

            // Only the first DefaultRunProperties child is applied to the run style; the break
            // ignores any later ones.
            foreach (var childElement in ppr.Elements())
            {
                var defRunProps = childElement as Dml.DefaultRunProperties;
                if (defRunProps != null)
                {
                    RunStyle.V(defRunProps);
                    break;
                }
            }

            // The bullet format reads from the same ppr after everything else.
            BulletStyle.Apply(ppr);
        }

        /// <summary>
        /// Always returns a new instance, even for a null ppr.
        /// </summary>
        public UWC UpdatedWith(TextParagraphPropertiesType ppr)
        {
            UWC result = new UWC(this);
            result.UpdateAttributes(ppr);
            return result;
        }

        public UWC UpdatedWith(FontReference fontRef)
        {
            // A null reference returns this very instance rather than a copy, so the result may be
            // the receiver itself.
            if (fontRef == null)
                return this;

            UWC result = new UWC(this);
            result.RunStyle.V(fontRef);
            return result;
        }

        public UWC UpdatedWith(TableCellTextStyle tcts)
        {
            if (tcts == null)
                return this;

            UWC result = new UWC(this);
            result.RunStyle.V(tcts);
            return result;
        }

        public EED UpdatedWith(TextCharacterPropertiesType charProperties)
        {
            // Returns the run style itself when charProperties is null, otherwise whatever W
            // produces; no UWC field is reassigned here.
            if (charProperties == null)
                return RunStyle;

            return RunStyle.W(charProperties);
        }

        /// <summary>
        /// Replacing the pres changes what Pres returns; the run style's Parent is pointed back at
        /// this instance.
        /// </summary>
        internal void SetPres(MJD pres)
        {
            m_pres = pres;
            RunStyle.Parent = this;
        }
        #endregion

        #region Internals
        /// <summary>
        /// When set, m_pres takes precedence over m_theme in Pres.
        /// </summary>
        private MJD m_pres;
        private WSC m_theme;
        #endregion
    }
}
