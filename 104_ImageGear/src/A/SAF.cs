using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Recognition;
using ImageGear.Formats.JPG;
using ImageGear.Formats.PDF;


namespace A
{
  internal class SAF
  {

private const string StructTreeRootKey = 
       "StructTreeRoot";
private const string KidsKey = 
       "K";
private const string ParentKey = 
       "P";
private const string TypeKey = 
       "Type";
private const string StructTypeKey = 
       "S";
private const string PageKey = 
       "Pg";
private const string AltKey =
      "Alt"; 
private const string ParentTreeKey = 
       "ParentTree";
private const string ParentTreeNextKeyKey = 
       "ParentTreeNextKey";
private const string RoleMapKey =
      "RoleMap";
private const string MarkInfoKey = 
       "MarkInfo";
private const string MarkedKey =
      "Marked";
private const string StructParentsKey = 
       "StructParents";
private const string McidKey =
      "MCID";
private const string NumsKey =
      "Nums";
private const string DivType =
      "Div";
private const string OcrZoneRole =
      "OCR_Zone";
private const string FigureType =
      "Figure";
private const string OcrImageRole =
      "OCR_Image";
private const string PartType =
      "Part";
private const string OcrPageRole =
      "OCR_Page";
private const string DocumentType =
      "Document";
private const string StructTreeRootType =
      "StructTreeRoot";
private const string StructElemType =
      "StructElem";
private const string PageElemType =
      "PageElem";
private const string ImageAltText =
      "The input image used for OCR of this page";


static private ImGearPDEFont CreateFont(string name, string type, ImGearPDEFontCreateFlags flags)
{
  ImGearPDEFontAttrs attrs = new ImGearPDEFontAttrs();
  attrs.Name = new ImGearPDFAtom(name);
  attrs.Type = new ImGearPDFAtom(type);
  attrs.Encoding = new ImGearPDFAtom("WinAnsiEncoding");
    ImGearPDEFont font = null;
  // When the flags are zero, a base font is built from its attributes alone, with the character
  // codes 0..0xFF and no embedding. Otherwise the font has to be a system font that can be found
  // on this machine.
  if (flags != 0)
  {
    ImGearPDFSysFont sysFont = ImGearPDFSysFont.FindSysFont(attrs,
      ImGearPDESysFontMatchFlags.None);
    font = new ImGearPDEFont(sysFont, flags, null, null);
  }
  else
  {
    font = new ImGearPDEFont(attrs, 0, 0xFF, null, null, null, null, 0, 0, 0);
  }
  return font;
}

static private ImGearPDEFont CreateFont(string name, string type, string encoding, 
  ImGearPDEFontCreateFlags flags)
{
  ImGearPDEFontAttrs attrs = new ImGearPDEFontAttrs();
  attrs.Name = new ImGearPDFAtom(name);
  attrs.Type = new ImGearPDFAtom(type);
  ImGearPDFSysFont sysFont = ImGearPDFSysFont.FindSysFont(attrs,
    ImGearPDESysFontMatchFlags.None);
  ImGearPDFSysEncoding sysEncoding=
    new ImGearPDFSysEncoding(new ImGearPDFAtom(encoding));
  ImGearPDEFont font = new ImGearPDEFont(sysFont, sysEncoding, attrs.Name, flags);
  return font;
}

static private void FinalizeFont(ImGearPDEFont font, ImGearPDFDocument document, 
  ImGearPDEFontCreateFlags flags)
{
  if ((flags & ImGearPDEFontCreateFlags.ToUnicode) != 0)
    font.CreateToUnicodeNow(document);
  if ((flags & ImGearPDEFontCreateFlags.Widths) != 0)
    font.CreateWidthsNow(document);
  // Subsetting and full embedding rule each other out, and Subset wins when both flags are set.
  if ((flags & ImGearPDEFontCreateFlags.Subset) != 0)
    font.SubsetNow(document);
  else
  if ((flags & ImGearPDEFontCreateFlags.Embed) != 0)
    font.EmbedNow(document);
}

/////////////////////////////////////////////////////////////////////
/// TRANSLATE THE RECOVERY FONT CREATION FLAGS TO PDEFONT CREATION FLAGS
/////////////////////////////////////////////////////////////////////
static private ImGearPDEFontCreateFlags GetFontCreateFlags(ImGearRecPDFOutputOptions options)
{
ImGearPDEFontCreateFlags flags = 0;
// ToUnicode is set whenever the output is PDF/A or Unicode, so the text can be extracted. Fonts
// are embedded only for visible PDF/A text or for Unicode text.
if (options.OptimizeForPdfa || options.UseUnicodeText)
{
  flags |= ImGearPDEFontCreateFlags.ToUnicode;

  if ((options.OptimizeForPdfa && options.VisibleText) || options.UseUnicodeText)
  {
    flags |= ImGearPDEFontCreateFlags.Embed;

    if (options.UseUnicodeText)
    {
      flags |= (ImGearPDEFontCreateFlags.Widths | ImGearPDEFontCreateFlags.EncodeByGID);

      // Fonts are subset only for Unicode output that is not PDF/A; in PDF/A the font is embedded
      // whole.
      if (!options.OptimizeForPdfa)
          flags |= ImGearPDEFontCreateFlags.Subset;
    }
  }
}
return flags;
}  // End of private function GetFontCreateFlags


/////////////////////////////////////////////////////////////////////
/// CREATE THE PDEText OBJECT 
/////////////////////////////////////////////////////////////////////

static private ImGearPDEText CreateText(string text, ImGearPDEFont font, 
  int fontSize, bool isUnicode, double x, double y, double width, bool invisible)
{
  // create a text element
  ImGearPDEText textElement = null;

  ImGearPDEColorSpace colorSpace = new ImGearPDEColorSpace(
    new ImGearPDFAtom("DeviceGray"));
  ImGearPDEGraphicState graphicState = new ImGearPDEGraphicState();
  graphicState.StrokeColorSpec.Space = colorSpace;
  graphicState.FillColorSpec.Space = colorSpace;
  // Graphic-state values are in 16.16 fixed point, so 65536 is 1.0 and this miter limit is 10.
  graphicState.MiterLimit = 10 * 65536;
  graphicState.Flatness = 65536;
  graphicState.LineWidth = 65536;
  ImGearPDFFixedMatrix matrix = new ImGearPDFFixedMatrix();
  matrix.A = ImGearPDF.IntToFixed(fontSize);
  matrix.D = ImGearPDF.IntToFixed(fontSize);
  matrix.H = ImGearPDF.DoubleToFixed(x);
  matrix.V = ImGearPDF.DoubleToFixed(y);

  textElement = new ImGearPDEText();

  bool scaled = false;
  if (isUnicode)
  {
    // It's Unicode, first add it to see what size it comes out
    textElement.Add(ImGearPDETextFlags.Run, 0, text, font, graphicState, null, matrix);

    ImGearPDFFixedRect runBounds = textElement.GetBBox(ImGearPDETextFlags.Run, 0);
    double runWidth = ImGearPDF.FixedToDouble(runBounds.Right)-ImGearPDF.FixedToDouble(runBounds.Left);

    // A zero-width run, such as one whose glyphs are all blank, would divide by zero, so it is
    // left unscaled and the general pass below tries again.
    if (runWidth != 0.0)
    {
      // Now compute the right scale
      ImGearPDETextState state = textElement.GetState(ImGearPDETextFlags.Run, 0);

      // The horizontal scale is a percentage, so the run is stretched or squeezed to fill the
      // recognised word width. A 30-point run that must fill 24 points gets a scale of 80.
      double scale = (width / runWidth * 100.0);
      state.Scale = ImGearPDF.DoubleToFixed(scale);
      // Render the text invisible when visible text is not requested
      if (invisible)
          state.RenderMode = 3;

      // Remove and reinsert the text
      textElement.Remove(ImGearPDETextFlags.Run, 0, 1);
      textElement.Add(ImGearPDETextFlags.Run, 0, text, font, graphicState, state, matrix);

      scaled = true;
    }
  }
  else
  {
    textElement.Add(ImGearPDETextFlags.Run, 0, text, font, graphicState, null, matrix, null);
  }

  ImGearPDFFixedRect bounds = textElement.GetBBox(ImGearPDETextFlags.Run, 0);
  double boundsWidth = ImGearPDF.FixedToDouble(bounds.Right) - 
    ImGearPDF.FixedToDouble(bounds.Left);

  if (boundsWidth != 0.0)
  {
    // This second pass only handles runs the Unicode branch did not scale, including every
    // non-Unicode run, so no run is scaled twice.
    if (!scaled)
    {
      ImGearPDETextState state = textElement.GetState(ImGearPDETextFlags.Run, 0);

      double scale = (width / boundsWidth * 100.0);
      state.Scale = ImGearPDF.DoubleToFixed(scale);
      if (invisible)
          state.RenderMode = 3;

      textElement.RunSetState(0, state);
    }
  }

  colorSpace.Dispose();
  graphicState.Dispose();
  return textElement;
}

/////////////////////////////////////////////////////////////////////
/// CONVERT THE PAGE TO AN IMGEARRASTERPAGE OBJECT 
/////////////////////////////////////////////////////////////////////

private static ImGearRasterPage ConvertToRasterPage(ImGearRecPage recPage)
{
  int status;                      // Error code status
  int[] bitsPerChannel;            // Structure defining bits per channel mask
  int hasPalette= 0;               // Nonzero if the image has a palette
  ImGearColorSpace colorSpace;     // ImGearRasterPage colorspace

  int width = recPage.Image.Width;                   // image width
  int height = recPage.Image.Height;                 // image height
  int xRes = recPage.Image.XRes;                     // image xres
  int yRes = recPage.Image.YRes;                     // image yres
  int bitsPerPixel = recPage.Image.BitsPerPixel;     // image bits per pixel
  ImGearRasterPage rasterPage;                       // Rasterized ImGearPage
  ushort rowSize = (ushort)0;                        // Max size of returned row

  IntPtr rowBuffer;                        // ptr to pageimage row
  byte[] rowData;                          // Row data in byte form
  byte[] unpackedRow;                      // Row data in dest form
  ImGearPixelArray pixels;                 // Pixel array for rasterized page
  int row, position, column, channel;      // working variables

  // Set up the bits per pixel mask properties and the colorspace for 
  // the destination

  switch (bitsPerPixel)
  {
   case 1:
      bitsPerChannel = new int[] {bitsPerPixel};
      colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Paletted);
      break;
   case 4:
      bitsPerChannel = new int[] {bitsPerPixel};
      colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Grayscale);
      break;
   case 8:
      bitsPerChannel = new int[] {bitsPerPixel};
      // An 8-bit image may be paletted or grayscale, and the library is asked which; the palette
      // itself is read later by GetPalette.
      status=NativeMethods.kRecIsImgPalette(recPage.Handle.Value,recPage.EC,ImageIndex.Original,out hasPalette);
      RecUtils.CheckError(status);
      if (hasPalette==0)
        colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Grayscale);
      else
        colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Paletted);
      break;
   case 24:
      bitsPerChannel = new int[] {8,8,8};
      colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Rgb);
      break;
   default:
      ImGearException.ThrowError(
        ImGearErrorCodes.ImGearRecInvalidRecObject,
        "Unrecognized Bits per Pixel: ", bitsPerPixel);
      // ThrowError always throws, so this return is never reached, but it satisfies definite
      // assignment.
      return null;   // keep the compiler happy about assigment no matter what
  }

  // Allocate the destination page

  rasterPage = new ImGearRasterPage(
    width,
    height,
    colorSpace,
    bitsPerChannel,
    true);

  // Set the Resolution

  rasterPage.DIB.ImageResolution.Units = ImGearResolutionUnits.PELSPERINCH;
  rasterPage.DIB.ImageResolution.XNumerator = xRes;
  rasterPage.DIB.ImageResolution.XDenominator = 1;
  rasterPage.DIB.ImageResolution.YNumerator = yRes;
  rasterPage.DIB.ImageResolution.YDenominator = 1;

  // Set the page palette

  rasterPage.DIB.Palette = GetPalette(recPage);

  // Get the size in bytes of the row

  status= NativeMethods.kRecStartReadImg(recPage.Handle.Value,recPage.EC,ImageIndex.Original,System.IntPtr.Zero,ImGearRecOrientationMode.NO,out rowSize);
  RecUtils.CheckError(status);

  // Allocate an unmanaged buffer to hold the row, and a managed copy of it
  rowBuffer = IntPtr.Zero;

  try
  {
    rowBuffer = Marshal.AllocCoTaskMem(rowSize);
    rowData = new byte[(int)rowSize];

    unpackedRow=rowData;
    // If 1 or 4 bits/pixel than we need to up pack the data
    if (bitsPerPixel==1 || bitsPerPixel==4)
      unpackedRow = new byte[width* rasterPage.DIB.ChannelCount];

    pixels = new ImGearPixelArray(rasterPage.DIB.Width,
      rasterPage.DIB.ChannelCount,
      rasterPage.DIB.BitsPerChannel);

    // Get each row
    for (row=0;row<height;row++)
    {
      status=NativeMethods.kRecReadImg(recPage.Handle.Value,rowBuffer);
      RecUtils.CheckError(status);

      Marshal.Copy(rowBuffer,rowData,0,(int)rowSize);

      // Unpack any 1 or 4 bits/pixel
      switch(bitsPerPixel)
      {
        case 1:
          BT.Z(rowData,0,unpackedRow,0,width);
          break;
        case 4:
          BT.EB(rowData,0,unpackedRow,0,width);
          break;
        case 24:
          BT.X(rowData,0,width);
          break;
      }
      position=0;
      for (column=0;column<width;column++)
      {
        // Each channel reads one byte, so 24-bit rows use three bytes per pixel, and BT.X is
        // applied to them first.
        for (channel=0;channel<bitsPerChannel.Length;channel++)
        pixels[column,channel]=(int)unpackedRow[position++];
      }
      rasterPage.DIB.UpdateRowFrom(0,row,pixels);
    }
  }
  finally
  {
    status = NativeMethods.kRecStopReadImg(recPage.Handle.Value);
    if (rowBuffer!=IntPtr.Zero)
      Marshal.FreeCoTaskMem(rowBuffer);
  }

  return rasterPage;
}  // End of private function ConvertToRasterPage

