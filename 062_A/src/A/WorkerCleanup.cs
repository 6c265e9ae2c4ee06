namespace A
{
  using System;
  using System.Runtime.InteropServices;
  using System.IO;
  using System.Diagnostics.CodeAnalysis;

  internal class WorkerCleanup
  {
    private static IntPtr workerHandle = IntPtr.Zero;

    [DllImport("Drarivan.BarcodeXpress7.Common.7.0.11.0.ssm", EntryPoint = "WorkerCanDestroy")]
    internal extern static bool WorkerCanDestroy();

    [DllImport("kernel32.dll", SetLastError = true)]

    private static extern bool FreeLibrary(IntPtr module);
    private static string workerFilePath;

    private static EventHandler exitHandler = new EventHandler(OnProcessExit);

    public static void OnProcessExit(object sender, EventArgs e)
    {
      // Finalizers run first so objects holding engine resources release them before the library
      // is freed.
      GC.Collect();
      GC.WaitForPendingFinalizers();

      if (WorkerCleanup.workerHandle != IntPtr.Zero)
      {
        bool ret = false;
        // The engine is freed only if it reports that it can be destroyed; otherwise the handle
        // stays and the file is kept.
        ret = WorkerCanDestroy();
        if (ret == true)
        {
          bool b_ret = false;
          do
          {
            // FreeLibrary is called until it fails, so every load reference is dropped.
            b_ret = FreeLibrary(WorkerCleanup.workerHandle);
          } while (b_ret == true);
          WorkerCleanup.workerHandle = IntPtr.Zero;
        }
      }

      try
      {
        if (WorkerCleanup.workerFilePath != null)
        {
          // The file is deleted only once the handle has been cleared, since a loaded module
          // cannot be removed.
          if (WorkerCleanup.workerHandle == IntPtr.Zero)
          {
            if (WorkerCleanup.workerFilePath.Length > 0)
            {
              File.Delete(WorkerCleanup.workerFilePath);
            }
          }
        }
      }
      catch (IOException)
      {
      }
      catch (UnauthorizedAccessException) { }
    }

    public static string FilePath
    {
      get
      {
        return workerFilePath;
      }

      set
      {
        workerFilePath = value;
      }
    }

    public static IntPtr Handle
    {
      get
      {
        return workerHandle;
      }

      set
      {
        workerHandle = value;
      }
    }

    public static bool IsLoaded()
    {
      return workerHandle != IntPtr.Zero;
    }

    public static void Register(string path, IntPtr handle)
    {
      WorkerCleanup.workerFilePath = path;
      WorkerCleanup.workerHandle = handle;
      try
      {
        // Each Register call adds another handler; errors subscribing are ignored.
        AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
      }
      catch
      {
      }
    }
  }
}
