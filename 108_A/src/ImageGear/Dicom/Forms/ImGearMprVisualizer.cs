/*
 * Shows a four-pane multiplanar view. The axial, coronal and sagittal controllers each own one of
 * the first three page views, the fourth view is exposed for oblique output, and a track bar steps
 * through slices of whichever orientation is current. Initialize must be called with the page
 * stack and its orientation before the control loads, otherwise OnLoad throws. OnLoad links the
 * current controller to the other panes, prepares their lines and sets the track-bar range.
 * Double-clicking a pane makes it current: bounds are carried over from the previous current
 * controller's line, and then OnLoad runs again.
 */
namespace ImageGear.Dicom.Forms
{
    using System;
    using A;
    using System.Drawing;
    using System.Windows.Forms;
    using ImageGear.Core;
    using ImageGear.Display;
    using ImageGear.Formats.DICOM;
    using ImageGear.Windows.Forms;

    /// <summary>
    /// Visualizer for 3d data
    /// </summary>
    public class ImGearMprVisualizer : UserControl
    {
        #region members

        private System.ComponentModel.IContainer components;
        private ImGearPageView imGearPageView1;
        private ImGearPageView imGearPageView2;
        private ImGearPageView imGearPageView3;
        private ImGearPageView imGearPageView4;
        private TrackBar trackBar1;
        private ToolTip toolTip1;
        private Label axialLabel;
        private Label coronalLabel;
        private Label sagittalLabel;
        private Label obliqueLabel;

        /// <summary>
        /// _viewType is the orientation whose controller drives the track bar and draws lines; it
        /// changes on double-click. _initialMprViewType is the orientation of the source pages
        /// given to Initialize, and it selects the axis mapping in the double-click handlers.
        /// </summary>
        private ImGearMprViewType _viewType;
        private ImGearMprViewType _initialMprViewType;
        /// <summary>
        /// Set only by Initialize. OnLoad throws while it is false.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// These are the label fonts. The label of the source orientation gets the second font in
        /// Initialize, and both fonts are disposed in Dispose.
        /// </summary>
        private System.Drawing.Font _normalFont = new Font(string.Empty, 8f);
        private Font _boldFont = new Font(string.Empty, 8f, FontStyle.Italic);

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the MprVisualizer class
        /// </summary>
        public ImGearMprVisualizer()
            : base()
        {
            InitializeComponent();

            // Each controller is bound to one pane: view 1 is axial, view 2 coronal and view 3
            // sagittal. OnLoad, the mouse forwarders and the double-click handlers all assume this
            // pairing. View 4 has no controller.
            AxialController = new ImGearMprAxialController(imGearPageView1);
            CoronalController = new ImGearMprCoronalController(imGearPageView2);
            SagittalController = new ImGearMprSagittalController(imGearPageView3);
            Settings = new ImGearMprSettings();

            // A color change in these shared settings is copied into each controller's own
            // settings by Settings_ColorChanged.
            Settings.LineColorChanged += new ImGearMprSettings.LineColorChangedHandler(Settings_ColorChanged);
            this.toolTip1.SetToolTip(this.trackBar1, ImageGear.Dicom.Resources.Strings_DICOM.MprVisualizerTrackBarTooltip);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }

