using System;
using System.Runtime.InteropServices;
using ImageGear.Core;
using ImageGear.Processing;


namespace ImageGear.Formats.PDF
{

   /// <summary>
   /// This class is a PDF Image management class; it provides access to specific image parameters and helps with image manipulations.
   /// </summary>
   /// <seealso cref="ImGearPDEElement"/>
   /// <remarks>
   /// <para>
   /// A PDEImage is a PDF element that holds information for a PDF object. Immediately after its creation, an image object
   /// has no data and therefore it is illegal for a flattener to process. The ImGearPDEImage class allows users to set
   /// all parameters of an image object, including the actual data. Once this has been done, it is legal for a flattener
   /// to process this image object.
   /// </para>
   /// </remarks>
   public sealed class ImGearPDEImage : ImGearPDEElement
   {
      [DllImport("igPDF21nu.dll")]
      private extern static bool CPDEImage_DataIsEncoded(IntPtr A, ref int B);
      [DllImport("igPDF21nu.dll")]
      private extern static int CPDEImage_GetDataLen(IntPtr A);
      [DllImport("igPDF21nu.dll")]
      private extern static bool CPDEImage_IsXObject(IntPtr A);
      [DllImport("igPDF21nu.dll")]
      private extern static bool CPDEImage_HasSoftMask(IntPtr A);
      [DllImport("igPDF21nu.dll")]
      private extern static IntPtr CPDEImage_Create(
         [In]ImGearPDEImageAttrs A,
         [In]ImGearPDFFixedMatrix B,
         ImGearPDEImageDataFlags C,
         IntPtr D,
         [In]PDEColorValueData E,
         IntPtr F,
         IntPtr G,
         byte[] H,
         int I);
      [DllImport("igPDF21nu.dll")]
      private extern static IntPtr CPDEImage_GetColorSpace(IntPtr A);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_SetColorSpace(IntPtr A, IntPtr B);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_GetAttrs(IntPtr A, [In][Out]ImGearPDEImageAttrs B);
      [DllImport("igPDF21nu.dll")]
      private extern static int CPDEImage_GetFilterArray(
         IntPtr A,
         IntPtr B);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_GetData(IntPtr A, int B, [MarshalAs(UnmanagedType.LPArray)]byte[] C);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_SetData(IntPtr A, ImGearPDEImageDataFlags B, [MarshalAs(UnmanagedType.LPArray)]byte[] C, int D);
      [DllImport("igPDF21nu.dll")]
      private extern static int CPDEImage_GetDecodeArray(IntPtr A, [MarshalAs(UnmanagedType.LPArray)]int[] B, int C);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_SetDecodeArray(IntPtr A, [MarshalAs(UnmanagedType.LPArray)]int[] B, int C);
      [DllImport("igPDF21nu.dll")]
      private extern static int CPDEImage_GetMatteArray(IntPtr A, [MarshalAs(UnmanagedType.LPArray)]int[] B, int C);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_SetMatteArray(IntPtr A, [MarshalAs(UnmanagedType.LPArray)]int[] B, int C);
      [DllImport("igPDF21nu.dll")]
      private extern static IntPtr CPDEImage_GetSoftMask(IntPtr A);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_SetSoftMask(IntPtr A, IntPtr B);
      [DllImport("igPDF21nu.dll")]
      private extern static IntPtr CPDEImage_GetDataStream(IntPtr A, ImGearPDEImageDataFlags B);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_SetDataStream(IntPtr A, ImGearPDEImageDataFlags B, IntPtr C, IntPtr D);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_GetColorMask(IntPtr A, [MarshalAs(UnmanagedType.LPArray)]int[] B, ref int C);
      [DllImport("igPDF21nu.dll")]
      private extern static void CPDEImage_SetColorMask(IntPtr A, [MarshalAs(UnmanagedType.LPArray)]int[] B, int C);
      [DllImport("igPDF21nu.dll")]
      private extern static IntPtr CPDEImage_GetCosObj(IntPtr A);
      [DllImport("igPDF21nu.dll")]
      private extern static IntPtr CPDEImage_GetExplicitMaskStream(IntPtr A);

      /// <summary>
      /// Wraps an existing native handle without creating a new image.
      /// </summary>
      internal ImGearPDEImage(IntPtr image)
      {
         this._elementObj = image;
      }

