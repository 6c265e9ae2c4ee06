/*
 * Applies licensing settings from the application configuration to ImGearLicense once per process,
 * and reports three stored license check results. The first call to any Check method creates the
 * single instance under a lock, and the private constructor does all the setup. It reads the
 * cathedralKey, heavensGateKey and oem app settings, passes them to ImGearLicense, then runs the
 * evaluation check and stores its result in a static field. CheckEvaluationLicense only returns
 * that stored value, while the BMP and TIFF checks rerun on every call after setup. Exceptions are
 * caught and, when a logger exists, logged, so a failed step leaves the affected result at its
 * last value, which starts as false.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using ImageGear.Core;

namespace A
{
  internal class LicenseInitializer
  {
    /// <summary>
    /// Double-checked creation: the unlocked test skips the lock once setup has run, and the second
    /// test inside the lock stops two racing threads from both running the constructor.
    /// </summary>
    internal static bool CheckEvaluationLicense()
    {
      if (LicenseInitializer.instance == null)
      {
        lock (LicenseInitializer.lockObject)
        {
          if (LicenseInitializer.instance == null)
            LicenseInitializer.instance = new LicenseInitializer();
        }
      }

      return LicenseInitializer.evaluationResult;
    }

    /// <summary>
    /// Recomputed on each call once setup has been applied; the result is kept in a static field,
    /// so a call that throws returns the previous value.
    /// </summary>
    internal static bool CheckStandardBmpLicense()
    {
      ADF log = ADF.D();

      if (LicenseInitializer.instance == null)
      {
        lock (LicenseInitializer.lockObject)
        {
          if (LicenseInitializer.instance == null)
            LicenseInitializer.instance = new LicenseInitializer();
        }
      }

      try
      {
        ImGearLicense.C(VN.BmpLicenseStandard, 10);
        LicenseInitializer.standardBmpResult = ImGearLicense.H();

        if ((log != null) && log.K(SourceLevels.Verbose))
        {
          string message = string.Format(CultureInfo.InvariantCulture, "Checking BMP result using Standard edition of development toolkit:  {0}", LicenseInitializer.standardBmpResult.ToString(CultureInfo.InvariantCulture));
          log.J(message);
        }
      }
      catch (Exception ex)
      {
        if (log != null)
        {
          string message = string.Format(CultureInfo.InvariantCulture, "Checking BMP result using Standard edition failed. Exception:  {0}", ex.Message);
          log.F(0, message);
        }
      }

      return LicenseInitializer.standardBmpResult;
    }

    /// <summary>
    /// Follows the BMP check's pattern, except that when ImGearLicense.G is true the result is set
    /// to false without calling ImGearLicense.C or H.
    /// </summary>
    internal static bool CheckCoreTiffLicense()
    {
      ADF log = ADF.D();

      if (LicenseInitializer.instance == null)
      {
        lock (LicenseInitializer.lockObject)
        {
          if (LicenseInitializer.instance == null)
            LicenseInitializer.instance = new LicenseInitializer();
        }
      }

      try
      {
        if (!ImGearLicense.G)
        {
          ImGearLicense.C(VN.TiffLicenseTIFFImageFile, 10);
          LicenseInitializer.coreTiffResult = ImGearLicense.H();
        }
        else
        {
          LicenseInitializer.coreTiffResult = false;
        }

        if ((log != null) && log.K(SourceLevels.Verbose))
        {
          string message = string.Format(CultureInfo.InvariantCulture, "Checking TIFF result using Core edition of development toolkit:  {0}", LicenseInitializer.coreTiffResult.ToString(CultureInfo.InvariantCulture));
          log.J(message);
        }
      }
      catch (Exception ex)
      {
        if (log != null)
        {
          string message = string.Format(CultureInfo.InvariantCulture, "Checking TIFF result using Core edition failed. Exception:  {0}", ex.Message);
          log.F(0, message);
        }
      }

      return LicenseInitializer.coreTiffResult;
    }

    /// <summary>
    /// Runs once, from whichever Check method first sees a null instance. Every exception is caught
    /// here, so construction completes and the instance is assigned even when setup fails; setup is
    /// never retried and evaluationResult stays false.
    /// </summary>
    private LicenseInitializer()
    {
      ADF log = ADF.D();

      try
      {
        LicenseInitializer.solutionName = ConfigurationManager.AppSettings["cathedralKey"];
        LicenseInitializer.solutionKey = ConfigurationManager.AppSettings["heavensGateKey"];
        LicenseInitializer.oemKey = ConfigurationManager.AppSettings["oem"];

        WCF.L();

        // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one; the same test picks the
        // default solution name below.
        if (IntPtr.Size == 8)
        {
          if (log != null)
            if (log.K(SourceLevels.Information))
              log.I("Source is running as 64-bit process");
        }
        else
        {
          if (log != null)
            if (log.K(SourceLevels.Information))
              log.I("Source is running as 32-bit process");
        }

        // With no configured name, one of two built-in names is chosen by process bitness; a
        // configured name is logged and used as is.
        if ((LicenseInitializer.solutionName == null) || (LicenseInitializer.solutionName.Length == 0))
        {
          if (IntPtr.Size == 8)
          {
            ImGearLicense.SetSolutionName("USP000000000");
          }
          else
          {
            ImGearLicense.SetSolutionName("USP000000001");
          }
        }
        else
        {
          if (log != null)
            if (log.K(SourceLevels.Information))
            {
              string message = string.Format(CultureInfo.InvariantCulture, "Using user cathedralKey = '{0}'", LicenseInitializer.solutionName);
              log.I(message);
            }

          ImGearLicense.SetSolutionName(LicenseInitializer.solutionName);
        }

        // The key is four numbers separated by commas or semicolons. The text is lowercased so
        // "0X" prefixes are caught too. A part containing "0x" has it removed and is parsed as
        // hex; other parts are parsed as decimal. Only the first four parts are read, and a
        // missing or unparsable part stays 0: "0x1A;20" gives 26, 20, 0, 0.
        if ((LicenseInitializer.solutionKey != null) && (LicenseInitializer.solutionKey.Length != 0))
        {
          int[] keyParts = new int[4];

          char[] separator = new char[2] { ',', ';' };

          LicenseInitializer.solutionKey = LicenseInitializer.solutionKey.ToLower(CultureInfo.InvariantCulture);

          string[] textArray = LicenseInitializer.solutionKey.Split(separator);
          int arrayPart1Items = Math.Min(textArray.Length, 4);

          for (int item = 0; item < arrayPart1Items; item++)
          {
            if (textArray[item].Contains("0x"))
            {
              textArray[item] = textArray[item].Replace("0x", string.Empty);
              Int32.TryParse(textArray[item], System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out keyParts[item]);
            }
            else
            {
              Int32.TryParse(textArray[item], out keyParts[item]);
            }
          }

          if ((log != null) && log.K(SourceLevels.Information))
          {
            log.I("Using user heavensGateKey");
          }

          // The uint casts keep the bit pattern, so a hex part such as 0xFFFFFFFF, which parses to
          // -1 as an Int32, is passed as 4294967295.
          ImGearLicense.SetSolutionKey((uint)keyParts[0], (uint)keyParts[1], (uint)keyParts[2], (uint)keyParts[3]);
        }

        if ((LicenseInitializer.oemKey != null) && LicenseInitializer.oemKey.Length != 0)
        {
          if ((log != null) && log.K(SourceLevels.Information))
          {
            log.I("Using OEM license key");
          }

          ImGearLicense.SetOEMLicenseKey(LicenseInitializer.oemKey);
        }

        if ((log != null) && log.K(SourceLevels.Verbose))
        {
          string message = string.Format(CultureInfo.InvariantCulture, "Checking to see if the Evaluation Edition has been selected ...");
          log.J(message);
        }

        // This check runs only after the name, key and OEM key have been handed to ImGearLicense.
        ImGearLicense.C(VN.BmpLicenseBMP, 10);
        LicenseInitializer.evaluationResult = ImGearLicense.H();

        if ((log != null) && log.K(SourceLevels.Verbose))
        {
          string message = string.Format(CultureInfo.InvariantCulture, "Checking Image/BMP for Evaluation Edition:  {0}", LicenseInitializer.evaluationResult.ToString(CultureInfo.InvariantCulture));
          log.J(message);
        }
      }
      catch (Exception ex)
      {
        if (log != null)
        {
          int warningLevel = 0;
          string message = string.Format(CultureInfo.InvariantCulture, "Initializing ImageGear time bomb failed. Exception:  {0}", ex.Message);
          log.F(warningLevel, message);
        }
      }
    }

    /// <summary>
    /// Only its nullness is used, as the sign that the constructor has already run.
    /// </summary>
    static private LicenseInitializer instance;
    static private string solutionName;
    static private string solutionKey;
    static private string oemKey;
    static private object lockObject = new object();
    static private bool evaluationResult = false;
    /// <summary>
    /// Written by CheckStandardBmpLicense and CheckCoreTiffLicense; each keeps its last stored
    /// value when a later check throws.
    /// </summary>
    static private bool standardBmpResult = false;
    static private bool coreTiffResult = false;
  }
}
