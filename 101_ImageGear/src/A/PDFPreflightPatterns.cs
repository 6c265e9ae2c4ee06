using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.PDF;
using ImageGear.Formats.Common;

// Patches handling for ImageGearPDFPreflight plug-in

namespace A //IMPLEMENTATION SPECIFIC
{
  // implementation of shared font info
  internal class PatternsFontData
  {
    // font.
    internal ImGearPDEFont Font; // font
    // font program for CIDFontType2 or for Type1 embedded font
    internal byte[] FontProgram = null; // font program
    /// <summary>
    /// Filled only when the font is embedded and a font program stream is found; otherwise it stays
    /// null.
    /// </summary>
    internal byte[] ConvertedFontProgram;
    internal CND BaseFontData;
    internal CND EncodingData;
    internal string Subtype = "Type1";
    internal bool IsSystemDefined;
    internal string FontFileSubtype = "";
    
    // cstr
    public PatternsFontData(ImGearPDEFont font)
    {
      this.Font = font;
      this.IsSystemDefined = false;
      
      // Order matters: ShareType1CFD can set Subtype from the font dictionary, and Embed passes
      // that Subtype to the font program parser.
      ShareType1CFD();
      Embed();
    }
    
    private string GetStandardFontsPath()
    {
      string IMPLEMENTATION_PDF_STANDARD_FONTS_ROOT_PATH = ImGearPDF.Q + JRD.B(13999);
      
      return IMPLEMENTATION_PDF_STANDARD_FONTS_ROOT_PATH;
    } // private string PatternsFontData.GetStandardFontsPath()
    
    // resolves a file name below the standard fonts folder
    private static string ResolveStandardFontFile(string basePath, string fileName)
    {
      // An empty base path falls back to the current folder, so the containment check below still
      // has a root to compare against.
      string sRoot = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." + System.IO.Path.DirectorySeparatorChar : basePath);
      string sFull = System.IO.Path.GetFullPath(basePath + fileName);
      // The resolved file must lie strictly below the root, so a name holding ".." segments, or
      // one that resolves to the root itself, is rejected as not found.
      if (sFull.Length <= sRoot.Length || !sFull.StartsWith(sRoot, System.StringComparison.OrdinalIgnoreCase))
      {
        throw new System.IO.FileNotFoundException("Font file not found.", fileName);
      }
      return sFull;
    } // private string PatternsFontData.ResolveStandardFontFile()
    
