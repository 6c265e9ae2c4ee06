namespace ImageGear.Windows.Controls
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using ImageGear.Display;

	/// <summary>
	/// <para>Control that is used to arrange thumbnails display in the ListBox.</para>
	/// </summary>
	public class ImGearThumbnailListItem : ListBoxItem
	{
		#region Dependency Properties

		/// <summary>
		/// <para>Identifies the Caption property.</para>
		/// <para>Use this field to access the underlying <see cref="DependencyProperty">dependency property</see>.</para>
		/// </summary>
		public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(ImGearThumbnailListItem), new PropertyMetadata(""));

		/// <summary>
		/// <para>Identifies the PageDisplay property.</para>
		/// <para>Use this field to access the underlying <see cref="DependencyProperty">dependency property</see>.</para>
		/// </summary>
		public static readonly DependencyProperty PageDisplayProperty = DependencyProperty.Register("PageDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearThumbnailListItem), new PropertyMetadata(null));

		/// <summary>
		/// <para>Identifies the PageNumber property.</para>
		/// <para>Use this field to access the underlying <see cref="DependencyProperty">dependency property</see>.</para>
		/// </summary>
		public static readonly DependencyProperty PageNumberProperty = DependencyProperty.Register("PageNumber", typeof(int), typeof(ImGearThumbnailListItem), new PropertyMetadata(0));

		/// <summary>
		/// <para>Identifies the PageCount property.</para>
		/// <para>Use this field to access the underlying <see cref="DependencyProperty">dependency property</see>.</para>
		/// </summary>
		public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register("PageCount", typeof(int), typeof(ImGearThumbnailListItem), new PropertyMetadata(1));

		#endregion // Dependency Properties

		#region Constructors

		/// <summary>
		/// Points the default style key at this type so its own theme style is used instead of the
		/// ListBoxItem style.
		/// </summary>
		static ImGearThumbnailListItem()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImGearThumbnailListItem), new FrameworkPropertyMetadata(typeof(ImGearThumbnailListItem)));
		}

		/// <summary>
		/// <para>Initializes a new instance of ThumbnailListItem class.</para>
		/// </summary>
		public ImGearThumbnailListItem()
		{
			// Needed for dependent property binding.
			// Signs that dependent property will always be equals to this instance.
			DataContext = this;
			// A new item starts with no generation begun.
			GenerationStarted = false;
		}

		#endregion // Constructors

		#region Public Members

		/// <summary>
		/// <para>Gets an image description.</para>
		/// </summary>
		public string Caption
		{
			// Read-only in code. The value can only be supplied through SetValue, a style or a
			// binding, and it defaults to an empty string.
			get
			{
				return (string)GetValue(CaptionProperty);
			}
		}

		/// <summary>
		/// <para>Gets designated image page.</para>
		/// </summary>
		public ImGearPresentationPageDisplay PageDisplay
		{
			get
			{
				return (ImGearPresentationPageDisplay)GetValue(PageDisplayProperty);
			}
		}

		/// <summary>
		/// <para>Gets the page number.</para>
		/// </summary>
		public int PageNumber
		{
			// Defaults to 0 when not set.
			get
			{
				return (int)GetValue(PageNumberProperty);
			}
		}

		/// <summary>
		/// <para>Gets pages count that this image contains.</para>
		/// </summary>
		public int PageCount
		{
			// Defaults to 1 when not set.
			get
			{
				return (int)GetValue(PageCountProperty);
			}
		}

		#endregion // Public Members

		#region Private Members

		private BackgroundWorker _bw;
		/// <summary>
		/// Kept per item so work started for this thumbnail can be tracked.
		/// </summary>
		internal BackgroundWorker BackgroundWorker 
		{
			get { return _bw; }
			set { _bw = value; }
		}

		private bool _generationStarted;
		internal bool GenerationStarted 
		{
			get { return _generationStarted; }
			set { _generationStarted = value; }
		}

		#endregion // Private Members
	}
}
