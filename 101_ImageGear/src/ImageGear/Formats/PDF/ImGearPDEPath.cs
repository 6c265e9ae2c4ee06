using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{

   /// <summary>
   /// This is a PDF path management class; it provides access to specific path parameters and helps with path manipulations.
   /// </summary>
   /// <seealso cref="ImGearPDEElement"/>
   public sealed class ImGearPDEPath : ImGearPDEElement
   {
      [DllImport("igPDF21nu.dll")]
      private extern static ImGearPDEPathOpFlags CPDEPath_GetPaintOp(IntPtr A);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEPath_SetPaintOp(IntPtr A, ImGearPDEPathOpFlags B);
      [DllImport("igPDF21nu.dll")]
      private extern static IntPtr CPDEPath_Create();
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEPath_AddSegment(IntPtr A, ImGearPDEPathElementType B, int C, int D, int E, int F, int G, int H);
      [DllImport("igPDF21nu.dll")]
      private extern static int CPDEPath_GetData(IntPtr A, [MarshalAs(UnmanagedType.LPArray)]int[] B, int C);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEPath_SetData(IntPtr A, [MarshalAs(UnmanagedType.LPArray)]int[] B, int C);

      /// <summary>
      /// Wraps an existing native path handle without creating a new one.
      /// </summary>
      internal ImGearPDEPath(IntPtr path)
      {
         this._elementObj = path;
      }

      /// <summary>
      /// Initializes a new instance of the class.
      /// </summary>
      public ImGearPDEPath()
      {
         try
         {
            // Creates an empty native path; segments are added later with AddSegment or SetData.
            this._elementObj = CPDEPath_Create();
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }

      /// <summary>
      /// Gets or sets the current paint operation of the path.
      /// </summary>
      public ImGearPDEPathOpFlags PaintOp
      {
         get
         {
            // INVISIBLE is returned if the native call throws and HandleException returns.
            ImGearPDEPathOpFlags paintOp = ImGearPDEPathOpFlags.INVISIBLE;
            try
            {
               paintOp = CPDEPath_GetPaintOp( _elementObj );
            }
            catch(Exception ex)
            {
               HandleException(ex);
            }
            return paintOp;
         }
         set
         {
            try
            {
               CPDEPath_SetPaintOp( _elementObj, value );
            }
            catch(Exception ex)
            {
               HandleException(ex);
            }
         }
      }
      

      /// <summary>
      /// Adds a new path segment to the path. Cannot be used to add an unknown object.
      /// </summary>
      /// <param name="segmentType">The type of segment to add.</param>
      /// <param name="point1X">The X coordinate of the single item that FLIPR_MOVETO or FLIPR_LINETO takes, occupying the
      /// first two integers of data in the segment or the X coordinate of the first of the three points that FLIPR_CURVETO takes.</param>
      /// <param name="point1Y">The Y coordinate of the single item that FLIPR_MOVETO or FLIPR_LINETO takes, occupying the
      /// first two integers of data in the segment or the Y coordinate of the first of the three points that FLIPR_CURVETO takes.</param>
      /// <param name="point2X">The X coordinate of the second of the three points that FLIPR_CURVETO takes, will be ignored
      /// if segHeader is FLIPR_MOVETO or FLIPR_LINETO.</param>
      /// <param name="point2Y">The Y coordinate of the second of the three points that FLIPR_CURVETO takes, will be ignored
      /// if segHeader is FLIPR_MOVETO or FLIPR_LINETO.</param>
      /// <param name="point3X">The X coordinate of the third of the three points that FLIPR_CURVETO takes, will be ignored
      /// if segHeader is FLIPR_MOVETO or FLIPR_LINETO.</param>
      /// <param name="point3Y">The Y coordinate of the third of the three points that FLIPR_CURVETO takes, will be ignored
      /// if segHeader is FLIPR_MOVETO or FLIPR_LINETO.</param>
      /// <remarks>
      /// <para>
      /// A path is defined by an array of integers that specify values in the path segmentation buffer. The values are
      /// organized in segments. Each segment refers to a different path element. Once a path has been paint filled and
      /// stroked, the type for individual elements of the path and the fill-stroke operation can no longer be modified.
      /// </para>
      /// </remarks>
      public void AddSegment(ImGearPDEPathElementType segmentType, int point1X, int point1Y, int point2X, int point2Y, int point3X, int point3Y)
      {
         try
         {
            // All six coordinates are always sent; for MOVETO and LINETO only the first pair is
            // used.
            CPDEPath_AddSegment(_elementObj, segmentType, point1X, point1Y, point2X, point2Y, point3X, point3Y);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      

      /// <summary>
      /// Gets the path segmentation buffer.
      /// </summary>
      /// <remarks>
      /// <para>
      /// A path is defined by an array of integers that specify values in the path segmentation buffer. The values are
      /// organized in segments. Each segment refers to a different path element as defined by ImGearPDEPathElementFlags.
      /// </para>
      /// </remarks>
      public int[] GetData()
      {
         int[] data = null;
         try
         {
            // The native length is in bytes and four bytes make one int, so 40 bytes give 10 ints.
            // The second call passes the byte count back.
            int len = CPDEPath_GetData(_elementObj, null, 0);
            data = new int[len/4];
            CPDEPath_GetData(_elementObj, data, len);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return data;
      }
      

      /// <summary>
      /// Sets the path segmentation buffer.
      /// </summary>
      /// <param name="data">An array of integers that specify path segments.</param>
      public void SetData(int[] data)
      {
         try
         {
            // The length is sent in bytes: 10 ints give 40 bytes.
            CPDEPath_SetData(_elementObj, data, data.Length * 4);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      
   }
}
