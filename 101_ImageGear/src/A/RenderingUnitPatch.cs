/*
 * Builds PDF object trees for gradient and content fills and attaches them to a color spec.
 * SetPatternColor is the entry point: for a content fill it calls CreateContentPattern, and for a
 * shading fill it calls CreateShadingPattern. CreateShading turns a gradient's stop list into a
 * shading dictionary. It stitches one CreateRampFunction stream per pair of neighbouring stops.
 * Every numeric value is written as a fixed-point number through ImGearPDF.DoubleToFixed.
 */
using System.Linq;
using ImageGear.Core;
using ImageGear.Formats.PDF;
using ImageGear.Formats.Common;


namespace A // IMPLEMENTATION SPECIFIC
{
  // IMPLEMENTATION_SPECIFIC
  //  class to perform special operations with color objects
  internal class RenderingUnitPatch
  {
    public RenderingUnitPatch()
    {
    }
    
    // IMPLEMENTATION_SPECIFIC
    // builds the function stream for a color ramp between two stops
    private static ImGearPDFBasStream CreateRampFunction(GPD document, double domainStart, double domainEnd, int[] startColor, int[] endColor)
    {
      int i;
      // Sample buffer: bytes 0–2 hold the start color's first three components and bytes 3–5 the
      // end color's, and bytes 6–7 stay zero. The casts keep only the low 8 bits, so a component
      // of 300 is stored as 44.
      byte[] pData = new byte[8];
      for (i = 0; i < 3; i++)
      {
        pData[i] = (byte)startColor[i];
        pData[i + 3] = (byte)endColor[i];
      }
      ImGearPDFBasStream pRampStmDict;
      using (ImGearPDFStream pStreamUnmanaged = new ImGearPDFStream(pData))
      {
        pRampStmDict = new ImGearPDFBasStream(document, pStreamUnmanaged);

        ImGearPDFBasDict pRampFuncDict = pRampStmDict.Dict;
        // The function dictionary gets the integer 0 here and a two-entry domain spanning this
        // stop pair, for example [0.4, 1].
        using (ImGearPDFBasInt piTmpFnType = new ImGearPDFBasInt(document, false, 0)) {pRampFuncDict.Put(new ImGearPDFAtom(JRD.B(14424)), piTmpFnType);}
        ImGearPDFBasArray pDomainArr = new ImGearPDFBasArray(document, false, 2);
        try
        {
          pDomainArr.PutFixed(0, false, ImGearPDF.DoubleToFixed(domainStart));
          pDomainArr.PutFixed(1, false, ImGearPDF.DoubleToFixed(domainEnd));
          pRampFuncDict.Put(new ImGearPDFAtom(JRD.B(14449)), pDomainArr);
        }
        finally { if (pDomainArr != null) { pDomainArr.Dispose(); } }

        using (ImGearPDFBasArray pRangeArr = new ImGearPDFBasArray(document, false, 6))
        {
          // The counter advances twice per pass, so three passes fill the six slots as
          // 0,1,0,1,0,1: one 0..1 pair for each color component.
          i = 0;
          // write range
          while (i < 6)
          {
            pRangeArr.PutFixed(i++, false, ImGearPDF.DoubleToFixed(0));
            pRangeArr.PutFixed(i++, false, ImGearPDF.DoubleToFixed(1));
          }
          pRampFuncDict.Put(new ImGearPDFAtom(JRD.B(1350)), pRangeArr);
        }

        using (ImGearPDFBasArray pC0Arr = new ImGearPDFBasArray(document, false, 1))
        {
          pC0Arr.PutInt(0, false, 2);
          pRampFuncDict.Put(new ImGearPDFAtom(JRD.B(14462)), pC0Arr);
        }

        using (ImGearPDFBasInt piN = new ImGearPDFBasInt(document, false, 8)) {pRampFuncDict.Put(new ImGearPDFAtom(JRD.B(14471)), piN);}
        // The length entry is taken from the buffer, so it is 8 and includes the two unused
        // trailing bytes.
        pRampFuncDict.PutInt(new ImGearPDFAtom(JRD.B(14498)), false, pData.Length);
      }

      return pRampStmDict;
    }
    
