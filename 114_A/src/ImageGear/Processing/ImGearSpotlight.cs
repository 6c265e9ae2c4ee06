/*
 * Models a cone-shaped light. Its position, direction, opening angle and radius define an affine
 * map from image coordinates into a local frame in which the cone opens along the positive x axis.
 * SetMask rebuilds that map whenever position, direction, opening angle or radius changes. W
 * applies the map to a pixel, asks Intensity for a scalar and multiplies it by the RGB
 * colorFactors that V derives from the colour pixel, so V must run before W. Intensity combines a
 * brightness and fade distance falloff with the soft cone edge from ConeFactor.
 */
using System;
using ImageGear.Core;

namespace ImageGear.Processing
{
    public class ImGearSpotlight
    {
        private double[] colorFactors;
        /// <summary>
        /// Position is stored negated so SetMask can use it directly as a translation; the Position
        /// property undoes the sign.
        /// </summary>
        private int X;
        private int Y;
        private double openingAngle;
        private double direction;
        private double sinValue;
        private double cosValue;
        private double tanValue;
        private double brightness;
        private double fade;
        private double smooth;
        private int radius;
        private int reach;
        private string desc;
        private ImGearPixel pixel;
        /// <summary>
        /// Coefficients written by SetMask: local x = originX + xByX * px + xByY * py, and local y
        /// = originY + yByX * px + yByY * py.
        /// </summary>
        double originX, xByX, xByY, originY, yByX, yByY;

        public ImGearSpotlight()
        {
            tanValue = Math.Tan(openingAngle);
            sinValue = Math.Sin(openingAngle);
            cosValue = Math.Cos(openingAngle);
            SetMask();
            reach = (int)(radius / sinValue);
        }

        internal ImGearSpotlight(int x, int y, double direction, double openingAngle,
            ImGearPixel pixel, double brightness, double fade, double smooth, int radius, string desc)
        {
            this.smooth = smooth;
            this.X = -x;
            this.Y = -y;
            Color = pixel;
            this.direction = direction;
            this.brightness = brightness;
            this.fade = fade;
            this.openingAngle = openingAngle;
            tanValue = Math.Tan(openingAngle);
            sinValue = Math.Sin(openingAngle);
            cosValue = Math.Cos(openingAngle);
            this.desc = desc;
            this.radius = radius;
            SetMask();
            reach = (int)(this.radius / sinValue);
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the colorFactors array and the pixel
        /// reference.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public IImGearPoint Position
        {
            get { return new ImGearPoint(-X, -Y); }
            set
            {
                this.X = -value.X;
                this.Y = -value.Y;

                SetMask();
            }
        }

        public double DirectionAngle
        {
            get { return direction; }
            set
            {
                this.direction = value;

                SetMask();
            }
        }

        /// <summary>
        /// Changing the angle recomputes reach and the mask origin, which both use the sine.
        /// </summary>
        public double OpeningAngle
        {
            get { return openingAngle; }
            set
            {
                openingAngle = value;
                tanValue = Math.Tan(openingAngle);
                sinValue = Math.Sin(openingAngle);
                cosValue = Math.Cos(openingAngle);
                reach = (int)(radius / sinValue);

                SetMask();
            }
        }

        public ImGearPixel Color
        {
            get { return pixel; }
            // Setting the colour does not refresh colorFactors; V must run again after a change.
            set { pixel = value; }
        }

        internal void V()
        {
            if (pixel.ChannelCount != 3 || pixel.BitsPerChannel != 8)
                ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_ILLEGAL_CHANNELS);

            colorFactors = new double[3];
            // Each 8-bit component is divided by 256, so 255 gives 0.99609375 and 128 gives 0.5.
            colorFactors[0] = (1f * (pixel.A as byte[])[0]) / (1 << pixel.BitsPerChannel);
            colorFactors[1] = (1f * (pixel.A as byte[])[1]) / (1 << pixel.BitsPerChannel);
            colorFactors[2] = (1f * (pixel.A as byte[])[2]) / (1 << pixel.BitsPerChannel);
        }

        /// <summary>
        /// Brightness, smooth and fade are read when Intensity and ConeFactor run, so their setters
        /// need no SetMask call.
        /// </summary>
        public double BrightnessFactor
        {
            get { return brightness; }
            set { brightness = value; }
        }

        public double Smooth
        {
            get { return smooth; }
            set { smooth = value; }
        }

        public int Radius
        {
            get { return radius; }
            set
            {
                radius = value;
                reach = (int)(radius / sinValue);

                SetMask();
            }
        }

        public double Fade
        {
            get { return fade; }
            set { fade = value; }
        }

