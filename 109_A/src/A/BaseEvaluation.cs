/*
 * Watermarks or gates rendered output depending on an evaluation mode. WatermarkEvaluation takes
 * pages, bitmaps, WPF elements and GN targets, builds an EEB or FEB overlay element and lays it
 * out through GEB. It renders that overlay onto the target on a dedicated STA thread, which the
 * caller joins before continuing. TrialEvaluation adds a second mode in which H shows
 * EvaluationDialog modally, and a timer re-arms the dialog once every interval.
 * EvaluationResources lazily loads the bitmaps the dialog shows.
 */
using ImageGear.Evaluation;
using System;
using ImageGear.Core;

namespace A
{
	public class AssemblyInfoAttribute : Attribute
	{
		/// <summary>
		/// The string argument is accepted and discarded; the attribute carries no data.
		/// </summary>
		public AssemblyInfoAttribute(string str)
		{
		}
	}

	// Internal
	internal class DrawParameters
	{
		private GN _device;
		private ImGearRectangle _view;
		private ImGearOrientationModes _orientation;

		public DrawParameters(GN device, ImGearRectangle view, ImGearOrientationModes orientation)
		{
			_device = device;
			_view = view;
			_orientation = orientation;
		}

		public GN Device
		{
			get { return _device; }
		}

		public ImGearRectangle View
		{
			get { return _view; }
		}

		public ImGearOrientationModes Orientation
		{
			get { return _orientation; }
		}
	}

	internal class WatermarkEvaluation : WS
	{
		/// <summary>
		/// Watermark is the starting value, so a new instance overlays output until Mode is
		/// changed.
		/// </summary>
		private ImGearEvaluationMode _mode;

		/// <summary>
		/// _grayLock guards only the construction of FEB overlays and _colorLock only that of EEB
		/// overlays; rendering itself runs outside both locks.
		/// </summary>
		private object _grayLock = new object();
		private object _colorLock = new object();

		public WatermarkEvaluation()
		{
			_mode = ImGearEvaluationMode.Watermark;
		}

		/// <summary>
		///   <para>
		///     Gets or sets Evaluation mode
		///   </para>
		/// </summary>
		public ImGearEvaluationMode Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		/// <summary>
		/// True only in Watermark mode; in TrialDialog mode this reports false.
		/// </summary>
		public override bool G
		{
			get { return _mode == ImGearEvaluationMode.Watermark; }
		}

		/// <summary>
		///   <para>
		///     This method initializes ImageGear Evaluation
		///     environment.
		///   </para>
		/// </summary>
		public static void Initialize()
		{
			// Passes a fresh instance, so any Mode set on another instance has no effect here.
			ImGearLicense.D(new WatermarkEvaluation());
		}

		#region Watermark

		// Public

		public override void H(bool closing)
		{
		}

		/// <summary>
		/// Outside Watermark mode, and for pages that are not raster pages, the input is returned
		/// untouched; otherwise the watermark goes onto color.Clone() and that clone is returned.
		/// </summary>
		public override ImGearPage I(ImGearPage color)
		{
			if (_mode != ImGearEvaluationMode.Watermark)
				return color;

			if (color is ImGearRasterPage)
			{
				ImGearRasterPage page = color.Clone() as ImGearRasterPage;

				// Only the masked part of the colour space value is compared, so any bits outside
				// the mask do not affect the gray-or-colour choice.
				ImGearColorSpaceIDs id = color.DIB.ColorSpace.Value & (ImGearColorSpaceIDs)0xff;
				if (id == ImGearColorSpaceIDs.Gy ||
					id == ImGearColorSpaceIDs.I)
				{
					// WPF elements must be created and rendered on an STA thread, so drawing runs
					// on its own thread; Join makes the call synchronous, so the returned page is
					// finished.
					System.Threading.Thread draw = new System.Threading.Thread(WatermarkGray);
					draw.SetApartmentState(System.Threading.ApartmentState.STA);
					draw.IsBackground = true;
					draw.Start(page);
					draw.Join();
				}
				else // Color
				{
					System.Threading.Thread draw = new System.Threading.Thread(WatermarkColor);
					draw.SetApartmentState(System.Threading.ApartmentState.STA);
					draw.IsBackground = true;
					draw.Start(page);
					draw.Join();
				}

				return page;
			}

			return color;
		}

