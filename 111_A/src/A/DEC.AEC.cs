using UU = A.FH;
using ImageGear.Core;
using ImageGear.Formats.DICOM;

namespace A
{
	internal partial class DEC
	{
		internal partial class AEC
		{
			private ImageGear.Core.ImGearMetadataTree A = null;
			private UU B;
			private DEC.RDC C;
			private DEC.SDC D;
			private DEC.TDC E;

			public AEC(
				UU stream,
				DEC.RDC header,
				DEC.SDC dataSet,
				DEC.TDC pixelData)
			{
				this.B = stream;
				this.C = header;
				this.D = dataSet;
				this.E = pixelData;
			}

			public DEC.TDC F
			{
				get
				{
					return this.E;
				}
			}

			public DEC.SDC G
			{
				get
				{
					return this.D;
				}
			}

			public ImageGear.Core.ImGearMetadataTree H
			{
				get
				{
					return this.A;
				}
			}

			public void I(uint value)
			{
				ImGearMetadataNode n =
				   this.A.Children.LookUp(7);
				if (n != null)
				{
					if (n is ImageGear.Core.ImGearMetadataTree)
					{
						ImageGear.Core.ImGearMetadataTree tree =
							(ImGearMetadataTree)n;
						n =
							tree.Children.LookUp(0x00280008);
						if (n != null)
						{
							if (n is ImageGear.Core.ImGearMetadataLeaf)
							{
								ImageGear.Core.ImGearMetadataLeaf leaf =
									(ImageGear.Core.ImGearMetadataLeaf)n;
								object boxed = (object)value;
								// Only a leaf whose native type is a DICOM value representation is
								// written. The existing element's representation, the boxed new
								// value and C.J go to a QDC writer over B, and Z performs the
								// write.
								if (leaf.NativeType is
									ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations)
								{
									QDC writer = new QDC(
										B,
										0x00280008,
										(ImageGear.Formats.DICOM.
										ImGearDICOMValueRepresentations)leaf.NativeType,
										boxed,
										this.C.J);
									writer.Z();
								}
							}
						}
					}
				}
			}


		}
	}
}