/////////////////////////////////////////////////////////////////////
/// CREATE A COMPRESSED STREAM FROM THE PAGE DIB 
/////////////////////////////////////////////////////////////////////
private static LS CreateCompressedStream(ImGearPage page, bool convert, ImGearColorSpaceIDs forcedColorSpace,
  ImGearCompressions compression)
{
  ArrayList formats = new ArrayList();
  int bits;
  ImGearSaveOptions saveOptions;
  LS stream;


  switch(compression)
  {
    case ImGearCompressions.None:
    case ImGearCompressions.JPG:
    case ImGearCompressions.CCITT:
    case ImGearCompressions.JPG2K:
    case ImGearCompressions.RLE:
    case ImGearCompressions.JBIG2:
      // JPEG cannot take bit depths under 8, and JPEG 2000 leaves out RGB and CMYK here. These
      // lists limit what the page may be converted to before it is compressed.
      if (compression!=ImGearCompressions.JPG)
      {
        formats.Add(new SS(ImGearColorSpaceIDs.Paletted,1,0,null));
        formats.Add(new SS(ImGearColorSpaceIDs.Paletted,4,0,null));
      }
      formats.Add(new SS(ImGearColorSpaceIDs.Paletted,8,0,null));
      if (compression!=ImGearCompressions.JPG2K)
      {
        formats.Add(new SS(ImGearColorSpaceIDs.Rgb,8,0,null));
        formats.Add(new SS(ImGearColorSpaceIDs.Cmyk,8,0,null));

      }
      formats.Add(new SS(ImGearColorSpaceIDs.Grayscale,8,0,null));
      break;
    case ImGearCompressions.FAXG3_1D:
    case ImGearCompressions.FAXG42D:
    case ImGearCompressions.FAXG3_2D:
     formats.Add(new SS(ImGearColorSpaceIDs.Paletted,1,0,null));
     break;
    default:
      for (bits=1;bits<=8;bits++)
        formats.Add(new SS(ImGearColorSpaceIDs.Paletted,bits,0,null));
      formats.Add(new SS(ImGearColorSpaceIDs.Rgb,8,0,null));
      formats.Add(new SS(ImGearColorSpaceIDs.Cmyk,8,0,null));
      formats.Add(new SS(ImGearColorSpaceIDs.Grayscale,8,0,null));
      formats.Add(new SS(ImGearColorSpaceIDs.Grayscale,16,0,null));
      break;  
  }

  saveOptions = ImGearSaveOptions.H;
  saveOptions.ConversionMode = ImGearRasterConversionModes.ConvertOriginalColorSpace;
  saveOptions.ForceColorspace = forcedColorSpace;
  stream = US.U(page,formats,saveOptions,convert,true);

  return stream;

}  // End of private function CreateCompressedStream

