namespace A
{
  using System;
  using System.Diagnostics.CodeAnalysis;

  internal class BarcodeHandle
  {
    private IntPtr handle = IntPtr.Zero;

    public BarcodeHandle(IntPtr handle)
    {
      this.handle = handle;
    }

    public EG Kind
    {
      get
      {
        // Any type code other than 0, 1 or 2 falls back to EG.A.
        EG ret = EG.A;
        int type = 0;
        int rc = JG.YD(this.handle, out type);
        if (rc != 0)
        {
          ErrorHandler.RaiseException(rc);
        }
        int intType = type;
        switch (intType)
        {
          case 0:
            ret = EG.A;
            break;
          case 1:
            ret = EG.B;
            break;
          case 2:
            ret = EG.C;
            break;
        }
        return ret;
      }

      set
      {
        JG.ZD(this.handle, value);
      }
    }

    public FG Mode
    {
      get
      {
        int ret = 0;
        int retVal = JG.AE(this.handle, out ret);
        if (retVal != 0)
        {
          ErrorHandler.RaiseException(retVal);
        }
        return (FG)ret;
      }
      set
      {
        // The setters and SetText ignore the engine's return code, unlike the getters, which raise
        // on nonzero.
        int retVal = JG.BE(this.handle, value);
      }
    }

    public void SetText(string text)
    {
      int retVal = JG.WD(this.handle, text);
    }

    [SuppressMessage("Microsoft.Design", "CA1025:ReplaceRepetitiveArgumentsWithParamsArray", Justification = "All old controls do this")]
    public void SetArea(int left, int top, int width, int height)
    {
      JG.VD(this.handle, left, top, width, height);
    }
  }
}
