/*
 * Converts annotation values between logical and device units; every conversion in this base class
 * returns its input unchanged, so a subclass changes behavior only by overriding. The int
 * overloads go through the double overloads, so overriding the double pair also changes integer
 * results. The DPI fields are static and shared across all instances.
 */
using System;
using System.Drawing;

using ImageGear.Core;
using ImageGear.Display;

namespace AnnotationConversion
{
    internal abstract class UnitConverter
    {
        #region Host
        /// <summary>
        /// Set only by the constructor for subclass use; this class never reads it.
        /// </summary>
        protected IDrawTarget Host;
        public UnitConverter(IDrawTarget host)
        {
            Host = host;
        }
        #endregion

        #region Resolution
        /// <summary>
        /// Static, so changing either value affects every converter instance; this class itself
        /// never reads them.
        /// </summary>
        public static float SourceDpi = 96; // dpi(by default) for windows device driver
        public static float TargetDpi = 72; // dpi
        #endregion

        #region Conversion methods
        #region Rectangle
        public virtual IImGearRectangle ToDevice(IImGearRectangle value)
        {
            return value;
        }

        public virtual IImGearRectangle ToLogical(IImGearRectangle value)
        {
            return value;
        }

        /// <summary>
        /// Does nothing by default, so the array's contents stay as they were unless a subclass
        /// overrides it.
        /// </summary>
        public virtual void ToDevice(Array value)
        {
        }

        public virtual void ToLogical(Array value)
        {
        }
        #endregion

        #region Point
        public virtual IImGearPoint ToDevice(IImGearPoint value)
        {
            return value;
        }

        public virtual IImGearPoint ToLogical(IImGearPoint value)
        {
            return value;
        }
        #endregion

        #region Double
        public virtual double ToDevice(double value)
        {
            return value;
        }

        public virtual double ToLogical(double value)
        {
            return value;
        }
        #endregion

        #region Int
        public virtual int ToDevice(int value)
        {
            // The cast truncates toward zero: if an override maps 10.0 to 13.89, this returns 13,
            // and -2.5 becomes -2.
            return (int)ToDevice((double)value);
        }

        public virtual int ToLogical(int value)
        {
            return (int)ToLogical((double)value);
        }
        #endregion

        #region Double point
        public virtual IImGearDoublePoint ToDevice(IImGearDoublePoint value)
        {
            return value;
        }

        public virtual IImGearDoublePoint ToLogical(IImGearDoublePoint value)
        {
            return value;
        }
        #endregion


        /// <summary>
        /// The default ignores y and returns x unchanged.
        /// </summary>
        public virtual float Adjust(float x, float y)
        {
            return x;
        }

        #endregion

        protected virtual void ConvertView(ImGearPage page, IImGearScrollableView view, ImGearCoordConvModes mode, Array points)
        {
        }
    
        #region Orientation
        /// <summary>
        /// All three orientations default to TOP_LEFT, so the base class implies no orientation
        /// change.
        /// </summary>
        public virtual ImGearOrientationModes BaseOrientation
        {
            get { return ImGearOrientationModes.TOP_LEFT; }
        }

        public virtual ImGearOrientationModes SourceOrientation
        {
            get { return ImGearOrientationModes.TOP_LEFT; }
        }

        public virtual ImGearOrientationModes TargetOrientation
        {
            get { return ImGearOrientationModes.TOP_LEFT; }
        }
        #endregion
    }
}