/////////////////////////////////////////////////////////////////////
/// GET THE COLORMAP FROM THE RECOVERED PAGE 
/////////////////////////////////////////////////////////////////////
private static ImGearRGBQuad[] GetPalette(ImGearRecPage recPage)
{
  int bitsPerPixel = recPage.Image.BitsPerPixel;   // get bits per pixel
  ImGearRGBQuad[] palette;                         // structure holding colormap
  int hasPalette,status;                           // working variables

  switch(bitsPerPixel)
  {
    case 1:
        palette = new ImGearRGBQuad[2];
        // For 1-bit images, index 0 is white and index 1 is black.
        palette[0].Red=palette[0].Green= palette[0].Blue = (byte)(0xFF);
        palette[1].Red=palette[1].Green= palette[1].Blue = (byte)(0x00);
        break;
    case 8:
        hasPalette=0;
        status=NativeMethods.kRecIsImgPalette(recPage.Handle.Value,recPage.EC,ImageIndex.Original,out hasPalette);
        RecUtils.CheckError(status);
        if (hasPalette==0)
          return null;
        palette=recPage.Image.LC();
        break;
    default:
        return null;
  }
  return palette;
}  // End of private function GetPalette

/////////////////////////////////////////////////////////////////////
/// BUILD THE PDEColorSpace STRUCTURE FOR THE COLOR SPACE 
/////////////////////////////////////////////////////////////////////
private static ImGearPDEColorSpace CreateColorSpace(int bitsPerChannel, ImGearRGBQuad[] palette)
{
ImGearPDEColorSpace colorSpace=null,baseColorSpace=null;  // color spaces
ImGearPDEColorDataIndexed indexedData;    // save indexed colorspace here
int index;                                // working variable

// translate bits per channel to PDEColorSpace
switch(bitsPerChannel) {
  case 1:
    baseColorSpace=new ImGearPDEColorSpace(
      new ImGearPDFAtom("DeviceRGB"));
    break;
  case 4:
    colorSpace=new ImGearPDEColorSpace(
      new ImGearPDFAtom("DeviceGray"));
    break;
  case 8:
    if (palette!=null)
    {
      baseColorSpace=new ImGearPDEColorSpace(
        new ImGearPDFAtom("DeviceRGB"));
    }
    else
    {
      colorSpace=new ImGearPDEColorSpace(
        new ImGearPDFAtom("DeviceGray"));
    }
    break;
  case 24:
    colorSpace=new ImGearPDEColorSpace(
      new ImGearPDFAtom("DeviceRGB"));
     break;
  default:
    ImGearException.ThrowError(
      ImGearErrorCodes.ImGearPDFInvalidArg, "Unsupported bits per channel: ", bitsPerChannel);
    break;
}

if (baseColorSpace!=null)
{
  indexedData = new ImGearPDEColorDataIndexed();
  indexedData.BaseColorSpace=baseColorSpace;
  // HiVal is the highest palette index, so a 256-entry palette gives 255, and LookUp holds three
  // RGB bytes for each entry.
  indexedData.HiVal=palette.Length-1;
  indexedData.LookUp = new byte[palette.Length*3];
  for (index=0;index<palette.Length;index++)
  {
    indexedData.LookUp[index*3]=palette[index].Red;
    indexedData.LookUp[index*3+1]=palette[index].Green;
    indexedData.LookUp[index*3+2]=palette[index].Blue;
  }
  colorSpace = new ImGearPDEColorSpace( new ImGearPDFAtom("Indexed"),
    (ImGearPDEColorData)indexedData);
}
return colorSpace;
}  // End of private function CreateColorSpace

/////////////////////////////////////////////////////////////////////
/// BUILD THE IMAGE'S TRANSFORMATION MATRIX
/////////////////////////////////////////////////////////////////////
private static ImGearPDFFixedMatrix CreateImageMatrix(int x, int y, int width, int height)
{
  ImGearPDFFixedMatrix matrix=new ImGearPDFFixedMatrix();
  matrix.A=ImGearPDF.IntToFixed(width);
  matrix.D=ImGearPDF.IntToFixed(height);
  matrix.B=0;
  matrix.C=0;
  matrix.H=ImGearPDF.IntToFixed(x);
  matrix.V=ImGearPDF.IntToFixed(y);
  return matrix;
}
/////////////////////////////////////////////////////////////////////
/// BUILD THE IMAGE'S PDF FILTER
/////////////////////////////////////////////////////////////////////
private static ImGearPDEFilterSpec CreateEncodingFilter(ImGearPDFTextEncoding encoding)
{
  ImGearPDEFilterSpec filter=new ImGearPDEFilterSpec();

  switch(encoding)
  {
    case ImGearPDFTextEncoding.Hex:
      filter.Name = new ImGearPDFAtom("ASCIIHexDecode");
      break;
    case ImGearPDFTextEncoding.Ascii85:
      filter.Name = new ImGearPDFAtom("ASCII85Decode");
      break;
    default:
      break;
  }
  return filter;
}  // End of private function CreateEncodingFilter

/////////////////////////////////////////////////////////////////////
/// BUILD THE IMAGE'S PDF FILTER LIST
/////////////////////////////////////////////////////////////////////


private static ImGearPDEFilterSpec CreateCompressionFilter(ImGearPDFDocument document,
  ref ImGearPDFBasDict parameters, int columns, int rows, int bitsPerPixel, ImGearCompressions compression)
{

  ImGearPDEFilterSpec filter;
  ImGearPDFAtom key=new ImGearPDFAtom();
  ImGearPDFBasArray blend=null;
  ImGearPDFBasArray decimation=null;

  filter=new ImGearPDEFilterSpec();

  // now go through filter dictionaries, only one here
  uint blendCount=0;   // number of entries in the lists
  uint decimationCount=0;

  switch(compression)
  {
    case ImGearCompressions.FAXG3_1D:
    case ImGearCompressions.FAXG42D:
    case ImGearCompressions.FAXG3_2D:
      filter.Name = new ImGearPDFAtom("CCITTFaxDecode");
      // Fax compressions are written with a CCITTFax filter, and the K value depends on the
      // variant.
      parameters=new ImGearPDFBasDict(document,false,2);
      key.String="K";
      switch(compression)
      {
        case ImGearCompressions.FAXG42D:
          parameters.PutInt(key,false,-1);
          break;
        case ImGearCompressions.FAXG3_2D:
          parameters.PutInt(key,false,4);
          break;
        case ImGearCompressions.FAXG3_1D:
          parameters.PutInt(key,false,0);
          break;
      }
      key.String="Columns";
      parameters.PutInt(key,false,columns);
      filter.DecodeParams=parameters;
      filter.EncodeParams=parameters;
      break;

    case ImGearCompressions.JPG:
      filter.Name = new ImGearPDFAtom("DCTDecode");
      parameters=new ImGearPDFBasDict(document,false,3);
      key.String="Columns";
      parameters.PutInt(key,false,columns);
      key.String="Rows";
      parameters.PutInt(key,false,rows);
      key.String="BitsPerComponent";
      // One byte or less per pixel gives BitsPerComponent 1; otherwise it is bitsPerPixel/8, for
      // example 24 gives 3.
      parameters.PutInt(key,false,(bitsPerPixel>8)?(bitsPerPixel/8):1);
      parameters.PutFixed((new ImGearPDFAtom("Width")),false,ImGearPDF.DoubleToFixed(
        GetCompressionBias()));
      // The first call, with null arrays, only sets the counts (always 3), so the arrays can be
      // made the right size before the second call fills them.
      FillDecimation(null,ref blendCount,null,ref decimationCount);
      blend=new ImGearPDFBasArray(document,false,blendCount);
      decimation=new ImGearPDFBasArray(document,false,decimationCount);
      FillDecimation(blend,ref blendCount,decimation,ref decimationCount);
      parameters.Put((new ImGearPDFAtom("Blend")),blend);
      parameters.Put((new ImGearPDFAtom("Decimation")),decimation);
      filter.DecodeParams=parameters;
      filter.EncodeParams=parameters;
      break;

    case ImGearCompressions.JPG2K:
      filter.Name= new ImGearPDFAtom("JPXDecode");
      break;
    case ImGearCompressions.CCITT:
      // add ccitt filter here
      filter.Name = new ImGearPDFAtom("CCITTFaxDecode");
      break;
    case ImGearCompressions.RLE:
      // add rle here
      filter.Name = new ImGearPDFAtom("RunLengthDecode");
      break;
    case ImGearCompressions.None:
      // A null filter means the image data is stored unfiltered; the caller leaves it out of the
      // filter list.
      filter=null;
      break;
    default:
      ImGearException.ThrowError(ImGearErrorCodes.ImGearPDFUnsupported);
      break;
    }

  return filter;

}  // End of private function CreateCompressionFilter

