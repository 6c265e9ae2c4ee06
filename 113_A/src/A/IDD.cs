using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace A
{
    /// <summary>
    /// Represents a effect that specifies a region to be used on the images source.
    /// </summary>
    internal class IDD : ICloneable
    {
        /// <summary>
		/// Backing field for ClipPath.
		/// </summary>
		private WPC clipPath;

        /// <summary>
        /// Initialize a new instance of the <see cref="IDD"/> class.
        /// </summary>
        /// <param name="viewClip"></param>
        private IDD(WPC viewClip)
        {
            ClipPath = viewClip;
        }
        #region Public Properties
        /// <summary>
		/// Gets/sets the ClipPath.
		/// </summary>
		public WPC ClipPath
        {
            get
            {
                return clipPath;
            }
            set
            {
                clipPath = value;
            }
        }
        #endregion //Public Properties

        #region Static Methods
        /// <summary>
        /// Adds an empty clip effect to the style when it has no effect yet.
        /// </summary>
        /// <param name="style"></param>
        public static void AddClipEffect(LPC style)
        {
            // An existing effect is left alone, so repeated calls add at most one setter.
            if (style.U(GWC.YC) == null)
            {
                // The clip path starts as null and is created later by AddViewClip.
                IDD clipEffect = new IDD(null);
                style.Setters.Add(XFD.G(GWC.YC, clipEffect));
            }
        }

        /// <summary>
        /// Appends a new definition for a viewclip.
        /// </summary>
        /// <param name="clipEffect"></param>
        /// <param name="id"></param>
        /// <param name="bounds"></param>
        /// <param name="definitions"></param>
        public static void AddViewClip(IDD clipEffect, GWC id, OTD bounds, List<OPC> definitions)
        {
            //Write the path clip to reflect the current bounds.
            JSD idNode = (id.Inlines.Count > 0 ? id.Inlines[0].BindingElement : null);

            JSD idRectNode = id.BindingElement;
            // The clip path name is made from the element id plus a fixed suffix.
            string clipName = id.XE + WLD.B(28691);
            WPC clipPath = clipEffect.ClipPath;
            // The path is created and registered in definitions only once per effect; later calls
            // append more rectangles to the same path.
            if (clipPath == null)
            {
                //Create the path element.
                clipPath = (idNode != null ? WPC.AG(idNode, clipName, true) : WPC.AG(idRectNode, clipName));

                clipEffect.ClipPath = clipPath;

                if (definitions != null)
                    definitions.Add(clipPath);
            }

            // The rectangle is taken from the element's current bounding box; the bounds argument
            // is not read.
            OTD pathRect = new OTD(id.BoundingBox.F, id.BoundingBox.G, id.BoundingBox.H, id.BoundingBox.I);

            OTC clipRect = OTC.AG(clipPath.BindingElement.SP,
                clipPath.BindingElement.FirstChild as JSD, pathRect, Brushes.White);

            //Add it
            clipPath.BindingElement.AppendChild(clipRect.BindingElement);

            //make a reference to the path where the clip effect is.
            id.HF<string>(WLD.B(9359), String.Format(CultureInfo.InvariantCulture, WLD.B(3144), clipPath.XE));
        }
        #endregion //Static Methods

        #region Cloning
        /// <summary>
        /// Create a new instance of the <see cref="IDD"/> class.
        /// </summary>
        /// <returns></returns>
        public IDD Clone()
        {
            // The new instance holds the same ClipPath reference, so both copies append to one
            // path.
            return new IDD(ClipPath);
        }

        /// <summary>
        /// Implementation of ICloneable
        /// </summary>
        /// <returns></returns>
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion //Cloning
    }
}
