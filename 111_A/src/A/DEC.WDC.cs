/*
 * Computes a start offset for each frame. X runs a VDC over the stream through PP and HS. It then
 * gives frame x the offset CS.J + x·CS.C·CS.D·CS.A·CS.I/8 and stores the result in B.
 */
using UU = A.FH;
using JK = A.JY;
using DK = A.DY;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	internal partial class DEC
	{
		private class WDC : JK
		{
			private UU stream;
			public WDC(UU stream)
			{
				this.stream = stream;
			}

			public void P()
			{
				A = new ImageGear.Core.ImGearMetadataTree(
						ImGearMetadataFormats.DICOM, 48
						);
			}
			public void X(DicomFormat.DicomSaveOptions options)
			{
				int[] B_new = new int[1];
				DEC.VDC Z = new VDC(stream);
				Z.DK = options;
				Z.PP();
				Z.HS();

				B_new = new int[(long)Z.CS.L];
				for (int x = 0; x < B_new.Length; x++)
				{
					// For example, with C = D = 512, A = 1 and I = 16, consecutive frames lie
					// 524288 apart.
					B_new[x] = (int)(Z.CS.J + ((long)x) * Z.CS.C * Z.CS.D * Z.CS.A * Z.CS.I / 8);
				}

				B = B_new;
			}
		}
	}
}