/////////////////////////////////////////////////////////////////////
/// BUILD THE PDEImage OBJECT 
/////////////////////////////////////////////////////////////////////
private static ImGearPDEImage CreateImage(ImGearRecPage recPage,
  ImGearPDFDocument document, ImGearCompressions compression,
  int x, int y, int width, int height)
{
  ImGearRasterPage rasterPage;
  LS stream;
  int bitsPerChannel;
  ImGearPDEColorSpace colorSpace;
  ImGearPDFFixedMatrix matrix;
  ImGearPDEFilterArray filters;
  ImGearPDEFilterSpec encodingFilter;
  ImGearPDFBasDict parameters;
  ImGearPDEFilterSpec compressionFilter;
  ImGearPDEImage image;

  // get the image into an ImGearRasterPage
  rasterPage = ConvertToRasterPage(recPage);

  int columns=rasterPage.DIB.Width;
  int rows=rasterPage.DIB.Height;
  int bitDepth = rasterPage.DIB.BitDepth;
  // determine the right compression type for a raster image
  if (compression==ImGearCompressions.Unknown)
  {
    // Unknown compression is picked by depth: fax for 1-bit, RLE for 4 and 8 bit, and JPEG for
    // 24-bit. Any other depth stays Unknown and falls to the default cases.
    switch (bitDepth)
    {
     case 1: compression=ImGearCompressions.FAXG42D; break;
     case 4:
     case 8: compression=ImGearCompressions.RLE; break;
     case 24: compression=ImGearCompressions.JPG; break;
    }
  }

  /////////////////////////////////////////
  // SAVE THE PAGE STREAM TO AN IN-MEMORY STREAM
  /////////////////////////////////////////

  // send to a stream 

  stream = CreateCompressedStream(rasterPage,true,0,compression);

  try
  {

  // Check for abort criteria

  if (stream==null)
    ImGearException.ThrowError
    (ImGearErrorCodes.ImGearPDFInternal,"Error Unpacking Stream",13);

  // Paletted data must come with its palette
  if (compression==ImGearCompressions.JBIG2 && stream.A.Value==ImGearColorSpaceIDs.Paletted)
  {
    if ((stream.C[0]==1)||(stream.C[0]==4)||(stream.C[0]==8))
    {
      if (stream.B.B==null)
        ImGearException.ThrowError(
        ImGearErrorCodes.ImGearPDFBadPalette,
        "PDF stream has unknown palette data (Internal)");
    }
  }

    /////////////////////////////////////////
    // BUILD ALL THE NEEDED PDF OBJECTS FROM THE STREAM 
    /////////////////////////////////////////

  // get bits per channel from pdf stream
  bitsPerChannel=LN.N(stream.C);

  // get PDEColorSpace from the bits per channel and the palette
  colorSpace=CreateColorSpace(bitsPerChannel,stream.B.B);

  // image transformation matrix from image height and width. The page
  // matrix must fit in 1x1 space, so seperate matricies are needed

  matrix=CreateImageMatrix(x,y,width,height);

  // PDF filters
  filters = new ImGearPDEFilterArray();

  // add ASCII85 filter
  encodingFilter=CreateEncodingFilter(ImGearPDFTextEncoding.Ascii85);
  if (encodingFilter!=null)
    filters.AddSpec(encodingFilter);

  // now go through filter dictionaries, only one here for images
  parameters=null;

  compressionFilter=CreateCompressionFilter(document,ref parameters,columns,rows,bitsPerChannel,compression);
  if (compressionFilter!=null)
    filters.AddSpec(compressionFilter);

    /////////////////////////////////////////
    // CREATE THE PDEIMAGE 
    /////////////////////////////////////////

    image=BuildImage(rasterPage.DIB,stream,matrix,colorSpace,filters);

  if (colorSpace!=null)
    colorSpace.Dispose();

  if (parameters!=null)
    parameters.Dispose();   // Reclaim the filter parameters dictionary
  }
  finally 
  {
    if (stream!=null)
      stream.Dispose();
  }

  return image;

}  // End of private function CreateImage

/////////////////////////////////////////////////////////////////////
/// GET THE RECOMMENDED IMAGE COMPRESSION BIAS FROM THE IMAGE CACHE
/////////////////////////////////////////////////////////////////////

private static double GetCompressionBias()
{
  int quality;
  double bias;

  // get the compression from the image cache
  quality = ImGearCommonFormats.C().N;

  if (quality < 75)
    bias = (-24.45766 / Math.Log(75.0)) * Math.Log(quality) + 25.0;
  else
    bias = (quality - 75.0) * (-0.5340066666666667) / 25.0 + 0.54234;

  return bias;
}  // End of private function GetCompressionBias

/////////////////////////////////////////////////////////////////////
/// GET THE PROGRESSIVE DENSITY FROM THE IMAGE CACHE
/////////////////////////////////////////////////////////////////////
private static void FillDecimation(ImGearPDFBasArray blend,ref uint blendCount,
  ImGearPDFBasArray decimation,ref uint decimationCount)
{
  ImGearDecimationTypes decimationType;

  // get it from the image cache
  decimationType = ImGearCommonFormats.C().O;

  if (blend!=null && decimation!=null)
  {
    switch(decimationType)
    {
      case ImGearDecimationTypes.HZV1Q_VHZ1:
        blend.PutInt(0,false,1);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,1);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.H2V1Q_VHZ1:
        blend.PutInt(0,false,2);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,1);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.HZV1Q_VH2Z1:
        blend.PutInt(0,false,1);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,2);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.H2V1Q_VH2Z1:
        blend.PutInt(0,false,2);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,2);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.H2V2Q_VH2Z2:
        blend.PutInt(0,false,2);
        blend.PutInt(1,false,2);
        blend.PutInt(2,false,2);
        decimation.PutInt(0,false,2);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.H4V1Q_VH2Z1:
        blend.PutInt(0,false,4);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,2);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.H2V1Q_VH4Z1:
        blend.PutInt(0,false,2);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,4);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.H4V1Q_VH4Z1:
        blend.PutInt(0,false,4);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,1);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;

        case ImGearDecimationTypes.HZV1Q_VH4Z1:
        blend.PutInt(0,false,1);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,4);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.H4V2Q_VH2Z1:
        blend.PutInt(0,false,4);
        blend.PutInt(1,false,2);
        blend.PutInt(2,false,2);
        decimation.PutInt(0,false,1);
        decimation.PutInt(1,false,1);
        decimation.PutInt(2,false,1);
        break;
      case ImGearDecimationTypes.HZV1Q_VH4Z2:
        blend.PutInt(0,false,1);
        blend.PutInt(1,false,1);
        blend.PutInt(2,false,1);
        decimation.PutInt(0,false,4);
        decimation.PutInt(1,false,2);
        decimation.PutInt(2,false,2);
        break;

        case ImGearDecimationTypes.H4V2Q_VH4Z2:
        blend.PutInt(0,false,4);
        blend.PutInt(1,false,2);
        blend.PutInt(2,false,2);
        decimation.PutInt(0,false,4);
        decimation.PutInt(1,false,2);
        decimation.PutInt(2,false,2);

        break;
      default:
        break;
    }
  }
  blendCount=3;
  decimationCount=3;

}  // End of private function FillDecimation

