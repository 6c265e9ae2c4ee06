namespace A
{
  using ImageGear.Core;
  using System.Globalization;

  internal class ErrorHandler
  {
    private ErrorHandler() { }

    /// <summary>
    /// This always throws for any code; 9011 maps to file-not-found and all others to a barcode
    /// read error.
    /// </summary>
    public static void RaiseException(int errorCode)
    {
      CultureInfo ci;
      string errText;

      switch (errorCode)
      {
        case 9000:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(671), 9000);
          break;
        case 9001:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(712), 9001);
          break;
        case 9002:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(747), 9002);
          break;
        case 9003:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(792), 9003);
          break;
        case 9004:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(821), 9004);
          break;
        case 9005:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(864), 9005);
          break;
        case 9006:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(913), 9006);
          break;
        case 9007:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(940), 9007);
          break;
        case 9008:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(991), 9008);
          break;
        case 9009:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1044), 9009);
          break;
        case 9010:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1099), 9010);
          break;
        case 9011:
          ImGearException.ThrowError(ImGearErrorCodes.errFileNotFound, PG.B(1160), 9011);
          break;
        case 9012:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1191), 9012);
          break;
        case 9013:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1218), 9013);
          break;
        case 9014:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1257), 9014);
          break;
        case 9015:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1286), 9015);
          break;
        case 9100:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1347), 9100);
          break;
        case 9101:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1390), 9101);
          break;
        case 9102:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1467), 9102);
          break;
        case 9104:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1550), 9104);
          break;
        case 9105:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1651), 9105);
          break;
        case 9106:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1718), 9106);
          break;
        case 9200:
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1880), 9200);
          break;
        // Unlisted codes, including 9103, are reported as 9500 with the numeric code added to the
        // message.
        case 9103:
        default:
          // The invariant culture keeps the formatted number the same on every system locale.
          ci = new CultureInfo(string.Empty);
          errText = errorCode.ToString(ci);
          ImGearException.ThrowError(ImGearErrorCodes.errBarcodeRead, PG.B(1975) + errText, 9500);
          break;
      }
    }
  }
}
