using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml;

namespace Pegasus.Office.Presentation
{
    /// <summary> Base class for all classes describing fills and its properties. </summary>
    internal abstract class Fill
    {
        #region Properties

        /// <summary> Gets fill property. </summary>
        /// <value> The fill property. </value>
        public FillProperty FillProperty { get; private set; }

        /// <summary> Gets a value indicating whether to use no fill. </summary>
        /// <value> true if no fill, false if not. </value>
        public bool IsNoFill { get; private set; }
        #endregion //Properties

        #region Ctors

        /// <summary> Creates the default constructor. </summary>
        protected Fill()
        {
            // Only the default constructor creates a FillProperty, so the other SetFillProperty
            // overloads test it for null.
            this.FillProperty = new FillProperty();
        }

        /// <summary> Copy Constructor. Constructs a fill property by copying them from another fill. </summary>
        /// <param name="fill"> The fill. </param>
        protected Fill(Fill fill)
        {
            // A null FillProperty on the source is kept null in the copy, so a copy may have no
            // FillProperty.
            if (fill.FillProperty != null)
                this.FillProperty = fill.FillProperty.Clone();
            this.IsNoFill = fill.IsNoFill;
        }
        #endregion //Ctors

        #region Methods

        /// <summary> Gets the solid color of a fill without using a theme. </summary>
        /// <returns> The color, or null if there is none. </returns>
        public static Color? IsSolidFill(Fill fill)
        {
            if (fill == null)
                return null;

            // With no theme colors, only colors that need no theme can be resolved.
            return fill.FillProperty.IsSolidFill(null);
        }
        #endregion //Methods

        /// <summary> Is solid fill. </summary>
        /// <param name="globalColor">  The global color. </param>
        /// <returns> The solid color, or null if there is none. </returns>
        public Color? IsSolidFill(ThemeColors globalColor)
        {
            return this.FillProperty.IsSolidFill(globalColor);
        }

        /// <summary> Brush. </summary>
        /// <param name="globalColor">  The global color. </param>
        /// <param name="rect">         The rectangle. </param>
        /// <param name="dpi">          The dpi. </param>
        /// <returns> A Brush. </returns>
        public Brush Brush(ThemeColors globalColor, System.Windows.Rect rect, double dpi)
        {
            return this.FillProperty.Brush(globalColor, rect, dpi);
        }

        /// <summary> Sets a fill property. </summary>
        /// <param name="solidFill">    The solid fill. </param>
        public void SetFillProperty(SolidFill solidFill)
        {
            this.FillProperty = new FillProperty(solidFill);
            this.IsNoFill = false;
        }

        /// <summary> Sets a fill property. </summary>
        /// <param name="gradientFill"> The gradient fill. </param>
        public void SetFillProperty(GradientFill gradientFill)
        {
            this.FillProperty = new FillProperty(gradientFill);
            this.IsNoFill = false;
        }

        /// <summary> Sets a fill property. </summary>
        /// <param name="noFill">   The no fill. </param>
        public void SetFillProperty(NoFill noFill)
        {
            // No fill resets the property to an empty FillProperty and sets IsNoFill; the solid and
            // gradient overloads clear IsNoFill, and the style overloads leave it as it was.
            this.FillProperty = new FillProperty();
            this.IsNoFill = true;
        }

        /// <summary> Sets a fill property. </summary>
        /// <param name="style">    The style. </param>
        public void SetFillProperty(StyleMatrixReferenceType style)
        {
            // Style references are merged into an existing FillProperty rather than replacing it.
            if(this.FillProperty == null)
                this.FillProperty = new FillProperty(style);
            else
                this.FillProperty.SetFillProperty(style);
        }

        /// <summary> Sets a fill property. </summary>
        /// <param name="reference">    The reference. </param>
        public void SetFillProperty(BackgroundStyleReference reference)
        {
            if (this.FillProperty == null)
                this.FillProperty = new FillProperty(reference);
            else
                this.FillProperty.SetFillProperty(reference);
        }

        /// <summary> Sets a fill property from any fill element. </summary>
        /// <param name="element">  The fill element. </param>
        protected void SetFillProperty(OpenXmlElement element)
        {
            // A null element leaves the current fill unchanged.
            if (element == null)
                return;

            NoFill noFill = element as NoFill;
            if (noFill != null)
            {
                this.FillProperty = new FillProperty();
                this.IsNoFill = true;
                return;
            }

            SolidFill solidFill = element as SolidFill;
            if (solidFill != null)
            {
                this.FillProperty = new FillProperty(solidFill);
                this.IsNoFill = false;
                return;
            }

            GradientFill gradientFill = element as GradientFill;
            if (gradientFill != null)
            {
                this.FillProperty = new FillProperty(gradientFill);
                this.IsNoFill = false;
                return;
            }

            // Pattern and group fills only clear IsNoFill; the current FillProperty is kept.
            PatternFill patternFill = element as PatternFill;
            if (patternFill != null)
            {
                this.IsNoFill = false;
                return;
            }

            GroupFill groupFill = element as GroupFill;
            if (groupFill != null)
                this.IsNoFill = false;
        }
    }
}
