/*
 * A Windows Forms dialog for viewing and editing the properties of one ImGearARTMark shown in an
 * ImGearPageView. The form holds a field for every control on its tab pages, plus the mark being
 * edited and a fixed list of measurement units. The constructor sets things up in a fixed order:
 * it builds the controls, stores the page view and the mark, runs the form's own control setup,
 * then fills the measurement combo box and selects the unit the mark's statistics already use. Any
 * code that reads currentMark or ImGearPageView depends on the constructor having stored them
 * first.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.ART;

namespace ImageGear.ART.Forms
{
	/// <summary>
	/// Provides a property dialog for <see cref="ImGearARTMark"/> object.
	/// </summary>
	public partial class ImGearARTPropertyDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Starts as null until something assigns a container, so any code that disposes it has to
        /// check for null first.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Each control field below stays null until it is assigned, which is why the constructor
        /// calls InitializeComponent before it touches any of them.
        /// </summary>
        private System.Windows.Forms.TabControl DialogTab;
        private System.Windows.Forms.ColorDialog AnnotationColorDialog;
        private System.Windows.Forms.Button loadROIButton;
        private System.Windows.Forms.TabPage BrushPage;
        private System.Windows.Forms.Button ROIColorButton;
        private System.Windows.Forms.Label BrushRColorLabel;
        private System.Windows.Forms.Label ROIColorLabel;
        private System.Windows.Forms.Button BrushCButton;
        private System.Windows.Forms.Label BrushRLabel;
        private System.Windows.Forms.Button BrushPatternButton;
        private System.Windows.Forms.TrackBar BrushRedTrackBar;
        private System.Windows.Forms.Label BrushRedLabel3;
        private System.Windows.Forms.TabPage DrawingPage;
        private System.Windows.Forms.Label PageNumberLabel;
        private System.Windows.Forms.ComboBox PageComboBox;
        private System.Windows.Forms.Label MeasuremntUnitsLabel;
        /// <summary>
        /// This field has the same name as its type, so inside the class the name refers to the
        /// field. The constructor overwrites whatever value InitializeComponent stored here with
        /// the page view the caller passed in.
        /// </summary>
        private ImageGear.Windows.Forms.ImGearPageView ImGearPageView;
        private System.Windows.Forms.NumericUpDown DrawROINumericUpDown;
        private System.Windows.Forms.TabPage PropertyPage;
        private System.Windows.Forms.TextBox GeneralNameTextBox;
        private System.Windows.Forms.CheckBox DisableAllLinksAndAnnotationdCheckBox;
        private System.Windows.Forms.Label GeneralAppereanceLabel;
        private System.Windows.Forms.Label GeneralVislibilityLabel;
        private System.Windows.Forms.ComboBox GeneralAppereanceComboBox;
        private System.Windows.Forms.ComboBox GeneralVislibilityComboBox;
        private System.Windows.Forms.NumericUpDown GeneralGumutNumericUpDown;
        private System.Windows.Forms.NumericUpDown GeneralYesNumericUpDown;
        private System.Windows.Forms.NumericUpDown GeneralNoNumericUpDown;
        private System.Windows.Forms.Label GeneralYesLabel;
        private System.Windows.Forms.Label GeneralNoLabel;
        private System.Windows.Forms.Label GeneralGumutLabel;
        private System.Windows.Forms.Label GeneraEasedLabel;
        private System.Windows.Forms.NumericUpDown GeneralEasedNumericUpDown;
        private System.Windows.Forms.CheckBox ReadOnlyCheckBox;
        private System.Windows.Forms.TextBox NoteTextBox;
        private System.Windows.Forms.Label GeneralNameLabel;
        private System.Windows.Forms.Button PropertyLocalControlInButton;
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;
        private System.Windows.Forms.TabPage PenPage;
        private System.Windows.Forms.Button FontButton;
        private System.Windows.Forms.FontDialog FontDialog;
        private System.Windows.Forms.Label BrushGLabel;
        private System.Windows.Forms.TabPage AppearancePage;
        private System.Windows.Forms.TextBox ID3TextBox;
        private System.Windows.Forms.Label ID3Label;
        private System.Windows.Forms.CheckBox ToolTipEnableCheckBox;
        private System.Windows.Forms.CheckBox NamingAdjustmentCheckBox;
        private System.Windows.Forms.CheckBox ArtistAttributionCheckBox;
        private System.Windows.Forms.CheckBox CopyrightMatchCheckBox;
        private System.Windows.Forms.CheckBox NamingPartOfAddressCheckBox;
        private System.Windows.Forms.TabPage PolygonPage;
        private System.Windows.Forms.Label PolygonGeneralLabel;
        private System.Windows.Forms.Button PolygonRotationButton;
        private System.Windows.Forms.CheckBox PolygonCloseCheckBox;
        private System.Windows.Forms.Label PolygonTranslationLabel;
        private System.Windows.Forms.ComboBox PolygonGeneralComboBox;
        private System.Windows.Forms.Label PropertyLocalControlInLabel;
        private System.Windows.Forms.ComboBox PropertyLocalControlInComboBox;
        private System.Windows.Forms.Label BitmapLabel;
        private System.Windows.Forms.ComboBox BitmapComboBox;
        private System.Windows.Forms.Label AnnotationTextLabel;
        private System.Windows.Forms.TextBox AnnotationTextBox;
        private System.Windows.Forms.ComboBox AnnotationTextComboBox;
        private System.Windows.Forms.TabPage LessPage;
        private System.Windows.Forms.ComboBox LessComboBox;
        private System.Windows.Forms.Button BitmapButton;
        private System.Windows.Forms.TabPage MorePage;
        private System.Windows.Forms.Label BrushWidthX;
        private System.Windows.Forms.NumericUpDown BrushWidthNumericUpDown;
        private System.Windows.Forms.Label BrushWidthY;
        private System.Windows.Forms.NumericUpDown BrushHeightNumericUpDown;
        private System.Windows.Forms.Label BrushRadiusLabel;
        private System.Windows.Forms.NumericUpDown BrushRadiusNumericUpDown;
        private System.Windows.Forms.CheckBox PenOutlineCheckBox;
        private System.Windows.Forms.Label PenWidthLabel;
        private System.Windows.Forms.ComboBox PenStyleComboBox;
        private System.Windows.Forms.Label BrushRotationLabel;
        private System.Windows.Forms.NumericUpDown PenWidthNumericUpDown;
        private System.Windows.Forms.CheckBox BrushFillCheckBox;
        private System.Windows.Forms.CheckBox BrushFollowPenRotationCheckBox;
        private System.Windows.Forms.TabPage ExtractionPage;
        private System.Windows.Forms.Label EnumerationNameLabel;
        private System.Windows.Forms.ComboBox EnumerationNameComboBox;
        private System.Windows.Forms.Label ImVisionDocLabel;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.CheckBox ExtractionCheckBox;
        private System.Windows.Forms.TabPage LinkPage;
        private System.Windows.Forms.Label LinkTargetLabel;
        private System.Windows.Forms.ComboBox LinkTargetComboBox;
        private System.Windows.Forms.CheckBox LinkEnabledCheckBox;
        private System.Windows.Forms.TabPage PositionPage;
        private System.Windows.Forms.Label PositionLeftLabel;
        private System.Windows.Forms.Label PositionTopLabel;
        private System.Windows.Forms.Label PositionRightLabel;
        private System.Windows.Forms.TextBox PositionLeftTextBox;
        private System.Windows.Forms.TextBox PositionTopTextBox;
        private System.Windows.Forms.TextBox PositionRightTextBox;
        private System.Windows.Forms.TextBox PositionBottomTextBox;
        private System.Windows.Forms.TextBox PositionAngleTextBox;
        private System.Windows.Forms.Label PositionBottomLabel;
        private System.Windows.Forms.Label PositionAngleLabel;
        private System.Windows.Forms.Label PositionUnitLabel;
        private System.Windows.Forms.ComboBox PositionUnitComboBox;
        private ImGearARTMark currentMark;
        private System.Windows.Forms.Label MeasurementsLabel;
        /// <summary>
        /// The constructor appends the entries of measurementUnitArray to this box. Each item is a
        /// boxed ImGearARTMeasurementUnit, so comparing items compares enum values rather than
        /// display text.
        /// </summary>
        private System.Windows.Forms.ComboBox MeasurementsComboBox;
        private System.Windows.Forms.CheckBox StatisticsVisibleCheckBox;
        private System.Windows.Forms.Label StatisticsPrecisionLabel;
        private System.Windows.Forms.NumericUpDown StatisticsPrecisionNumericUpDown;
        private System.Windows.Forms.CheckBox StatisticsAreaCheckBox;
        private System.Windows.Forms.Label StatisticsFontLabel;
        private System.Windows.Forms.Label StatisticsColorLabel;
        private System.Windows.Forms.ComboBox StatisticsFontComboBox;
        private System.Windows.Forms.ComboBox StatisticsColorComboBox;
        private System.Windows.Forms.CheckBox StatisticsLengthCheckBox;
        private System.Windows.Forms.ComboBox StatisticsPositionComboBox;
        private System.Windows.Forms.Label StatisticsPositionLabel;
        /// <summary>
        /// The order of this array is the order the units appear in MeasurementsComboBox, with
        /// Pixel first and Twip last, 13 entries in all. It is typed object[] because
        /// ComboBox.ObjectCollection.AddRange takes an object array. The trailing comma after Twip
        /// is legal C# and adds no element.
        /// </summary>
        private object[] measurementUnitArray =
            new object[] {
                ImGearARTMeasurementUnit.Pixel, 
                ImGearARTMeasurementUnit.Inch,
                ImGearARTMeasurementUnit.Yard,
                ImGearARTMeasurementUnit.Foot,
                ImGearARTMeasurementUnit.Mile,
                ImGearARTMeasurementUnit.Micrometer,
                ImGearARTMeasurementUnit.Millimeter,
                ImGearARTMeasurementUnit.Centimeter,
                ImGearARTMeasurementUnit.Decimeter,
                ImGearARTMeasurementUnit.Meter,
                ImGearARTMeasurementUnit.Dekameter,
                ImGearARTMeasurementUnit.Kilometer, 
                ImGearARTMeasurementUnit.Twip,
    
            };

        /// <summary>
        /// Keys are strings and values are measurement units. The dictionary is created empty when
        /// the form is constructed.
        /// </summary>
        private Dictionary<string, ImGearARTMeasurementUnit> dictionaryUnits = new Dictionary<string, ImGearARTMeasurementUnit>();
        /// <summary>
        /// Creates a new instance of the ImGearARTPropertyDialog class.
        /// </summary>
        /// <param name="pageView">
        /// <see cref="ImGearPageView"/> to attach the <see cref="ImGearARTMark"/> to.
        /// </param>
        /// <param name="mark">
        /// <see cref="ImGearARTMark"/> the property dialog will be attached to.
        /// </param>
        public ImGearARTPropertyDialog(ImageGear.Windows.Forms.ImGearPageView pageView, ImGearARTMark mark)
        {
            // This must run first, because every statement after it either assigns over a control
            // field or uses the controls it creates, such as MeasurementsComboBox.
            InitializeComponent();
            // The assignment comes after InitializeComponent, so the caller's page view replaces
            // any value set during control creation and is not overwritten afterwards.
            ImGearPageView = pageView;
            currentMark = mark;
            InitializeForm_Controls();
            // AddRange appends after any items the box already holds. Calling this again on the
            // same form would list every unit twice.
            MeasurementsComboBox.Items.AddRange(measurementUnitArray);
            // SelectedItem finds a matching entry by calling Equals on the boxed enum values, so
            // the entry equal to the mark's unit is selected. For example, a unit of Millimeter
            // matches the seventh item added, at index 6, because the first six entries are Pixel,
            // Inch, Yard, Foot, Mile and Micrometer.
            MeasurementsComboBox.SelectedItem = currentMark.Statistics.Unit;
        }
    }
}
