/*
 * Connects U3D models to the ImageGear format framework through the native U3D library. The
 * constructor sets the format's identity and parameters, then registers four callbacks. Through
 * these, native code fills textureData byte by byte and asks managed code to decode that image
 * into raw pixels, or to encode raw pixels into an image file. Loading reads the whole stream into
 * memory and wraps the native model in a vector page. Saving lets native code write the page's
 * model into a buffer that is copied to the stream. Every native call here is made while holding
 * the static SyncRoot.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Vector;

namespace A
{
	/// <summary>
	/// <para>
	/// Provides a class that represents the U3D format API. 
	/// </para>
	/// </summary>
	[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
	internal class U3DFormat : GY
	{
		/// <summary>
		/// Any exception from registration is swallowed, so the format object is still created.
		/// </summary>
		internal void RegisterCallbacks()
		{
			try
			{
				U3DNative.RegisterSetBufSizeProc(this.setBufSizeProc);
				U3DNative.RegisterAddTexDataProc(this.addTexDataProc);
				U3DNative.RegisterParseTexProc(this.parseTexProc);
				U3DNative.RegisterEncodeTexProc(this.encodeTexProc);
			}
			catch (Exception)
			{
			}
		}

		public U3DFormat()
		{
			this.InitializeFormatInfo();
			this.InitializeParameters();
			// Keeping the delegates in fields keeps them reachable by the garbage collector while
			// native code holds their function pointers.
			this.setBufSizeProc = new U3DNative.SetBufSizeProc(this.AllocateTextureData);
			this.addTexDataProc = new U3DNative.AddTexDataProc(this.AddTextureByte);
			this.parseTexProc = new U3DNative.ParseTexProc(this.DecodeTexture);
			this.encodeTexProc = new U3DNative.EncodeTexProc(this.EncodeTexture);
			Monitor.Enter(U3DFormat.SyncRoot);
			try
			{
				this.RegisterCallbacks();
			}
			finally
			{
				Monitor.Exit(U3DFormat.SyncRoot);
			}
		}

		private void InitializeFormatInfo()
		{
			this.A = (ImGearFormats)66;
			this.B = YOE.B(28615);
			this.C = YOE.B(28622);
			this.D = YOE.B(28647);
			this.F = YOE.B(28658);
		}

		private void InitializeParameters()
		{
			// G holds the read mode and options, defaulting to 0 and 512. H holds a quality factor
			// of 1. MO reads all three back by the same names.
			this.G.B(new ImGearControlParameter(YOE.B(7975), 0));
			this.G.B(new ImGearControlParameter(YOE.B(6840), 512));
			this.H.B(new ImGearControlParameter(YOE.B(28689), 1f));
		}

		public override CY MO()
		{
			return new U3DFormat.U3DOptions
			{
				Mode = (int)this.G.GetByName(YOE.B(7975)).Value,
				Options = (int)this.G.GetByName(YOE.B(6840)).Value,
				QualityFactor = (float)this.H.GetByName(YOE.B(28689)).Value
			};
		}

		/// <summary>
		/// An EndOfStreamException is rethrown. Any other detection failure becomes a warning and
		/// an answer of false.
		/// </summary>
		public override bool GO(FH stream)
		{
			bool result;
			try
			{
				Monitor.Enter(U3DFormat.SyncRoot);
				try
				{
					result = this.DetectFormat(stream);
				}
				finally
				{
					Monitor.Exit(U3DFormat.SyncRoot);
				}
			}
			catch (EndOfStreamException)
			{
				throw;
			}
			catch (Exception ex)
			{
				ImGearWarning.D((ImGearErrorCodes)12, ex.Message);
				result = false;
			}
			return result;
		}

		private bool DetectFormat(FH stream)
		{
			// Only the first 256 bytes reach Detect, with IntPtr.Zero as the file buffer. A
			// nonzero answer means a match.
			byte[] header = new byte[256];
			stream.VB(header, 0, 256);
			bool result = U3DNative.Detect(IntPtr.Zero, header, 256U) != 0;
			stream.SB(0L, (EZ)0);
			return result;
		}

		public override int TN(FH stream, CY options)
		{
			// Returns 1 for any stream.
			return 1;
		}

		public override ImGearRasterPage IO(FH stream, int pageIndex, IW progress, CY options)
		{
			// No raster page is produced; content loads only as a vector page through HO.
			return null;
		}

		public override ImGearPage HO(FH stream, int pageIndex, IW progress, CY options)
		{
			ImGearPage result;
			try
			{
				Monitor.Enter(U3DFormat.SyncRoot);
				try
				{
					result = this.LoadPageCore(stream, pageIndex, progress, options);
				}
				finally
				{
					Monitor.Exit(U3DFormat.SyncRoot);
				}
			}
			catch (ImGearException ex)
			{
				// ImGear exceptions are rethrown. Other failures become a warning and a null page.
				throw ex;
			}
			catch (Exception ex)
			{
				ImGearWarning.D((ImGearErrorCodes)35, ex.Message);
				result = null;
			}
			return result;
		}

		public override void KO(ImGearPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
		{
			try
			{
				Monitor.Enter(U3DFormat.SyncRoot);
				try
				{
					this.SavePageCore(page, stream, pageIndex, compression, savingMode, saveOptions, options);
				}
				finally
				{
					Monitor.Exit(U3DFormat.SyncRoot);
				}
			}
			catch (ImGearException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				// Other failures become a warning, and the save returns normally.
				ImGearWarning.D((ImGearErrorCodes)35, ex.Message);
			}
		}

		public override ImGearDocument JO(FH stream, int firstPage, int pageCount, IW progress, CY options)
		{
			// Loads page 0 only, whatever firstPage and pageCount are.
			return new ImGearDocument
			{
				Pages = 
				{
					this.HO(stream, 0, progress, options)
				}
			};
		}

		/// <summary>
		/// No metadata is read from a drawing, so the head is empty; writing metadata alone is
		/// refused like saving a document.
		/// </summary>
		public override ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions)
		{
		    return new ImGearMetadataHead();
		}

		public override void EO(FH source, FH target, ImGearMetadataHead metadata)
		{
		    ImGearException.ThrowError((ImGearErrorCodes)4);
		}

		public override void LO(ImGearDocument document, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
		{
			// An out-of-range pageIndex writes nothing.
			if (document.Pages.Count > pageIndex)
			{
				this.KO(document.Pages[pageIndex], stream, 1, compression, savingMode, saveOptions, options);
			}
		}

		public override bool ZN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
		{
			return true;
		}

		private void SavePageCore(ImGearPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
		{
			ImGearLicense.E(true);
			if (page is ImGearVectPage)
			{
				ImGearVectPage imGearVectPage = (ImGearVectPage)page;
				IntPtr model = imGearVectPage.VectorData.A;
				// A page that is not a vector page throws. A vector page without a native model
				// writes nothing.
				if (model != IntPtr.Zero)
				{
					U3DFormat.U3DOptions u3dOptions = (U3DFormat.U3DOptions)options;
					IntPtr buffer = IntPtr.Zero;
					int size = 0;
					// The native writer allocates the buffer and reports its size. The bytes are
					// copied to a managed array, and the native buffer is destroyed before the
					// stream is written.
					U3DNative.Write(model, u3dOptions.Options, ref buffer, ref size);
					byte[] array = new byte[size];
					U3DNative.CopyBuffer(buffer, array, size);
					U3DNative.DestroyBuffer(buffer);
					stream.XB(array, 0, array.Length);
				}
			}
			else
			{
				ImGearException.ThrowError((ImGearErrorCodes)4, YOE.B(28712));
			}
		}

		private ImGearPage LoadPageCore(FH stream, int pageIndex, IW progress, CY options)
		{
			ImGearVectPage imGearVectPage = null;
			int result = -1;
			GEE model = default(GEE);
			U3DFormat.U3DOptions u3dOptions = (U3DFormat.U3DOptions)options;
			model.F = IntPtr.Zero;
			model.G = IntPtr.Zero;
			// The whole of stream.OB is read into one array. The options, mode and quality factor
			// from U3DOptions go to the native reader with it.
			byte[] array = new byte[stream.OB.Length];
			stream.OB.Read(array, 0, array.Length);
			result = U3DNative.ReadMemory(array, array.Length, u3dOptions.Options, u3dOptions.Mode, u3dOptions.QualityFactor, ref model);
			// A nonzero result throws with the text of the last native error, read into a
			// 1024-byte buffer.
			if (result != 0)
			{
				int errorType = 0;
				byte[] errorBuffer = new byte[1024];
				U3DNative.GetError(U3DNative.GetErrorCount() - 1, ref errorType, errorBuffer, errorBuffer.Length);
				ImGearException.ThrowError((ImGearErrorCodes)35, HEE.B(errorBuffer));
			}
			// Only a model with a nonzero F becomes a page, with 8 bits for each of three
			// channels. Otherwise null is returned.
			if (model.F != IntPtr.Zero)
			{
				int[] bitDepths = new int[3];
				for (int i = 0; i < bitDepths.Length; i++)
				{
					bitDepths[i] = 8;
				}
				imGearVectPage = new ImGearVectPage(model.A, model.B, new ImGearColorSpace((ImGearColorSpaceIDs)model.C), bitDepths);
				imGearVectPage.CB.A = model.F;
			}
			return imGearVectPage;
		}

		/// <summary>
		/// Returns the smallest power of two not below value, capped at 2^31. For example, 5 gives
		/// 8, 8 stays 8, and 0 or 1 give 1.
		/// </summary>
		private static uint NextPowerOfTwo(uint value)
		{
			uint num = 1U;
			uint shift = 0U;
			while (shift < 31U && num < value)
			{
				num <<= 1;
				shift += 1U;
			}
			return num;
		}

		/// <summary>
		/// Registered as the size callback, so it must run before AddTextureByte. It resets the
		/// position so filling starts at 0.
		/// </summary>
		public void AllocateTextureData(uint size)
		{
			this.textureData = new byte[size];
			this.textureDataPosition = 0U;
		}

		private void AddTextureByte(byte value)
		{
			// A byte past the allocated size throws IndexOutOfRangeException.
			this.textureData[this.textureDataPosition++] = value;
		}

		private uint DecodeTexture([MarshalAs(UnmanagedType.LPArray)] ref byte[] output)
		{
			// Decodes textureData as an image file and converts it with ACB.U. Each row is copied,
			// 4 bytes per pixel, into an output whose sides are rounded up to powers of two. A
			// 100x50 image gives a 128x64 texture and 32768 bytes. Row i starts at 4*i*128, and
			// the padding stays zero.
			MemoryStream stream = new MemoryStream(this.textureData);
			ImGearPage imGearPage = ImGearFileFormats.LoadPage(stream, 0);
			int width = imGearPage.DIB.Width;
			int height = imGearPage.DIB.Height;
			int textureWidth = (int)U3DFormat.NextPowerOfTwo((uint)width);
			int textureHeight = (int)U3DFormat.NextPowerOfTwo((uint)height);
			uint size = (uint)(4 * textureWidth * textureHeight);
			output = new byte[size];
			FX fx = ACB.U(imGearPage, new FX.QBB
			{
				A = true,
				B = (ImGearRasterConversionModes)0,
				C = new ArrayList
				{
					new MX((ImGearColorSpaceIDs)257, 8, 0, null)
				},
				D = true
			});
			for (int i = 0; i < height; i++)
			{
				ImGearArrayRef rasterContents = fx.K(imGearPage.DIB, i, fx);
				byte[] array = (byte[])rasterContents.Content;
				int sourceIndex = rasterContents.Offset;
				int targetIndex = 4 * i * textureWidth;
				for (int j = 0; j < 4 * width; j++)
				{
					output[targetIndex++] = array[sourceIndex++];
				}
			}
			// Width goes in the high 16 bits and height in the low 16, so 128 and 64 give
			// 0x800040.
			return (uint)(textureWidth << 16 | textureHeight);
		}

		/// <summary>
		/// Reads textureData as width*height pixels of 4 bytes each into a new raster page. The
		/// page is saved in a format chosen by the format code, where 21 and 40 each have their own
		/// format and any other code uses the default. Returns the saved bytes and their length.
		/// </summary>
		private uint EncodeTexture(uint width, uint height, uint format, [MarshalAs(UnmanagedType.LPArray)] ref byte[] output)
		{
			int[] paletteSpaceBitDepths = new int[]
			{
				8,
				8,
				8,
				8
			};
			ImGearPage imGearPage = new ImGearRasterPage((int)width, (int)height, new ImGearColorSpace((ImGearColorSpaceIDs)257), paletteSpaceBitDepths, true);
			int dataIndex = 0;
			for (int i = 0; (long)i < (long)((ulong)height); i++)
			{
				ImGearArrayRef raster = imGearPage.DIB.GetRaster(i);
				byte[] array = (byte[])raster.Content;
				int rasterIndex = raster.Offset;
				for (int j = 0; (long)j < (long)(4U * width); j++)
				{
					array[rasterIndex++] = this.textureData[dataIndex++];
				}
			}
			ImGearSavingFormats savingFormat = (ImGearSavingFormats)14;
			if (format == 21U)
			{
				savingFormat = (ImGearSavingFormats)46;
			}
			else if (format == 40U)
			{
				savingFormat = (ImGearSavingFormats)655380;
			}
			// The page is saved to memory, then the stream is rewound and read back into output.
			MemoryStream memoryStream = new MemoryStream();
			ImGearFileFormats.SavePage(imGearPage, memoryStream, 0, (ImGearSavingModes)0, savingFormat);
			uint length = (uint)memoryStream.Length;
			output = new byte[length];
			long offset = memoryStream.Seek(0L, SeekOrigin.Begin);
			int bytesRead = memoryStream.Read(output, 0, (int)length);
			return length;
		}

		/// <summary>
		/// ImGearU3D takes the same lock while it loads the native library and creates the format.
		/// </summary>
		public static object SyncRoot = new object();

		/// <summary>The save settings, apart from the filter's settings G.</summary>
		private ImGearControlParameters H = new ImGearControlParameters();

		/// <summary>
		/// One buffer per format object, filled through the size and byte callbacks and read by
		/// DecodeTexture and EncodeTexture.
		/// </summary>
		private byte[] textureData;

		private uint textureDataPosition;

		internal U3DNative.SetBufSizeProc setBufSizeProc;

		internal U3DNative.AddTexDataProc addTexDataProc;

		internal U3DNative.ParseTexProc parseTexProc;

		internal U3DNative.EncodeTexProc encodeTexProc;

		/// <summary>
		/// Carries the settings from MO to LoadPageCore and SavePageCore, which cast options to
		/// this type.
		/// </summary>
		private class U3DOptions : CY
		{
			public int Options;

			public int Mode;

			internal float QualityFactor;
		}
	}
}