/////////////////////////////////////////////////////////////////////
/// BUILD THE PDEIMAGE OBJECT 
/////////////////////////////////////////////////////////////////////
private static ImGearPDEImage BuildImage(ImGearDIB dib,
  LS stream,
  ImGearPDFFixedMatrix matrix,
  ImGearPDEColorSpace colorSpace,
  ImGearPDEFilterArray filters)
{
  ImGearPDEImage image=null;
  ImGearPDEImageAttrs attrs;
  int rowSize=0,dataSize=0,bitsPerPixel;
  byte[] data;
  int offset,row=0;
  ImGearArrayRef rowRef;

  bitsPerPixel=LN.N(stream.C);
  switch(bitsPerPixel)
  {
     // pack the bits per pixel
    case 9:
     case 10:
       case 11:
       case 12:
       case 13:
       case 14:
       case 15:
       case 16:
     // Depths from 9 to 16 bits are stored as 16 bits per pixel; other depths are packed with rows
     // rounded up to whole bytes. For example, 1000 pixels at 1 bit gives 125 bytes.
     rowSize=(dib.Width*16+7)/8;
     break;
    default:
     rowSize=(dib.Width*bitsPerPixel+7)/8;
     break;
   }
  dataSize=rowSize*dib.Height;

  data = new byte[dataSize];
  offset=0;
  for (row=0;row<dib.Height;row++)
  {
    rowRef=stream.K(dib,row,stream);
    switch( BT.H(stream.C))
    {
      case BT.ZS.Z:
          BT.S((int[])rowRef.Content,data,offset,rowSize);
          offset+=rowSize;
          break;
      default:
        if (stream.C.Length==1 && stream.C[0]==4)
        {
          // A single 4-bit channel is handled by BT.FB, and the offset moves on one packed
          // row.
          BT.FB((byte[])rowRef.Content,rowRef.Offset,data,offset,rowSize*2);
          offset+=rowSize;
        }
        else
        {
          Array.Copy((byte[])rowRef.Content,rowRef.Offset,data,offset,rowSize);
          offset+=rowSize;
        }
        break;
    }
  }

  attrs = new ImGearPDEImageAttrs();
  attrs.Flags= ImGearPDEImageAttrFlags.IsHighBit;
  if (colorSpace.Name.String == "Indexed")
    attrs.Flags |= ImGearPDEImageAttrFlags.IsIndexed;
  attrs.Width=dib.Width;
  attrs.Height=dib.Height;
  switch(bitsPerPixel)
  {
    case 1:case 2: case 3: case 4: case 5: case 6: case 7:
      attrs.BitsPerComponent=bitsPerPixel;
      break;
    case 16:
      attrs.BitsPerComponent=16;
      break;
    default:    // 24,32 or anything other that we should not be seeing ...
      attrs.BitsPerComponent=8;
      break;
  }

  image = new ImGearPDEImage(attrs,matrix,ImGearPDEImageDataFlags.None,colorSpace,
    null,filters,
    null,data);

  return image;
}  // End of private function BuildImage


/////////////////////////////////////////////////////////////////////
/// GET THE PDF_A EXTENSIONS DICTIONAY, OR CREATE ONE IF IT DOES NOT EXIST 
/////////////////////////////////////////////////////////////////////
private static ImGearPDFBasDict GetExtensionsDictionary(ImGearPDFDocument document)
{
  ImGearPDFBasDict extensions=null;
  ImGearPDFBasDict catalog = document.GetRoot();

  try
  {
    extensions = (ImGearPDFBasDict)(GetElement(catalog,new ImGearPDFAtom(
      "Extensions")));
    if (extensions==null)
    {
      extensions = new ImGearPDFBasDict(document,true,1);
      extensions.PutName(new ImGearPDFAtom("Type"),
        false,new ImGearPDFAtom("Extensions"));
      catalog.Put(new ImGearPDFAtom("Extensions"),extensions);
    }

    AddExtensionLevel(document,extensions);
    AddDeveloperExtensions(document,catalog);

  }
  finally
  {
    if (catalog!=null)   // clean up catalog dict
      catalog.Dispose();
  }
  return extensions;
}  // End of private function GetExtensionsDictionary

/////////////////////////////////////////////////////////////////////
/// ADD THE EXTENSION LEVEL ENTRIES TO THE DOCUMENT's Extensions entry
/////////////////////////////////////////////////////////////////////
private static void AddExtensionLevel(ImGearPDFDocument document, 
  ImGearPDFBasDict extensions)
{
  ImGearPDFBasDict adobeExtensions=(ImGearPDFBasDict)(GetElement(extensions,
    new ImGearPDFAtom("ADBE")));

  if (adobeExtensions==null)
  {
    adobeExtensions=new ImGearPDFBasDict(document,true,1);
    extensions.Put(new ImGearPDFAtom("ADBE"),adobeExtensions);
  }
  adobeExtensions.PutName(new ImGearPDFAtom("BaseVersion"),
    false,(new ImGearPDFAtom("1.7")));
  adobeExtensions.PutName(new ImGearPDFAtom("ExtensionLevel"),
    false,(new ImGearPDFAtom("7")));
  adobeExtensions.PutName(new ImGearPDFAtom(OcrPageRole),
    false,(new ImGearPDFAtom(PartType)));

  // The ADBE dictionary was created as an indirect object, and was stored in extensions before
  // this handle is released.
  adobeExtensions.Dispose();   // reclaim the allocated objects
}  // End of private function AddExtensionLevel

/////////////////////////////////////////////////////////////////////
/// ADD THE DEVELOPER EXTENSIONS ARRAY TO THE DOCUMENT CATALOG
/// AND ADD THE EXTENSIONS BE_DEVELOPER
/////////////////////////////////////////////////////////////////////
private static void AddDeveloperExtensions(ImGearPDFDocument document, ImGearPDFBasDict catalog)
{
  using (ImGearPDFBasDict developerExtensions = new ImGearPDFBasDict(document,false,1))
  {
    developerExtensions.PutBool(new ImGearPDFAtom("BE_Developer"),false,true);
    catalog.Put(new ImGearPDFAtom("Developer_Extensions"),developerExtensions);
  }
}  // End of private function AddDeveloperExtensions

/////////////////////////////////////////////////////////////////////
/// GET THE /ExtGState/Known ENTRY, OR CREATE ONE IF IT DOES NOT EXIST 
/////////////////////////////////////////////////////////////////////
private static ImGearPDFBasDict GetGraphicStateDictionary(ImGearPDFDocument document,
  ImGearPDFBasDict extensions)
{
  ImGearPDFBasDict graphicState=null;
  ImGearPDFBasObj existing;
  ImGearPDFBasArray states;

  existing=GetElement(extensions,new ImGearPDFAtom("ExtGState"));
  if (existing!=null)
  {
    graphicState=ConvertGraphicState(document,extensions,existing);
  }
  else
  {
    graphicState=new ImGearPDFBasDict(document,true,1);
    states=new ImGearPDFBasArray(document,false,1);
    try
    {
      graphicState.Put(new ImGearPDFAtom("ExtGState"),states);
      graphicState.PutName(new ImGearPDFAtom("Type"),
        false,new ImGearPDFAtom("ExtGState"));
      graphicState.PutName(new ImGearPDFAtom("Name"),
        false,new ImGearPDFAtom("Known_GraphicState"));
      graphicState.Put(new ImGearPDFAtom("D"),extensions);
      extensions.Put(new ImGearPDFAtom("ExtGState"),graphicState);
    }
    finally
    {
      if (states!=null)
        states.Dispose();
    }
  }
  return graphicState;
}  // End of private function GetGraphicStateDictionary

