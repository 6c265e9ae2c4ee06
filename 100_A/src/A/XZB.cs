/*
 * Decodes two-color run-length coded rows into the WY target, reading bit by bit through a cursor
 * that every reader shares. L, M, O and P handle 1D-only, 2D-only, 1D-then-2D and per-row-tagged
 * data, and N reads raw bits. Each of them starts with Begin. A row is a change list: element 0 is
 * one past the last used slot, and the elements from 1 are the positions where the color flips,
 * starting white and ending with width sentinels. Each finished row is the reference for the next
 * 2D row.
 */
using ImageGear.Core;
using ImageGear.Formats;
using System;
using System.IO;

namespace A
{
	internal class XZB : UJ
	{
		/// <summary>
		/// Names for ReadModeCode results. DecodeRow2D switches on the raw numbers, so 3 to 5 and 7
		/// to 9 are the left and right vertical offsets and 6 is Vertical0.
		/// </summary>
		private enum ModeCode
		{
			Skip = 10,
			Pass = 12,
			Horizontal = 11,
			Vertical0 = 6,
			VerticalRight1 = 7,
			VerticalRight2 = 8,
			VerticalRight3 = 9,
			VerticalLeft1 = 5,
			VerticalLeft2 = 4,
			VerticalLeft3 = 3,
			EndOfLine1D = 16,
			EndOfLine = 14,
			Invalid = 15,
			EndOfLine2D = 17
		}

		/// <summary>
		/// The run readers return these negative codes instead of a length, so a below-zero test
		/// separates them from runs. The Entry values mark the same cases inside the IAC tables.
		/// </summary>
		private const short EolCode = -120;

		private const short InvalidCode = -121;

		private const short EolEntry = 120;

		private const short InvalidEntry = 121;

		/// <summary>
		/// When set, ReadByte maps every byte through VJ.A before its bits are used.
		/// </summary>
		private bool reverseBits;

		/// <summary>
		/// When set, L, M and P store each row after X swaps its starting color.
		/// </summary>
		private bool invertColors;

		private FH stream;

		private int byteCount;

		private byte currentByte;

		/// <summary>
		/// bitPosition counts the bits of currentByte already used, most significant first. A value
		/// of 0 means the next read fetches a new byte, so a value reaching 8 wraps to 0.
		/// </summary>
		private byte bitPosition;

		private long startPosition;

		public XZB(bool reverseBits, bool invertColors)
		{
			this.reverseBits = reverseBits;
			this.invertColors = invertColors;
		}

		/// <summary>
		/// Consumes a following end-of-line only if one is there. Bits up to and including the next
		/// 1 are counted on top of zeroCount, and a total below 12 restores the cursor and seeks
		/// the stream back. With 0, the bits 000000000001 are eaten, while 0001 leaves everything
		/// in place.
		/// </summary>
		private void SkipEolIfPresent(int zeroCount)
		{
			byte savedPosition = this.bitPosition;
			byte savedByte = this.currentByte;
			int bytesRead = 0;
			if (this.bitPosition == 0)
			{
				this.bitPosition = 8;
			}
			while (true)
			{
				if (this.bitPosition >= 8)
				{
					this.ReadByte();
					bytesRead++;
					this.bitPosition = 0;
					continue;
				}
				zeroCount++;
				this.bitPosition++;
				if ((this.currentByte & 1 << 7 - (this.bitPosition - 1)) != 0)
				{
					break;
				}
			}
			if (this.bitPosition > 7)
			{
				this.bitPosition = 0;
			}
			if (zeroCount < 12)
			{
				this.bitPosition = savedPosition;
				this.currentByte = savedByte;
				if (bytesRead != 0)
				{
					this.stream.SB((long)(-bytesRead), EZ.B);
				}
			}
		}

