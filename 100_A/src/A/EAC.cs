/*
 * Decodes JPEG-compressed TIFF strips into an image, using a JPEG header built from the TIFF tags
 * and handed to PZB.Z. The constructor keeps the target image and builds that header once through
 * KB. When the file lists more than one strip, it also allocates a buffer sized to one strip. W is
 * then called once per strip. The first strip decodes straight into the image, while later strips
 * decode into the buffer and are copied to their row. KB seeks to table offsets named by tags, so
 * it moves the stream position.
 */
using System;
using ImageGear.Formats.TIF;
using AYB = A.PZB.AYB;
using ImageGear.Core;
using ImageGear.Formats;


namespace A
{

	internal class EAC : BAC
	{
		private SK image;

		private GTB.WSB tiffInfo;

		private SK stripBuffer;

		private PZB.HZB header;

		public EAC(ImGearDIB dib, GTB.WSB info, FH stream)
		{
			image = (SK)dib;
			tiffInfo = info;
			header = KB(stream, info);
			if (tiffInfo.GH.Length > 1)
			{
				// The buffer is info.K wide and info.SH rows tall, which is one strip's worth of
				// rows.
				stripBuffer = new SK(info.K, info.SH, dib.ColorSpace, dib.ChannelDepths, true);
			}
		}

		public override int W(FH stream, int startRow, int rowCount)
		{
			// Clamps the last strip to the rows left in the image; for example, with height 100,
			// SH 16 and startRow 96, rows is 4.
			int rows = Math.Min(tiffInfo.SH, image.Height - startRow);
			if (rows == 0)
			{
				// Returning startRow unchanged tells the caller no rows were consumed.
				return startRow;
			}
			if (startRow > 0)
			{
				PZB.Z(stripBuffer, stream, header);
				ImGearArrayRef stripRaster = stripBuffer.GetRaster(0);
				byte[] stripBytes = (byte[])(object)stripRaster.Content;
				ImGearArrayRef imageRaster = image.GetRaster(startRow);
				byte[] imageBytes = (byte[])(object)imageRaster.Content;
				// Uses image.P() as the byte size of a row and copies rows of them from the start
				// of the buffer to the raster offset of startRow.
				int length = image.P() * rows;
				Array.Copy(stripBytes, 0, imageBytes, imageRaster.Offset, length);
			}
			else
			{
				byte[] prefix = new byte[8]
				{
					228,
					157,
					7,
					0,
					228,
					157,
					7,
					0
				};
				// The next eight bytes are compared with the prefix. If any byte differs, the
				// stream steps back by the prefix length, so the decoder reads from where this
				// strip began.
				byte[] read = stream.PC(prefix.Length);
				bool matches = true;
				for (int i = 0; i < prefix.Length; i++)
				{
					matches &= prefix[i] == read[i];
				}
				if (!matches)
				{
					stream.SB((long)(-prefix.Length), EZ.B);
				}
				PZB.Z(image, stream, header);
			}
			// Returns the first row of the next strip.
			return startRow + rows;
		}