/////////////////////////////////////////////////////////////////////
/// GET THE /Type ENTRY, CONVERT TO AND ARRAY IF NEEDED 
/////////////////////////////////////////////////////////////////////
private static ImGearPDFBasDict ConvertGraphicState(ImGearPDFDocument document,
  ImGearPDFBasDict extensions, ImGearPDFBasObj existing)
{
  ImGearPDFBasDict graphicState=null;

  if (existing is ImGearPDFBasDict)
  {
    graphicState=(ImGearPDFBasDict)existing;
    ImGearPDFBasObj entry = GetElement(graphicState, new ImGearPDFAtom("ExtGState"));
    try
    {
      // A single ExtGState dictionary, or a missing one, is wrapped in a one-element array so that
      // AddGraphicState can always append to an array.
      if (entry == null || entry is ImGearPDFBasDict)
      {
        // Wrap the entry in a new array
        ImGearPDFBasArray states = new ImGearPDFBasArray(document, false, 1);
        try
        {
          if (entry != null)
            states.Put(0, entry);
          graphicState.Put(new ImGearPDFAtom("ExtGState"), states);
        }
        finally
        {
          if (states != null) states.Dispose();
        }
      }
    }
    finally
    {
      if (entry != null) entry.Dispose();
    }
  }


  if (existing is ImGearPDFBasArray)
  {
    ImGearPDFBasArray list=(ImGearPDFBasArray)existing;

    graphicState = new ImGearPDFBasDict(document, true, 1);

      // Look though the list of ExtGStates and link the matching
      // ones to the new dictionary
    for(uint index=0;index<list.Length;index++)
    {
      ImGearPDFBasObj item=list.Get(index);
      try
      {
        if ((item!=null) && (item is ImGearPDFBasDict))
        {
          ImGearPDFBasDict dictionary=(ImGearPDFBasDict)item;
          ImGearPDFBasName type=(ImGearPDFBasName)(GetElement(dictionary,
            new ImGearPDFAtom("Type")));
          try
          {
            if ((type==null)||(type.Value.String=="ExtGState"))
              dictionary.Put(new ImGearPDFAtom("D"),graphicState);
          }
          finally
          {
            if (type!=null)
              type.Dispose();
          }
        }
      }
      finally
      {
        if (item!=null)
          item.Dispose();
      }
    }  // End of Enumeration for look for Extstate object

// Remove the current element, and replace it with a new copy
    extensions.Remove(new ImGearPDFAtom("ExtGState"));
    graphicState.Put(new ImGearPDFAtom("ExtGState"),list);

    graphicState.PutName(new ImGearPDFAtom("Type"),
      false,new ImGearPDFAtom("ExtGState"));
// Add a name for the unknown ExtGState object (same as for known)
    graphicState.PutName(new ImGearPDFAtom("Name"),
      false,new ImGearPDFAtom("Known_GraphicState"));

// Add the unknown graphic state
    graphicState.Put(new ImGearPDFAtom("D"),extensions);

    extensions.Put(new ImGearPDFAtom("ExtGState"),graphicState);
    list.Dispose();
  }
  return graphicState;
}  // End of private function ConvertGraphicState

//////////////////////////////////////////////////////////////////////
///// ADD A NEW KNOWN GRAPHIC STATE ENTRY TO THE LIST
/////////////////////////////////////////////////////////////////////
private static ImGearPDFBasDict AddGraphicState(ImGearPDFDocument document,
  ImGearPDFBasDict graphicState)
{
  ImGearPDFBasDict knownState;
  knownState=new ImGearPDFBasDict(document,true,1);
  knownState.PutName(new ImGearPDFAtom("Type"),
    false,new ImGearPDFAtom("ExtGState"));
  knownState.PutName(new ImGearPDFAtom("Name"),
    false,new ImGearPDFAtom("Known_GraphicState"));
  knownState.Put(new ImGearPDFAtom("D"),graphicState);

  using (ImGearPDFBasArray states=new ImGearPDFBasArray(document,false,1))
  {
    knownState.Put(new ImGearPDFAtom("ExtGState"),states);
    ImGearPDFBasArray list;

    list=(ImGearPDFBasArray)(GetElement(graphicState,
      new ImGearPDFAtom("ExtGState")));
    try
    {
      // The new state is appended at the end of the list, so states already there keep their
      // indices.
      list.Put(list.Length,knownState);
    }
    finally
    {
      if (list!=null)
        list.Dispose();
    }
  }

  return knownState;

}  // End of private function AddGraphicState

/////////////////////////////////////////////////////////////////////
/// TIE IN THE ERROR ELEMENT TO PAGE AND DIRECTORY LEVEL STRUCTURE LISTS
/////////////////////////////////////////////////////////////////////
static private void AddStructureElement(ImGearPDFDocument document,
  ImGearPDFPage page, ImGearPDEContent content, 
  ImGearPDFBasDict structRoot, ImGearPDFBasDict parentElement, ImGearPDEContent elementContent, int insertAt)
{
  int mcid;

  using (ImGearPDFBasDict pageDictionary = page.GetDictionary())
  {
    using (ImGearPDFBasArray parentArray = GetParentTreeArray(document, pageDictionary, structRoot))
    {
      using (ImGearPDFBasArray kids = GetKidsArray(document, parentElement))
      {

        // add the structure type to the document's structure list
        using (ImGearPDFBasDict element = new ImGearPDFBasDict(document,true,1))
        {

          // The MCID is the next free slot in the page's parent-tree array, so each tagged element
          // gets a new marked-content id that is also its index there.
          mcid=parentArray.Length;
          string structType = "Figure";
          // The element is tagged as an image when its content ends with an image, and as a figure
          // otherwise.
          if (elementContent.ElementCount > 0 &&
            elementContent.GetElement(elementContent.ElementCount - 1) is ImGearPDEImage)
            structType = OcrImageRole;
          element.PutName(new ImGearPDFAtom("S"),false,
            new ImGearPDFAtom(structType));
          element.PutName(new ImGearPDFAtom("Type"),
            false,
            new ImGearPDFAtom("StructElem"));
          element.Put(new ImGearPDFAtom("Pg"),pageDictionary); // Add a /Pg entry for the page

          element.Put(new ImGearPDFAtom("P"), parentElement); // Add the parent element in /P
          element.PutInt(new ImGearPDFAtom("K"),false,mcid);

          // add the structure type to the page's structure list
          kids.Put(kids.Length,element);

          parentArray.Put(mcid,element);

          using (ImGearPDFBasDict properties=new ImGearPDFBasDict(document,false,1))
          {
            properties.PutInt(new ImGearPDFAtom("MCID"),false,mcid);

            using(ImGearPDEContainer container=new ImGearPDEContainer(
              new ImGearPDFAtom("P"),
              properties, 
              true)
              )
            {
              container.SetMCTag(new ImGearPDFAtom(structType));
              container.SetContent(elementContent);
              content.AddElement(insertAt,container);
            }
          }
        }
      }
    }
  }
}  // End of private function AddStructureElement

/////////////////////////////////////////////////////////////////////
/// Get the /K array from the given element,
/// or create one, if doesn't exixt
/////////////////////////////////////////////////////////////////////
static private ImGearPDFBasArray GetKidsArray(ImGearPDFDocument document,
  ImGearPDFBasDict element)
{
  ImGearPDFBasArray kids=null;
  ImGearPDFBasObj entry;

  entry=GetElement(element,(new ImGearPDFAtom("K")));

  // A single kid is turned into an array with that kid as its first entry, so new kids can be
  // appended.
  if (entry is ImGearPDFBasArray)
  {
    kids=(ImGearPDFBasArray)entry;
  }
  else
  {
    kids=new ImGearPDFBasArray(document,false,1);
    if (entry!=null)
    {
      kids.Put(0,entry);   // keep the first object in an array
      entry.Dispose();
    }

    // clean up and store in the element
    element.Put(new ImGearPDFAtom("K"),kids);
  }
  return kids;
}