    // IMPLEMENTATION_SPECIFIC
    // builds an axial or radial shading for a gradient
    public static ImGearPDEShading CreateShading(GPD document, TOD.AOD gradient)
    {
      int i;
      ImGearPDEShading pShading = null;
      ImGearPDFBasDict pGOD = new ImGearPDFBasDict(document, false, 0);
      try
      {
        // tmp matrix
        ImGearPDFFixedMatrix pPtrans = new ImGearPDFFixedMatrix();
        // 0x10000 is 1.0 in the 16.16 fixed format, so the matrix starts with unit scale on A and
        // D.
        pPtrans.A = pPtrans.D = 0x10000;
        if (gradient is TOD.BOD)
        {
          // A TOD.BOD gradient writes the integer 2 and four coordinates C, D, E, F.
          TOD.BOD pAxialColor = gradient as TOD.BOD;
          using (ImGearPDFBasInt pAxialShadingType = new ImGearPDFBasInt(document, false, 2)) {pGOD.Put(new ImGearPDFAtom(JRD.B(14511)), pAxialShadingType);}
          using (ImGearPDFBasArray pAxialCoordsArr = new ImGearPDFBasArray(document, false, 4))
          {
            pAxialCoordsArr.PutFixed(0, false, ImGearPDF.DoubleToFixed(pAxialColor.C));
            pAxialCoordsArr.PutFixed(1, false, ImGearPDF.DoubleToFixed(pAxialColor.D));
            pAxialCoordsArr.PutFixed(2, false, ImGearPDF.DoubleToFixed(pAxialColor.E));
            pAxialCoordsArr.PutFixed(3, false, ImGearPDF.DoubleToFixed(pAxialColor.F));
            pGOD.Put(new ImGearPDFAtom(JRD.B(14534)), pAxialCoordsArr);
          }
        } // is TOD.BOD
        else
        {
          // Any other gradient is cast to TOD.COD without a type check. It writes the integer 3
          // and six coordinates, with the third one fixed at 0.
          TOD.COD pRadialColor = gradient as TOD.COD;

          using (ImGearPDFBasInt pRadialShadingType = new ImGearPDFBasInt(document, false, 3)) {pGOD.Put(new ImGearPDFAtom(JRD.B(14511)), pRadialShadingType);}
          using (ImGearPDFBasArray pRadialCoordsArr = new ImGearPDFBasArray(document, false, 6))
          {
            pRadialCoordsArr.PutFixed(0, false, ImGearPDF.DoubleToFixed(pRadialColor.J));
            pRadialCoordsArr.PutFixed(1, false, ImGearPDF.DoubleToFixed(pRadialColor.K));
            pRadialCoordsArr.PutFixed(2, false, ImGearPDF.DoubleToFixed(0));
            pRadialCoordsArr.PutFixed(3, false, ImGearPDF.DoubleToFixed(pRadialColor.G));
            pRadialCoordsArr.PutFixed(4, false, ImGearPDF.DoubleToFixed(pRadialColor.H));
            pRadialCoordsArr.PutFixed(5, false, ImGearPDF.DoubleToFixed(pRadialColor.I));
            pGOD.Put(new ImGearPDFAtom(JRD.B(14534)), pRadialCoordsArr);
          }
        }

        // The gradient needs at least two stops. B[0] is read here, and the bounds size Count-2 is
        // cast to uint further down.
        TOD.ZND pStopInit = gradient.B[0];
        TOD.ZND pStopLast = gradient.B[gradient.B.Count - 1];

        ImGearPDFBasArray pCoordsArr = new ImGearPDFBasArray(document, false, 2);
        try
        {
          pCoordsArr.PutFixed(0, false, ImGearPDF.DoubleToFixed(0));
          pCoordsArr.PutFixed(1, false, ImGearPDF.DoubleToFixed(1));
          pGOD.Put(new ImGearPDFAtom(JRD.B(14449)), pCoordsArr);
        }
        finally { if (pCoordsArr != null) { pCoordsArr.Dispose(); } }

        using (ImGearPDFBasName pNameObj = new ImGearPDFBasName(document, false, new ImGearPDFAtom("DeviceRGB"))) {pGOD.Put(new ImGearPDFAtom(JRD.B(14547)), pNameObj);}

        using (ImGearPDFBasArray pExtendObj = new ImGearPDFBasArray(document, false, 2))
        {
          pExtendObj.PutBool(0, false, true);
          pExtendObj.PutBool(1, false, true);
          pGOD.Put(new ImGearPDFAtom(JRD.B(14568)), pExtendObj);
        }

        ImGearPDFBasDict pFuncDict = new ImGearPDFBasDict(document, false, 0);
        try
        {
          using (ImGearPDFBasInt pTypeObj = new ImGearPDFBasInt(document, false, 3)) {pFuncDict.Put(new ImGearPDFAtom(JRD.B(14424)), pTypeObj);}

          using (ImGearPDFBasArray pDomainObj = new ImGearPDFBasArray(document, false, 2))
          {
            pDomainObj.PutFixed(0, false, ImGearPDF.DoubleToFixed(0));
            pDomainObj.PutFixed(1, false, ImGearPDF.DoubleToFixed(1));
            pFuncDict.Put(new ImGearPDFAtom(JRD.B(14449)), pDomainObj);
          }

          // The bounds hold only the interior stop offsets. With stops at 0, 0.4 and 1 the array
          // is [0.4], and with two stops it is empty.
          using (ImGearPDFBasArray pBoundsObj = new ImGearPDFBasArray(document, false, (uint)(gradient.B.Count - 2)))
          {
            for (i = 1; i < gradient.B.Count - 1; i++)
            {
              TOD.ZND pStop = gradient.B[i];
              pBoundsObj.PutFixed(i - 1, false, ImGearPDF.DoubleToFixed(pStop.A));
            }
            pFuncDict.Put(new ImGearPDFAtom(JRD.B(14581)), pBoundsObj);
          }

          // The encode array has two entries per stop pair, each pair being neighbouring offsets.
          // For stops 0, 0.4 and 1 this gives [0, 0.4, 0.4, 1].
          int iEncodeNum = (gradient.B.Count - 1) * 2;
          using (ImGearPDFBasArray pEncodeObj = new ImGearPDFBasArray(document, false, (uint)iEncodeNum))
          {
            int iIndex = 0;
            for (i = 1; i < gradient.B.Count; i++)
            {
              pStopLast = gradient.B[i];
              pEncodeObj.PutFixed(iIndex++, false, ImGearPDF.DoubleToFixed(pStopInit.A));
              pEncodeObj.PutFixed(iIndex++, false, ImGearPDF.DoubleToFixed(pStopLast.A));
              pStopInit = pStopLast;
            }
            pFuncDict.Put(new ImGearPDFAtom(JRD.B(14594)), pEncodeObj);
          }

          // The encode loop moved both cursors forward, so they are reset to the first and last
          // stop before the ramp functions are built.
          pStopInit = gradient.B[0];
          pStopLast = gradient.B[gradient.B.Count - 1];

          using (ImGearPDFBasArray pFuncArr = new ImGearPDFBasArray(document, false, (uint)(gradient.B.Count - 1)))
          {
            for (i = 1; i < gradient.B.Count; i++)
            {
              pStopLast = gradient.B[i];
              // Each ramp covers the domain between neighbouring stops and blends their color
              // arrays B.A. For stops 0, 0.4 and 1 this makes two ramps, with domains [0, 0.4] and
              // [0.4, 1].
              using (ImGearPDFBasStream pRampFuncObj = RenderingUnitPatch.CreateRampFunction(document, pStopInit.A, pStopLast.A, pStopInit.B.A, pStopLast.B.A))
              {
                pFuncArr.Put(i - 1, pRampFuncObj);
              }

              pStopInit = pStopLast;
            }
            pFuncDict.Put(new ImGearPDFAtom(JRD.B(14607)), pFuncArr);
          }

          pGOD.Put(new ImGearPDFAtom(JRD.B(14626)), pFuncDict);
        }
        finally { if (pFuncDict != null) { pFuncDict.Dispose(); } }

        // The shading is built from the finished dictionary and the unit matrix; the finally block
        // disposes pGOD on both success and failure.
        pShading = new ImGearPDEShading(pGOD, pPtrans);
      }
      finally { if (pGOD != null) { pGOD.Dispose(); } }

      return pShading;
    }
    
