/*
 * Carries per-view drawing state: the view, draw context and owning transform, plus page,
 * resolution, bounds, aspect and background that callers assign after construction. ResolveColor
 * applies the fill mode to colors, and CreateOrientedSize swaps dimensions for transposed
 * orientations.
 */
using System.Drawing;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;

namespace AnnotationConversion
{
	internal class ViewState
	{
		/// <summary>
		/// Custom is the first member and so the default of FillModeSetting, which means colors
		/// pass through unchanged unless White is set.
		/// </summary>
		public enum FillMode { Custom, White }

		ImGearARTAspectKind aspectKind;
		IImGearResolution resolution;
		ImGearRasterPage rasterPage;
		IImGearRectangle bounds;
        public ViewTransform Owner;
        public IImGearScrollableView View;
        public DrawContext Handler;
        public FillMode FillModeSetting;
        public bool IsHighlighted;

        IImGearRGBQuad displayBackground;

        public  ViewState(IImGearScrollableView view, DrawContext handler, ViewTransform owner)
            : this(view, handler, owner, -1)
        { }

        /// <summary>
        /// Stays -1 when the three-argument constructor is used, until Handle assigns a value.
        /// </summary>
        int handle = -1;
        public  ViewState(IImGearScrollableView view, DrawContext handler, ViewTransform owner, int handle)
        {
            View = view;
            Handler = handler;
            Owner = owner;
            this.handle = handle;
        }

        public int Handle { get { return handle; } set { handle = value; } }

        public ImGearARTAspectKind AspectKind { get { return aspectKind; } set { aspectKind = value; } }
        public IImGearResolution Resolution { get { return resolution; } set { resolution = value; } }
        public ImGearRasterPage RasterPage { get { return rasterPage; } set { rasterPage = value; } }
        public IImGearRectangle Bounds { get { return bounds; } set { bounds = value; } }

        public IImGearRGBQuad DisplayBackground { get { return displayBackground; } set { displayBackground = value; } }

        /// <summary>
        /// White mode ignores every argument, alpha included, and returns opaque white; Custom mode
        /// uses Color.FromArgb, which throws if a component is outside 0 to 255.
        /// </summary>
        public Color ResolveColor( int alpha, int red, int green, int blue )
        {
            switch (FillModeSetting)
            {
                case FillMode.White:
                    return Color.White;
                default:    // FillMode.Custom
                    return Color.FromArgb( alpha, red, green, blue );
            }
        }
        /// <summary>
        /// Alpha is fixed at 255; for example (10, 20, 30) gives ARGB (255, 10, 20, 30).
        /// </summary>
        public Color ResolveColor( int red, int green, int blue )
        {
            return ResolveColor( 255, red, green, blue );
        }

        /// <summary>
        /// Example: width 800 and height 600 give cX 600 and cY 800 when transposed, otherwise cX
        /// 800 and cY 600.
        /// </summary>
        public static ImGearSize CreateOrientedSize( int width, int height, ImGearOrientationModes orientation )
        {
            ImGearSize size;
            size = new ImGearSize();

            if (ImGearPageDisplay.IsTransposed( orientation ))
            {
                size.cX = height;
                size.cY = width;
            }
            else
            {
                size.cX = width;
                size.cY = height;
            }

            return size;
        }
	}
}