		/// <summary>
		/// Discards bits up to and including the first 1 that ends a count of at least 12 bits; an
		/// earlier 1 resets the count. zeroCount credits bits already consumed: with 8, a 1 from
		/// the fourth bit on ends it, and with 12 the very next 1 does.
		/// </summary>
		private void SkipToEol(int zeroCount)
		{
			if (this.bitPosition == 0)
			{
				this.bitPosition = 8;
			}
			while (true)
			{
				if (this.bitPosition >= 8)
				{
					this.ReadByte();
					this.bitPosition = 0;
					continue;
				}
				zeroCount++;
				this.bitPosition++;
				if ((this.currentByte & 1 << 7 - (this.bitPosition - 1)) != 0)
				{
					if (zeroCount < 12)
					{
						zeroCount = 0;
						continue;
					}
					break;
				}
			}
			if (this.bitPosition > 7)
			{
				this.bitPosition = 0;
			}
		}

		private void SkipLeadingEol(bool byteAligned, bool leadingEol)
		{
			if (!byteAligned)
			{
				if (leadingEol)
				{
					this.SkipToEol(0);
				}
			}
		}

		/// <summary>
		/// Decodes one row of alternating runs, starting white, and stores each running position,
		/// clamped to width, from runs[1]. Width 10 with runs 3, 4, 3 stores 3, 7, 10; TerminateRow
		/// then adds two 10s and sets runs[0] to 6. Afterwards byte-aligned data drops the rest of
		/// the byte, and other data consumes one end-of-line if present. noEol skips both and turns
		/// any EOL or invalid code into an error.
		/// </summary>
		private void DecodeRow1D(int[] runs, int width, bool byteAligned, bool firstRow, bool noEol)
		{
			int position = 0;
			int code;
			bool white = true;
			int index = 1;
			bool aborted = false;
			do
			{
				if (white)
				{
					code = this.ReadWhiteCode();
				}
				else
				{
					code = this.ReadBlackCode();
				}
				if (code == InvalidCode)
				{
					if (noEol)
					{
						ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, KBC.B(32933));
						return;
					}
					// Invalid data at the very start of the first row, once bytes have been read,
					// is skipped: the current byte is reread from its first bit and everything up
					// to the next 1 is dropped.
					if (position == 0 && firstRow && this.HasAdvanced())
					{
						this.stream.SB(-1L, EZ.B);
						this.bitPosition = 0;
						this.SkipToEol(12);
						code = this.ReadWhiteCode();
					}
					else
					{
						this.TerminateRow(runs, index, width, true);
						aborted = true;
						break;
					}
				}
				else if (code == EolCode)
				{
					if (noEol)
					{
						ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, KBC.B(32933));
						return;
					}
					// A leading EOL on the first row is skipped and the row restarts with a white
					// run. An EOL anywhere else ends the row where it stands.
					if (position == 0 && firstRow)
					{
						this.SkipToEol(8);
						code = this.ReadWhiteCode();
					}
					else
					{
						if (!byteAligned)
						{
							this.SkipToEol(8);
							this.TerminateRow(runs, index, width, true);
							return;
						}
						this.bitPosition = 0;
						this.TerminateRow(runs, index, width, true);
						return;
					}
				}
				position += code;
				if (position > width)
				{
					position = width;
				}
				runs[index++] = position;
				white = !white;
			}
			while (position < width);
			if (!aborted)
			{
				this.TerminateRow(runs, index, width, false);
			}
			if (noEol)
			{
				return;
			}
			if (byteAligned)
			{
				this.bitPosition = 0;
				return;
			}
			this.SkipEolIfPresent(0);
		}

		/// <summary>
		/// Decodes 1D rows into rows from startRow on. An end of stream or an ImGearException
		/// becomes a warning: row steps back by one, not below 0, and every row from there up to
		/// rows is set to WN.M(width). M, O and P recover the same way.
		/// </summary>
		public void L(FH source, int byteCount, ImGearDIB dib, int rows, int startRow, bool byteAligned, bool leadingEol, bool noEol)
		{
			WY target = (WY)(object)dib;
			int[] runs = WN.V(dib.Width);
			int[] inverted = null;
			if (this.invertColors)
			{
				inverted = WN.V(dib.Width);
			}
			this.Begin(source, byteCount);
			this.SkipLeadingEol(byteAligned, leadingEol);
			int row = 0;
			try
			{
				for (row = 0; row < rows; row++)
				{
					this.DecodeRow1D(runs, dib.Width, byteAligned, row == 0, noEol);
					if (this.invertColors)
					{
						XZB.X(runs, inverted);
						target.F[row + startRow] = WN.T(inverted, dib.Width);
					}
					else
					{
						target.F[row + startRow] = WN.T(runs, dib.Width);
					}
				}
			}
			catch (EndOfStreamException)
			{
				row = Math.Max(0, row - 1);
				ImGearWarning.D(ImGearErrorCodes.IG_ERROR_UNEXPECTED_E_O_F, KBC.B(32976));
			}
			catch (ImGearException ex)
			{
				row = Math.Max(0, row - 1);
				ImGearWarning.D(ex.ErrorCode, ex.Message);
			}
			while (row < rows)
			{
				target.F[row + startRow] = WN.M(dib.Width);
				row++;
			}
		}

		private bool HasAdvanced()
		{
			return this.stream.PB > this.startPosition;
		}

		private void Begin(FH source, int byteCount)
		{
			this.stream = source;
			this.byteCount = byteCount;
			this.startPosition = source.PB;
			this.currentByte = 0;
			this.bitPosition = 0;
		}

		private void ReadByte()
		{
			if (this.reverseBits)
			{
				this.currentByte = VJ.A[(int)this.stream.UB()];
				return;
			}
			this.currentByte = this.stream.UB();
		}

		public void M(FH source, int byteCount, ImGearDIB dib, int rows, int startRow)
		{
			WY target = (WY)(object)dib;
			int[] runs = WN.V(dib.Width);
			int[] reference = WN.V(dib.Width);
			int[] inverted = null;
			if (this.invertColors)
			{
				inverted = WN.V(dib.Width);
			}
			// Every change in the starting reference is width, so the first row is coded against a
			// row with no changes.
			reference[0] = 8;
			reference[1] = reference[2] = reference[3] = dib.Width;
			this.Begin(source, byteCount);
			int row = 0;
			try
			{
				bool skipEol;
				for (row = 0; row < rows; row++)
				{
					skipEol = false;
					this.DecodeRow2D(runs, reference, dib.Width, ref skipEol);
					// Copying runs[0] elements also carries the count slot and the width sentinels
					// into reference.
					Array.Copy(runs, 0, reference, 0, runs[0]);
					if (this.invertColors)
					{
						XZB.X(runs, inverted);
						target.F[row + startRow] = WN.T(inverted, dib.Width);
					}
					else
					{
						target.F[row + startRow] = WN.T(runs, dib.Width);
					}
				}
			}
			catch (EndOfStreamException)
			{
				row = Math.Max(0, row - 1);
				ImGearWarning.D(ImGearErrorCodes.IG_ERROR_UNEXPECTED_E_O_F, KBC.B(32976));
			}
			catch (ImGearException ex)
			{
				row = Math.Max(0, row - 1);
				ImGearWarning.D(ex.ErrorCode, ex.Message);
			}
			while (row < rows)
			{
				target.F[row + startRow] = WN.M(dib.Width);
				row++;
			}
		}

		/// <summary>
		/// Reads raw rows of ceil(width / 8) bytes each, flips every bit with 255 ^, and lets WN.R
		/// turn them into runs. The buffer is padded to a 32-bit multiple: width 100 gives 13 bytes
		/// per row and a stride of (131 &amp; -32) / 8 = 16, with the last 3 bytes staying zero.
		/// Read errors are not caught here.
		/// </summary>
		public void N(FH source, int byteCount, ImGearDIB dib, int rows, int startRow)
		{
			WY target = (WY)(object)dib;
			int[] runs = WN.O(dib.Width);
			this.Begin(source, byteCount);
			long stride = (dib.Width + 31L & -32L) / 8L;
			int bytesPerRow;
			if (dib.Width % 8 == 0)
			{
				bytesPerRow = dib.Width / 8;
			}
			else
			{
				bytesPerRow = dib.Width / 8 + 1;
			}
			byte[] line = new byte[stride];
			if (bytesPerRow > 0)
			{
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < bytesPerRow; j++)
					{
						this.ReadByte();
						line[j] = (byte)(255 ^ this.currentByte);
					}
					WN.R(line, 0, runs, dib.Width);
					target.F[i + startRow] = WN.P(runs);
				}
			}
		}

		/// <summary>
		/// Skips a leading end-of-line, consumes one bit untested, decodes the first row 1D,
		/// consumes one more bit, and then decodes the remaining rows 2D. The first row is decoded
		/// outside the try block, so its errors reach the caller.
		/// </summary>
		public void O(FH source, int byteCount, ImGearDIB dib, int rows, int startRow)
		{
			WY target = (WY)(object)dib;
			int[] runs = WN.V(dib.Width);
			int[] reference = WN.V(dib.Width);
			this.Begin(source, byteCount);
			this.SkipLeadingEol(false, true);
			if (this.bitPosition == 0)
			{
				this.ReadByte();
			}
			this.bitPosition += 1;
			if (this.bitPosition == 8)
			{
				this.bitPosition = 0;
			}
			runs[0] = 8;
			runs[1] = runs[2] = runs[3] = dib.Width;
			this.DecodeRow1D(runs, dib.Width, false, false, false);
			Array.Copy(runs, 0, reference, 0, runs[0]);
			target.F[startRow] = WN.T(runs, dib.Width);
			if (this.bitPosition == 0)
			{
				this.ReadByte();
			}
			this.bitPosition += 1;
			if (this.bitPosition == 8)
			{
				this.bitPosition = 0;
			}
			int row = 0;
			bool skipEol;
			try
			{
				row = 1;
				while (row < rows)
				{
					skipEol = false;
					this.DecodeRow2D(runs, reference, dib.Width, ref skipEol);
					Array.Copy(runs, 0, reference, 0, runs[0]);
					target.F[row + startRow] = WN.T(runs, dib.Width);
					row++;
				}
			}
			catch (EndOfStreamException)
			{
				row = Math.Max(0, row - 1);
				ImGearWarning.D(ImGearErrorCodes.IG_ERROR_UNEXPECTED_E_O_F, KBC.B(32976));
			}
			catch (ImGearException ex)
			{
				row = Math.Max(0, row - 1);
				ImGearWarning.D(ex.ErrorCode, ex.Message);
			}
			while (row < rows)
			{
				target.F[row + startRow] = WN.M(dib.Width);
				row++;
			}
		}

		/// <summary>
		/// Writes source to target with its starting color swapped: a leading zero-length white run
		/// is removed, otherwise one is inserted at index 1, and the count changes by one. For
		/// example, [6, 3, 7, 10, 10, 10] becomes [7, 0, 3, 7, 10, 10, 10], and the reverse also
		/// holds.
		/// </summary>
		public static void X(int[] source, int[] target)
		{
			int i;
			if (source[1] == 0)
			{
				target[0] = source[0] - 1;
				for (i = 1; i < target[0]; i++)
				{
					target[i] = source[i + 1];
				}
			}
			else
			{
				target[0] = source[0] + 1;
				target[1] = 0;
				for (i = 2; i < target[0]; i++)
				{
					target[i] = source[i - 1];
				}
			}
		}

		/// <summary>
		/// Appends width twice, or three times with extra, and stores the next free index in
		/// runs[0]. The reference scans in DecodeRow2D stop on these sentinels.
		/// </summary>
		private void TerminateRow(int[] runs, int index, int width, bool extra)
		{
			runs[index++] = width;
			runs[index++] = width;
			if (extra)
			{
				runs[index++] = width;
			}
			runs[0] = index;
		}

		/// <summary>
		/// Looks up IAC.D by bit position and byte. A negative entry means the code spans bytes, so
		/// the next byte is read and -entry picks the table row. Entries below 64 end the run and
		/// return the accumulated total; larger ones add their IAC.J length and loop. IAC.E gives
		/// the new bit position. An EOL moves past the code, while an invalid entry leaves the
		/// cursor where it is.
		/// </summary>
		private int ReadWhiteCode()
		{
			int total = 0;
			while (true)
			{
				if (this.bitPosition == 0)
				{
					this.ReadByte();
				}
				short entry = IAC.D[(int)this.bitPosition, (int)this.currentByte];
				while (entry < 0)
				{
					this.ReadByte();
					entry = IAC.D[-entry, (int)this.currentByte];
				}
				if (entry < EolEntry)
				{
					this.bitPosition = IAC.E[(int)entry, (int)this.bitPosition];
					if (entry < 64)
					{
						return total + entry;
					}
					total += IAC.J[(int)entry, 2];
				}
				else if (entry == EolEntry)
				{
					this.bitPosition = IAC.E[104, (int)this.bitPosition];
					return EolCode;
				}
				else if (entry == InvalidEntry)
				{
					return InvalidCode;
				}
			}
		}

		/// <summary>
		/// Uses the same scheme as ReadWhiteCode with the black tables IAC.B, IAC.C and IAC.K.
		/// </summary>
		private int ReadBlackCode()
		{
			int total = 0;
			while (true)
			{
				if (this.bitPosition == 0)
				{
					this.ReadByte();
				}
				short entry = IAC.B[(int)this.bitPosition, (int)this.currentByte];
				while (entry < 0)
				{
					this.ReadByte();
					entry = IAC.B[-entry, (int)this.currentByte];
				}
				if (entry < EolEntry)
				{
					this.bitPosition = IAC.C[(int)entry, (int)this.bitPosition];
					if (entry < 64)
					{
						return total + entry;
					}
					total += IAC.K[(int)entry, 2];
				}
				else if (entry == EolEntry)
				{
					this.bitPosition = IAC.C[104, (int)this.bitPosition];
					return EolCode;
				}
				else if (entry == InvalidEntry)
				{
					return InvalidCode;
				}
			}
		}

		/// <summary>
		/// An IAC.A entry holds the new bit position above its low 8 bits and the mode in them:
		/// 774, which is 3 × 256 + 6, leaves bitPosition 3 and returns mode 6.
		/// </summary>
		private int ReadModeCode()
		{
			if (this.bitPosition == 0 || this.bitPosition > 7)
			{
				this.ReadByte();
			}
			int entry = IAC.A[(int)this.bitPosition, (int)this.currentByte];
			this.bitPosition = (byte)(entry >> 8);
			return entry & 255;
		}

		/// <summary>
		/// Returns the reference change a vertical mode is measured from and moves refIndex past
		/// it. Rows start white, so odd indices hold changes to black. While white it takes the
		/// next odd-index entry and while black the next even one, skipping one entry on a parity
		/// mismatch. At position -1 it takes reference[refIndex] as is.
		/// </summary>
		private static int ReadChangingElement(int[] reference, ref int refIndex, int position, bool white)
		{
			if (position == -1)
			{
				return reference[refIndex++];
			}
			if (white)
			{
				if ((refIndex & 1) != 0)
				{
					return reference[refIndex++];
				}
				refIndex++;
				return reference[refIndex++];
			}
			if ((refIndex & 1) != 0)
			{
				refIndex++;
				return reference[refIndex++];
			}
			return reference[refIndex++];
		}

		/// <summary>
		/// Decodes one row against reference until position reaches width. Position -1 is the start
		/// before the first pixel, white is the current color, refIndex walks reference and
		/// outIndex is the next free slot. skipEol asks that an ending EOL be consumed, and it is
		/// cleared when that happens.
		/// </summary>
		private void DecodeRow2D(int[] runs, int[] reference, int width, ref bool skipEol)
		{
			int position = -1;
			bool white = true;
			int refIndex = 1;
			int outIndex = 1;
			int mode;
			do
			{
				mode = this.ReadModeCode();
				bool redispatch;
				do
				{
					redispatch = false;
					switch (mode)
					{
					case 3:
					case 4:
					case 5:
					{
						// Left modes find the same reference change without consuming it and
						// subtract 6 - mode, so mode 4 against a change at 40 gives 38. Landing
						// before the last recorded change ends the row with an extra sentinel.
						int savedIndex = refIndex;
						if (position == -1)
						{
							position = reference[refIndex];
						}
						else if (white)
						{
							if ((refIndex & 1) != 0)
							{
								position = reference[refIndex];
							}
							else
							{
								position = reference[++refIndex];
							}
						}
						else if ((refIndex & 1) != 0)
						{
							position = reference[++refIndex];
						}
						else
						{
							position = reference[refIndex];
						}
						position -= 6 - mode;
						refIndex = savedIndex;
						if (position < 0)
						{
							position = 0;
						}
						if (position < runs[outIndex - 1] && outIndex != 1)
						{
							this.TerminateRow(runs, outIndex, width, true);
							return;
						}
						white = !white;
						runs[outIndex++] = position;
						if (position == width)
						{
							this.TerminateRow(runs, outIndex, width, false);
							return;
						}
						// The width sentinels stop this scan only while position is below width,
						// which is why each case checks for width first.
						while (reference[refIndex] <= position)
						{
							refIndex++;
						}
						break;
					}
					case 6:
						position = XZB.ReadChangingElement(reference, ref refIndex, position, white);
						white = !white;
						runs[outIndex++] = position;
						if (position != width)
						{
							while (reference[refIndex] <= position)
							{
								refIndex++;
							}
						}
						break;
					case 7:
					case 8:
					case 9:
						position = XZB.ReadChangingElement(reference, ref refIndex, position, white);
						position += mode - 6;
						if (position > width)
						{
							position = width;
						}
						white = !white;
						runs[outIndex++] = position;
						if (position == width)
						{
							this.TerminateRow(runs, outIndex, width, false);
							return;
						}
						while (reference[refIndex] <= position)
						{
							refIndex++;
						}
						break;
					case 10:
						break;
					// Reads two explicit runs in current-color order; the color is not toggled
					// because two runs restore it. From 10, white 5 and black 3 record 15 and 18;
					// if the first run reaches width, only the clamped end is recorded. The next
					// mode, ignoring Skip codes, is then fetched and redispatched.
					case 11:
					{
						int firstRun;
						int secondRun;
						if (white)
						{
							firstRun = this.ReadWhiteCode();
							secondRun = this.ReadBlackCode();
						}
						else
						{
							firstRun = this.ReadBlackCode();
							secondRun = this.ReadWhiteCode();
						}
						if (firstRun < 0 || secondRun < 0)
						{
							this.TerminateRow(runs, outIndex, width, true);
							return;
						}
						if (position < 0)
						{
							position = 0;
						}
						position += firstRun;
						if (position > width)
						{
							position = width;
						}
						else
						{
							runs[outIndex++] = position;
							position += secondRun;
							if (position > width)
							{
								position = width;
							}
						}
						runs[outIndex++] = position;
						if (position == width)
						{
							this.TerminateRow(runs, outIndex, width, false);
							return;
						}
						do
						{
							mode = this.ReadModeCode();
						}
						while (mode == 10);
						if (mode != 11)
						{
							while (reference[refIndex] <= position)
							{
								refIndex++;
							}
						}
						redispatch = true;
						break;
					}
					// Pass moves to the reference change after the one ReadChangingElement would
					// return, recording nothing and keeping the color. Ending on width gives the
					// row an extra sentinel through mode == 12 below.
					case 12:
						if (position == -1)
						{
							refIndex++;
							position = reference[refIndex++];
						}
						else if (white)
						{
							if ((refIndex & 1) != 0)
							{
								refIndex++;
								position = reference[refIndex++];
							}
							else
							{
								refIndex += 2;
								position = reference[refIndex++];
							}
						}
						else if ((refIndex & 1) != 0)
						{
							refIndex += 2;
							position = reference[refIndex++];
						}
						else
						{
							refIndex++;
							position = reference[refIndex++];
						}
						if (position != width)
						{
							while (reference[refIndex] <= position)
							{
								refIndex++;
							}
						}
						break;
					// When skipEol is set, the rest of the EOL is consumed and the flag is
					// cleared, which tells P not to skip it again.
					case 14:
					case 16:
					case 17:
						if (skipEol)
						{
							this.SkipToEol(6);
							skipEol = false;
						}
						this.TerminateRow(runs, outIndex, width, true);
						return;
					case 15:
					default:
						ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, KBC.B(32933));
						return;
					}
				}
				while (redispatch);
			}
			while (position < width);
			this.TerminateRow(runs, outIndex, width, mode == 12);
		}

		/// <summary>
		/// Each row is preceded by one bit, tested with the IAC.F mask for the bit position: a
		/// clear bit means 2D against the previous row, a set bit means 1D. An end-of-line is
		/// skipped before a row only when the previous row was 2D and did not consume one itself;
		/// twoDimensional starts true so that a leading one is skipped.
		/// </summary>
		public void P(FH source, int byteCount, ImGearDIB dib, int rows, int startRow)
		{
			WY target = (WY)(object)dib;
			int[] runs = WN.V(dib.Width);
			int[] reference = WN.V(dib.Width);
			int[] inverted = null;
			if (this.invertColors)
			{
				inverted = WN.V(dib.Width);
			}
			this.Begin(source, byteCount);
			bool twoDimensional = true;
			int row = 0;
			try
			{
				row = 0;
				while (row < rows)
				{
					if (twoDimensional)
					{
						this.SkipToEol(0);
					}
					if (this.bitPosition == 0)
					{
						this.ReadByte();
					}
					twoDimensional = (this.currentByte & IAC.F[(int)this.bitPosition]) == 0;
					this.bitPosition++;
					if (this.bitPosition == 8)
					{
						this.bitPosition = 0;
					}
					if (twoDimensional)
					{
						this.DecodeRow2D(runs, reference, dib.Width, ref twoDimensional);
					}
					else
					{
						this.DecodeRow1D(runs, dib.Width, false, false, false);
					}
					Array.Copy(runs, 0, reference, 0, runs[0]);
					if (this.invertColors)
					{
						XZB.X(runs, inverted);
						target.F[row + startRow] = WN.T(inverted, dib.Width);
					}
					else
					{
						target.F[row + startRow] = WN.T(runs, dib.Width);
					}
					row++;
				}
			}
			catch (EndOfStreamException)
			{
				row = Math.Max(0, row - 1);
				ImGearWarning.D(ImGearErrorCodes.IG_ERROR_UNEXPECTED_E_O_F, KBC.B(32976));
			}
			catch (ImGearException ex)
			{
				row = Math.Max(0, row - 1);
				ImGearWarning.D(ex.ErrorCode, ex.Message);
			}
			while (row < rows)
			{
				target.F[row + startRow] = WN.M(dib.Width);
				row++;
			}
		}
	}
}