    // IMPLEMENTATION_SPECIFIC
    // builds a shading pattern for the given shading
    public static OND CreateShadingPattern(GPD document, TOD.DOD matrix, ImGearPDEShading shading)
    {
      OND pContent = null;
      using (ImGearPDFBasDict pContentDict = new ImGearPDFBasDict(document, false, 0))
      {
        // The pattern dictionary gets the DeviceRGB name, the integer 2 and the shading's own
        // object, obtained through GG.
        pContentDict.PutName(new ImGearPDFAtom(JRD.B(14643)), false, new ImGearPDFAtom("DeviceRGB"));
        pContentDict.PutInt(new ImGearPDFAtom(JRD.B(14652)), false, 2);
        using (ImGearPDFBasObj pShadingObj = shading.GG()) {pContentDict.Put(new ImGearPDFAtom(JRD.B(14675)), pShadingObj);}
        // With a null matrix the matrix entry is left out entirely.
        if (matrix != null)
        {
          using (ImGearPDFBasArray pMatrixArr = new ImGearPDFBasArray(document, false, 6))
          {
            // The 3×3 matrix is flattened as [A00, A10, A01, A11, A20, A21]: the upper 2×2 block
            // read down its columns, then row 2 as the last pair.
            pMatrixArr.PutFixed(0, false, ImGearPDF.DoubleToFixed(matrix.A[0, 0]));
            pMatrixArr.PutFixed(1, false, ImGearPDF.DoubleToFixed(matrix.A[1, 0]));
            pMatrixArr.PutFixed(2, false, ImGearPDF.DoubleToFixed(matrix.A[0, 1]));
            pMatrixArr.PutFixed(3, false, ImGearPDF.DoubleToFixed(matrix.A[1, 1]));
            pMatrixArr.PutFixed(4, false, ImGearPDF.DoubleToFixed(matrix.A[2, 0]));
            pMatrixArr.PutFixed(5, false, ImGearPDF.DoubleToFixed(matrix.A[2, 1]));
            pContentDict.Put(new ImGearPDFAtom(JRD.B(1337)), pMatrixArr);
          }
        }

        pContent = new OND(pContentDict);
      }

      return pContent;
    }
    