/////////////////////////////////////////////////////////////////////
/// Get the /StructParents/Nums array from the Catalog.
/// We must have already added this entry b4 coming here!
/////////////////////////////////////////////////////////////////////
static private ImGearPDFBasArray GetParentTreeArray(ImGearPDFDocument document,
  ImGearPDFBasDict pageDictionary, ImGearPDFBasDict structRoot)
{
  ImGearPDFBasDict parentTree=null;
  ImGearPDFBasArray nums=null,parentArray=null;
  int structParents=-1,key=-1;
  bool notFound=true;

  // get the StructParent entry from the page dictionary first
  using (ImGearPDFBasObj entry=GetElement(pageDictionary,(new ImGearPDFAtom("StructParents"))))
  {
    if (entry!=null)
      if (entry is ImGearPDFBasInt)
        structParents=((ImGearPDFBasInt)entry).Value;
  }

  parentTree=(ImGearPDFBasDict)GetElement(structRoot,(new ImGearPDFAtom("ParentTree")));

  if (parentTree!=null)
  {
    nums=(ImGearPDFBasArray)(GetElement(parentTree,(new ImGearPDFAtom("Nums"))));
    if (nums!=null)
    {
      for (uint index=0;index<nums.Length;index++)
      {
        using (ImGearPDFBasObj item = nums.Get(index))
        {
          if (item is ImGearPDFBasInt)
          {
            ImGearPDFBasInt number=(ImGearPDFBasInt)item;
            // Nums holds pairs of a key and a value, so the array for this page's StructParents
            // key is the entry straight after it.
            if (number.Value==structParents && (index+1)<nums.Length)
            {
              // get the array at the index after this plus 1
              ImGearPDFBasObj next=nums.Get(index+1);
              if (next is ImGearPDFBasArray)
              {
                // this is the array we want
                parentArray=(ImGearPDFBasArray)next;
                key=number.Value;
                notFound=false;
                break;
              }
              else
              {
                if (next!=null)
                {
                  next.Dispose();
                }
              }
            }
            // The highest key is tracked so that a new page can be given the next unused key.
            if (number.Value>key)
              key=number.Value;
          }
        }
      }
    }
  }

  if (notFound)
  {
    // A new key is one above the highest key seen (0 when none exist), and ParentTreeNextKey is
    // set one past it.
    key++;
    structRoot.PutInt(new ImGearPDFAtom("ParentTreeNextKey"),false,key+1);
  }

  if (structParents<0)
  {
    pageDictionary.PutInt(new ImGearPDFAtom("StructParents"),false,key);
  }

  if (parentTree==null)
  {
    parentTree=new ImGearPDFBasDict(document,true,1);
    structRoot.Put(new ImGearPDFAtom("ParentTree"),parentTree);   // save it in the catalog
  }

  if (nums==null)
  {
    nums=new ImGearPDFBasArray(document,false,1);
    parentTree.Put(new ImGearPDFAtom("Nums"),nums);   // save it in the Tree 
  }

  if (parentArray==null)
  {
    parentArray=new ImGearPDFBasArray(document,false,1);
    // add two more parameters
    nums.PutInt(nums.Length,false,key);
    nums.Put(nums.Length,parentArray);
  }

  if (parentTree!=null)    // reclaim the objects fetched here
    parentTree.Dispose();

  if (nums!=null)
    nums.Dispose();

  // send the array to the caller
  return parentArray;
}
/////////////////////////////////////////////////////////////////////
/// Get the element asked, just from the given dictionary. Don't go
/// lower to the inherited attributes.
/////////////////////////////////////////////////////////////////////
static private ImGearPDFBasObj GetElement(ImGearPDFBasDict dictionary, ImGearPDFAtom key)
{
  ImGearPDFBasObj element=null;

  if (key==null)
    ImGearException.ThrowError(ImGearErrorCodes.ImGearPDFInvalidObject,
      "Invalid Call to GetElement");

  if (dictionary==null)
    ImGearException.ThrowError(ImGearErrorCodes.ImGearPDFInvalidObject,
      string.Format("Attribute {0} is missing", key.String));

  // Only keys set directly in this dictionary are looked at, so a missing key returns null rather
  // than being inherited.
  if (dictionary.Known(key))
    element=dictionary.Get(key);

  return element;
}

/////////////////////////////////////////////////////////////////////
/// Test for a space character
/////////////////////////////////////////////////////////////////////
static private bool IsSpace(char character)
{
  return (character==' ' || character=='\t');
}

 /////////////////////////////////////////////////////////////////////
 /// Check 1 character to determine if it is the last in the string
 /////////////////////////////////////////////////////////////////////
static private bool IsEndOfWord(ImGearRecLetter[] letters,int index,int count)
{
  if ((letters[index].Makeup & ImGearRecLetterMakeupTypes.EndOfWord)!=0 ||
    (letters[index].Makeup & ImGearRecLetterMakeupTypes.EndOfLine)!=0)
    return true;
  // The last letter always closes a word, and this check must come before letters[index+1] is
  // read, or the final index would run past the array.
  if (index==count-1)
    return true;
  // A word also ends where a run of spaces meets a run of non-spaces, so whitespace runs come out
  // as words of their own and keep their place in the line.
  bool endOfWord=IsSpace(letters[index].Code) ^ IsSpace(letters[index+1].Code);

  return endOfWord;
}  // End of private function IsEndOfWord

