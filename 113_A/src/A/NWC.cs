using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace A {
  /// <summary>
  /// WordprocessingML simple field renderer.
  /// </summary>
  internal static class NWC {
    /// <summary>
    /// Renders the specified simple field.
    /// </summary>
    /// <param name="simpleField">The simple field.</param>
    /// <param name="renderer">The renderer.</param>
    /// <param name="currentStyle">The current style.</param>
    /// <param name="documentDefinitions">The document definitions.</param>
    public static void A(SimpleField simpleField, LXC renderer, DGD currentStyle, WordCore documentDefinitions) {
      // the simple field may be a code that we can handle,
      // so let's examine it, before rendering its child elements
      if (RenderSpecialField(simpleField, renderer, currentStyle, documentDefinitions)) {
        return;
      }

      RenderChildren(simpleField.Elements(), renderer, currentStyle, documentDefinitions);
    }

    /// <summary>
    /// Renders a file size, date and time or page number field.
    /// </summary>
    /// <param name="simpleField">The simple field.</param>
    /// <param name="renderer">The renderer.</param>
    /// <param name="currentStyle">The current style.</param>
    /// <param name="documentDefinitions">The document definitions.</param>
    /// <returns>
    /// True if the field has been rendered.
    /// </returns>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
    private static bool RenderSpecialField(SimpleField simpleField, LXC renderer, DGD currentStyle, WordCore documentDefinitions) {
      // A field with no instruction is not special, and the caller then renders its child elements
      // instead.
      string instructionCode;

      if (simpleField.Instruction?.Value != null) {
        instructionCode = simpleField.Instruction.Value.TrimStart();
      } else {
        return false;
      }

      string argument;

      // The first token up to the first space is the field keyword. The rest, trimmed, is kept as
      // the switch text. With no space, the whole string is the keyword and the switch text still
      // equals it.
      int firstWhiteSpace = instructionCode.IndexOf(' ', 0);
      if (-1 != firstWhiteSpace) {
        argument = instructionCode.Substring(0, firstWhiteSpace).Trim();
        instructionCode = instructionCode.Substring(firstWhiteSpace).Trim();
      } else {
        argument = instructionCode;
      }

      // construct a new run with a relevant text content
      Run newRun = null;

      if (argument == WLD.B(2231)) {
        // document file size
        long fileSize = documentDefinitions.FileInfo.Size;
        string formatValue = String.Empty;

        // Without a matching switch, the size is shown as raw bytes with the default numeric
        // format. With a unit switch, it is divided by 1024 or 1024², rounded to nearest: 1536
        // bytes at 1024 gives 2.
        Match fileSizeMatch = FieldSwitches.EB.Match(instructionCode);
        if (fileSizeMatch.Success) {
          formatValue = fileSizeMatch.Groups[WLD.B(2331)].Value.Trim(new char[] { '"' });
          string unitValue = fileSizeMatch.Groups[WLD.B(2416)].Value.TrimStart(new char[] { '\\' });
          if (unitValue == WLD.B(2431)) {
            fileSize = (long)Math.Round(fileSize / 1024.0, 0);
          } else if (unitValue == WLD.B(2434)) {
            fileSize = (long)Math.Round(fileSize / (1024.0 * 1024.0), 0);
          }
        }

        newRun = new Run();
        // An empty format string makes long.ToString produce the general format.
        newRun.AppendChild(new Text(fileSize.ToString(formatValue, CultureInfo.InvariantCulture)));
        MKD.UG(newRun, renderer, UpdateStyle(simpleField, currentStyle, documentDefinitions), documentDefinitions);
        return true;
      }

      if (argument == WLD.B(2213) || argument == WLD.B(2222)) {
        // date and time
        string dateTimeFormatValue = (-1 != firstWhiteSpace) ? instructionCode : String.Empty;
        // When the pattern does not match, the whole switch text is used as the .NET format string
        // as it stands. When it matches, the captured pattern has several tokens rewritten to one
        // common replacement before formatting.
        Match dateTimeMatch = FieldSwitches.DB.Match(dateTimeFormatValue);
        if (dateTimeMatch.Success) {
          dateTimeFormatValue = dateTimeMatch.Groups[WLD.B(2331)].Value.Trim(new char[] { '"' });
          dateTimeFormatValue = dateTimeFormatValue.Replace(WLD.B(2344), WLD.B(2355));
          dateTimeFormatValue = dateTimeFormatValue.Replace(WLD.B(2360), WLD.B(2355));
          dateTimeFormatValue = dateTimeFormatValue.Replace(WLD.B(2371), WLD.B(2355));
          dateTimeFormatValue = dateTimeFormatValue.Replace(WLD.B(2382), WLD.B(2355));
          dateTimeFormatValue = dateTimeFormatValue.Replace(WLD.B(2389), WLD.B(2355));
          dateTimeFormatValue = dateTimeFormatValue.Replace(WLD.B(2396), WLD.B(2355));
          dateTimeFormatValue = dateTimeFormatValue.Replace(WLD.B(2403), WLD.B(2355));
        }

        // An empty format falls back to a default chosen per keyword. This covers a bare keyword,
        // with or without a trailing space.
        if (String.IsNullOrEmpty(dateTimeFormatValue)) {
          dateTimeFormatValue = (argument == WLD.B(2222)) ? WLD.B(2410) : WLD.B(2413);
        }

        newRun = new Run();
        // The value is taken from the local clock at render time, formatted with the invariant
        // culture, so it changes between renders.
        newRun.AppendChild(new Text(DateTime.Now.ToString(dateTimeFormatValue, CultureInfo.InvariantCulture)));
        MKD.UG(newRun, renderer, UpdateStyle(simpleField, currentStyle, documentDefinitions), documentDefinitions);
        return true;
      }

      if (argument == WLD.B(2315)) {
        // current page number
        int documentPageNumber = documentDefinitions.CurrentPageNumber;

        string pageNumberFormat = String.Empty;
        Match pageNumberMatch = FieldSwitches.FB.Match(instructionCode);
        if (pageNumberMatch.Success) {
          pageNumberFormat = pageNumberMatch.Groups[WLD.B(2473)].Value.Trim(new char[] { '"' });
        }

        string pageNumber = String.Empty;

        // Unrecognised or absent formats fall back to plain invariant digits.
        if (pageNumberFormat == WLD.B(2488)) {
          pageNumber = WLD.B(2586) + documentPageNumber + WLD.B(2591);
        } else if (pageNumberFormat == WLD.B(2509)) {
          pageNumber = SRC.J(documentPageNumber, RRC.R);
        } else if (pageNumberFormat == WLD.B(2530)) {
          pageNumber = SRC.J(documentPageNumber, RRC.P);
        } else if (pageNumberFormat == WLD.B(2551)) {
          pageNumber = SRC.J(documentPageNumber, RRC.S);
        } else if (pageNumberFormat == WLD.B(2562)) {
          pageNumber = SRC.J(documentPageNumber, RRC.Q);
        } else {
          pageNumber = documentPageNumber.ToString(CultureInfo.InvariantCulture);
        }

        newRun = new Run();
        newRun.AppendChild(new Text(pageNumber));
        MKD.UG(newRun, renderer, UpdateStyle(simpleField, currentStyle, documentDefinitions), documentDefinitions);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Renders the specified open xml element children.
    /// </summary>
    /// <param name="children">The children.</param>
    /// <param name="renderer">The renderer.</param>
    /// <param name="currentStyle">The current style.</param>
    /// <param name="documentDefinitions">The document definitions.</param>
    private static void RenderChildren(IEnumerable<OpenXmlElement> children, LXC renderer, DGD currentStyle, WordCore documentDefinitions) {
      foreach (OpenXmlElement child in children) {
        switch (child) {
          case Run run:
            MKD.UG(run, renderer, currentStyle, documentDefinitions);
            break;
          case Hyperlink hyperlink:
            ZPC.A(hyperlink, renderer, currentStyle, documentDefinitions);
            break;
          case SdtRun sdt:
            GFD.A(sdt, renderer, currentStyle, documentDefinitions);
            break;
          case AlternateContent ac:
            // Only the alternative chosen by CQC.ZF is rendered, and only when it is a composite
            // element. Other child types are skipped silently.
            if (CQC.ZF(ac) is OpenXmlCompositeElement ace) {
              RenderChildren(ace.Elements(), renderer, currentStyle, documentDefinitions);
            }
            break;
        }
      }
    }

    /// <summary>
    /// Updates the style with the specified font properties.
    /// </summary>
    /// <param name="simpleField">The simple field.</param>
    /// <param name="style">The current style.</param>
    /// <param name="documentDefinitions">The document definitions.</param>
    /// <returns>
    /// The updated style.
    /// </returns>
    private static DGD UpdateStyle(SimpleField simpleField, DGD style, WordCore documentDefinitions) {
      // Only the first child Run's properties restyle the generated text. A first Run without
      // properties leaves the style unchanged, and later runs are ignored.
      foreach (OpenXmlElement child in simpleField.Elements()) {
        if (child is Run run) {
          if (run.RunProperties != null) {
            style = DGD.Q(style, MKD.AI(run.RunProperties, documentDefinitions, false), documentDefinitions);
          }

          break;
        }
      }

      return style;
    }
  }
}
