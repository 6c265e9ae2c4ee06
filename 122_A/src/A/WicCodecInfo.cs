using System;
using System.Windows.Media;

namespace A
{
	class WicCodecInfo
	{
		//WIC traits

		//The order of these definitions are important. Some sort of priority
		//has been defined for Image Formats as there are multiple representations 
		//available that map to an imgear type. 
		protected WicPixelTrait[] WhitelistedWicTraits;

		//blacklist certain[not all] wic traits. 
		protected WicFormatRedirect[] BlacklistedWicTraits;

		//constructor 
		public WicCodecInfo()
		{
			// Lookups scan this table from the last entry to the first, so when two pixel formats
			// share a gear type the later entry wins a type-to-format lookup; BlackWhite and
			// Indexed1 both map to UGF.A and Indexed1 is returned, Bgr24 and Rgb24 both map to
			// UGF.J and Rgb24 is returned.
			WicPixelTrait[] wTraits = 
				{
					new WicPixelTrait (PixelFormats.BlackWhite,UGF.A),
					new WicPixelTrait (PixelFormats.BlackWhite,UGF.E),
					new WicPixelTrait (PixelFormats.Gray8,UGF.H),
					new WicPixelTrait (PixelFormats.Gray16,UGF.I),
					new WicPixelTrait (PixelFormats.Bgr24,UGF.J),
					new WicPixelTrait (PixelFormats.Rgb24,UGF.J),
					new WicPixelTrait (PixelFormats.Bgra32,UGF.L),
					new WicPixelTrait (PixelFormats.Pbgra32,UGF.N),
					new WicPixelTrait (PixelFormats.Rgb48,UGF.K),
					new WicPixelTrait (PixelFormats.Rgba64,UGF.M),
					new WicPixelTrait (PixelFormats.Prgba64,UGF.O),
					new WicPixelTrait (PixelFormats.Cmyk32,UGF.P),
					new WicPixelTrait (PixelFormats.Indexed1,UGF.A),
					new WicPixelTrait (PixelFormats.Indexed2,UGF.B),
					new WicPixelTrait (PixelFormats.Indexed4,UGF.C),
					new WicPixelTrait (PixelFormats.Indexed8,UGF.D),
					new WicPixelTrait(PixelFormats.Gray2, UGF.F),
					new WicPixelTrait(PixelFormats.Gray4, UGF.G)
				};

			this.WhitelistedWicTraits = wTraits;

			//blacklisted wic traits
			WicFormatRedirect[] bwTraits = 
				{
					new WicFormatRedirect (PixelFormats.Bgr555, PixelFormats.Rgb24),
					new WicFormatRedirect (PixelFormats.Bgr565, PixelFormats.Rgb24),
					new WicFormatRedirect (PixelFormats.Bgr32,  PixelFormats.Rgb24),
					new WicFormatRedirect (PixelFormats.Bgr101010, PixelFormats.Rgb48),
					new WicFormatRedirect (PixelFormats.Rgb128Float, PixelFormats.Rgb48),
					new WicFormatRedirect (PixelFormats.Gray32Float, PixelFormats.Gray16),
					new WicFormatRedirect (PixelFormats.Rgba128Float, PixelFormats.Rgba64),
					new WicFormatRedirect (PixelFormats.Prgba128Float, PixelFormats.Prgba64)
				};

			this.BlacklistedWicTraits = bwTraits;
		}

		public bool IsSupported(PixelFormat afmt)
		{
			// True when the format resolves to a gear type, either through the whitelist or
			// through the bit-depth fallbacks in Find.
			return TGF.E(null, Find(afmt));
		}
		/// <summary>	
		/// API to get corrseponding pixformat type
		/// </summary>
		/// <param name="afmt"></param>
		/// <returns></returns>

		//map that represents an imgear pixelformat to a wic pixelformat. 
		internal PixelFormat FindWpfPixelFormat(PixelFormat afmt)
		{
			// does this format exist ? 
			if (IsSupported(afmt))
				return afmt;

			//lets locate this format in the black list of pixel formats. 
			int i = BlacklistedWicTraits.Length;
			// Scans from the last entry; every FromFormat is distinct, so the order does not
			// change the result.
			while (i-- > 0)
			{
				if (afmt == BlacklistedWicTraits[i].FromFormat)
				{
					return BlacklistedWicTraits[i].ToFormat;
				}
			}

			//if reached here then its an unknown condition. 
			ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.KIERR_UNSUPPORTED_PIXELTYPE,
				string.Format(VHF.B(4516)));

			// Reached only if ThrowError returns without throwing; Default is the same "not found"
			// value the private Find uses.
			return PixelFormats.Default;
		}
		/// <summary>
		/// will attempt to find a pixel format that works best with a given imgear type. 
		/// will attemp to identify an off-format which means that we will want to decrease 
		/// bpp from the actual wic pixelformat to a pixel type that can be sent to wic codec 
		/// to decode native contents. 
		/// </summary>
		/// <param name="gearType"></param>
		/// <returns></returns>
		internal TGF FindImGearType(TGF gearType)
		{
			TGF imtype = gearType;

			// is a off format requested ? does this fmt exist 
			// in the known whitelist configuration we have for 
			// wic pixelformats
			if (((int)imtype.A & 1024) != 0)
			{

				//think about a default fmt to be used if not explicitly stated. 
				TGF tfmt = UGF.R;

				// A request matching UGF.R's A takes UGF.R's depth outright instead of being
				// clamped.
				if (tfmt.A == imtype.A)
				{
					imtype.B = tfmt.B;
				}
				else
				{
					//something wrong with the request as we cannot have anything 
					// other than an off format with unknown bpp. 
					if (1024 == (int)imtype.A)
					{
						ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.KIERR_UNSUPPORTED_PIXELTYPE,
							string.Format(VHF.B(4621)));

					}

					// Stays 0 when no whitelisted type has the requested A, which clamps the
					// request to B = 0.
					int maxbpp = 0;

					//short cut code. 
					int i = WhitelistedWicTraits.Length;
					while (i-- > 0)
					{
						if ((int)imtype.A == (int)WhitelistedWicTraits[i].GearType.A)
						{
							maxbpp = System.Math.Max(maxbpp, WhitelistedWicTraits[i].GearType.B);
						}
					}

					//request should only be thought of as a max bpp requested. 
					imtype.B = System.Math.Min(maxbpp, imtype.B);
				}
			}