      /// <summary>
      /// Creates an image object in PDEImage format.
      /// </summary>
      /// <param name="attributes">The core attributes of the image.</param>
      /// <param name="matrix">The image <see cref="ImageGear.Formats.PDF.ImGearPDFFixedMatrix">matrix</see>.</param>
      /// <param name="options">The ways the corresponding image stream should be initialized.</param>
      /// <param name="colorSpace">The image color space.</param>
      /// <param name="color">Exactly the same as color for filter arrays.</param>
      /// <param name="filters">The image filter array.</param>
      /// <param name="dataStream">optional initialization attribute. A PDEImage object can be created directly from another
      /// image stream. This stream is assumed to conform to PDF specifications for the image object, and the color space object,
      /// filter array, and any other required information are loaded from there. The data stream parameter determines whether
      /// this loading occurs. When this parameter is SetToNull, no loading occurs.</param>
      /// <param name="data">The image data.</param>
      public ImGearPDEImage( ImGearPDEImageAttrs attributes, ImGearPDFFixedMatrix matrix, ImGearPDEImageDataFlags options, ImGearPDEColorSpace colorSpace, ImGearPDEColorValue color, ImGearPDEFilterArray filters, ImGearPDFStream dataStream, byte[] data)
      {
         try
         {
            // colorSpace is required. A null color, filters or dataStream is passed as null or
            // IntPtr.Zero, and null data is sent with length 0.
            this._elementObj = CPDEImage_Create(attributes, matrix, options, colorSpace._colorSpace, (color!=null)?color._value:null,
               (filters!=null)?filters._filterArray:System.IntPtr.Zero, (dataStream!=null)?dataStream._streamObj:System.IntPtr.Zero,
               data, (data == null) ? 0 : data.Length);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }

      /// <summary>
      /// dataLen is passed as given, so only part of data can be used, for example the filled front
      /// of a larger buffer.
      /// </summary>
      internal ImGearPDEImage(ImGearPDEImageAttrs attributes, ImGearPDFFixedMatrix matrix, ImGearPDEImageDataFlags options, ImGearPDEColorSpace colorSpace, ImGearPDEColorValue color, ImGearPDEFilterArray filters, ImGearPDFStream dataStream, byte[] data, int dataLen)
      {
         try
         {
            this._elementObj = CPDEImage_Create(attributes, matrix, options, colorSpace._colorSpace, (color!=null)?color._value:null,
               (filters!=null)?filters._filterArray:System.IntPtr.Zero, (dataStream!=null)?dataStream._streamObj:System.IntPtr.Zero,
               data, dataLen);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }


      /// <summary>
      /// Checks whether the data is encoded.
      /// </summary>
      public bool IsDataEncoded
      {
         get
         {
            bool bEncoded = false;
            try
            {
               int dummy = 0;
               // The native call also writes the encoded length. Here that length is dropped,
               // while EncodedLength drops the boolean.
               bEncoded = CPDEImage_DataIsEncoded( _elementObj, ref dummy );
            }
            catch(Exception ex)
            {
               HandleException(ex);
            }
            return bEncoded;
         }
      }
      

      /// <summary>
      /// Gets the length of the encoded image dataStream.
      /// </summary>
      public int EncodedLength
      {
         get
         {
            int len = 0;
            try
            {
               CPDEImage_DataIsEncoded(_elementObj, ref len);
            }
            catch(Exception ex)
            {
               HandleException(ex);
            }
            return len;
         }
      }
      
      /// <summary>
      /// Gets the length of the unencoded image data.
      /// </summary>
      public int DataLength
      {
         get
         {
            int len = 0;
            try
            {
               len = CPDEImage_GetDataLen(_elementObj);
            }
            catch(Exception ex)
            {
               HandleException(ex);
            }
            return len;
         }
      }
      

      /// <summary>
      /// Masking of an XObject outline image.
      /// </summary>
      public bool IsXObject
      {
         get
         {
            bool bIsXObject = false;
            try
            {
               bIsXObject = CPDEImage_IsXObject(_elementObj);
            }
            catch(Exception ex)
            {
               HandleException(ex);
            }
            return bIsXObject;
         }
      }
      

      /// <summary>
      /// Checks whether the image contains a soft mask.
      /// </summary>
      public bool HasSoftMask
      {
         get
         {
            bool bHasSoftMask = false;
            try
            {
               bHasSoftMask = CPDEImage_HasSoftMask(_elementObj);
            }
            catch(Exception ex)
            {
               HandleException(ex);
            }
            return bHasSoftMask;
         }
      }
      

      /// <summary>
      /// Gets the color space used by the image.
      /// </summary>
      public ImGearPDEColorSpace GetColorSpace()
      {
         ImGearPDEColorSpace colorSpace = null;
         try
         {
            colorSpace = new ImGearPDEColorSpace(CPDEImage_GetColorSpace(_elementObj));
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return colorSpace;
      }

      
      /// <summary>
      /// Sets the color space used by the image.
      /// </summary>
      /// <param name="colorSpace"></param>
      public void SetColorSpace(ImGearPDEColorSpace colorSpace)
      {
         try
         {
            CPDEImage_SetColorSpace( _elementObj, colorSpace._colorSpace );
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      

      /// <summary>
      /// Gets the attributes used for this image.
      /// </summary>
      public ImGearPDEImageAttrs GetAttributes()
      {
         ImGearPDEImageAttrs attrs = new ImGearPDEImageAttrs();
         try
         {
            CPDEImage_GetAttrs( _elementObj, attrs );
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return attrs;
      }
      

      /// <summary>
      /// Gets the filters used for this image.
      /// </summary>
      public ImGearPDEFilterArray GetFilterArray()
      {
         ImGearPDEFilterArray filterArray = null;
         try
         {
            // Two-call pattern: the first call with no buffer returns the size, and the second
            // fills the array allocated to that size.
            int size = CPDEImage_GetFilterArray( _elementObj, System.IntPtr.Zero );
            filterArray = new ImGearPDEFilterArray( size );
            int res = CPDEImage_GetFilterArray( _elementObj, filterArray._filterArray );
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return filterArray;
      }
      

      /// <summary>
      /// Gets the actual image data.
      /// </summary>
      public byte[] GetData()
      {
         byte[] data = null;
         try
         {
            // The buffer is sized to the unencoded data length and filled from offset 0.
            int len = CPDEImage_GetDataLen(_elementObj);
            data = new byte[len];
            CPDEImage_GetData(_elementObj, 0, data);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return data;
      }
      

      /// <summary>
      /// Sets the image data.
      /// </summary>
      /// <param name="options">One of ImGearPDEImageDataFlags.</param>
      /// <param name="data">The unencoded image data.</param>
      public void SetData(ImGearPDEImageDataFlags options, byte[] data)
      {
         try
         {
            // data must not be null because its Length is sent as the byte count.
            CPDEImage_SetData(_elementObj, options, data, data.Length);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      

      /// <summary>
      /// Gets the decoding array of the image.
      /// </summary>
      public int[] GetDecodeArray()
      {
         int[] decodeArray = null;
         try
         {
            // The first call with no buffer returns the element count; the second call fills the
            // array.
            int size = CPDEImage_GetDecodeArray(_elementObj, null, 0);
            decodeArray = new int[size];
            int res = CPDEImage_GetDecodeArray(_elementObj, decodeArray, decodeArray.Length);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return decodeArray;
      }
      

      /// <summary>
      /// Sets the decoding array of the image.
      /// </summary>
      /// <param name="decodeArray">Decoding elements are placed in consecutive order starting at the low index. The total
      /// array size must be twice the number of color components. Each pair of array elements must be set to either 0.0 or 1.0,
      /// with the first element in the pair less than or equal to the second. This operation fails if the array size does not
      /// match the number of color components.</param>
      public void SetDecodeArray(int[] decodeArray)
      {
         try
         {
            // The length here is the element count, as in the matte and colour mask setters.
            CPDEImage_SetDecodeArray(_elementObj, decodeArray, decodeArray.Length);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      

      /// <summary>
      /// Gets the matte array of the image.
      /// </summary>
      public int[] GetMatteArray()
      {
         int[] matteArray = null;
         try
         {
            int size = CPDEImage_GetMatteArray(_elementObj, null, 0);
            matteArray = new int[size];
            CPDEImage_GetMatteArray(_elementObj, matteArray, matteArray.Length);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return matteArray;
      }
      

      /// <summary>
      /// Sets the matte array of the image.
      /// </summary>
      /// <param name="matteArray">The size of the matte array is equal to the number of image color components.</param>
      public void SetMatteArray(int[] matteArray)
      {
         try
         {
            // The length here is the element count, which should equal the number of colour
            // components.
            CPDEImage_SetMatteArray(_elementObj, matteArray, matteArray.Length);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      

      /// <summary>
      /// Gets the soft mask of the image.
      /// </summary>
      public ImGearPDEImage GetSoftMask()
      {
         ImGearPDEImage softMask = null;
         try
         {
            // A wrapper is made around whatever handle comes back; use HasSoftMask to learn
            // whether a mask exists.
            softMask = new ImGearPDEImage(CPDEImage_GetSoftMask(_elementObj));
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return softMask;
      }
      

      /// <summary>
      /// Sets the soft mask of the image.
      /// </summary>
      /// <param name="softMask">Soft mask of the image.</param>
      public void SetSoftMask(ImGearPDEImage softMask)
      {
         try
         {
            // softMask must not be null; its handle is passed directly.
            CPDEImage_SetSoftMask( _elementObj, softMask._elementObj );
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      

      /// <summary>
      /// Gets the image data stream.
      /// </summary>
      public ImGearPDFStream GetDataStream(ImGearPDEImageDataFlags options)
      {
         ImGearPDFStream dataStream = null;
         try
         {
            dataStream = new ImGearPDFStream(CPDEImage_GetDataStream(_elementObj, options));
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return dataStream;
      }
      

      /// <summary>
      /// Sets the image data stream.
      /// </summary>
      /// <param name="options"></param>
      /// <param name="filters"></param>
      /// <param name="dataStream">The new data stream.</param>
      public void SetDataStream(ImGearPDEImageDataFlags options, ImGearPDEFilterArray filters, ImGearPDFStream dataStream)
      {
         try
         {
            // filters and dataStream must not be null here, unlike in the constructor where null
            // becomes IntPtr.Zero.
            CPDEImage_SetDataStream(_elementObj, options, filters._filterArray, dataStream._streamObj);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      

      /// <summary>
      /// Gets the mask color array of the image.
      /// </summary>
      public int[] GetColorMask()
      {
         int[] colorMask = null;
         try
         {
            int size = 0;
            // size is written by the first call and is then used both to allocate the array and
            // for the fill call.
            CPDEImage_GetColorMask(_elementObj, null, ref size);
            colorMask = new int[size];
            CPDEImage_GetColorMask(_elementObj, colorMask, ref size);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return colorMask;
      }
      

      /// <summary>
      /// Sets the mask color array of the image.
      /// </summary>
      /// <param name="mask">The new mask color array, maximum of 16 components.</param>
      public void SetColorMask(int[] mask)
      {
         try
         {
            // The element count is passed; at most 16 components.
            CPDEImage_SetColorMask(_elementObj, mask, mask.Length);
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
      }
      
      public ImGearPDFBasDict GetDictionary()
      {
         ImGearPDFBasDict dict = null;
         try
         {
            IntPtr dictionaryObj = CPDEImage_GetCosObj( _elementObj );
            dict = new ImGearPDFBasDict( dictionaryObj );
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         return dict;
      }


      internal ImGearPDFBasStream GetExplicitMaskStream()
      {
         try
         {
            IntPtr stream = CPDEImage_GetExplicitMaskStream( _elementObj );
            ImGearPDFBasStream explicitMaskStream = new ImGearPDFBasStream(stream);
            return explicitMaskStream;
         }
         catch(Exception ex)
         {
            HandleException(ex);
         }
         // Reached only when the native call throws and HandleException returns.
         return null;
      }



      /// <summary>
      /// key supplies the RGB of every pixel when the image is a mask and is ignored otherwise.
      /// </summary>
      internal ImGearPage GetImGearPage(ImGearRGBQuad key =new ImGearRGBQuad()){
         // Get PDF image attributes.
         bool isMask =false;
         ImGearPDEColorSpace pdEColorSpace =GetColorSpace();
         ImGearPDEImageAttrs pdEImageAttrs =GetAttributes();
         // For an image mask the colour space is disposed and cleared at once, so the Dispose
         // after the page is built is skipped and it cannot be disposed twice.
         if ((int)(pdEImageAttrs.Flags & ImGearPDEImageAttrFlags.MASK) != 0)
         { if(pdEColorSpace !=null) pdEColorSpace.Dispose(); pdEColorSpace =null; isMask =true;}

         int[] decodeArray = null;
         // The decode array is used only when the DECODE flag is set; otherwise the raw samples
         // are used.
         if (((int)pdEImageAttrs.Flags & (int)ImGearPDEImageAttrFlags.DECODE) > 0)
         {
            decodeArray = pdEImageAttrs.Decode;
         }

         // Get PDF filter array.
         ImGearPDEFilterArray pdEFilterArray = GetFilterArray();

         byte[] cTable=null;
         if(pdEColorSpace!=null){
            // For an Indexed colour space the lookup table becomes a palette. When the base is
            // ICCBased, the table is taken as 4 bytes per entry and converted to RGB through a
            // one-row CMYK page: 256 entries give 1024 bytes, a 256-pixel row, and 768 RGB bytes.
            // Other bases are used as is, at 3 bytes per entry.
            if(pdEColorSpace.Name.String=="Indexed"){
               cTable = pdEColorSpace.GetCTable();

               if(pdEColorSpace.BaseName.String=="ICCBased"){
                  ImGearRasterPage tmpPage=new ImGearRasterPage(cTable.Length/4,1,new ImGearColorSpace(ImGearColorSpaceIDs.CMYK),new int[4]{8,8,8,8},true);
                  ImGearArrayRef row=((ImGearPage)tmpPage).DIB.GetRaster(0);
                  Array.Copy((Array)cTable,0,(Array)row.Content,row.Offset,cTable.Length);
                  // convert to RGB
                  ImGearRasterProcessing.ConvertColorSpace(tmpPage,new ImGearColorSpace(ImGearColorSpaceIDs.RGB));

                  byte[] buff=new byte[cTable.Length/4*3];
                  // The row is fetched again after the conversion rather than reusing row, which
                  // was taken from the CMYK raster.
                  ImGearArrayRef row1=((ImGearPage)tmpPage).DIB.GetRaster(0);
                  Array.Copy((Array)row1.Content,row1.Offset,(Array)buff,0,buff.Length);
                  cTable=buff;
               }
            }
         }

         byte[] data = GetData();
         // Masks and images without a colour space are treated as one component.
         int pdColorComponents =(pdEColorSpace != null && !isMask) ? pdEColorSpace.ColorComponents : 1;

         ImGearPage igPage = GetImGearPage(pdEImageAttrs.Width,pdEImageAttrs.Height,
                                           pdColorComponents,pdEImageAttrs.BitsPerComponent,
                                           data,cTable,decodeArray,isMask,key);
         if(pdEColorSpace !=null) pdEColorSpace.Dispose();
         return igPage;
      }

      /// <summary>
      /// Builds a raster page from raw PDF samples. colorBits is components times bits per
      /// component: RGB at 8 bits gives 24, CMYK at 8 gives 32, and indexed at 4 bits gives 4. That
      /// value chooses the channel layout below.
      /// </summary>
      internal static ImGearPage GetImGearPage(int width, int height, int pdColorComponents, int pdBitsPerComponent, byte[] data, byte[] cTable, int[] decodeArray, bool isMask ,ImGearRGBQuad key){
         ImGearPage igPage=null;
         int colorBits =  pdColorComponents * pdBitsPerComponent;
         ImGearRGBQuad[] palette = null;
         ImGearColorSpace igColorSpace =new ImGearColorSpace(ImGearColorSpaceIDs.NONE);
         int[] channelDepths = null;

         // A mask page is always four 8-bit channels in ICC_ALPHA. The RGB comes from key and only
         // the fourth channel comes from the mask bits.
         if(isMask){
            // when isMask==true, this image is a mask image, pdEColorSpace will be null

            // channel depths
            channelDepths =new int[]{8,8,8,8};
            // color space
            igColorSpace =new ImGearColorSpace(ImGearColorSpaceIDs.RGBA);
         }else{
            switch (colorBits){
               // set channel depths and get image color space here
               case 1:
               case 2:
               case 4:
               case 8:

                  // A one-channel page; with a colour table it is a palette of cTable.Length/3
                  // entries, so a 768-byte table gives 256 entries, otherwise gray.
                  channelDepths =new int[1];
                  channelDepths[0]=colorBits;
                  if(cTable!=null){
                     igColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.I);
                     palette = new ImGearRGBQuad[cTable.Length/3];
                  }else
                     igColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Gy);
                  break;

               case 9:
               case 10:
               case 11:
               case 12:
               case 13:
               case 14:
               case 15:
               case 16:

                  // A single component here becomes gray at the full sample depth, for example 16
                  // bits. Three or four components get 4-bit channels in RGB or CMYK, which the
                  // 4-8 branch below widens.
                  if(pdColorComponents==1){
                     channelDepths =new int[1];
                     channelDepths[0]=colorBits;
                     igColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Gy);
                     break;
                  }else if(pdColorComponents==3){
                     channelDepths =new int[3]{4,4,4};
                     igColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
                     break;
                  }else if(pdColorComponents==4){
                     channelDepths =new int[4]{4,4,4,4};
                     igColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.CMYK);
                     break;
                  }
                  break;

                  // change to 888
               case 24:
                  channelDepths =new int[3]{8,8,8};
                  igColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
                  break;
                  // change to 8888
               case 32:
                  channelDepths =new int[4]{8,8,8,8};
                  igColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.CMYK);
                  break;
               // Any other bit count leaves channelDepths null and the colour space UN_KNOWN.
               default:
                  break;
            }
         }

         igPage=new ImGearRasterPage(width,height,igColorSpace,channelDepths,true);
         igPage.DIB.Palette=palette;
         if(igPage.DIB.Palette !=null){
            for (int i = 0; i < igPage.DIB.Palette.Length; i++)
            {
               // Entry i is read from bytes 3i, 3i+1 and 3i+2 of the RGB table.
               if(cTable!=null){
                  igPage.DIB.Palette[i].Red   = cTable[i*3+0];
                  igPage.DIB.Palette[i].Green = cTable[i*3+1];
                  igPage.DIB.Palette[i].Blue  = cTable[i*3+2];
               }else if(colorBits==1){
                  igPage.DIB.Palette[i].Red   = (byte)(i*255);
                  igPage.DIB.Palette[i].Green = (byte)(i*255);
                  igPage.DIB.Palette[i].Blue  = (byte)(i*255);
               }else{
                  igPage.DIB.Palette[i].Red   = (byte)(i);
                  igPage.DIB.Palette[i].Green = (byte)(i);
                  igPage.DIB.Palette[i].Blue  = (byte)(i);
               }
            }
         }

         // calculate bDataSpan
         int srcSpan=0;
         int destSpan=0;
         if(isMask){
            // Mask rows hold one bit per pixel, rounded up to whole bytes: width 10 gives 2 bytes.
            srcSpan=(width + 7)/8;
         }else{
            // ImGear page Span
            destSpan=(igPage.DIB.Width*igPage.DIB.BitDepth+7)/8;
            // PDFlib Span
            srcSpan=(igPage.DIB.Width*igPage.DIB.BitDepth+7)/8;
         }


         //get pair
         int ratio=1;
         int pair=0;
         // Decode values are fixed-point and are rounded to int. Element 1 is used for a set bit
         // and element 0 for a clear bit. Without a decode array, a set bit gives 1 and a clear
         // bit gives 0, and a decode of [1 0] swaps them.
         if(decodeArray !=null){
            ratio=ImGearPDF.FixedRoundToInt(decodeArray[1]);
            pair=ImGearPDF.FixedRoundToInt(decodeArray[0]);
         }

         int bitValue=0;
         bool isMaskSpan=true;
         for (int i = 0; i < igPage.DIB.Height;i++ )
         {
            ImGearArrayRef row=igPage.DIB.GetRaster(i);
            if(isMask)
            {
               ImGearPixel colorValue=new ImGearPixel(igPage.DIB.ChannelCount,igPage.DIB.BitsPerChannel);
               colorValue[0]=key.Red;
               colorValue[1]=key.Green;
               colorValue[2]=key.Blue;
               for (int j = 0; j < igPage.DIB.Width;j++ )
               {
                  // Mask bits are read as one continuous stream across rows, most significant bit
                  // first. Bit n of a byte is tested with 2^(7 - n%8), so n=0 tests 128 and n=7
                  // tests 1.
                  int idx=bitValue/8;
                  int bitPattern=(int)Math.Pow(2, ((7-bitValue%8)));
                  colorValue[3]=((data[idx] & bitPattern)>0)?ratio:pair;
                  // The decoded sample is turned into alpha: non-zero gives 0 and zero gives 255.
                  // With the default decode a set bit therefore gives alpha 0.
                  colorValue[3]= colorValue[3]!=0? (byte)(0):(byte)255;

                  igPage.DIB.UpdatePixelFrom(j,i,colorValue);
                  bitValue++;
               }
               // padding bytes for BPC=1
               if(bitValue%8!=0)
               {     
                  if(isMaskSpan){
                     bitValue +=( 8 - bitValue%8);
                  }
               }

            }else{
               switch (igPage.DIB.BitDepth){
                  case 1:// 1-1
                     ImGearPixelArray imGearPixels=new	ImGearPixelArray(igPage.DIB.Width,igPage.DIB.ChannelCount,igPage.DIB.BitsPerChannel);

                     for (int x=0;x<igPage.DIB.Width;x++){
                        int idx=x/8;
                        int bitPattern=(int)Math.Pow(2, ((7-x%8)));
                        imGearPixels[x,0]=((data[srcSpan*i+idx] & bitPattern)>0)?ratio:pair;
                     }
                     igPage.DIB.UpdateRowFrom(0,i,imGearPixels);
                     break;
                  case 2:// 1-2/1-4
                     // Masks and shifts for the four 2-bit fields of a byte, highest bits first:
                     // masks 0xC0, 0x30, 0x0C, 0x03 with shifts 6, 4, 2, 0.
                     int[] bitFlag =new int[4];
                     int[] bitIdx  =new int[4];
                     {
                        // 1-2
                        //1100 0000|0011 0000|0000 1100|0000 0011
                        int temp=0xC0;
                        int bitTemp=6;
                        for (int n=0;n<4;n++){
                           bitFlag[n] =temp;  temp>>=2;
                           bitIdx[n]  =bitTemp;  bitTemp-=2;
                        }
                     }

                     for (int x=0;x<igPage.DIB.Width;x++){
                        int srcIdx=x/4;

                        int bitPattern=bitFlag[x%4];
                        int tempVal=data[srcSpan*i+srcIdx]&bitFlag[x%4];
                        tempVal>>=bitIdx[x%4];
                        ((byte[])row.Content)[row.Offset+x]=(byte)tempVal;
                     }
                     break;
                  case 4:// 1-4
                     // Even x takes the high nibble and odd x the low nibble of byte x/2, so 0xA7
                     // gives 0x0A and then 0x07.
                     for (int x=0;x<igPage.DIB.Width;x++)
                        ((byte[])row.Content)[row.Offset+x]=(byte)((x%2==0)? (data[srcSpan*i+x/2] & 0xF0)>>4 : (data[srcSpan*i+x/2]&0x0F));
                     break;
                  default: // other
                     // Each 4-bit sample is moved to the high nibble of its own byte: 0xA7 gives
                     // 0xA0 and then 0x70.
                     if(igPage.DIB.ChannelDepths[0]==4){
                        // 4-8
                        for (int j = 0; j < igPage.DIB.Width*igPage.DIB.ChannelCount;j++ )
                           ((byte[])row.Content)[row.Offset+j]=(byte)((j%2==0)? (data[srcSpan*i+j/2])&0xF0:((data[srcSpan*i+j/2])&0x0F)<<4);
                     }else if(igPage.DIB.ChannelDepths[0]==16){
                        // 16-16
                        row =igPage.DIB.GetRaster(i);
                        // Each 16-bit sample is built from two source bytes, one short per pixel.
                        for (int j = 0; j < igPage.DIB.Width; j++)
                           ((short[])row.Content)[row.Offset+j]=((short)((data[srcSpan*i+j*2]<<8)|(data[srcSpan*i+j*2+1])));
                     }
                     else{
                        // 8-8
                        row =igPage.DIB.GetRaster(i);
                        // The whole row is copied; source rows must lie exactly srcSpan bytes
                        // apart.
                        Array.Copy((Array)data,srcSpan*i,(Array)row.Content,row.Offset,destSpan);
                     }
                     break;
               }
            }
         }	
         return igPage;
      }
   }
}
