/*
 * Holds a mutable point or vector of three double components: the constructor sets them through X,
 * Y and Z, and each property simply reads or writes its own backing field, so values can be
 * changed at any time after construction.
 */
namespace A
{
    internal class Coordinate3D
    {
        private double x = 0;
        private double y = 0;
        private double z = 0;

        public Coordinate3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public double Z
        {
            get
            {
                return z;
            }
            set
            {
                z = value;
            }
        }
    }


}