    // IMPLEMENTATION_SPECIFIC
    // builds a pattern from the given Form XObject content
    public static OND CreateContentPattern(GPD document, TOD.DOD matrix, ImGearDoubleRectangle bounds, ImGearDoublePoint origin, ImGearPDEContent content)
    {
      ImGearPDFBasDict pContentDict = null;
      ImGearPDFBasDict pContentResDict = null;
      OND poContent = null;
      try
      {
        // KK fills both dictionaries by reference. If it throws, they may still be null, which the
        // finally block checks for.
        content.KK(document, ref pContentDict, ref pContentResDict);
        
        using (ImGearPDFBasArray pContentBBoxArr = new ImGearPDFBasArray(document, false, 4))
        {
          // The bounding box always starts at 0,0 and takes its size from the bounds, so a 200×100
          // region gives [0 0 200 100] whatever Left and Top are.
          pContentBBoxArr.PutFixed(0, false, 0);
          pContentBBoxArr.PutFixed(1, false, 0);
          pContentBBoxArr.PutFixed(2, false, ImGearPDF.DoubleToFixed(bounds.Width));
          pContentBBoxArr.PutFixed(3, false, ImGearPDF.DoubleToFixed(bounds.Height));
          pContentDict.Put(new ImGearPDFAtom(JRD.B(14690)), pContentBBoxArr);
        }
        pContentDict.PutName(new ImGearPDFAtom(JRD.B(14643)), false, new ImGearPDFAtom("DeviceRGB"));
        pContentDict.PutInt(new ImGearPDFAtom(JRD.B(14652)), false, 1);
        pContentDict.PutInt(new ImGearPDFAtom(JRD.B(14699)), false, 1);
        pContentDict.PutInt(new ImGearPDFAtom(JRD.B(14718)), false, 2);
        {
          // Left and Top are passed into the matrix through TOD.DOD.E, not into the bounding box.
          // Unlike CreateShadingPattern, matrix is not checked for null here.
          TOD.DOD pInvTargetMatrix = TOD.DOD.E(matrix, bounds.Left, bounds.Top);
          using (ImGearPDFBasArray pMatrixArr = new ImGearPDFBasArray(document, false, 6))
          {
            pMatrixArr.PutFixed(0, false, ImGearPDF.DoubleToFixed(pInvTargetMatrix.A[0, 0]));
            pMatrixArr.PutFixed(1, false, ImGearPDF.DoubleToFixed(pInvTargetMatrix.A[1, 0]));
            pMatrixArr.PutFixed(2, false, ImGearPDF.DoubleToFixed(pInvTargetMatrix.A[0, 1]));
            pMatrixArr.PutFixed(3, false, ImGearPDF.DoubleToFixed(pInvTargetMatrix.A[1, 1]));
            pMatrixArr.PutFixed(4, false, ImGearPDF.DoubleToFixed(pInvTargetMatrix.A[2, 0]));
            pMatrixArr.PutFixed(5, false, ImGearPDF.DoubleToFixed(pInvTargetMatrix.A[2, 1]));
            pContentDict.Put(new ImGearPDFAtom(JRD.B(1337)), pMatrixArr);
          }
          // Width and height are written again as separate fixed entries next to the resources
          // dictionary that KK produced.
          pContentDict.PutFixed(new ImGearPDFAtom(JRD.B(14739)), false, ImGearPDF.DoubleToFixed(bounds.Width));
          pContentDict.PutFixed(new ImGearPDFAtom(JRD.B(14750)), false, ImGearPDF.DoubleToFixed(bounds.Height));
          pContentDict.Put(new ImGearPDFAtom(JRD.B(14761)), pContentResDict);

          poContent = new OND(pContentDict);
        }
      }
      finally
      {
        // Both dictionaries are disposed after OND has been built from the content dictionary.
        if (pContentDict != null) { pContentDict.Dispose(); }
        if (pContentResDict != null) { pContentResDict.Dispose(); }
      }

      return poContent;
    }
    
