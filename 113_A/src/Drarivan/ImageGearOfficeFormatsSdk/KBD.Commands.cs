namespace Drarivan.ImageGearOfficeFormatsSdk
{
    using System.Windows;
    using System.Windows.Media;
    using A;

    internal partial class KBD
    {
        // The constructors of the path steps, which KBD.cs leaves out. Their commands are those of the
        // PowerPoint map's path WED, whose steps these are under other names: the end-point step
        // CBlineTo is WED's move QED, CBlineToHV its line RED, CBcurveTo its curve TED, CBqcurveTo its
        // quadratic curve UED and CBarcTo its arc VED, for which no file holds a command entry.

        partial class CBlineTo
        {
            public CBlineTo(double start_X, double start_Y, double end_X, double end_Y, bool relative)
                : base(relative ? WLD.B(8664) : WLD.B(2434), start_X, start_Y, end_X, end_Y)
            {
            }
        }

        partial class CBlineToHV
        {
            public CBlineToHV(double start_X, double start_Y, double end_X, double end_Y, bool relative)
                : base(relative ? WLD.B(8688) : WLD.B(3550), start_X, start_Y, end_X, end_Y)
            {
            }
        }

        partial class CBcurveTo
        {
            public CBcurveTo(double start_X, double start_Y, double control1_X, double control1_Y, double control2_X, double control2_Y, double end_X, double end_Y, bool relative)
                : base(relative ? WLD.B(8680) : WLD.B(8254), start_X, start_Y, end_X, end_Y, new BezierSegment(new Point(control1_X, control1_Y), new Point(control2_X, control2_Y), new Point(end_X, end_Y), true))
            {
                G = control1_X;
                H = control1_Y;
                I = control2_X;
                J = control2_Y;
            }
        }

        partial class CBqcurveTo
        {
            public CBqcurveTo(double start_X, double start_Y, double control_X, double control_Y, double end_X, double end_Y, bool relative)
                : base(relative ? WLD.B(15633) : WLD.B(15630), start_X, start_Y, end_X, end_Y, new QuadraticBezierSegment(new Point(control_X, control_Y), new Point(end_X, end_Y), true))
            {
                K = control_X;
                L = control_Y;
            }
        }

        partial class CBarcTo
        {
            public CBarcTo(double start_X, double start_Y, double radiusX, double radiusY, double angle, bool isLargeArc, bool isSweep, double end_X, double end_Y, bool relative)
                : base(string.Empty, start_X, start_Y, end_X, end_Y, new ArcSegment(new Point(end_X, end_Y), new Size(radiusX, radiusY), angle, isLargeArc, isSweep ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true))
            {
                M = radiusX;
                N = radiusY;
                O = angle;
                P = isLargeArc;
                Q = isSweep;
            }
        }
    }
}