                // The fonts are created in field initializers, outside the designer container, so
                // they are disposed by hand here.
                _normalFont.Dispose();
                _boldFont.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds a 2x2 grid of 150x150 page views, each under a 13-pixel label, with the track bar
        /// along the bottom. Only the first three views get mouse handlers, and OnResize recomputes
        /// the same grid whenever the control is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imGearPageView1 = new ImGearPageView();
            this.imGearPageView2 = new ImGearPageView();
            this.imGearPageView3 = new ImGearPageView();
            this.imGearPageView4 = new ImGearPageView();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.axialLabel = new System.Windows.Forms.Label();
            this.coronalLabel = new System.Windows.Forms.Label();
            this.sagittalLabel = new System.Windows.Forms.Label();
            this.obliqueLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // imGearPageView1
            // 
            this.imGearPageView1.BindArrowKeyScrolling = false;
            this.imGearPageView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imGearPageView1.Display = null;
            this.imGearPageView1.HorizontalArrowIncerment = 1;
            this.imGearPageView1.Location = new System.Drawing.Point(0, 13);
            this.imGearPageView1.Name = "imGearPageView1";
            this.imGearPageView1.NotifyPageDown = null;
            this.imGearPageView1.NotifyPageUp = null;
            this.imGearPageView1.Page = null;
            this.imGearPageView1.Size = new System.Drawing.Size(150, 150);
            this.imGearPageView1.TabIndex = 0;
            this.imGearPageView1.VerticalArrowIncerment = 1;
            this.imGearPageView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClick);
            this.imGearPageView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imGearPageView1_MouseDown);
            this.imGearPageView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imGearPageView1_MouseMove);
            this.imGearPageView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imGearPageView1_MouseUp);
            // 
            // imGearPageView2
            // 
            this.imGearPageView2.BindArrowKeyScrolling = false;
            this.imGearPageView2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imGearPageView2.Display = null;
            this.imGearPageView2.HorizontalArrowIncerment = 1;
            this.imGearPageView2.Location = new System.Drawing.Point(152, 13);
            this.imGearPageView2.Name = "imGearPageView2";
            this.imGearPageView2.NotifyPageDown = null;
            this.imGearPageView2.NotifyPageUp = null;
            this.imGearPageView2.Page = null;
            this.imGearPageView2.Size = new System.Drawing.Size(150, 150);
            this.imGearPageView2.TabIndex = 1;
            this.imGearPageView2.VerticalArrowIncerment = 1;
            this.imGearPageView2.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClick2);
            this.imGearPageView2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imGearPageView2_MouseDown);
            this.imGearPageView2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imGearPageView2_MouseMove);
            this.imGearPageView2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imGearPageView2_MouseUp);
            // 
            // imGearPageView3
            // 
            this.imGearPageView3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imGearPageView3.BindArrowKeyScrolling = false;
            this.imGearPageView3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imGearPageView3.Display = null;
            this.imGearPageView3.HorizontalArrowIncerment = 1;
            this.imGearPageView3.Location = new System.Drawing.Point(0, 176);
            this.imGearPageView3.Name = "imGearPageView3";
            this.imGearPageView3.NotifyPageDown = null;
            this.imGearPageView3.NotifyPageUp = null;
            this.imGearPageView3.Page = null;
            this.imGearPageView3.Size = new System.Drawing.Size(150, 150);
            this.imGearPageView3.TabIndex = 2;
            this.imGearPageView3.VerticalArrowIncerment = 1;
            this.imGearPageView3.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClick3);
            this.imGearPageView3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imGearPageView3_MouseDown);
            this.imGearPageView3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imGearPageView3_MouseMove);
            this.imGearPageView3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imGearPageView3_MouseUp);
            // 
            // imGearPageView4
            // 
            this.imGearPageView4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.imGearPageView4.BindArrowKeyScrolling = false;
            this.imGearPageView4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imGearPageView4.Display = null;
            this.imGearPageView4.HorizontalArrowIncerment = 1;
            this.imGearPageView4.Location = new System.Drawing.Point(152, 176);
            this.imGearPageView4.Name = "imGearPageView4";
            this.imGearPageView4.NotifyPageDown = null;
            this.imGearPageView4.NotifyPageUp = null;
            this.imGearPageView4.Page = null;
            this.imGearPageView4.Size = new System.Drawing.Size(150, 150);
            this.imGearPageView4.TabIndex = 3;
            this.imGearPageView4.VerticalArrowIncerment = 1;
            // 
            // trackBar1
            // 
            this.trackBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBar1.Location = new System.Drawing.Point(0, 328);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(302, 42);
            this.trackBar1.TabIndex = 4;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.ReshowDelay = 100;
            // 
            // axialLabel
            // 
            this.axialLabel.BackColor = System.Drawing.Color.Black;
            this.axialLabel.ForeColor = System.Drawing.Color.Lime;
            this.axialLabel.Location = new System.Drawing.Point(0, 0);
            this.axialLabel.Name = "axialLabel";
            this.axialLabel.Size = new System.Drawing.Size(150, 13);
            this.axialLabel.TabIndex = 5;
            this.axialLabel.Text = string.Empty;
            this.axialLabel.Font = this._normalFont;
            // 
            // coronalLabel
            // 
            this.coronalLabel.BackColor = System.Drawing.Color.Black;
            this.coronalLabel.ForeColor = System.Drawing.Color.Red;
            this.coronalLabel.Location = new System.Drawing.Point(152, 0);
            this.coronalLabel.Name = "coronalLabel";
            this.coronalLabel.Size = new System.Drawing.Size(150, 13);
            this.coronalLabel.TabIndex = 6;
            this.coronalLabel.Text = string.Empty;
            this.coronalLabel.Font = this._normalFont;
            // 
            // sagittalLabel
            // 
            this.sagittalLabel.BackColor = System.Drawing.Color.Black;
            this.sagittalLabel.ForeColor = System.Drawing.Color.Cyan;
            this.sagittalLabel.Location = new System.Drawing.Point(0, 165);
            this.sagittalLabel.Name = "sagittalLabel";
            this.sagittalLabel.Size = new System.Drawing.Size(150, 13);
            this.sagittalLabel.TabIndex = 7;
            this.sagittalLabel.Text = string.Empty;
            this.sagittalLabel.Font = this._normalFont;
            // 
            // obliqueLabel
            // 
            this.obliqueLabel.BackColor = System.Drawing.Color.Black;
            this.obliqueLabel.ForeColor = System.Drawing.Color.Yellow;
            this.obliqueLabel.Location = new System.Drawing.Point(152, 165);
            this.obliqueLabel.Name = "obliqueLabel";
            this.obliqueLabel.Size = new System.Drawing.Size(150, 13);
            this.obliqueLabel.TabIndex = 8;
            this.obliqueLabel.Text = string.Empty;
            this.obliqueLabel.Font = this._normalFont;
            // 
            // ImGearMprVisualizer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.obliqueLabel);
            this.Controls.Add(this.sagittalLabel);
            this.Controls.Add(this.coronalLabel);
            this.Controls.Add(this.axialLabel);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.imGearPageView4);
            this.Controls.Add(this.imGearPageView3);
            this.Controls.Add(this.imGearPageView2);
            this.Controls.Add(this.imGearPageView1);
            this.MinimumSize = new System.Drawing.Size(302, 370);
            this.Name = "ImGearMprVisualizer";
            this.Size = new System.Drawing.Size(302, 370);
            this.Load += new System.EventHandler(this.OnLoad);
            this.Resize += new System.EventHandler(this.OnResize);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the Axial view mpr controller
        /// </summary>
        public ImGearMprAxialController AxialController
        {
            get { return _axialController; }
            private set { _axialController = value; }
        }
        private ImGearMprAxialController _axialController;

        /// <summary>
        /// Gets the Coronal view mpr controller
        /// </summary>
        public ImGearMprCoronalController CoronalController
        {
            get { return _coronalController; }
            private set { _coronalController = value; }
        }
        private ImGearMprCoronalController _coronalController;

        /// <summary>
        /// Gets the Sagittal view mpr controller
        /// </summary>
        public ImGearMprSagittalController SagittalController
        {
            get { return _sagittalController; }
            private set { _sagittalController = value; }
        }
        private ImGearMprSagittalController _sagittalController;

        /// <summary>
        /// Gets the Oblique ImGearPageView
        /// </summary>
        public ImGearPageView ObliqueView
        {
            // This pane has no controller of its own. OnLoad adds it to the current controller's
            // oblique collection, so the oblique line appears on the current view.
            get { return this.imGearPageView4; }
        }

        /// <summary>
        /// Gets the Mpr visualizer settings
        /// </summary>
        public ImGearMprSettings Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }
        private ImGearMprSettings _settings;

        #endregion

        #region public methods

        /// <summary>
        /// Initializes visualization
        /// </summary>
        /// <param name="pageCollection">An array of DICOM images containing parallel 2-D image sections.</param>
        /// <param name="collectionViewType">Specifies, which is your current view type - Axial, Coronal, or Sagittal</param>
        public void Initialize(ImGearDocumentPageArray pageCollection, ImGearMprViewType collectionViewType)
        {
            // The null check comes before any field is set, so a rejected call leaves the control
            // uninitialized.
            if( null == pageCollection )
            {
                throw new ArgumentNullException("pageCollection");
            }

            _viewType = collectionViewType;
            _initialMprViewType = collectionViewType;

            // All three controllers get the same pages and the same source orientation. Any pane
            // can therefore become current later by double-click without calling Initialize again.
            AxialController.SetPages(pageCollection, _initialMprViewType);
            CoronalController.SetPages(pageCollection, _initialMprViewType);
            SagittalController.SetPages(pageCollection, _initialMprViewType);
            // Marks the label of the source orientation. Any other enum value leaves the label
            // fonts unchanged.
            switch( _viewType )
            {
                case ImGearMprViewType.Axial:                                        
                    this.axialLabel.Font = this._boldFont;
                    this.coronalLabel.Font = this._normalFont;
                    this.sagittalLabel.Font = this._normalFont; 
                    break;
                case ImGearMprViewType.Coronal:                    
                    this.axialLabel.Font = this._normalFont;
                    this.coronalLabel.Font = this._boldFont;
                    this.sagittalLabel.Font = this._normalFont; 
                    break;
                case ImGearMprViewType.Sagittal:                    
                    this.axialLabel.Font = this._normalFont;
                    this.coronalLabel.Font = this._normalFont;
                    this.sagittalLabel.Font = this._boldFont; 
                    break;
            }

            _initialized = true;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Paints the display background black. A view that has no display yet is skipped.
        /// </summary>
        private static void RedInit( ImGearPageView view )
        {
            if( view.Display != null )
            {
                view.Display.Background.Color = new ImGearRGBQuad(0, 0, 0);
            }
        }

        /// <summary>
        /// No alpha is passed, so the resulting color is fully opaque.
        /// </summary>
        private static System.Drawing.Color ImGearRGBQuadToColor( ImGearRGBQuad color )
        {
            return System.Drawing.Color.FromArgb( color.Red, color.Green, color.Blue );
        }

        /// <summary>
        /// Called by WinForms on Load with real event arguments, and by the double-click handlers
        /// with e set to null. A null e places the track bar at Minimum, so the caller can set its
        /// own slice. In design mode it returns at once, and otherwise Initialize must already have
        /// run.
        /// </summary>
        private void OnLoad( object sender, System.EventArgs e )
        {
            if( null != this.Site )
            {
                if( this.Site.DesignMode )
                    return;
            }

            if( !_initialized )
            {
                throw new InvalidOperationException( ImageGear.Dicom.Resources.Strings_DICOM.GetString( ImageGear.Dicom.Resources.Strings_DICOM.MprVisualizerException ) );
            }

            // Label colors are read from Settings only here, so a later color change shows on the
            // labels at the next load or double-click.
            this.axialLabel.ForeColor = ImGearRGBQuadToColor( this.Settings.AxialLineColor );
            this.coronalLabel.ForeColor = ImGearRGBQuadToColor( this.Settings.CoronalLineColor );
            this.sagittalLabel.ForeColor = ImGearRGBQuadToColor( this.Settings.SagittalLineColor );
            this.obliqueLabel.ForeColor = ImGearRGBQuadToColor( this.Settings.ObliqueLineColor );

            // All nine collections are emptied first, so that afterwards only the current
            // controller is linked to the other panes.
            AxialController.CoronalViews.Clear();
            AxialController.SagittalViews.Clear();
            AxialController.ObliqueViews.Clear();

            CoronalController.AxialViews.Clear();
            CoronalController.SagittalViews.Clear();
            CoronalController.ObliqueViews.Clear();

            SagittalController.AxialViews.Clear();
            SagittalController.CoronalViews.Clear();
            SagittalController.ObliqueViews.Clear();

            ImGearMprController mprController;
            switch( _viewType )
            {
                case ImGearMprViewType.Axial:
                    AxialController.CoronalViews.Add( imGearPageView2 );
                    AxialController.SagittalViews.Add( imGearPageView3 );
                    AxialController.ObliqueViews.Add( imGearPageView4 );
                    mprController = AxialController;
                    break;

                case ImGearMprViewType.Coronal:
                    CoronalController.AxialViews.Add( imGearPageView1 );
                    CoronalController.SagittalViews.Add( imGearPageView3 );
                    CoronalController.ObliqueViews.Add( imGearPageView4 );
                    mprController = CoronalController;
                    break;

                case ImGearMprViewType.Sagittal:
                    SagittalController.AxialViews.Add( imGearPageView1 );
                    SagittalController.CoronalViews.Add( imGearPageView2 );
                    SagittalController.ObliqueViews.Add( imGearPageView4 );
                    mprController = SagittalController;
                    break;

                default:
                    mprController = null;
                    break;
            }

            if( null != mprController )
            {
                InitPageViews( mprController );
                // The track bar runs from Z1 to Z2-1, so Z2 is exclusive. On first load, the value
                // is (Maximum-Minimum)/2; for example, Z1=0 and Z2=100 give a range of 0..99 and a
                // value of 49.
                trackBar1.Minimum = mprController.Z1;
                trackBar1.Maximum = mprController.Z2 - 1;
                trackBar1.Value = (null != e) ? ( trackBar1.Maximum - trackBar1.Minimum ) / 2 : trackBar1.Minimum;
            }

            RedInit( imGearPageView1 );
            RedInit( imGearPageView2 );
            RedInit( imGearPageView3 );
            RedInit( imGearPageView4 );
        }

        private void InitPageViews( ImGearMprController mprController )
        {
            // Every line type is passed to PrepareViews, including those this controller does not
            // draw, for which GetLineData gives null.
            foreach( IGMprViewType enumType in Enum.GetValues( typeof( IGMprViewType ) ) )
            {
                TDB lineData = mprController.GetLineData( enumType );
                mprController.PrepareViews( lineData, true );
            }
        }

        /// <summary>
        /// Splits the control into two columns and two rows with 2-pixel gaps, leaving room for the
        /// track bar and two 13-pixel label rows. For a 302x370 control with a 42-pixel track bar,
        /// each view is (302-2)/2=150 wide and (370-2-42-26)/2=150 high, which matches the designer
        /// layout.
        /// </summary>
        private void OnResize(object sender, System.EventArgs e)
        {
            Size s = this.Size;
            int viewWidth = ( s.Width - 2 ) / 2;
            int viewHeight = ( this.Size.Height - 2 - trackBar1.Height - 2 * 13 ) / 2;

            axialLabel.Width = viewWidth;
            imGearPageView1.Width = viewWidth;
            imGearPageView1.Height = viewHeight;
            imGearPageView1.Location = new Point( 0, 13 );

            coronalLabel.Width = viewWidth;
            coronalLabel.Location = new Point( viewWidth + 2, 0 );

            imGearPageView2.Width = viewWidth;
            imGearPageView2.Height = viewHeight;
            imGearPageView2.Location = new Point( viewWidth + 2, 13 );

            sagittalLabel.Width = viewWidth;
            sagittalLabel.Location = new Point( 0, viewHeight + 2 + 13 );

            imGearPageView3.Width = viewWidth;
            imGearPageView3.Height = viewHeight;
            imGearPageView3.Location = new Point( 0, viewHeight + 2 + 2*13 );

            obliqueLabel.Width = viewWidth;
            obliqueLabel.Location = new Point( viewWidth + 2, viewHeight + 2 + 13 );

            imGearPageView4.Width = viewWidth;
            imGearPageView4.Height = viewHeight;
            imGearPageView4.Location = new Point( viewWidth + 2 , viewHeight + 2 + 2*13 );
        }

        /// <summary>
        /// Makes the axial pane current. For axial source pages, it resets that controller and
        /// starts at its middle page. Otherwise it reads the axial line drawn on the current view:
        /// the line's ends give the new in-plane extent, the current Z range becomes one side, and
        /// the current Top..Bottom span becomes the new slice range. A double-click while axial is
        /// already current, with non-axial sources, does nothing.
        /// </summary>
        private void OnDoubleClick( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            int delta = 0;
            if( _initialMprViewType == ImGearMprViewType.Axial )
            {
                AxialController.ResetMprVisualizerSettings();
                delta = AxialController.PageCount / 2;
            }
            else
            {
                if( _viewType == ImGearMprViewType.Coronal )
                {
                    TDB lineData = CoronalController.GetLineData( IGMprViewType.Axial );
                    // For example, with a coronal Top of 10 and a line starting at Y 25, the axial
                    // slider goes to slice 35.
                    delta = CoronalController.Top + lineData.StartPoint.Y;
                    AxialController.Left = CoronalController.Left + lineData.StartPoint.X;
                    AxialController.Right = CoronalController.Left + lineData.EndPoint.X;
                    AxialController.Top = CoronalController.Z1;
                    AxialController.Bottom = CoronalController.Z2;
                    AxialController.Z1 = CoronalController.Top;
                    AxialController.Z2 = CoronalController.Bottom;
                }
                else if( _viewType == ImGearMprViewType.Sagittal )
                {
                    TDB lineData = SagittalController.GetLineData( IGMprViewType.Axial );
                    // The mapping depends on the source orientation, because the sagittal pane's
                    // horizontal and vertical axes come from different source axes in the two
                    // cases. Coronal sources take delta from the line's X and place the line
                    // across Top..Bottom; other sources use Y and place it across Left..Right.
                    if( _initialMprViewType == ImGearMprViewType.Coronal )
                    {
                        delta = SagittalController.Left + lineData.StartPoint.X;
                        AxialController.Left = SagittalController.Z1;
                        AxialController.Right = SagittalController.Z2;
                        AxialController.Top = SagittalController.Top + lineData.StartPoint.Y;
                        AxialController.Bottom = SagittalController.Top + lineData.EndPoint.Y;
                        AxialController.Z1 = SagittalController.Left;
                        AxialController.Z2 = SagittalController.Right;
                    }
                    else
                    {
                        delta = SagittalController.Top + lineData.StartPoint.Y;
                        AxialController.Left = SagittalController.Z1;
                        AxialController.Right = SagittalController.Z2;
                        AxialController.Top = SagittalController.Left + lineData.StartPoint.X;
                        AxialController.Bottom = SagittalController.Left + lineData.EndPoint.X;
                        AxialController.Z1 = SagittalController.Top;
                        AxialController.Z2 = SagittalController.Bottom;
                    }
                }
                else
                {
                    return;
                }
            }

            // _viewType must change before OnLoad, so that OnLoad links the axial controller. The
            // null event argument leaves the slider at Minimum until delta is set.
            _viewType = ImGearMprViewType.Axial;
            
            OnLoad( sender, null );            
            // Setting Value raises ValueChanged, which moves the axial controller to slice delta.
            trackBar1.Value = delta;
            this.Invalidate();
        }       

        /// <summary>
        /// Makes the coronal pane current by the same scheme: for coronal sources it resets to the
        /// middle page, and otherwise it takes bounds from the coronal line of the current axial or
        /// sagittal view.
        /// </summary>
        private void OnDoubleClick2( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            int delta = 0;
            if( _initialMprViewType == ImGearMprViewType.Coronal )
            {
                CoronalController.ResetMprVisualizerSettings();
                delta = CoronalController.PageCount / 2;
            }
            else
            {
                if( _viewType == ImGearMprViewType.Axial )
                {
                    TDB lineData = AxialController.GetLineData( IGMprViewType.Coronal );
                    delta = AxialController.Top + lineData.StartPoint.Y;
                    CoronalController.Left = AxialController.Left + lineData.StartPoint.X;
                    CoronalController.Right = AxialController.Left + lineData.EndPoint.X;
                    CoronalController.Top = AxialController.Z1;
                    CoronalController.Bottom = AxialController.Z2;
                    CoronalController.Z1 = AxialController.Top;
                    CoronalController.Z2 = AxialController.Bottom;
                }
                else if( _viewType == ImGearMprViewType.Sagittal )
                {
                    TDB lineData = SagittalController.GetLineData( IGMprViewType.Coronal );
                    delta = SagittalController.Left + lineData.StartPoint.X;
                    CoronalController.Left = SagittalController.Z1;
                    CoronalController.Right = SagittalController.Z2;
                    CoronalController.Top = SagittalController.Top + lineData.StartPoint.Y;
                    CoronalController.Bottom = SagittalController.Top + lineData.EndPoint.Y;
                    CoronalController.Z1 = SagittalController.Left;
                    CoronalController.Z2 = SagittalController.Right;
                }
                else
                {
                    return;
                }
            }

            _viewType=ImGearMprViewType.Coronal;

            OnLoad( sender, null );
            // Clamping keeps delta inside Minimum..Maximum, because TrackBar.Value throws when set
            // out of range.
            trackBar1.Value = Math.Min( Math.Max(delta, trackBar1.Minimum ), trackBar1.Maximum );
            this.Invalidate();
        }

        /// <summary>
        /// Makes the sagittal pane current. Both the axial and the coronal branch choose their axis
        /// mapping from the source orientation, because the sagittal axes come from different
        /// source axes for each one.
        /// </summary>
        private void OnDoubleClick3( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            int delta = 0;
            if( _initialMprViewType == ImGearMprViewType.Sagittal )
            {
                SagittalController.ResetMprVisualizerSettings();
                delta = SagittalController.PageCount / 2;
            }
            else
            {
                if( _viewType == ImGearMprViewType.Axial )
                {
                    TDB lineData = AxialController.GetLineData( IGMprViewType.Sagittal );
                    delta = AxialController.Left + lineData.StartPoint.X;
                    if( _initialMprViewType == ImGearMprViewType.Coronal )
                    {
                        SagittalController.Left = AxialController.Z1;
                        SagittalController.Right = AxialController.Z2;
                        SagittalController.Top = AxialController.Top + lineData.StartPoint.Y;
                        SagittalController.Bottom = AxialController.Top + lineData.EndPoint.Y;
                        SagittalController.Z1 = AxialController.Left;
                        SagittalController.Z2 = AxialController.Right;
                    }
                    else
                    {
                        // For sources that are neither coronal nor sagittal, the line's Y span on
                        // the axial view becomes the sagittal Left..Right. The axial Z range
                        // becomes Top..Bottom, and Left..Right of the axial view becomes the slice
                        // range.
                        SagittalController.Left = AxialController.Top + lineData.StartPoint.Y;
                        SagittalController.Right = AxialController.Top + lineData.EndPoint.Y;
                        SagittalController.Top = AxialController.Z1;
                        SagittalController.Bottom = AxialController.Z2;
                        SagittalController.Z1 = AxialController.Left;
                        SagittalController.Z2 = AxialController.Right;
                    }
                }
                else if( _viewType == ImGearMprViewType.Coronal )
                {
                    TDB lineData = CoronalController.GetLineData( IGMprViewType.Sagittal );
                    delta = CoronalController.Left + lineData.StartPoint.X;
                    if( _initialMprViewType == ImGearMprViewType.Axial )
                    {
                        SagittalController.Left = CoronalController.Z1;
                        SagittalController.Right = CoronalController.Z2;
                        SagittalController.Top = CoronalController.Top + lineData.StartPoint.Y;
                        SagittalController.Bottom = CoronalController.Top + lineData.EndPoint.Y;
                        SagittalController.Z1 = CoronalController.Left;
                        SagittalController.Z2 = CoronalController.Right;
                    }
                    else
                    {
                        SagittalController.Left = CoronalController.Top + lineData.StartPoint.Y;
                        SagittalController.Right = CoronalController.Top + lineData.EndPoint.Y;
                        SagittalController.Top = CoronalController.Z1;
                        SagittalController.Bottom = CoronalController.Z2;
                        SagittalController.Z1 = CoronalController.Left;
                        SagittalController.Z2 = CoronalController.Right;
                    }
                }
                else
                {
                    return;
                }
            }

            _viewType=ImGearMprViewType.Sagittal;

            OnLoad( sender, null );
            trackBar1.Value = delta;
            this.Invalidate();
        }

        /// <summary>
        /// Sends the slider position to the current controller as its page number. Any view type
        /// other than Coronal or Sagittal goes to the axial controller.
        /// </summary>
        private void trackBar1_ValueChanged(object sender, System.EventArgs e)
        {
            switch( _viewType )
            {
                case ImGearMprViewType.Coronal:
                    CoronalController.PageNumber = trackBar1.Value;
                    break;
                case ImGearMprViewType.Sagittal:
                    SagittalController.PageNumber = trackBar1.Value;
                    break;
                default:
                    AxialController.PageNumber = trackBar1.Value;
                    break;
            }
        }

        /// <summary>
        /// Mouse events on each pane go to that pane's own controller, whichever orientation is
        /// current.
        /// </summary>
        private void imGearPageView1_MouseDown( object sender, MouseEventArgs e )
        {
            AxialController.MouseDown( sender, e );
        }

        private void imGearPageView1_MouseUp( object sender, MouseEventArgs e )
        {
            AxialController.MouseUp( sender, e );
        }

        private void imGearPageView1_MouseMove( object sender, MouseEventArgs e )
        {
            AxialController.MouseMove( sender, e );
        }

        private void imGearPageView2_MouseDown( object sender, MouseEventArgs e )
        {
            CoronalController.MouseDown( sender, e );
        }

        private void imGearPageView2_MouseUp( object sender, MouseEventArgs e )
        {
            CoronalController.MouseUp( sender, e );
        }

        private void imGearPageView2_MouseMove( object sender, MouseEventArgs e )
        {
            CoronalController.MouseMove( sender, e );
        }

        private void imGearPageView3_MouseDown( object sender, MouseEventArgs e )
        {
            SagittalController.MouseDown( sender, e );
        }

        private void imGearPageView3_MouseUp( object sender, MouseEventArgs e )
        {
            SagittalController.MouseUp( sender, e );
        }

        private void imGearPageView3_MouseMove( object sender, MouseEventArgs e )
        {
            SagittalController.MouseMove( sender, e );
        }

        /// <summary>
        /// Copies only the one changed color from the shared settings into all three controllers.
        /// Any line type other than axial, coronal or sagittal is treated as oblique.
        /// </summary>
        private void Settings_ColorChanged( object sender, MprViewTypeEventArgs color )
        {
            switch( color.Line )
            {
                case IGMprViewType.Axial:
                    AxialController.Settings.AxialLineColor = Settings.AxialLineColor;
                    CoronalController.Settings.AxialLineColor = Settings.AxialLineColor;
                    SagittalController.Settings.AxialLineColor = Settings.AxialLineColor;
                    break;

                case IGMprViewType.Coronal:
                    AxialController.Settings.CoronalLineColor = Settings.CoronalLineColor;
                    CoronalController.Settings.CoronalLineColor = Settings.CoronalLineColor;
                    SagittalController.Settings.CoronalLineColor = Settings.CoronalLineColor;
                    break;

                case IGMprViewType.Sagittal:
                    AxialController.Settings.SagittalLineColor = Settings.SagittalLineColor;
                    CoronalController.Settings.SagittalLineColor = Settings.SagittalLineColor;
                    SagittalController.Settings.SagittalLineColor = Settings.SagittalLineColor;
                    break;

                default:
                    AxialController.Settings.ObliqueLineColor = Settings.ObliqueLineColor;
                    CoronalController.Settings.ObliqueLineColor = Settings.ObliqueLineColor;
                    SagittalController.Settings.ObliqueLineColor = Settings.ObliqueLineColor;
                    break;
            }
        }

        #endregion
    }
}
