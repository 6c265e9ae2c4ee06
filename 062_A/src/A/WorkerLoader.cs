namespace A
{
  using System;
  using System.Globalization;
  using System.IO;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Threading;
  using Drarivan.Loader.Net;
  using System.Diagnostics.CodeAnalysis;

  [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Keeping historical compatability")]
  internal class WorkerLoader
  {
    internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
    internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
    internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 10;
    internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 65535;

    internal enum WorkerFileKind
    {
      Assm = 0,
      Dll = 1,
      Ssm = 2
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SystemInfo
    {
      internal ushort ProcessorArchitecture;
      internal ushort Reserved;
      internal uint PageSize;
      internal IntPtr MinimumApplicationAddress;
      internal IntPtr MaximumApplicationAddress;
      internal IntPtr ActiveProcessorMask;
      internal uint NumberOfProcessors;
      internal uint ProcessorType;
      internal uint AllocationGranularity;
      internal ushort ProcessorLevel;
      internal ushort ProcessorRevision;
    }

    private struct ResourceHeader
    {
      public uint Signature;
      public byte[] Reserved;
      public ushort VersionMajor;
      public ushort VersionMinor;
      public uint UncompressedSize;
      public int Tag;

      public ResourceHeader(int size)
      {
        this.Reserved = new byte[size];
        this.Signature = 0;
        this.VersionMajor = 0;
        this.VersionMinor = 0;
        this.UncompressedSize = 0;
        this.Tag = 0;
      }
    }

    private const int HeaderReservedSize = 12;
    private const uint CompressedSignature = 0x4D5353;
    private const int MAX_PATH = 516;

    private static string workerPath;
    private static IntPtr workerHandle = IntPtr.Zero;
    private static bool workerLoaded = false;
    private static int referenceCount = 0;
    private static int copyBufferSize = 512000; // Copy buffer size

    [DllImport("kernel32.dll")]
    internal static extern void GetNativeSystemInfo(ref SystemInfo info);

    [DllImport("kernel32.dll")]
    private static extern IntPtr LoadLibrary(string fileName);

    [DllImport("kernel32.dll")]
    private static extern uint GetLongPathName(string shortPath, [Out]StringBuilder longPath, uint bufferSize);

    [DllImport("kernel32.dll")]
    private static extern uint GetWindowsDirectory([Out]StringBuilder buffer, uint size);

    [DllImport("kernel32.dll")]
    private static extern uint GetPrivateProfileString(string section, string key, string defaultValue, [Out]
    StringBuilder returnedString, uint size, string fileName);

    [DllImport("kernel32.dll")]
    private static extern uint GetModuleFileName(IntPtr module, [Out]
        StringBuilder fileName, uint size);

    internal WorkerLoader()
    {
    }

    private static readonly byte[] DecodeTable = new byte[] {
       0x00, 0xFF, 0x8B, 0x01, 0x45, 0x03, 0x80, 0xE8, 0x02, 0x66, 0x89, 0x08,
      0x26, 0x04, 0x67, 0x05, 0x83, 0x77, 0x10, 0x50, 0xC3, 0xCD, 0x0A, 0x76,
      0x0F, 0xCB, 0x06, 0x90, 0x0C, 0xC0, 0x0B, 0xEB, 0x85, 0xB7, 0xE9, 0xA1,
      0x55, 0x47, 0xC7, 0x14, 0x75, 0xF0, 0x74, 0x46, 0x09, 0x20, 0x18, 0x88,
      0x07, 0x4C, 0x56, 0xEC, 0x8A, 0x8D, 0xC4, 0xC1, 0x1C, 0x5E, 0x31, 0xE0,
      0x0E, 0xB8, 0xF8, 0x3B, 0x40, 0x3F, 0xFE, 0xD0, 0xC2, 0x72, 0x7D, 0x81,
      0x44, 0x52, 0x6A, 0xB6, 0x24, 0xE4, 0x57, 0xD8, 0x1F, 0x0D, 0x5D, 0x1E,
      0x8E, 0x5F, 0x16, 0xFC, 0x34, 0xE5, 0x11, 0xA0, 0xD2, 0x30, 0xFA, 0x33,
      0x12, 0xC8, 0x8C, 0x65, 0x94, 0x2B, 0xC6, 0x7E, 0x53, 0xDC, 0x32, 0x35,
      0x1A, 0x64, 0x15, 0x19, 0x7C, 0x38, 0x4E, 0xF4, 0xB0, 0x51, 0xD3, 0x73,
      0x5B, 0xA3, 0x29, 0x28, 0x4D, 0x3D, 0x82, 0x58, 0xF6, 0xC9, 0xCA, 0x36,
      0x2C, 0x39, 0x78, 0xF7, 0xE2, 0x84, 0xD1, 0x70, 0x5A, 0x13, 0x68, 0xD4,
      0xFB, 0x9A, 0x6C, 0xF3, 0xBD, 0x21, 0xCC, 0xB4, 0x69, 0x3E, 0x2E, 0x60,
      0x42, 0x3C, 0x98, 0x6E, 0x1D, 0x54, 0xB3, 0xA4, 0xDB, 0x25, 0xB2, 0xA5,
      0x6F, 0x2D, 0xE1, 0x61, 0x49, 0x95, 0x5C, 0x59, 0x6D, 0xEA, 0xF2, 0x17,
      0xD6, 0xBC, 0x4A, 0xA8, 0xDA, 0xEF, 0x3A, 0x37, 0xFD, 0x22, 0x86, 0x2A,
      0x41, 0x63, 0x7B, 0x9C, 0xEE, 0xF9, 0x48, 0x7F, 0x92, 0x43, 0xE3, 0x6B,
      0x7A, 0xB9, 0xBA, 0x62, 0xE6, 0x79, 0x4F, 0xF1, 0xD9, 0x2F, 0xDE, 0xA7,
      0xBF, 0x4B, 0xF5, 0xCE, 0x71, 0xD7, 0xED, 0x96, 0xAE, 0xAC, 0xA2, 0x9D,
      0xCF, 0xC5, 0x1B, 0xAF, 0xAA, 0xBE, 0xB1, 0x87, 0xB5, 0xBB, 0xDF, 0xA6,
      0x99, 0x91, 0x27, 0xE7, 0xDD, 0x9E, 0x23, 0xA9, 0x93, 0xAD, 0x8F, 0xD5,
      0x9B, 0x9F, 0xAB, 0x97
    };

    internal static bool CheckPlatform()
    {
      return CheckPlatform(true);
    }

    internal static bool CheckPlatform(bool throwIfUnsupported)
    {
      // A major version of 5 with minor 0 skips the architecture check and is always accepted.
      if ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor == 0))
      {
        return true;
      }

      SystemInfo info = new SystemInfo();
      GetNativeSystemInfo(ref info);

      // Only 32-bit Intel and AMD64 pass; every other architecture, including IA64 and unknown,
      // fails or throws.
      switch (info.ProcessorArchitecture)
      {
        case PROCESSOR_ARCHITECTURE_INTEL:
        case PROCESSOR_ARCHITECTURE_AMD64:
          break;

        default:
          if (throwIfUnsupported == true)
          {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = assembly.GetName();
            string msg = PG.B(97) + assemblyName.Name + PG.B(106) + info.ProcessorArchitecture.ToString();
            throw new PlatformNotSupportedException(msg);
          }
          else
          {
            return false;
          }
      }
      return true;
    }

    internal int GetReferenceCount()
    {
      return referenceCount;
    }

    internal bool Load(string fileName, string subDirectory, string resourceName)
    {
      StringBuilder systemPath;
      string separator;

      try
      {
        Monitor.Enter(typeof(WorkerLoader));
        CheckPlatform();
        // Only the first reference extracts and loads; later callers only increase the count and
        // get the existing loaded state.
        if ((referenceCount = referenceCount + 1) == 1)
        {
          systemPath = new StringBuilder(Environment.SystemDirectory);
          separator = new string(Path.DirectorySeparatorChar, 1);
          if (systemPath.ToString().EndsWith(separator, StringComparison.OrdinalIgnoreCase) == false)
          {
            systemPath.Append(separator);
          }
          systemPath.Append(PG.B(197));

          // Extraction is skipped when a file of that name already exists in the system directory.
          if (((File.Exists(systemPath.ToString()) == false) && workerLoaded == false))
          {
            this.ExtractAndLoad(fileName, subDirectory, resourceName);
            // Registration hands the path and handle to WorkerCleanup so the exit handler can free
            // and delete them.
            WorkerCleanup.Register(this.GetWorkerPath(), workerHandle);
            workerLoaded = true;
          }
        }
      }
      finally
      {
        // Exit runs in finally so the type lock is released even when CheckPlatform or extraction
        // throws.
        Monitor.Exit(typeof(WorkerLoader));
      }

      return workerLoaded;
    }

    internal bool IsLoaded()
    {
      return WorkerCleanup.IsLoaded();
    }

    internal bool Release()
    {
      bool ret = false;
      // Only the count is decremented; nothing is unloaded here, and the method always returns
      // false.
      Interlocked.Decrement(ref referenceCount);
      return ret;
    }

    internal string GetWorkerPath()
    {
      return workerPath;
    }

    private void ExtractAndLoad(string fileName, string subDirectory, string resourceName)
    {
      Assembly assembly = Assembly.GetExecutingAssembly();

      // Without a given name, the resource name is built from the text after the last separator in
      // the assembly name, then the upper-cased file name with its extension changed.
      if (resourceName == null)
      {
        int dotIndex = assembly.GetName().Name.LastIndexOf(PG.B(246));
        if (dotIndex > -1)
        {
          resourceName = assembly.GetName().Name.Remove(0, dotIndex + 1);
        }
        else
        {
          resourceName = assembly.GetName().Name;
        }

        string upperName = fileName.ToUpper(CultureInfo.CurrentCulture);
        upperName = Path.ChangeExtension(upperName, PG.B(249));
        resourceName = resourceName + PG.B(246) + upperName;
      }

      Stream resourceStream;
      resourceStream = assembly.GetManifestResourceStream(resourceName);
      if (resourceStream == null)
      {
        string errorMsg;
        errorMsg = PG.B(258);
        errorMsg += resourceName;
        throw new WorkerLoaderException(errorMsg);
      }

      // An empty resource is rejected before the header read, which would otherwise hit end of
      // stream.
      if (0 == resourceStream.Length)
      {
        string nullError;
        nullError = PG.B(325);
        nullError += resourceName;
        throw new WorkerLoaderException(nullError);
      }

      BinaryReader reader = new BinaryReader(resourceStream);
      ResourceHeader header = new ResourceHeader(HeaderReservedSize);
      bool isCompressed = false;

      // Without the signature the stream is rewound, so the four bytes just read stay part of the
      // raw payload.
      header.Signature = reader.ReadUInt32();
      if (CompressedSignature == header.Signature)
      {
        isCompressed = true;
        header.Reserved = reader.ReadBytes(HeaderReservedSize);
        header.VersionMajor = reader.ReadUInt16();
        header.VersionMinor = reader.ReadUInt16();
        header.UncompressedSize = reader.ReadUInt32();
        header.Tag = reader.ReadInt32();
      }
      else
      {
        long position = resourceStream.Seek(0, SeekOrigin.Begin);
      }

      string pathSep = new string(Path.DirectorySeparatorChar, 1);
      string dirStr = string.Empty; // Clear out
      try
      {
        // First see if there is a path override in a profile file next to the executable...
        StringBuilder query = new StringBuilder(MAX_PATH);
        // An optional profile file next to the executable may supply the extraction folder; its
        // trailing separator is stripped so the later joins add exactly one.
        if (GetModuleFileName(IntPtr.Zero, query, MAX_PATH) > 0)
        {
          int filenameLoc = query.ToString().LastIndexOf(Path.DirectorySeparatorChar);
          if (filenameLoc > 0)
          {
            int sizeOfLeft = query.Length;
            query.Remove(filenameLoc, (sizeOfLeft - filenameLoc));
            query.Append(PG.B(410));

            StringBuilder customXPressPath = new StringBuilder(MAX_PATH);

            if (GetPrivateProfileString(PG.B(459), PG.B(498), string.Empty, customXPressPath, MAX_PATH, query.ToString()) > 0)
            {
              if (customXPressPath.Length > 0)
              {
                if (customXPressPath[customXPressPath.Length - 1] == Path.DirectorySeparatorChar)
                {
                  customXPressPath.Remove(customXPressPath.Length - 1, 1);
                }
                dirStr = customXPressPath.ToString();
              }
            }
          }
        }
      }
#pragma warning disable 168
      catch (Exception e)
#pragma warning restore 168
      {
      }

      // Without an override the folder is the temp path on NT 5 and later, or common application
      // data otherwise, with the Windows directory as a last resort.
      if (dirStr.Length == 0)
      {
        bool isNewOS = false;
        try
        {
          isNewOS = ((Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version.Major > 4));
          if (isNewOS)
          {
            dirStr = Path.GetTempPath();
          }
          else
          {
            dirStr = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
          }
        }
#pragma warning disable 168
        catch (Exception e)
#pragma warning restore 168
        {
        }

        if (dirStr.Length == 0)
        {
          StringBuilder sb_path = new StringBuilder(MAX_PATH);
          uint ret = GetWindowsDirectory(sb_path, MAX_PATH);
          dirStr = sb_path.ToString();
        }

        if (isNewOS)
        {
          StringBuilder sb_longPath = new StringBuilder(MAX_PATH);
          // The long form is used so that the folder name matches however the temp path was given.
          GetLongPathName(dirStr, sb_longPath, MAX_PATH);
          dirStr = sb_longPath.ToString();
        }

        dirStr = Path.Combine(dirStr, PG.B(513));

        if (dirStr.EndsWith(pathSep, StringComparison.OrdinalIgnoreCase) == false)
        {
          dirStr = dirStr + pathSep;
        }

        string subDir = subDirectory;
        // The subdirectory applies only to the default location, not to a profile override.
        dirStr = dirStr + subDir;
      }

      // A 64-bit process gets its own subfolder so 32- and 64-bit copies do not overwrite each
      // other.
      if (IntPtr.Size == 8)
      {
        dirStr = dirStr + pathSep + PG.B(530);
      }

      byte[] workerBytes;
      if (false == isCompressed)
      {
        // The buffer is shrunk to the resource length; the field is static, so later calls keep
        // the smaller size.
        if (copyBufferSize > resourceStream.Length)
        {
          copyBufferSize = (int)resourceStream.Length;
        }

        using (MemoryStream contents = new MemoryStream())
        {
          byte[] buffer = new byte[copyBufferSize];
          while (true)
          {
            int bytesRead = resourceStream.Read(buffer, 0, copyBufferSize);
            if (0 == bytesRead)
            {
              break;
            }

            contents.Write(buffer, 0, bytesRead);
          }

          workerBytes = contents.ToArray();
        }
      }
      else
      {
        byte[] compressedBytes = new byte[resourceStream.Length];
        // The output buffer is sized from the header; Decompress fails if it is not filled
        // exactly.
        byte[] uncompressedBytes = new byte[header.UncompressedSize];

        int bytesInFile = (int)resourceStream.Length;
        int startPos = 0;

        while (bytesInFile > 0)
        {
          int bytesRead = resourceStream.Read(compressedBytes, startPos, bytesInFile);
          if (0 == bytesRead)
          {
            break;
          }

          startPos += bytesRead;
          bytesInFile -= bytesRead;
        }

        if (false == this.Decompress(compressedBytes, uncompressedBytes))
        {
          StringBuilder sb = new StringBuilder(2056);
          sb.Append(PG.B(537));
          sb.Append(resourceName);
          throw new WorkerLoaderException(sb.ToString());
        }

        workerBytes = uncompressedBytes;
      }

      workerPath = dirStr + pathSep + fileName;
      FileStream openReadFile = null;
      FileStream openWriteFile = null;
      int sleeptime = 100;

      // Up to 100 passes: each pass creates a missing folder, writes a missing file, replaces a
      // mismatched file, or waits 100 ms on a sharing conflict, until LoadLibrary succeeds.
      for (int retries = 0; retries < 100; retries++)
      {
        try
        {
          openReadFile = File.Open(workerPath, FileMode.Open, FileAccess.Read, FileShare.Read);
          if (MatchesContents(openReadFile, workerBytes) == false)
          {
            openReadFile.Close();
            openReadFile = null;
            // A stale or different copy is deleted and rewritten on the next pass, so only bytes
            // matching the resource are loaded.
            File.Delete(workerPath);
            continue;
          }
        }
        catch (DirectoryNotFoundException)
        {
          try
          {
            Directory.CreateDirectory(dirStr);
            continue;
          }
          catch (IOException)
          {
            // Another process may create the folder at the same moment; the loop goes on if the
            // folder now exists.
            Thread.Sleep(sleeptime);
            if (Directory.Exists(dirStr))
            {
              continue;
            }

            throw;
          }
        }
        catch (FileNotFoundException)
        {
          try
          {
            // CreateNew fails if another process wrote the file first; that pass sleeps, and the
            // next one verifies that copy.
            openWriteFile = File.Open(workerPath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
            openWriteFile.Write(workerBytes, 0, workerBytes.Length);
            openWriteFile.Close();
            openWriteFile = null;
            continue;
          }
          catch (IOException)
          {
            Thread.Sleep(sleeptime);
            continue;
          }
        }
        catch (IOException)
        {
          Thread.Sleep(sleeptime);
          continue;
        }

        if (openWriteFile != null)
        {
          openWriteFile.Close();
        }

        // The file stays open for reading with read sharing while it loads, so it cannot be
        // swapped between the check and the load.
        workerHandle = LoadLibrary(workerPath);

        if (openReadFile != null)
        {
          openReadFile.Close();
        }

        if (workerHandle != IntPtr.Zero)
        {
          break;
        }
      }

      if (workerHandle == IntPtr.Zero)
      {
        string failureMsg = PG.B(616);
        failureMsg += workerPath;
        throw new WorkerLoaderException(failureMsg);
      }
    }

    private static bool MatchesContents(Stream file, byte[] expected)
    {
      // A length mismatch returns false without reading the file.
      if (file.Length != expected.Length)
      {
        return false;
      }

      byte[] actual = new byte[expected.Length];
      int total = 0;
      while (total < actual.Length)
      {
        int bytesRead = file.Read(actual, total, actual.Length - total);
        if (0 == bytesRead)
        {
          return false;
        }

        total += bytesRead;
      }

      for (int i = 0; i < expected.Length; i++)
      {
        if (actual[i] != expected[i])
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// The codes work as follows: a byte below 0xC0 maps to one byte through DecodeTable; 0xF0-0xFE
    /// copies (low nibble + 1) literal bytes; 0xFF 0xFF ends the data; anything else starts a
    /// back-reference.
    /// </summary>
    private bool Decompress(byte[] source, byte[] destination)
    {
      uint phrase;
      byte code;
      int sourceIndex = 0, destIndex = 0;
      do
      {
        code = source[sourceIndex++];
        if (code < 0xc0)
        {
          destination[destIndex++] = DecodeTable[code];
          continue;
        }
        if (code >= 0xf0)
        {
          if (code == 0xff)
          {
            if (source[sourceIndex++] != 0xff)
            {
              return false;
            }
            else
            {
              break;
            }
          }
          else
          {
            // The loop runs low-nibble + 1 times, so 0xF0 copies 1 byte and 0xFE copies 15.
            code &= 0x0F;
            do
            {
              destination[destIndex++] = source[sourceIndex++];
            } while (code-- != 0);
            continue;
          }
        }

        phrase = (uint)((code << 8) + source[sourceIndex++]);

        uint length;
        uint phraseOffset;
        if ((phrase & 0x2000) == 0)
        {
#pragma warning disable 675
          // The short form holds length in bits 10-12 plus 3 (3..10) and a 10-bit distance.
          length = (uint)((phrase >> 10) & 0x07) + 3;
          phraseOffset = (uint)(phrase & 0x3FF);
        }
        else
        {
          // The long form holds length in bits 6-11 plus 4 (4..67) and a 14-bit distance taken
          // from 6 bits and the next byte.
          length = (uint)((phrase >> 6) & 0x3F) + 4;
          phraseOffset = (uint)((phrase & 0x3F) << 8) + source[sourceIndex++];
        }
#pragma warning restore 675
        // uncompress phrase (take previously uncompressed data and stick onto end of list).

        int uncompressOffset = destIndex - (int)phraseOffset - 1;
        // sliding dictionary, so can't use file
        while (length-- > 0)
        {
          destination[destIndex++] = destination[uncompressOffset++]; // writing index is ahead...
        }
      }
      while (true);

      if (sourceIndex > source.Length)
      {
        return false;
      }

      // Output must fill the buffer exactly; a short or long result counts as failure.
      if (destination.Length != destIndex)
      {
        return false;
      }

      return true;
    }
  };
}
