/*
 * Public view of a mark's drawing state: it exposes the parameters canvas and selection flag and
 * converts rectangles and points between mark and device coordinates. The mark-to-device methods
 * go through Converter.K and the reverse ones through Converter.L, each returning a new ImGear
 * value built from the result.
 */
using System;
using System.Windows.Controls;
using ImageGear.Core;

namespace ImageGear.ART
{
    public class ImGearARTPresentationState
    {
        private A.ZC parameters;

        private A.QC converter;

        public Canvas Canvas
        {
            get
            {
                // The parameters object is cast to KPE through object, so a parameters instance
                // that is not a KPE throws InvalidCastException here.
                return ((A.KPE)(object)Parameters).K;
            }
        }

        public bool IsSelected
        {
            get
            {
                return Parameters.IsMarkSelected;
            }
        }

        private A.ZC Parameters
        {
            get
            {
                return this.parameters;
            }
            set
            {
                this.parameters = value;
            }
        }

        private A.QC Converter
        {
            get
            {
                return converter;
            }
            set
            {
                converter = value;
            }
        }

        /// <summary>
        /// Only code in the same assembly can create this wrapper; both values are kept as given.
        /// </summary>
        internal ImGearARTPresentationState(A.ZC parameters, A.QC converter)
        {
            Parameters = parameters;
            Converter = converter;
        }

        public ImGearRectangle ConvertMarkToDeviceRectangle(ImGearRectangle rectangle)
        {
            IImGearRectangle imGearRectangle = Converter.K(rectangle);
            return new ImGearRectangle(imGearRectangle);
        }

        public ImGearRectangle ConvertDeviceToMarkRectangle(ImGearRectangle rectangle)
        {
            return new ImGearRectangle(Converter.L(rectangle));
        }

        public ImGearDoublePoint ConvertMarkToDevicePoint(ImGearDoublePoint point)
        {
            return new ImGearDoublePoint(Converter.K(point));
        }

        public ImGearDoublePoint ConvertDeviceToMarkPoint(ImGearDoublePoint point)
        {
            return new ImGearDoublePoint(Converter.L(point));
        }
    }
}