			//if there is a failure case then throw an exception. 
			if (Find(imtype) == PixelFormats.Default)
			{
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.KIERR_UNSUPPORTED_PIXELTYPE,
					string.Format(VHF.B(4692)));

			}

			return imtype;
		}


		/// <summary>
		/// API to get Imgear corresponding type
		/// </summary>
		/// <param name="pixelFormat"></param>
		/// <returns></returns>
		public TGF FindImGearType(PixelFormat pixelFormat)
		{
			TGF imtype = Find(pixelFormat);

			// Find returns null for an unknown format; this reports it instead of passing null on.
			if (TGF.D(imtype, null))
			{
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.KIERR_UNSUPPORTED_PIXELTYPE,
					string.Format(VHF.B(4785)));
			}
			return imtype;
		}

		//API to get corrseponding gear bitmap>pixformat type
		public PixelFormat FindWpfPixelFormat(TGF pixelFormat)
		{
			PixelFormat pixFmt = Find(pixelFormat);

			if (pixFmt == PixelFormats.Default)
			{
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.KIERR_UNSUPPORTED_PIXELTYPE,
					string.Format(VHF.B(4785)));
			}
			return pixFmt;
		}

		//simple helper to get as much data as we can to calculate
		//converted buffer for a given wpf gear pixel pixelformat buffer.
		public System.Collections.ArrayList Convert()
		{
			int nEntries = this.WhitelistedWicTraits.Length;

			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

			int i = nEntries;

			while (i-- > 0)
			{
				TGF gt = WhitelistedWicTraits[i].GearType;

				// One entry per whitelisted type, built in reverse table order; the second
				// argument is C times B.
				int s = arrayList.Add(new SS(gt.A, (gt.C * gt.B), 0, null));
			}

			return arrayList;
		}

		//helpers to create a more comprised bit wise comparision
		//find wic pixel trait for a given imgear type. this will be helpful
		//by populating WicPixelFormat objects in the collection for a given session.
		private TGF Find(PixelFormat pfmt)
		{
			int c = this.WhitelistedWicTraits.Length;

			// Scans from the end, so for a pixel format listed twice the later entry would win;
			// each format appears once.
			while (c-- > 0)
			{
				if (pfmt == this.WhitelistedWicTraits[c].WicFormat)
				{
					return this.WhitelistedWicTraits[c].GearType;
				}
			}

			//Hacks for HD format
			//special case - identify formats by means of a bpp[not so optimal]
			// can make this even slick by providing wildcard fmts support as well.
			if (pfmt.BitsPerPixel == 40)
			{
				// this is the format with Hd image data. 
				return UGF.R;
			}
			else if (pfmt.BitsPerPixel == 80)
			{
				// return this format before we break things downstream
				return UGF.S;
			}
			else if (pfmt.BitsPerPixel == 64)
			{
				// default format to be returned. we cant anything there so 
				//return 16 bits per channel format that maps perfectly to 
				//Imgear custom Rx_.
				return UGF.Q;
			}

			// Null means unsupported; callers test for it through TGF.E and TGF.D.
			return null;
		}

		//find supported wic pixelformat for a given imgear type. 
		private PixelFormat Find(TGF gearTy)
		{
			int c = this.WhitelistedWicTraits.Length;

			while (c-- > 0)
			{
				// Compares with TGF.D, the same comparison used for the null check in
				// FindImGearType.
				if (TGF.D(gearTy, this.WhitelistedWicTraits[c].GearType))
				{
					return this.WhitelistedWicTraits[c].WicFormat;
				}
			}
			return PixelFormats.Default;
		}


		//helpers to comprise preferred list of pixel formats. 
		//uses an attribute of priority[read sequence]
		protected struct WicPixelTrait
		{
			//wic pixelformat descriptor
			internal PixelFormat WicFormat;
			//imgear pixel trait descriptor
			internal TGF GearType;

			internal WicPixelTrait(PixelFormat afmt, TGF atype)
			{
				WicFormat = afmt;
				GearType = atype;
			}
		}

		//helpers to comprise black listed pixel formats
		//resolves imgear type usage with wic formats with an off format bpc
		//for bpp[same as gear type] in the destination pixel format.
		protected struct WicFormatRedirect
		{
			// Format from which we are converting
			internal PixelFormat FromFormat;
			// Format which we want
			internal PixelFormat ToFormat;

			internal WicFormatRedirect(PixelFormat thiswicFmt, PixelFormat thatwFmt)
			{
				FromFormat = thiswicFmt;
				ToFormat = thatwFmt;
			}
		}
	}
}