		/// <summary>
		/// Order matters: a DSE is watermarked in place and the same object is returned, a
		/// BitmapSource is wrapped and the new bitmap returned, and a UIElement comes back wrapped
		/// in a Canvas. Any other type raises ImErrorEvaluation.
		/// </summary>
		public override object I(object image)
		{
			if (_mode != ImGearEvaluationMode.Watermark)
				return image;

			if (image is DSE)
			{
				WatermarkBitmap(image as DSE);
				return image;
			}

			if (image is System.Windows.Media.Imaging.BitmapSource)
			{
				DSE bitmap = new DSE(image as System.Windows.Media.Imaging.BitmapSource);

				WatermarkBitmap(bitmap);

				return bitmap.C;
			}

			if (image is System.Windows.UIElement)
			{
				return WatermarkElement(image as System.Windows.UIElement);
			}

			ImGearException.ThrowError(ImGearErrorCodes.ImErrorEvaluation, IEB.B(1));
			return null;
		}

		/// <summary>
		/// Unlike the one-argument overload, this one has no UIElement branch. A GN target is drawn
		/// on and then returned as is.
		/// </summary>
		public override object I(object image, ImGearRectangle view, ImGearOrientationModes orientation)
		{
			if (_mode != ImGearEvaluationMode.Watermark)
				return image;

			if (image is System.Windows.Media.Imaging.BitmapSource)
			{
				DSE bitmap = new DSE(image as System.Windows.Media.Imaging.BitmapSource);

				WatermarkBitmap(bitmap, view, orientation);

				return bitmap.C;
			}

			if (image is GN)
			{
				DrawParameters parameter = new DrawParameters(image as GN, view, orientation);

				System.Threading.Thread draw = new System.Threading.Thread(DrawOnDevice);
				draw.SetApartmentState(System.Threading.ApartmentState.STA);
				draw.IsBackground = true;
				draw.Start(parameter);
				draw.Join();

				return image;
			}

			ImGearException.ThrowError(ImGearErrorCodes.ImErrorEvaluation, IEB.B(1));
			return null;
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void WatermarkGray(object draw)
		{
			if (draw is ImGearRasterPage)
				WatermarkGray(draw as ImGearRasterPage);
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void WatermarkGray(ImGearRasterPage page)
		{
			FEB evaluation;
			lock (_grayLock) { evaluation = new FEB(); }

			GEB info = new GEB(evaluation.DesignWidth, evaluation.DesignHeight,
				0, 0, page.DIB.Width, page.DIB.Height,
				ImGearOrientationModes.TOP_LEFT);

			DSE bitmap = new DSE((int)info.F.Width, (int)info.F.Height);

			Render(bitmap, evaluation, info, new ImGearPoint(0, 0));

			ImGearRasterPage result = bitmap.D();

			DEB.B(page, result, evaluation.TransparentColor, evaluation.BrightColor, info.G);
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void WatermarkColor(object draw)
		{
			if (draw is ImGearRasterPage)
				WatermarkColor(draw as ImGearRasterPage);
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void WatermarkColor(ImGearRasterPage page)
		{
			EEB evaluation;
			lock (_colorLock) { evaluation = new EEB(); }

			GEB info = new GEB(evaluation.DesignWidth, evaluation.DesignHeight,
				0, 0, page.DIB.Width, page.DIB.Height,
				ImGearOrientationModes.TOP_LEFT);

			DSE bitmap = new DSE((int)info.F.Width, (int)info.F.Height);

			Render(bitmap, evaluation, info, new ImGearPoint(0, 0));

			ImGearRasterPage result = bitmap.D();

			DEB.A(page, result, evaluation.TransparentColor, info.G);
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void WatermarkBitmap(DSE image)
		{
			// Covers the whole image, so the watermark is fitted to the full pixel size in
			// TOP_LEFT orientation.
			ImGearRectangle view = new ImGearRectangle(0, 0, image.C.PixelWidth, image.C.PixelHeight);
			WatermarkBitmap(image, view, ImGearOrientationModes.TOP_LEFT);
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private System.Windows.UIElement WatermarkElement(System.Windows.UIElement image)
		{
			EEB evaluation;
			lock (_colorLock) { evaluation = new EEB(); }

			System.Windows.Controls.Canvas canvas = new System.Windows.Controls.Canvas();
			canvas.Children.Add(image);
			int foo = canvas.Children.Add(evaluation);

			// Only Rectangle shapes have their size read, so other elements get the overlay
			// without scaling or offset.
			if (image is System.Windows.Shapes.Rectangle)
			{
				System.Windows.Shapes.Rectangle rc = image as System.Windows.Shapes.Rectangle;
				GEB info = new GEB(evaluation.DesignWidth, evaluation.DesignHeight,
					0, 0, (int)rc.Width, (int)rc.Height, ImGearOrientationModes.TOP_LEFT);

				// Scaling is uniform by info.E on both axes. The translation is added after the
				// scale in the group, so the info.G offset applies in the scaled result's
				// coordinates.
				System.Windows.Media.ScaleTransform scale = new System.Windows.Media.ScaleTransform();
				scale.ScaleX = info.E;
				scale.ScaleY = info.E;

				System.Windows.Media.TranslateTransform translate = new System.Windows.Media.TranslateTransform();
				translate.X = info.G.X;
				translate.Y = info.G.Y;

				System.Windows.Media.TransformGroup transform = new System.Windows.Media.TransformGroup();
				transform.Children.Add(scale);
				transform.Children.Add(translate);

				evaluation.RenderTransform = transform;

				// The overlay is not in a displayed visual tree, so layout is forced here; without
				// Measure and Arrange it would have no size.
				evaluation.Measure(info.F);
				evaluation.Arrange(new System.Windows.Rect(0, 0,
					info.F.Width, info.F.Height));
				evaluation.UpdateLayout();
			}

			return canvas;
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void DrawOnDevice(object draw)
		{
			if (draw is DrawParameters)
			{
				DrawParameters parameter = draw as DrawParameters;
				DrawOnDevice(parameter.Device, parameter.View, parameter.Orientation);
			}
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void DrawOnDevice(GN dh, ImGearRectangle view, ImGearOrientationModes orient)
		{
			ImGearRectangle bounds = new ImGearRectangle(0, 0, view.Width, view.Height);

			DSE bitmap = new DSE(view.Width, view.Height);
			WatermarkBitmap(bitmap, bounds, orient);

			// Resolution comes from dh.P and dh.Q; e.g. P = 3780.5 gives (3780.5 - 0.5) / 39.37 =
			// 96.01, truncated to 96.
			int horz = (int)((dh.P - 0.5) / 39.37);
			int vert = (int)((dh.Q - 0.5) / 39.37);

			int width = (int)bitmap.C.Width;
			int height = (int)bitmap.C.Height;
			// Four bytes per pixel are assumed; a 100 by 50 bitmap gives a stride of 400 and a
			// 20000-byte buffer.
			int stride = 4 * width;

			byte[] pixels = new byte[height * stride];
			bitmap.C.CopyPixels(pixels, stride, 0);

			using (System.Drawing.Bitmap test = new System.Drawing.Bitmap(width, height,
				System.Drawing.Imaging.PixelFormat.Format32bppRgb))
			{
				System.Drawing.Imaging.BitmapData data = test.LockBits(
					new System.Drawing.Rectangle(0, 0, width, height),
					System.Drawing.Imaging.ImageLockMode.WriteOnly,
					System.Drawing.Imaging.PixelFormat.Format32bppRgb);

				System.Runtime.InteropServices.Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
				test.UnlockBits(data);

				// Black pixels become transparent, so only the drawn overlay covers what is
				// already on the device.
				test.MakeTransparent(System.Drawing.Color.Black);

				test.SetResolution(horz, vert);

				// The using block disposes the GDI+ bitmap once dh.L returns, so dh.L must finish
				// with it before then.
				dh.L(test, view.Left, view.Top);
			}
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void WatermarkBitmap(DSE image, ImGearRectangle view, ImGearOrientationModes orient)
		{
			EEB evaluation;
			lock (_colorLock) { evaluation = new EEB(); }

			System.Windows.Media.Imaging.BitmapSource i = image.C;
			if (i != null)
			{
				if (view.Width >= image.C.PixelWidth && view.Height >= image.C.PixelHeight)
				{
					view.Right = view.Right - view.Left;
					view.Bottom = view.Bottom - view.Top;
					view.Left = view.Top = 0;
				}

				GEB info = new GEB(evaluation.DesignWidth, evaluation.DesignHeight,
					view.Left, view.Top, view.Width, view.Height, orient);

				image.E();

				Render(image, evaluation, info);
			}
		}

		/// <summary>
		/// This method is used internally and should not be called directly!
		/// </summary>
		private void Render(DSE image, System.Windows.UIElement evaluation, GEB info)
		{
			Render(image, evaluation, info, info.G);
		}

		/// <summary>
		/// The overlay is painted via a VisualBrush onto a Rectangle of the size info.F gives,
		/// positioned at point and transformed by info.H. It is laid out by hand, because it is
		/// never shown, and then handed to image.F.
		/// </summary>
		private void Render(DSE image, System.Windows.UIElement evaluation, GEB info, ImGearPoint point)
		{
			System.Windows.Media.VisualBrush brush =
				new System.Windows.Media.VisualBrush(evaluation);

			System.Windows.Rect rect = new System.Windows.Rect(point.X, point.Y,
				info.F.Width, info.F.Height);

			System.Windows.Shapes.Rectangle rc =
				new System.Windows.Shapes.Rectangle();

			rc.Stretch = System.Windows.Media.Stretch.Fill;
			rc.Width = info.F.Width;
			rc.Height = info.F.Height;
			rc.Fill = brush;
			rc.RenderTransform = info.H;

			rc.Measure(info.F);
			rc.Arrange(rect);
			rc.UpdateLayout();

			image.F(rc, null);
		}

		#endregion // Watermark
	}

	/// <summary>
	/// Adds a TrialDialog mode on top of watermarking. In that mode H shows a modal dialog once,
	/// and the timer sets _overlay again after each Interval so that a later H shows it again.
	/// </summary>
	internal class TrialEvaluation : WatermarkEvaluation, IDisposable
	{
		/// <summary>
		/// Created without a due time or period, so the timer stays idle until CreateTimer sets
		/// one.
		/// </summary>
		private System.Threading.Timer _timer;
		/// <summary>
		/// Set when the dialog is due again: at construction, by the timer callback and on
		/// switching to Watermark; H clears it after showing.
		/// </summary>
		private bool _overlay;
		private EvaluationDialog _dialog;

		public TrialEvaluation()
		{
			Init();
		}

		/// <summary>
		///   <para>
		///     Gets or sets Evaluation mode
		///   </para>
		/// </summary>
		public new ImGearEvaluationMode Mode
		{
			get { return base.Mode; }
			set
			{
				base.Mode = value;
				if (value == ImGearEvaluationMode.Watermark)
				{
					_overlay = true;
					CreateTimer(-1);
				}
			}
		}

		public long Interval
		{
			// Timer periods are in milliseconds, so 300000 is five minutes between dialog
			// reappearances.
			get { return 300000; }
		}

		public EvaluationDialog Dialog
		{
			get { return _dialog; }
		}

		/// <summary>
		/// Does nothing outside TrialDialog mode, or when the dialog is not due and the call is not
		/// a closing one. Otherwise it shows the dialog modally, clears the flag and restarts the
		/// timer at Interval.
		/// </summary>
		public override void H(bool closing)
		{
			if (Mode != ImGearEvaluationMode.TrialDialog)
				return;

			if (!_overlay && !closing)
				return;

			if (_dialog != null)
				Overlay();
			else
				ImGearException.ThrowError(ImGearErrorCodes.ImErrorEvaluation, IEB.B(159));

			_overlay = false;

			CreateTimer(Interval);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The timer is disposed only on the explicit path. Afterwards H and setting Mode to
		/// Watermark would reach a null _timer, so both belong before Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && _timer != null)
				_timer.Dispose();

			_timer = null;
		}

		/// <summary>
		///   <para>
		///     This method is used internally and should not be called directly!
		///   </para>
		/// </summary>
		private void Init()
		{
			// base.Mode is set directly, so the hiding setter and its timer call are skipped while
			// _timer is still unassigned.
			base.Mode = ImGearEvaluationMode.TrialDialog;
			_dialog = new EvaluationDialog();
			_overlay = true;
			_timer = new System.Threading.Timer(new System.Threading.TimerCallback(CreateOverlay));
		}

		/// <summary>
		///   <para>
		///     This method is used internally and should not be called directly!
		///   </para>
		/// </summary>
		private void Overlay()
		{
			if (!_dialog.Visible)
				_dialog.ShowDialog();
		}

		/// <summary>
		///   <para>
		///     This method is used internally and should not be called directly!
		///   </para>
		/// </summary>
		private void CreateTimer(long period)
		{
			// The same value is used as the due time and the period; -1 stops the timer.
			_timer.Change(period, period);
		}

		/// <summary>
		///   <para>
		///     This method is used internally and should not be called directly!
		///   </para>
		/// </summary>
		private void CreateOverlay(object foo)
		{
			_overlay = true;
		}
	}

	// Dialog

	internal class EvaluationDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox _image;
		private System.Windows.Forms.Button _start;
		private System.Windows.Forms.Button _buy;
		private System.Windows.Forms.Button _purchase;
		private System.Windows.Forms.LinkLabel _text1;
		private System.Windows.Forms.Label _text2;
		private System.Windows.Forms.Label _text3;
		private System.Windows.Forms.LinkLabel _text4;
		private System.Windows.Forms.LinkLabel _text5;
		private System.ComponentModel.IContainer components;

		public EvaluationDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._text1 = new System.Windows.Forms.LinkLabel();
			this._text2 = new System.Windows.Forms.Label();
			this._text3 = new System.Windows.Forms.Label();
			this._text4 = new System.Windows.Forms.LinkLabel();
			this._text5 = new System.Windows.Forms.LinkLabel();
			this._purchase = new System.Windows.Forms.Button();
			this._buy = new System.Windows.Forms.Button();
			this._start = new System.Windows.Forms.Button();
			this._image = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this._image)).BeginInit();
			this.SuspendLayout();
			// 
			// _text1
			// 
			this._text1.AutoSize = true;
			this._text1.Location = new System.Drawing.Point(281, 441);
			this._text1.Name = "_text1";
			this._text1.Size = new System.Drawing.Size(98, 13);
			this._text1.TabIndex = 4;
			this._text1.TabStop = true;
			this._text1.Text = "www.drarivan.example";
			this._text1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._text1_LinkClicked);
			// 
			// _text2
			// 
			this._text2.AutoSize = true;
			this._text2.Location = new System.Drawing.Point(138, 441);
			this._text2.Name = "_text2";
			this._text2.Size = new System.Drawing.Size(49, 13);
			this._text2.TabIndex = 5;
			this._text2.Text = "Visit website at";
			// 
			// _text3
			// 
			this._text3.AutoSize = true;
			this._text3.Location = new System.Drawing.Point(138, 469);
			this._text3.Name = "_text3";
			this._text3.Size = new System.Drawing.Size(83, 13);
			this._text3.TabIndex = 6;
			this._text3.Text = "Contact sales:";
			// 
			// _text4
			// 
			this._text4.AutoSize = true;
			this._text4.Location = new System.Drawing.Point(281, 469);
			this._text4.Name = "_text4";
			this._text4.Size = new System.Drawing.Size(106, 13);
			this._text4.TabIndex = 7;
			this._text4.TabStop = true;
			this._text4.Text = "sales@drarivan.example";
			this._text4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._text4_LinkClicked);
			// 
			// _text5
			// 
			this._text5.Location = new System.Drawing.Point(281, 495);
			this._text5.Name = "_text5";
			this._text5.Size = new System.Drawing.Size(123, 12);
			this._text5.TabIndex = 8;
			this._text5.TabStop = true;
			this._text5.Text = "www.drarivan.example/imagegear.htm";
			this._text5.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._text5_LinkClicked);
			// 
			// _purchase
			// 
			this._purchase.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._purchase.Image = EvaluationResources.RegisterButton;
			this._purchase.Location = new System.Drawing.Point(48, 350);
			this._purchase.Name = "_purchase";
			this._purchase.Size = new System.Drawing.Size(400, 50);
			this._purchase.TabIndex = 3;
			this._purchase.TabStop = false;
			this._purchase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._purchase.UseVisualStyleBackColor = true;
			this._purchase.Click += new System.EventHandler(this._purchase_Click);
			// 
			// _buy
			// 
			this._buy.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._buy.Image = EvaluationResources.PurchaseButton;
			this._buy.Location = new System.Drawing.Point(48, 284);
			this._buy.Name = "_buy";
			this._buy.Size = new System.Drawing.Size(400, 50);
			this._buy.TabIndex = 2;
			this._buy.TabStop = false;
			this._buy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._buy.UseVisualStyleBackColor = true;
			this._buy.Click += new System.EventHandler(this._buy_Click);
			// 
			// _start
			// 
			this._start.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._start.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._start.Image = EvaluationResources.EvaluateButton;
			this._start.Location = new System.Drawing.Point(48, 218);
			this._start.Name = "_start";
			this._start.Size = new System.Drawing.Size(400, 50);
			this._start.TabIndex = 1;
			this._start.TabStop = false;
			this._start.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._start.UseVisualStyleBackColor = true;
			// 
			// _image
			// 
			this._image.Image = EvaluationResources.DialogTitle;
			this._image.Location = new System.Drawing.Point(100, 36);
			this._image.Name = "_image";
			this._image.Size = new System.Drawing.Size(279, 148);
			this._image.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this._image.TabIndex = 0;
			this._image.TabStop = false;
			// 
			// EvaluationDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(487, 528);
			this.ControlBox = false;
			this.Controls.Add(this._text5);
			this.Controls.Add(this._text4);
			this.Controls.Add(this._text3);
			this.Controls.Add(this._text2);
			this.Controls.Add(this._text1);
			this.Controls.Add(this._purchase);
			this.Controls.Add(this._buy);
			this.Controls.Add(this._start);
			this.Controls.Add(this._image);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "EvaluationDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ImageGear Trial Version";
			((System.ComponentModel.ISupportInitialize)(this._image)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region Events

		/// <summary>
		/// Hands the label's text to the shell, which opens it with the default handler.
		/// </summary>
		private void _text1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(_text1.Text);
		}

		private void _text4_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Adding the mailto prefix makes the shell open a new mail in the default client.
			System.Diagnostics.Process.Start("mailto:" + _text4.Text);
		}

		private void _text5_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process info = System.Diagnostics.Process.Start("mailto:" + _text5.Text);
		}

		private void _buy_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process info = System.Diagnostics.Process.Start("http://www.drarivan.example/eval/sdk/pricing.asp");
		}

		private void _purchase_Click(object sender, EventArgs e)
		{
			string title = this.Text;
			string message = "Please contact Drarivan. See Products \u2192 PRICING & ORDERING for contact information.";
			System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.OK);
		}

		#endregion
	}

	// Resources

	/// <summary>
	///   <para>
	///     This class is used internally and should not be called directly!
	///   </para>
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class EvaluationResources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal EvaluationResources()
		{
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ImageGear.Evaluation.Properties.Resources", typeof(EvaluationResources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current threads CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap DialogTitle
		{
			get
			{
				// A missing resource gives null, so the property returns null rather than
				// throwing.
				object obj = ResourceManager.GetObject("DialogTitle", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap EvaluateButton
		{
			get
			{
				object obj = ResourceManager.GetObject("EvaluateButton", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap PurchaseButton
		{
			get
			{
				object obj = ResourceManager.GetObject("PurchaseButton", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap RegisterButton
		{
			get
			{
				object obj = ResourceManager.GetObject("RegisterButton", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
	}
}
