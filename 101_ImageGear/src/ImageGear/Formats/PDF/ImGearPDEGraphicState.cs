using System;

namespace ImageGear.Formats.PDF
{
    /// <summary>The graphic state content is drawn with; DefaultGS is the state ImGearPDF.GetDefaultGraphicState describes.</summary>
    public sealed class ImGearPDEGraphicState : ImGearPDFObject
    {
        private static readonly ImGearPDEGraphicState defaultState = new ImGearPDEGraphicState();

        private readonly ImGearPDEGState state;

        public ImGearPDEColorSpec StrokeColorSpec = new ImGearPDEColorSpec();

        public ImGearPDEColorSpec FillColorSpec = new ImGearPDEColorSpec();

        public ImGearPDEGraphicState()
            : this(new ImGearPDEGState())
        {
        }

        /// <summary>Wraps a state the engine filled.</summary>
        internal ImGearPDEGraphicState(ImGearPDEGState gstate)
        {
            state = gstate;
            if (gstate.StrokeSpace != IntPtr.Zero)
            {
                StrokeColorSpec.Space = new ImGearPDEColorSpace(gstate.StrokeSpace);
            }
            if (gstate.FillSpace != IntPtr.Zero)
            {
                FillColorSpec.Space = new ImGearPDEColorSpace(gstate.FillSpace);
            }
        }

        internal static ImGearPDEGraphicState DefaultGS
        {
            get { return defaultState; }
        }

        /// <summary>The state as the engine takes it, with the colour spaces set now.</summary>
        internal ImGearPDEGState PDFPtr
        {
            get
            {
                state.StrokeSpace = StrokeColorSpec.Space != null ? StrokeColorSpec.Space.C : IntPtr.Zero;
                state.FillSpace = FillColorSpec.Space != null ? FillColorSpec.Space.C : IntPtr.Zero;
                return state;
            }
        }

        public int LineWidth
        {
            get { return state.LineWidth; }
            set { state.LineWidth = value; }
        }

        public int MiterLimit
        {
            get { return state.MiterLimit; }
            set { state.MiterLimit = value; }
        }

        public int Flatness
        {
            get { return state.Flatness; }
            set { state.Flatness = value; }
        }

        public override void Dispose()
        {
        }
    }
}