    // IMPLEMENTATION_SPECIFIC
    // sets a pattern color built from content or shading into the color spec
    public static void SetPatternColor(GPD document, ImGearPDEColorSpec colorSpec, TOD.DOD matrix, ImGearDoubleRectangle bounds, ImGearDoublePoint origin, ImGearPDEObject fill)
    {
      // A null fill, or a fill that is neither content nor shading, leaves colorSpec as it was.
      if (fill != null)
      {
        if (fill is ImGearPDEContent || fill is ImGearPDEShading)
        {
          // The color space is switched to DeviceRGB before ColorObj is replaced, to match the
          // DeviceRGB name written into both pattern kinds.
          using (GQD pRGBCSData = new GQD("DeviceRGB")) {colorSpec.Space = new ImGearPDEColorSpace(new ImGearPDFAtom("DeviceRGB"), pRGBCSData);}
          if (fill is ImGearPDEContent)
          {
            colorSpec.Value.ColorObj = RenderingUnitPatch.CreateContentPattern(document, matrix, bounds, origin, fill as ImGearPDEContent);
          }
          else
          {
            colorSpec.Value.ColorObj = RenderingUnitPatch.CreateShadingPattern(document, matrix, fill as ImGearPDEShading);
          }
        }
      }
    }
  } // RenderingUnitPatch class
}
