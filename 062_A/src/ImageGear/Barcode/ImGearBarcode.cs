using System;
using System.Reflection;
using A;
using ImageGear.Core;
using ImageGear.Internal;

namespace ImageGear.Barcode
{
  /// <summary>
  /// The barcode engine that writers work through. Creating it checks the licence, then extracts
  /// the native engine embedded in this assembly and loads it; disposing it releases the
  /// reference.
  /// </summary>
  public class ImGearBarcode : IDisposable
  {
    private const string WorkerFileName = "Drarivan.BarcodeXpress7.Common.7.0.11.0.ssm";

    private WorkerLoader loader;

    /// <summary>
    /// Initializes a new instance of the <see cref="ImGearBarcode" /> class.
    /// </summary>
    public ImGearBarcode()
    {
      ImGearLicense.I(LicenseComponent.Core, PG.B(0));
      this.loader = new WorkerLoader();
      // Each version of this assembly extracts its engine into its own subfolder.
      this.loader.Load(WorkerFileName, Assembly.GetExecutingAssembly().GetName().Version.ToString(), WorkerFileName);
    }

    /// <summary>
    /// Releases this instance's reference on the engine.
    /// </summary>
    public void Dispose()
    {
      if (this.loader != null)
      {
        this.loader.Release();
        this.loader = null;
      }
    }
  }
}
