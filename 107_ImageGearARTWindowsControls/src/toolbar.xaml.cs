/*
 * A WPF toolbar whose buttons each pick an annotation mark type. Clicking a button stores the
 * matching ImGearARTMarkType in the private _button field, and callers read it through the Button
 * property. The constructor attaches one click handler to each of the fourteen buttons and gives
 * keyboard focus to the select button. The toolbar raises no event when the choice changes, so
 * users of the control must read Button when they need it. Returning to select mode after a mark
 * is drawn happens only when someone sets Button, or when the select button is clicked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media.Effects;

using ImageGear.ART.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
    /// <summary>
    /// Represents the Annotation Toolbar
    /// </summary>
    /// <remarks>
    /// The toolbar contains a button per mark type. Mark types such as Rectangle, Ellipse, 
    /// Polygon, and Ruler each have their own ImGearARTMarkType values.
    /// <para>
    /// Pressing one of the mark toolbar buttons sets the toolbar's <see cref="Button"/> property. 
    /// This property is set back to to <c>ImGearARTMark.ImGearARTMarkType.ImGearARTMarkSelect</c> once 
    /// the mark is completed.
    /// </para>
    /// </remarks>
    [System.Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public sealed partial class ToolBar : System.Windows.Controls.UserControl
    {
        #region Private Variables

        /// <summary>
        /// Until a button is clicked or Button is set, this holds the default value of
        /// ImGearARTMarkType. The constructor does not assign it, even though it focuses btnSelect.
        /// </summary>
        private ImGearARTMarkType _button;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ToolBar()
        {
            // InitializeComponent must run first, because it creates the button fields that the
            // handler wiring below uses.
            InitializeComponent();

            btnSelect.Click += new RoutedEventHandler(btnSelect_Click);
            btnText.Click += new RoutedEventHandler(btnText_Click);
            btnLine.Click += new RoutedEventHandler(btnLine_Click);
            btnFreeline.Click += new RoutedEventHandler(btnFreeline_Click);
            btnRectangle.Click += new RoutedEventHandler(btnRectangle_Click);
            btnEllipse.Click += new RoutedEventHandler(btnEllipse_Click);
            btnPolygon.Click += new RoutedEventHandler(btnPolygon_Click);
            btnPolyline.Click += new RoutedEventHandler(btnPolyline_Click);
            btnPolyRuler.Click += new RoutedEventHandler(btnPolyRuler_Click);
            btnImage.Click += new RoutedEventHandler(btnImage_Click);
            btnRuler.Click += new RoutedEventHandler(btnRuler_Click);
            btnProtractor.Click += new RoutedEventHandler(btnProtractor_Click);
            btnCurve.Click += new RoutedEventHandler(btnCurve_Click);
            btnPoint.Click += new RoutedEventHandler(btnPoint_Click);

            // Focus goes to the control and then to the select button. Moving focus does not
            // change _button.
            this.Focus();
            btnSelect.Focus();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The mark button
        /// </summary>
        /// <remarks>
        /// Pressing one of the mark toolbar buttons sets the toolbar's Button property. This property is set back 
        /// to ImGearARTMarkType::ImGearARTMarkSelect once the mark is completed.
        /// </remarks>
        public ImGearARTMarkType Button
        {
            // A plain field wrapper with no validation or notification, so any enum value can be
            // stored from outside.
            get { return _button; }
            set { _button = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each handler only overwrites _button. Clicking the same button twice leaves the same
        /// value and does not toggle back to select.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkSelect;
        }

        private void btnText_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkText;
        }

        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkLine;
        }

        private void btnProtractor_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkProtractor;
        }

        private void btnRuler_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkRuler;
        }


        /// <summary>
        /// The freeline button maps to the FreeHand mark type, so the button name and the enum name
        /// differ.
        /// </summary>
        private void btnFreeline_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkFreeHand;
        }

        private void btnRectangle_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkRectangle;
        }

        private void btnEllipse_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkEllipse;
        }

        private void btnPolygon_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkPolygon;
        }

        private void btnPolyline_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkPolyLine;
        }

        private void btnPolyRuler_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkPolyRuler;
        }

        /// <summary>
        /// Choosing the image button only records the mark type.
        /// </summary>
        private void btnImage_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkImage;
        }
        private void btnPoint_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTMarkPoint;
        }

        private void btnCurve_Click(object sender, RoutedEventArgs e)
        {
            _button = ImGearARTMarkType.ImGearARTCurve;
        }

        #endregion
    }
}