        public string Description
        {
            get { return desc; }
            set { desc = value; }
        }

        public override string ToString()
        {
            return desc;
        }

        internal double[] W(int x, int y)
        {
            // Maps the pixel into the local frame using the SetMask coefficients before evaluating
            // it.
            double intensity = Intensity(originX + xByX * x + xByY * y, originY + yByX * x + yByY * y);
            double[] ret = new double[3];
            ret[0] = intensity * colorFactors[0];
            ret[1] = intensity * colorFactors[1];
            ret[2] = intensity * colorFactors[2];
            return ret;
        }

        /// <summary>
        /// The circle for ring l is centered at (l, 0) with radius l * sinValue, which makes it
        /// tangent to both cone edges. The box test against l rejects distant points before the
        /// exact squared-distance test.
        /// </summary>
        private bool InsideCircle(double x, double y, int l)
        {
            double cnX = l;
            double cnY = 0;
            double R = l * sinValue;

            if (x <= cnX - l || x >= cnX + l)
                return false;
            if (y <= cnY - l || y >= cnY + l)
                return false;

            return (x - cnX) * (x - cnX) + y * y < R * R;
        }

        private double Square(double t)
        {
            return t * t;
        }

        /// <summary>
        /// Z is the relative distance toward the cone edge, reaching 1 on the edge. Inside the cap
        /// near the apex it is the distance from (radius, 0) divided by radius * sinValue;
        /// elsewhere it is |y| divided by the half-width x * tanValue.
        /// </summary>
        private double ConeFactor(double x, double y)
        {
            if (x < 0)
                return 0;

            double rhA = radius;
            double qA = (rhA) - x;

            double Z;
            if (x < rhA && (qA / tanValue > Math.Abs(y)))
                Z = Math.Sqrt(qA * qA + y * y) / (radius * sinValue);
            else
                Z = Math.Abs(y) / (Math.Abs(x) * tanValue);

            if (Z > 1)
                return 0;
            else if (Z < 1 - smooth)
                return 1;
            // Quadratic roll-off between 1 - smooth and 1: with smooth 0.2, Z = 0.9 gives 1 - (0.1
            // / 0.2)^2 = 0.75.
            return 1 - Square((Z - 1 + smooth) / smooth);
        }

        private double Intensity(double x, double y)
        {
            // Points at or behind the origin, or outside the cone half-angle, are unlit.
            if (x <= 0)
                return 0;

            if (x * tanValue < Math.Abs(y))
                return 0;

            // Ring i spans x from i(1 - sinValue) to i(1 + sinValue), so only indices between
            // these bounds can contain the point. Indices up to radius are skipped.
            int first = (int)(x / (1 + sinValue));
            int last = (int)(x / (1 - sinValue));
            if (first < radius)
                first = radius;

            int i;
            for (i = first + 1; i < last; i++)
            {
                bool inside = InsideCircle(x, y, i);
                if (inside)
                {
                    // The first, smallest containing ring sets the falloff: brightness 1, fade 2
                    // and i - radius = 4 give 1/16.
                    double v = brightness / (Math.Pow(i - radius, fade));
                    return v * ConeFactor(x, y);
                }
            }

            return 0;
        }

        /// <summary>
        /// Builds a rotation by rot plus a translation by the negated position, then adds radius *
        /// sinValue to local x.
        /// </summary>
        private void SetMask()
        {
            double rot = 1.5705000162124634 - direction / 180 * 3.1412649154663086;

            // ti - transformation matrix
            double[,] ti = new double[2, 3];
            ti[0, 0] = Math.Cos(rot);
            ti[0, 1] = -Math.Sin(rot);
            ti[0, 2] = X;

            ti[1, 0] = Math.Sin(rot);
            ti[1, 1] = Math.Cos(rot);
            ti[1, 2] = Y;

            // new center coordinates
            originX = radius * sinValue + ti[0, 0] * ti[0, 2] + ti[1, 2] * ti[0, 1];
            xByX = ti[0, 0];
            xByY = ti[0, 1];

            originY = ti[1, 0] * ti[0, 2] + ti[1, 2] * ti[1, 1];
            yByX = ti[1, 0];
            yByY = ti[1, 1];
        }

        /// <summary>
        /// Like the mapping in W, but the linear part comes from the supplied array; the
        /// translation still uses originX and originY, and no colour is applied.
        /// </summary>
        private double IntensityAt(double[,] transform, int px, int py)
        {
            double x = px * transform[0, 0] + py * transform[0, 1] + originX;
            double y = px * transform[1, 0] + py * transform[1, 1] + originY;
            return Intensity(x, y);
        }
    }
}