		/// <summary>
		/// Builds the header from tags. B and D stay null when their tags are absent. C is always
		/// created, and its table slots are filled only from tags that are present.
		/// </summary>
		public PZB.HZB KB(FH stream, GTB.WSB info)
		{
			PZB.HZB result = new PZB.HZB();
			PZB.GYB[] components = new PZB.GYB[tiffInfo.QH];
			// Stays 1 by 1 when the subsampling tag is missing or has fewer than two values.
			int horizontalSubsampling = 1;
			int verticalSubsampling = 1;
			ImGearMetadataLeaf leaf = tiffInfo.EP(ImGearTIFTagIDs.YCBCR_SUBSAMPLING);
			if (leaf != null)
			{
				int[] subsampling = GTB.HAB(leaf.Data);
				if (subsampling != null && subsampling.Length >= 2)
				{
					horizontalSubsampling = subsampling[0];
					verticalSubsampling = subsampling[1];
				}
			}
			for (int i = 0; i < tiffInfo.QH; i++)
			{
				components[i].A = (byte)(i + 1);
				// Only the first component takes the tag's subsampling; every other component gets
				// 1 by 1.
				if (i == 0)
				{
					components[i].B = PZB.OYB.NYB.K(horizontalSubsampling, verticalSubsampling);
				}
				else
				{
					components[i].B = PZB.OYB.NYB.K(1, 1);
				}
				components[i].C = (byte)i;
			}
			result.A = new PZB.HYB(AYB.G, 0, (byte)tiffInfo.JE[0], (ushort)tiffInfo.L, (ushort)tiffInfo.K, components);
			leaf = tiffInfo.EP(ImGearTIFTagIDs.JPEGQTABLES);
			if (leaf != null)
			{
				int[] offsets = GTB.HAB(leaf.Data);
				if (offsets != null)
				{
					result.B = new PZB.LYB(AYB.L, 0);
					for (int j = 0; j < offsets.Length; j++)
					{
						// Each table is 64 values read with stream.UB from its tag offset, and its
						// position j in the tag becomes its table id.
						int[] table = new int[64];
						stream.SB((long)offsets[j], EZ.A);
						for (int k = 0; k < 64; k++)
						{
							table[k] = stream.UB();
						}
						result.B.V[j] = new PZB.LYB.MYB((byte)j, table);
					}
				}
			}
			int[] dcOffsets = null;
			int[] acOffsets = null;
			PZB.KYB.JYB[] dcTables = null;
			PZB.KYB.JYB[] acTables = null;
			leaf = tiffInfo.EP(ImGearTIFTagIDs.JPEGDCTABLES);
			if (leaf != null)
			{
				dcOffsets = GTB.HAB(leaf.Data);
				if (dcOffsets != null)
				{
					dcTables = ReadHuffmanTables(stream, dcOffsets, 0);
				}
			}
			leaf = tiffInfo.EP(ImGearTIFTagIDs.JPEGACTABLES);
			if (leaf != null)
			{
				acOffsets = GTB.HAB(leaf.Data);
				if (acOffsets != null)
				{
					acTables = ReadHuffmanTables(stream, acOffsets, 1);
				}
			}
			result.C = new PZB.KYB(AYB.H, 0);
			if (dcTables != null)
			{
				// Copies no more tables than C.Q holds, so extra tables in the tag are dropped;
				// the AC copy below works the same way.
				Array.Copy(dcTables, result.C.Q, Math.Min(dcTables.Length, result.C.Q.Length));
			}
			if (acTables != null)
			{
				Array.Copy(acTables, result.C.R, Math.Min(acTables.Length, result.C.R.Length));
			}
			leaf = tiffInfo.EP(ImGearTIFTagIDs.JPEGRestartInterval);
			if (leaf != null)
			{
				int restartInterval = GTB.FAB(leaf);
				result.D = new PZB.PYB(AYB.M, 0, (ushort)restartInterval);
			}
			int componentCount = tiffInfo.QH;
			PZB.OYB.NYB[] scanComponents = new PZB.OYB.NYB[componentCount];
			for (int l = 0; l < componentCount; l++)
			{
				scanComponents[l] = new PZB.OYB.NYB();
				scanComponents[l].A = (byte)(l + 1);
				scanComponents[l].B = PZB.OYB.NYB.K(l, l);
			}
			result.E = new PZB.OYB(AYB.K, 0);
			result.E.G = (byte)componentCount;
			result.E.H = scanComponents;
			result.E.Y = 63;
			return result;
		}

		/// <summary>
		/// Seeks to each offset, reads a table with PZB.RD using tableClass and the loop index as
		/// its id, then calls U on it. KB passes 0 for the DC tag and 1 for the AC tag.
		/// </summary>
		private PZB.KYB.JYB[] ReadHuffmanTables(FH stream, int[] offsets, byte tableClass)
		{
			PZB.KYB.JYB[] tables = new PZB.KYB.JYB[offsets.Length];
			for (int i = 0; i < offsets.Length; i++)
			{
				stream.SB((long)offsets[i], EZ.A);
				tables[i] = PZB.RD(stream, tableClass, i);
				tables[i].U();
			}
			return tables;
		}
	}

}
