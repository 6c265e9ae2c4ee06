using ImageGear.Core;

namespace A
{
    // inner parameter 
    internal struct DrawParameters
    {
        /// <summary>
        /// Holds half of the width and half of the height.
        /// </summary>
        public int HalfWidth; // widthW / 2 
        public int HalfHeight; //  widthH / 2  
        public int Count; // pn 
        public ImGearRectangle DestRect; // RectDest 
        public int DeltaX; // dX 
        public int DeltaY; // dY 
        /// <summary>
        /// The areas to draw, each tagged with its own RectIndex.
        /// </summary>
        public DrawArea[] Areas; // arR        
    }
}
