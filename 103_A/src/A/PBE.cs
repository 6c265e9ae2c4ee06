/*
 * Loads and saves vector-format pages by subclassing GY and passing each call to reader and writer
 * objects that work on native vector buffers. The constructor sets the format description and
 * registers one control parameter. MO copies that parameter into an OBE options object, which the
 * load and save paths expect as their CY argument. A page load gets a native buffer from UUD.D,
 * has an OCE reader fill it, and wraps it in an ImGearVectPage. A document load repeats the page
 * load from one stream position. Raster loading and document saving always raise errors.
 */
using System;
using System.Security;
using System.Security.Permissions;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Vector;

namespace A
{
	internal class PBE : GY
	{
		/// <summary>
		/// Both steps must run before MO or any load, because MO looks up the control parameter by
		/// name.
		/// </summary>
		internal PBE()
		{
			this.InitializeFormatInfo();
			this.InitializeControlParameters();
		}

		private void InitializeFormatInfo()
		{
			this.A = ImGearFormats.Vector;
			this.B = YOE.B(14945);
			this.C = YOE.B(14945);
			this.D = YOE.B(14952);
			this.F = YOE.B(14963);
		}

		private void InitializeControlParameters()
		{
			// Registered with a default of 512. MO reads it back under the same name and passes it
			// to the reader as OBE.OC.
			this.G.B(new ImGearControlParameter(YOE.B(6840), 512));
		}

		public override CY MO()
		{
			return new OBE
			{
				OC = (int)this.G.GetByName(YOE.B(6840)).Value
			};
		}

		/// <summary>
		/// Counts pages with a reader built on a zero pointer and zero size. IC must run before UC.
		/// </summary>
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		public override int TN(FH A, CY B)
		{
			OCE oce = new OCE(IntPtr.Zero, 0);
			oce.IC();
			return oce.UC(A);
		}

		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		public override bool GO(FH A)
		{
			return OCE.TC(A);
		}

		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		public override ImGearPage HO(FH A, int B, IW C, CY D)
		{
			return this.LoadPage(A, B, C, D);
		}

		/// <summary>
		/// Raster loading is not offered: every call raises an Internal error.
		/// </summary>
		public override ImGearRasterPage IO(FH A, int B, IW C, CY D)
		{
			ImGearException.ThrowError(ImGearErrorCodes.Internal);
			return null;
		}

		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		public override ImGearDocument JO(FH A, int B, int C, IW D, CY E)
		{
			return this.LoadDocument(A, B, C, D, E);
		}

		/// <summary>
		/// Accepts any page, compression and option set without checking them.
		/// </summary>
		public override bool ZN(ImGearPage A, ImGearCompressions B, ImGearSaveOptions C)
		{
			return true;
		}

		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		public override void KO(ImGearPage A, FH B, int C, ImGearCompressions D, ImGearSavingModes E, ImGearSaveOptions F, CY G)
		{
			this.SavePage(A, B, C, D, E, F, G);
		}

		public override void LO(ImGearDocument A, FH B, int C, ImGearCompressions D, ImGearSavingModes E, ImGearSaveOptions F, CY G)
		{
			ImGearException.ThrowError(ImGearErrorCodes.Internal);
		}

		/// <summary>
		/// Returns an empty metadata head without reading the stream.
		/// </summary>
		public override ImGearMetadataHead CO(FH A, ImGearLoadOptions B)
		{
			return new ImGearMetadataHead();
		}

		public override void EO(FH A, FH B, ImGearMetadataHead C)
		{
			ImGearException.ThrowError(ImGearErrorCodes.ERR_UNSUPPORTED);
		}

		private ImGearPage LoadPage(FH A, int B, IW C, CY D)
		{
			ImGearVectPage imGearVectPage = null;
			IntPtr vectorData = IntPtr.Zero;
			// If UUD.D leaves the pointer at zero, no page is built and null is returned.
			UUD.D(ref vectorData);
			if (vectorData != IntPtr.Zero)
			{
				// D must be an OBE, such as the one MO creates; any other CY makes this cast
				// throw.
				OBE options = (OBE)D;
				OCE reader = new OCE(vectorData, options.OC);
				try
				{
					reader.IC();
					reader.VC(A, B, options);
				}
				catch (Exception aExc)
				{
					int aSize = UUD.F(vectorData);
					// ImGear errors pass through as they are, and any other exception becomes a
					// generic Error with a fixed message.
					if (aExc is ImGearException)
					{
						throw aExc;
					}
					ImGearException.ThrowError(ImGearErrorCodes.Error, YOE.B(6874));
				}
				int[] array;
				// Every channel gets 8 bits: RGB yields {8, 8, 8}, and every other color space
				// yields {8}.
				if (reader.L == ImGearColorSpaceIDs.RGB)
				{
					array = new int[3];
				}
				else
				{
					array = new int[1];
				}
				int i = 0;
				while (i < array.Length)
				{
					array[i++] = 8;
				}
				imGearVectPage = new ImGearVectPage(reader.J, reader.K, new ImGearColorSpace(reader.L), array);
				imGearVectPage.CB.A = vectorData;
				if (reader.L == ImGearColorSpaceIDs.Indexed)
				{
					// The palette always has 256 slots, and Array.Copy throws if reader.IB holds
					// more entries than that.
					imGearVectPage.DIB.Palette = new ImGearRGBQuad[256];
					Array.Copy(reader.IB, imGearVectPage.DIB.Palette, reader.IB.Length);
				}
			}
			return imGearVectPage;
		}

		private ImGearDocument LoadDocument(FH A, int B, int C, IW D, CY E)
		{
			ImGearDocument imGearDocument = new ImGearDocument();
			// A negative end index means load up to the page count that TN returns.
			if (C < 0)
			{
				C = this.TN(A, E);
			}
			// The stream seeks back to this position before each page, and the page index tells
			// LoadPage which page to read. For example, B = 0 and C = 3 loads pages 0, 1 and 2.
			long startPosition = A.PB;
			int i;
			for (i = B; i < C; i++)
			{
				try
				{
					long position = A.SB(startPosition, EZ.Begin);
					ImGearPage imGearPage = this.LoadPage(A, i, D, E);
					if (imGearPage != null)
					{
						imGearDocument.Pages.Add(imGearPage);
					}
				}
				catch (Exception)
				{
					// The first page that throws ends the loop, and the pages loaded so far are
					// returned without an error.
					break;
				}
			}
			return imGearDocument;
		}

		private void SavePage(ImGearPage A, FH B, int C, ImGearCompressions D, ImGearSavingModes E, ImGearSaveOptions F, CY G)
		{
			ImGearLicense.E(true);
			if (A is ImGearVectPage)
			{
				ImGearVectPage imGearVectPage = (ImGearVectPage)A;
				IntPtr vectorData = imGearVectPage.VectorData.A;
				// A vector page whose native buffer pointer is zero writes nothing and raises no
				// error.
				if (vectorData != IntPtr.Zero)
				{
					OBE options = (OBE)G;
					RCE writer = new RCE(vectorData, A.DIB.Width);
					writer.IC();
					writer.ZG(B, C, options);
				}
			}
			else
			{
				// Any page that is not an ImGearVectPage is rejected with InvalidParameter.
				ImGearException.ThrowError(ImGearErrorCodes.InvalidParameter, YOE.B(14982));
			}
		}
	}
}