    //  Looks up the standard font file (taken as PDF implementation-specific), reads it
    //  and forms the actual data to be used for shared fonts
    private void ShareType1CFD()
    {
      // Defaults stay in force when the dictionary has no name-valued Subtype: Subtype stays
      // "Type1" and IsSystemDefined stays false.
      ImGearPDFBasDict pFontDict = this.Font.GG();
      ImGearPDFBasObj pSubtype;
      if (pFontDict.Known(new ImGearPDFAtom("Subtype")))
      {
        pSubtype = pFontDict.Get(new ImGearPDFAtom("Subtype"));
        if (pSubtype is ImGearPDFBasName)
        {
          ImGearPDFBasName pSubtypeName = (ImGearPDFBasName)pSubtype;
          this.Subtype = pSubtypeName.Value.String;
        }
      }
      if (pFontDict.Known(new ImGearPDFAtom(JRD.B(14051))))
      {
        this.IsSystemDefined = true;
      }
      
      // Only fonts that are not system-defined and not TrueType, Type3 or Type0 read base font and
      // encoding data; the rest leave BaseFontData and EncodingData null.
      if (!IsSystemDefined)
      {
        //  NOT System-defined fonts
        if (this.Subtype != "TrueType")
        {
          if (this.Subtype != "Type3")
          {
            if (this.Subtype != "Type0")
            {
              //TYPE1 processing
              ImGearPDFBasObj pBaseFontObj = pFontDict.Get(new ImGearPDFAtom("BaseFont"));
              MPD pFontReader = new MPD();
              this.BaseFontData = null;
              string sStandardFontsPath = GetStandardFontsPath();

              System.IO.Stream pStream = null;
              if (pBaseFontObj is ImGearPDFBasName)
              {
                // A name-valued BaseFont is opened as a file of that name below the standard fonts
                // folder; a missing or escaping name throws FileNotFoundException.
                pStream = new System.IO.FileStream(ResolveStandardFontFile(sStandardFontsPath, ((ImGearPDFBasName)pBaseFontObj).Value.String), System.IO.FileMode.Open, System.IO.FileAccess.Read);
              } // if basic string base font
              else
              {
                // is independent type1 font, i.e. , font program exists
                using (ImGearPDFBasStream pStreamFontObj = (ImGearPDFBasStream)pBaseFontObj)
                {
                  byte[] IMPLEMENTATION_type1_STANDARD_FONTS_DATA_FILE_STREAM = pStreamFontObj.Value;
                  pStream = new System.IO.MemoryStream(IMPLEMENTATION_type1_STANDARD_FONTS_DATA_FILE_STREAM);
                }
              }
              // The reader is given the fonts folder as well as the stream; the stream is closed
              // right after, so the reader must finish with it within this call.
              this.BaseFontData = pFontReader.V(sStandardFontsPath, pStream);
              pStream.Close();
              this.EncodingData = null;
              ImGearPDFBasObj pEncoding = pFontDict.Get(new ImGearPDFAtom(JRD.B(14126)));
              if (pEncoding is ImGearPDFBasArray)
              {
                // Encoding data is read only when the encoding entry has the expected array,
                // dictionary and string nesting; otherwise EncodingData stays null.
                ImGearPDFBasObj pDifferences = ((ImGearPDFBasArray)pEncoding).Get(0u);
                if (pDifferences is ImGearPDFBasDict)
                {
                  ImGearPDFBasObj pEntryObj = ((ImGearPDFBasDict)pDifferences).Get(new ImGearPDFAtom(JRD.B(14157)));
                  if (pEntryObj is ImGearPDFBasDict)
                  {
                    ImGearPDFBasObj pNameObj = ((ImGearPDFBasDict)pEntryObj).Get(new ImGearPDFAtom("Name")); // Name
                    if (pNameObj is ImGearPDFBasString)
                    {
                      ImGearPDFBasObj pBaseEncoding = ((ImGearPDFBasDict)pEntryObj).Get(new ImGearPDFAtom("BaseEncoding")); // BaseEncoding
                      {
                        string sName = ((ImGearPDFBasString)pNameObj).Value;
                        // The name "Null" means no encoding file; a placeholder CND stands in so
                        // EncodingData is never left null on this path.
                        if (sName != "Null")
                        {
                          // Exists
                          string sNameRoot = ((ImGearPDFBasString)pBaseEncoding).Value + JRD.B(2665) + sName + JRD.B(14218);
                          pStream = new System.IO.FileStream(ResolveStandardFontFile(sStandardFontsPath, sNameRoot), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                          this.EncodingData = pFontReader.V(sStandardFontsPath, pStream);
                          pStream.Close();
                        }
                        else
                        {
                          this.EncodingData = new CND("Null");
                        }
                        // Released in reverse order of retrieval, innermost first.
                        if (pBaseEncoding != null) {pBaseEncoding.Dispose();}
                        if (pNameObj != null) {pNameObj.Dispose();}
                        if (pEntryObj != null) {pEntryObj.Dispose();}
                        if (pDifferences != null) {pDifferences.Dispose();}
                        if (pEncoding != null) {pEncoding.Dispose();}
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    } // private void PatternsFontData.ShareType1CFD()

    
    // patch: actual data for fonts embedding
    private void Embed()
    {
      if (this.Font.IsEmbedded)
      {
        ShareFontFile();
      } // if embedded
    } // private void PatternsFontData.Embed()
    
    
    // Looks up the embedded font file and copies its data to the font
    private void ShareFontFile()
    {
      AcquireFontFile();
      // FontProgram stays null when no font file stream is found, and then no conversion runs.
      if (FontProgram != null)
      {
        IPD pParser = new IPD(FontProgram, Subtype, FontFileSubtype);
        ConvertedFontProgram = pParser.I();
      }
    } // private void PatternsFontData.ShareFontFile()
    
    
    // looks up the embedded font file subdictionaries that contain the actual font data.
    private void AcquireFontFile()
    {
      ImGearPDFBasDict pFontDict = this.Font.GG();
      
      ImGearPDFBasObj pArray, pFontObj ;
      ImGearPDFBasName pBaseFontName;

      // For Type0 the descendant font dictionary, the first array element, takes over from the
      // top-level one, and its Subtype replaces the stored one before the descriptor lookup.
      if (this.Subtype == "Type0" ) // font from system CIDFont map
      {
        pArray = pFontDict.Get(new ImGearPDFAtom(JRD.B(14126)));
        pFontDict = (ImGearPDFBasDict)((ImGearPDFBasArray)pArray).Get(0u);
        pFontObj = pFontDict.Get(new ImGearPDFAtom("Subtype"));
        if (pFontObj is ImGearPDFBasName)
        {
          pBaseFontName = (ImGearPDFBasName)pFontObj;
          this.Subtype = pBaseFontName.Value.String; // restoring the subtype
        }
      }
      ImGearPDFBasDict pFontDescriptorsDict = (ImGearPDFBasDict)pFontDict.Get(new ImGearPDFAtom(JRD.B(14240)));
      ImGearPDFBasStream pFontProgDict = null;
      // TrueType or Type1 Font cases
      pFontProgDict = FindFontStream(pFontDescriptorsDict, JRD.B(14269));
      if (pFontProgDict == null)
      {
        pFontProgDict = FindFontStream(pFontDescriptorsDict, JRD.B(14286));
      }
      if (pFontProgDict == null)
      {
        pFontProgDict = FindFontStream(pFontDescriptorsDict, JRD.B(14305));
      }
      if (pFontProgDict != null)
      {
        using (ImGearPDFBasDict pPDict = pFontProgDict.Dict)
        {
          ImGearPDFAtom SUBTYPE_STR = new ImGearPDFAtom("Subtype");
          if (pPDict.Known(SUBTYPE_STR))
          {
            using (ImGearPDFBasObj pSubtypeObj = pPDict.Get(SUBTYPE_STR))
            {
              if (pSubtypeObj is ImGearPDFBasName)
              {
                FontFileSubtype = ((ImGearPDFBasName)pSubtypeObj).Value.String;
              }
            }
          }
          // FontFileSubtype stays "" when the stream dictionary has no name-valued Subtype.
          FontProgram = pFontProgDict.Value; // value of the actual data
        }
        pFontProgDict.Dispose();
      }
    } // private void PatternsFontData.AcquireFontFile()
    
    
    // Looks up the font stream in the Font file subdictionary.
    private ImGearPDFBasStream FindFontStream(ImGearPDFBasDict fontDescriptor, string key)
    {
      ImGearPDFAtom pFontProgAtom = new ImGearPDFAtom(key);
      if (fontDescriptor.Known(pFontProgAtom))
      {
        // Throws InvalidCastException if the key holds something other than a stream.
        return (ImGearPDFBasStream)fontDescriptor.Get(pFontProgAtom);
      } // if
      return null;
    } // private ImGearPDFBasStream PatternsFontData.FindFontStream
    
    
  } // internal class PatternsFontData
  
  // holder of shared fonts (implementation specific)
  internal class PatternsFontDataMap : Dictionary<string, PatternsFontData>
  {
    // operations with collection
    public PatternsFontDataMap()
    {
    }
    
    
    /// <summary>
    /// Keyed by font name: the first font seen under a name is kept, and later fonts with the same
    /// name get that entry's data, not their own.
    /// </summary>
    public PatternsFontData Share(ImGearPDEFont font)
    {
      ImGearPDEFontAttrs pFontAttrs = font.GetAttributes();
      string sName = pFontAttrs.Name.String;
      if (!this.ContainsKey(sName))
      {
        Add(sName, new PatternsFontData(font));
      }
      
      return this[sName];
      
    } // PatternsFontDataMap.Share - adds font pointer to the map if it isn't there already.
    

  } // class PatternsFontDataMap
  
}