/////////////////////////////////////////////////////////////////////
/// MAIN ENTRY FOR PDF OUTPUT
/////////////////////////////////////////////////////////////////////
public static void BC(ImGearRecPage page, ImGearPDFDocument document,
  ImGearPDFPage pdfPage, ImGearRecPDFOutputOptions options)
{
  if (options==null)
  {
    // With no options given, the defaults are used, and when text is laid over a page that already
    // exists the scan image is not drawn again.
    options=new ImGearRecPDFOutputOptions();
    if (pdfPage!=null)
      options.VisibleImage=false;
  }
  /// CONVERT RECOVERY FONT OBJECTS TO PDEFONT OBJECTS
  ImGearPDEFont serifFont=null,sansFont=null,courierFont=null;

  /// ARRAY HOLDING THE FONTS USED IN PDEText OBJECTS. WE CANNOT INSERT
  /// THEM INSIDE THE OBJECT CREATION LOOP BECAUSE OF THE WAY ISRECOVERY
  /// ACCESSES THE LETTERS
  List<ImGearPDEFont> usedFonts=new List<ImGearPDEFont>();

  /// SET THE FONT CREATION FLAGS, THIS IS A SET OF THE BITWISE OF THE
  /// FONT PROPERTIES 

  ImGearPDEFontCreateFlags fontFlags=GetFontCreateFlags(options);

  /// SET THE FONT POINTERS TO THE RIGHT OBJECTS DEPENDING ON
  /// THE UNICODE TEXT OPTION
  if (options.UseUnicodeText)
  {
    // Identity-H is a two-byte CID encoding, which is why these fonts are Type0 and built with
    // EncodeByGID.
    serifFont=(options.FontSerif==null)?CreateFont("Arial Unicode MS","Type0",
      "Identity-H",fontFlags):CreateFont(options.FontSerif.GetAttributes().Name.String,
      options.FontSerif.GetAttributes().Type.String,"Identity-H",fontFlags);
    sansFont=(options.FontSans==null)?CreateFont("Arial","Type0","Identity-H",fontFlags):
      CreateFont(options.FontSans.GetAttributes().Name.String,
      options.FontSans.GetAttributes().Type.String,"Identity-H",fontFlags);
    courierFont=(options.FontCourier==null)?CreateFont("Courier New","Type0","Identity-H",fontFlags):
      CreateFont(options.FontCourier.GetAttributes().Name.String,
      options.FontCourier.GetAttributes().Type.String,"Identity-H",fontFlags);
  }
  else
  {
    // In the non-Unicode path, fonts supplied by the caller are used as they are; in the Unicode
    // path, new Identity-H fonts are built from the supplied fonts' names. Only fonts created here
    // are disposed at the end.
    serifFont=(options.FontSerif==null)?CreateFont("Times-Roman","Type1",fontFlags):options.FontSerif;
    sansFont=(options.FontSans==null)?CreateFont("Helvetica","Type1",fontFlags):options.FontSans;
    courierFont=(options.FontCourier==null)?CreateFont("Courier","Type1",fontFlags):
      options.FontCourier;
  }

  /// SET UP THE NEW PAGE TEXT OBJECTS
  double scaleX=72.0 / page.Image.XRes;
  double scaleY=72.0 / page.Image.YRes;
  // Converting pixels to points multiplies by 72/dpi and rounds. For example, 2480 pixels at 300
  // dpi gives (int)(595.2 + 0.5) = 595.
  int pageWidth=(int)(page.Image.Width*scaleX+0.5);
  int pageHeight=(int)(page.Image.Height*scaleY+0.5);

  // we incrementally add letters to the words, and then
  // add each word to the document
  ImGearPDFFixedRect pageRect;
  int existingWidth,existingHeight;
  ImGearPDEContent content;
  ImGearPDFBasDict extensions=null,graphicState=null,knownState=null;
  ImGearPDEContent columnContent=null;

  // AND UPDATE THE NEW PAGE PDEContainer ENTERY FOR ALL THE NEW
  // PDEText OBJECTS
  if (pdfPage==null)
  {
    // no existing PDF page, create a new one
    pageRect=new ImGearPDFFixedRect(0,
      ImGearPDF.IntToFixed(pageHeight),
      ImGearPDF.IntToFixed(pageWidth),0);
    // The new page is inserted after the last existing page, at index Count-1; when the document
    // is empty, -1 puts it first.
    pdfPage=document.CreateNewPage(document.Pages.Count-1,pageRect);
  }
  else
  {
    // Get the exiting page size
    existingWidth = pdfPage.MC.Right - pdfPage.MC.Left;
    existingHeight = pdfPage.MC.Top - pdfPage.MC.Bottom;
    // When the text goes onto an existing page, the scale is adjusted so the image's pixel
    // coordinates stretch to that page's size rather than to the image's own size at 72 dpi.
    scaleX *= (double)existingWidth / (double)pageWidth;
    scaleY *= (double)existingHeight / (double)pageHeight;
    pageWidth = existingWidth;
    pageHeight = existingHeight;
  }
  content=pdfPage.GetContent();
  //PDFA
  extensions=null;graphicState=null;knownState=null;columnContent=null;
  if (options.OptimizeForPdfa)
  {
    extensions=GetExtensionsDictionary(document);
    graphicState=GetGraphicStateDictionary(document,extensions);
    knownState=AddGraphicState(document,graphicState);
  }
  ImGearRecLetter[] letters=page.GetLetters();
  int letterCount=letters.Length;
  int wordLength=0;
  ImGearRectangle wordRect=new ImGearRectangle();
  string word="";

  for (int index=0;index<letterCount;index++)
  {
    ImGearRecLetter letter=letters[index];

    // REJECT THE LANGUAGES THAT ARE NOT SUPPORTED
    if(letter.Language==ImGearRecLanguage.CHS ||
      letter.Language==ImGearRecLanguage.CHT  ||
      letter.Language==ImGearRecLanguage.KRN  ||
      letter.Language==ImGearRecLanguage.JPN)
        {
          ImGearException.ThrowError(ImGearErrorCodes.ImGearRecInvalidRecObject,
        "Not supported language: " , 0);
    }

    bool endOfWord=false;

    if (wordLength==0)
    {
      wordRect=new ImGearRectangle();
      wordRect.Left=letter.Rect.Left;
    }

    // Baselines are summed here and averaged when the word ends; the sum restarts with each new
    // wordRect, so the average only covers the letters of the current word.
    wordRect.Bottom+=letter.Baseline;
    wordLength++;

    endOfWord=IsEndOfWord(letters,index,letterCount);
    word+=letter.Code;
    if (endOfWord)
    {
      string fontName=String.Empty;
      double textX=wordRect.Left*scaleX;
      // The Y position divides the summed letter baselines by the word length, so it is the mean
      // baseline flipped to PDF's bottom-up axis; with letters whose baselines are 400 and 402,
      // and scaleY 0.24 on an 841-point page, the text sits at about 841 - 96.24 + 0.5 = 745.26.
      double textY=pageHeight-wordRect.Bottom*scaleY/word.Length + 0.5;
      // The width runs from the first letter's left edge to the current letter's right edge,
      // inclusive, so it needs the +1. For example, pixels 100 to 199 at 300 dpi give 100 * 0.24 =
      // 24 points.
      double textWidth=scaleX*(letter.Rect.Right - wordRect.Left + 1);
      ImGearPDEFont font=null;
      if ((letter.FontAttribute & ImGearRecFontAttributes.Proportional) == 0 &&
        !options.ForceProportional)
      {
          font = courierFont;
          fontName = "Courier";
      }
      else
    {
        if ((letter.FontAttribute & ImGearRecFontAttributes.SansSerif) != 0)
        {
          font = sansFont;
          fontName = "Sans Serif";
      }
      else 
      {
        font =serifFont; 
        fontName="Serif";
      }
    }

      // add a font to the list of fonts used by the PDEText objects
      if (fontFlags!=0 && !usedFonts.Contains(font))
          usedFonts.Add(font);

      if (options.UseUnicodeText)
      {
        // check to verify that this font can include the needed Unicode
        // element
          if (!font.IsTextRepresentable(word))
          {
              IEnumerable<char> missing = font.FindUnrepresentableCharacters(word);
          string missingText=string.Empty;
          foreach(char character in missing)
          {
            if (missingText != string.Empty)
              missingText+=" ";

            missingText += character;
          }

          ImGearWarning.D(ImGearErrorCodes.ImGearRecUnicodeDataLoss,
            string.Format("Character not in {0} Font {1}: {2}", fontName,
            font.GetAttributes().Name.String, missingText));
        }
      }

      ImGearPDEText text=CreateText(word,font,
        (int)(letter.CapitalLetterHeight*100.0/page.Image.YRes+0.5),
        options.UseUnicodeText,
        textX,textY,textWidth, !options.VisibleText);
      if (text!=null)
      {
        if (options.OptimizeForPdfa)
        {    // construct the final tree element
          if (columnContent==null)
            columnContent=ImGearPDEContent.CreateEmptyContent();

          columnContent.AddElement((int)ImGearPDEInsertElement.Append,text);

          // In PDF/A mode, words collect in columnContent until a letter marks the end of a
          // column, and then the whole column becomes one tagged element. Words after the last
          // end-of-column mark are attached once all letters are done.
          if ((letter.Makeup & ImGearRecLetterMakeupTypes.EndOfColumn) != 0)
          {
            AddStructureElement(document,pdfPage,content,extensions,knownState,columnContent,
              (int)ImGearPDEInsertElement.Append);
            columnContent.Dispose();
            columnContent=null;
          }
        }
        else
        {       // just add the element to the content stream
          content.AddElement((int)ImGearPDEInsertElement.Append,text);
        }
        text.Dispose();
      }

      // Restart the collection of the word
      wordLength=0;
      word="";
    }
  }

  if (columnContent!=null)
  {
    AddStructureElement(document,pdfPage,content,extensions,knownState,columnContent,
      (int)ImGearPDEInsertElement.Append);
    columnContent.Dispose();
    columnContent=null;
  }

  /// CREATE THE IMAGE  
  if (options.VisibleImage)
  {
    ImGearPDEImage image=null;

    image=CreateImage(page,document,options.ImageCompression,0,0,pageWidth,pageHeight);

    if (image!=null)
    {
      ImGearPDEInsertElement insertAt=ImGearPDEInsertElement.Append;
      // With visible text, the image is put in front of the text in content order so the text is
      // drawn over it; with invisible text, the image is appended.
      if (options.VisibleText)
        insertAt=ImGearPDEInsertElement.Prepend;

      if (options.OptimizeForPdfa)
      {
        ImGearPDEContent imageContent=ImGearPDEContent.CreateEmptyContent();
        imageContent.AddElement((int)ImGearPDEInsertElement.Prepend,image);

        AddStructureElement(document,pdfPage,content,extensions,knownState,imageContent,(int)insertAt);
        imageContent.Dispose();
        imageContent=null;
      }
      else
      {
        content.AddElement((int)insertAt,image);
      }
      image.Dispose();
      image=null;
    }
  }

  // FINISH UP
  pdfPage.SetContent();
  pdfPage.ReleaseContent();

    /// FINISH UP
  foreach(ImGearPDEFont usedFont in usedFonts)
  {
    FinalizeFont(usedFont,document, fontFlags);
  }
  usedFonts.Clear();

  if (serifFont!=null)
    if (options.FontSerif==null || options.UseUnicodeText)
      serifFont.Dispose();
  if (sansFont!=null && (options.FontSans==null || options.UseUnicodeText))
    sansFont.Dispose();
  if (courierFont!=null && (options.FontCourier==null || options.UseUnicodeText))
    courierFont.Dispose();

  if (knownState!=null)
    knownState.Dispose();   // will destroy all the children
  if (graphicState!=null)
    graphicState.Dispose();   // will destroy all the children
  if (extensions!=null)
    extensions.Dispose();   // will destroy all the children

  if (content!=null)
    content.Dispose();

  content=null;
  pdfPage=null;
}  // End of public function BC
  }
}
