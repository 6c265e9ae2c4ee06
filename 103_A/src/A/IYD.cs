/*
 * Parses a word-oriented binary vector drawing format and builds an ImageGear vector drawing from
 * it through UUD calls. EB is the entry point. DetectFileType sets K for the 3D variants, then
 * ReadElements walks the element headers, filters them by the level list I, hands each one to a
 * Read* method by type, and steps past each element unless its handler consumed its own body or
 * the elements after it. The element readers share helpers for mixed-endian integers, VAX doubles,
 * fixed-point transforms, display headers and palette colors, and K decides whether z values and
 * 3×3 matrices are read. After parsing, EB derives G from F and the aspect ratio of the drawing
 * bounds, and passes a palette color through UUD.GM for each index up to the count UUD.YM returns.
 */
using ImageGear.Core;
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using ImageGear.Vector;

namespace A
{
	internal class IYD
	{
		/// <summary>
		/// Divisor that turns raw integer or VAX coordinates and axis lengths into drawing units; a
		/// raw 250000 becomes 2.5.
		/// </summary>
		private const float CoordinateScale = 100000f;

		/// <summary>
		/// Multiplier applied to the raw 32-bit integers of transform and quaternion fields in
		/// ReadTransform and ReadRotation.
		/// </summary>
		private const float FixedPointScale = 4.656613e-06f;

		/// <summary>
		/// Bit 31 mask, tested against ZLow in ReadLevelSymbology.
		/// </summary>
		private const uint HighBit = 2147483648u;

		/// <summary>
		/// Handle passed as the first argument of most UUD calls in this class; it comes from the
		/// constructor's handle argument.
		/// </summary>
		public IntPtr D;

		public IntPtr E;

		/// <summary>
		/// Width given to the constructor; EB divides it by the drawing's aspect ratio to compute
		/// G.
		/// </summary>
		public int F;

		/// <summary>
		/// Starts equal to F and is recomputed in EB from the drawing bounds, where it is raised to
		/// 1 if the result is zero or negative.
		/// </summary>
		public int G;

		public ImGearColorSpaceIDs H;

		/// <summary>
		/// Optional level list. When it is not null, ReadElements handles only elements whose level
		/// matches one of its first four entries, so it must then hold at least four entries or the
		/// search can index past its end.
		/// </summary>
		public short[] I;

		/// <summary>
		/// Set to true once a color-table element has been read into L.
		/// </summary>
		public bool J;

		/// <summary>
		/// True when DetectFileType reports Design3D or Library3D. It gates reading of z
		/// components, 3×3 matrices, quaternion rotations and the text z offset.
		/// </summary>
		public bool K;

		/// <summary>
		/// Incremented around the nested ReadElements call in ReadCellHeader, so it counts how many
		/// cell headers enclose the element being read.
		/// </summary>
		public int M;

		/// <summary>
		/// 256-entry palette; GetColor looks entries up at the color index plus one.
		/// </summary>
		public ImGearRGBQuad[] L = new ImGearRGBQuad[256];

		public IYD(IntPtr handle, int width)
		{
			this.D = handle;
			this.F = width;
			this.G = width;
			this.H = (ImGearColorSpaceIDs)3;
			this.E = IntPtr.Zero;
			// Fills L from DefaultPalette three bytes per entry in blue, green, red order,
			// consuming 768 bytes for the 256 entries.
			int i = 0;
			int index = 0;
			while (i < 256)
			{
				this.L[i].Blue = IYD.DefaultPalette[index++];
				this.L[i].Green = IYD.DefaultPalette[index++];
				this.L[i].Red = IYD.DefaultPalette[index++];
				this.L[i].Reserved = 0;
				i++;
			}
		}

		/// <summary>
		/// Multiplies two 4×4 matrices stored column-major (row r, column c at c*4+r), giving left
		/// × right. The product is built in a scratch array and copied at the end, so result may be
		/// the same array as left or right, as ReadRotation and ReadSharedCellInstance rely on.
		/// </summary>
		public static void CB(float[] left, float[] right, float[] result)
		{
			float[] array = new float[16];
			for (int i = 0; i < 4; i++)
			{
				// Entry i + 4*c is row i of left dotted with column c of right.
				array[i] = left[i] * right[0] + left[i + 4] * right[1] + left[i + 8] * right[2] + left[i + 12] * right[3];
				array[i + 4] = left[i] * right[4] + left[i + 4] * right[5] + left[i + 8] * right[6] + left[i + 12] * right[7];
				array[i + 8] = left[i] * right[8] + left[i + 4] * right[9] + left[i + 8] * right[10] + left[i + 12] * right[11];
				array[i + 12] = left[i] * right[12] + left[i + 4] * right[13] + left[i + 8] * right[14] + left[i + 12] * right[15];
			}
			Array.Copy(array, 0, result, 0, array.Length);
		}

		/// <summary>
		/// Returns true when the first four bytes at the reader match the first four bytes of any
		/// of the five signatures. The reader.PB value taken before the read is passed back to
		/// reader.SB with EZ.A afterwards.
		/// </summary>
		public static bool DB(FH reader)
		{
			byte[] array = new byte[4];
			long position = reader.PB;
			reader.VB(array, 0, 4);
			// Only four of each table's six bytes are compared, so inputs that differ only in
			// bytes five or six still match.
			bool result = (IYD.BytesEqual(IYD.CompoundFileSignature, array, 4) || IYD.BytesEqual(IYD.Design2DSignature, array, 4) || IYD.BytesEqual(IYD.Design3DSignature, array, 4) || IYD.BytesEqual(IYD.Library2DSignature, array, 4) || IYD.BytesEqual(IYD.Library3DSignature, array, 4));
			reader.SB(position, EZ.A);
			return result;
		}

		/// <summary>
		/// Parses the elements beneath the root handle obtained from UUD.DO, then sizes G and sets
		/// a color for each layout index. Throws a plain Exception when UUD.DN leaves drawing at
		/// zero.
		/// </summary>
		public void EB(FH reader, int index, SXD options)
		{
			IntPtr root = IntPtr.Zero;
			UUD.DO(this.D, ref root);
			try
			{
				// The file type must be known before ReadElements runs, because K changes how many
				// bytes every point, transform and rotation consumes.
				IYD.FileType fileType = this.DetectFileType(reader);
				this.K = (fileType == IYD.FileType.Design3D || fileType == IYD.FileType.Library3D);
				// With count -1 and endPosition -1 the loop in ReadElements has no normal exit and
				// ends only through an exception. The empty catch absorbs it, so whatever was read
				// before that point is kept and the sizing steps below still run.
				this.ReadElements(reader, root, -1, -1);
			}
			catch
			{
			}
			IntPtr drawing = IntPtr.Zero;
			UUD.VO(this.D);
			UUD.DN(this.D, ref drawing);
			if (drawing != IntPtr.Zero)
			{
				ImGearVectorMinMax bounds = default(ImGearVectorMinMax);
				UUD.XL(drawing, ref bounds);
				// aspect is the bounds width over its height. For bounds 0..200 by 0..100 and F =
				// 800, aspect is 2 and G becomes (int)(400 + 0.5) = 400.
				float aspect = (bounds.m_xmax - bounds.m_xmin) / (bounds.m_ymax - bounds.m_ymin);
				this.G = (int)((float)this.F / aspect + 0.5);
				// A zero-height box makes aspect infinite, so F / aspect is 0 and G would be 0; it
				// is raised to 1 here.
				if (this.G <= 0)
				{
					this.G = 1;
				}
				// options.QC selects palette entry 0 when it is zero and entry 255 otherwise;
				// alpha is forced to fully opaque.
				int colorIndex = (options.QC == 0) ? 0 : 255;
				int layoutCount = 0;
				ImGearVectorColor color;
				color.m_r = this.L[colorIndex].Red;
				color.m_g = this.L[colorIndex].Green;
				color.m_b = this.L[colorIndex].Blue;
				color.m_a = byte.MaxValue;
				// The same color goes to UUD.GM for every index from 0 up to the count UUD.YM
				// writes into layoutCount; drawing is reused as the out argument of UUD.BN.
				UUD.YM(this.D, ref layoutCount);
				for (int i = 0; i < layoutCount; i++)
				{
					UUD.BN(this.D, i, ref drawing);
					UUD.GM(drawing, color);
				}
				return;
			}
			throw new Exception();
		}

		/// <summary>
		/// Reads consecutive elements and picks a handler by Type. count limits how many elements
		/// are read: a negative value means no limit, since it only decrements while positive. When
		/// endPosition is positive it bounds the scan in reader.PB terms. EB passes -1 for both,
		/// and ReadCellHeader passes -1 and the cell's end.
		/// </summary>
		private void ReadElements(FH reader, IntPtr parent, int count, int endPosition)
		{
			bool flag = true;
			while (count != 0 && flag)
			{
				bool skipToNext = true;
				IYD.ElementHeader header = default(IYD.ElementHeader);
				this.ReadElementHeader(reader, ref header);
				// position is taken just after the 28-byte header (Marshal.SizeOf of
				// ElementHeader) and is the base for the skip below.
				long position = reader.PB;
				int levelIndex = 0;
				if (this.I != null)
				{
					while (levelIndex < 4 && (int)this.I[levelIndex] != (int)header.Level)
					{
						levelIndex++;
					}
				}
				// Deleted elements are never handed to a reader, only stepped over.
				if (header.Deleted == 0 && levelIndex < 4)
				{
					switch (header.Type)
					{
					// Cell headers, surface headers and shared cell definitions consume their own
					// bodies or the elements after them, so skipToNext is cleared and the reader
					// stays where the handler left it.
					case 2:
						this.ReadCellHeader(reader, ref header, parent);
						skipToNext = false;
						break;
					case 3:
						this.ReadLine(reader, ref header, parent);
						break;
					case 4:
						this.ReadLineString(reader, ref header, parent);
						break;
					// Type 5 uses Level as a subtype (see GroupDataLevel): 1 is the color table
					// and 3 the named views; other levels are only stepped over.
					case 5:
						switch (header.Level)
						{
						case 1:
							this.ReadColorTable(reader, ref header, parent);
							this.J = true;
							break;
						case 3:
							this.ReadViews(reader, ref header, parent);
							break;
						}
						break;
					case 6:
						this.ReadShape(reader, ref header, parent);
						break;
					case 10:
						this.ReadLevelSymbology(reader, ref header, parent);
						break;
					case 11:
						this.ReadCurve(reader, ref header, parent);
						break;
					// ReadComplexHeader has an empty body, so types 12 and 14 are only stepped
					// over by their word count.
					case 12:
					case 14:
						this.ReadComplexHeader(reader, ref header, parent);
						break;
					case 15:
						this.ReadEllipse(reader, ref header, parent);
						break;
					case 16:
						this.ReadArc(reader, ref header, parent);
						break;
					case 17:
						this.ReadText(reader, ref header, parent);
						break;
					case 24:
						this.ReadBSplineSurface(reader, ref header, parent);
						skipToNext = false;
						break;
					case 34:
						this.ReadSharedCellDefinition(reader, ref header, parent);
						skipToNext = false;
						break;
					case 35:
						this.ReadSharedCellInstance(reader, ref header, parent);
						break;
					}
				}
				if (skipToNext)
				{
					if (endPosition > 0)
					{
						// WordsToFollow counts 16-bit words after the first 4 header bytes, so the
						// next element starts at position + words*2 - (28 - 4). Example: a header
						// at 1000 with 20 words gives position 1028 and a target of 1028 + 40 - 24
						// = 1044. Inside a cell the target is clamped to endPosition.
						if (position + (long)((ulong)header.WordsToFollow) * 2L - (long)(Marshal.SizeOf(typeof(IYD.ElementHeader)) - 4) > (long)endPosition)
						{
							reader.SB((long)endPosition, EZ.A);
						}
						else
						{
							reader.SB(position + (long)((ulong)header.WordsToFollow) * 2L - (long)(Marshal.SizeOf(typeof(IYD.ElementHeader)) - 4), EZ.A);
						}
					}
					else
					{
						reader.SB(position + (long)((ulong)header.WordsToFollow) * 2L - (long)(Marshal.SizeOf(typeof(IYD.ElementHeader)) - 4), EZ.A);
					}
				}
				// A bounded scan stops as soon as reader.PB reaches or passes endPosition, which
				// is what ends a nested cell read.
				if (endPosition > 0 && (long)endPosition <= reader.PB)
				{
					flag = false;
				}
				if (count > 0)
				{
					count--;
				}
			}
		}

		/// <summary>
		/// Reads a shared cell definition's name and passes ImGearVectEntities.BLOCK with that name
		/// to UUD.FN. ReadSharedCellInstance later passes the same kind of 16-byte name to UUD.GN.
		/// </summary>
		private void ReadSharedCellDefinition(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			byte[] array = new byte[17];
			// length is a word count measured from the position saved next; the final reader.SB
			// goes to position + length*2.
			short length = this.ReadInt16(reader);
			long position = reader.PB;
			// The name is read after reader.SB is given 126 and EZ.B; the instance reader uses 128
			// for its own name.
			reader.SB(126L, EZ.B);
			reader.VB(array, 0, 16);
			// array has 17 bytes but only 16 are read, so the last byte stays zero. ToChars
			// converts all 17, so the name string ends with a '\0' character. A zero first byte
			// selects DefaultBlockName instead.
			string name = new string(this.ToChars(array));
			if (array[0] == 0)
			{
				name = IYD.DefaultBlockName;
			}
			IntPtr block = IntPtr.Zero;
			UUD.FN(this.D, ImGearVectEntities.BLOCK, name, ref block);
			reader.SB(position + (long)(length * 2), EZ.A);
		}

		/// <summary>
		/// Looks up a definition by name through UUD.GN and UUD.HN. When definition is nonzero, it
		/// passes an unnamed BLOCK from UUD.FN, together with parent's block, to UUD.CF, then
		/// passes that block's own UUD.GF result and definition to UUD.CF, and applies the instance
		/// transform and origin. When definition is zero nothing more is read, and ReadElements
		/// steps over the element.
		/// </summary>
		private void ReadSharedCellInstance(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			long position = reader.PB;
			reader.SB(128L, EZ.B);
			byte[] array = new byte[17];
			reader.VB(array, 0, 16);
			string name = new string(this.ToChars(array));
			if (array[0] == 0)
			{
				name = IYD.DefaultBlockName;
			}
			IntPtr definition = IntPtr.Zero;
			int blockRef = 0;
			UUD.GN(this.D, name, 0, ref blockRef);
			UUD.HN(this.D, blockRef, ref definition);
			if (definition != IntPtr.Zero)
			{
				IntPtr block = IntPtr.Zero;
				IntPtr parentBlock = IntPtr.Zero;
				UUD.GF(parent, ref parentBlock);
				UUD.FN(this.D, ImGearVectEntities.BLOCK, "", ref block);
				UUD.CF(parentBlock, block);
				UUD.GF(block, ref parentBlock);
				UUD.CF(parentBlock, definition);
				// reader.SB is given the position saved before the name was read, so the range,
				// transform and origin that follow the display header are read next.
				reader.SB(position, EZ.A);
				ImGearVectorPoint3D rangeLow = default(ImGearVectorPoint3D);
				ImGearVectorPoint3D rangeHigh = default(ImGearVectorPoint3D);
				this.ReadPoint(reader, ref rangeLow);
				this.ReadPoint(reader, ref rangeHigh);
				float[] transform = new float[16];
				float[] matrix = new float[16];
				// The file transform is multiplied on the right of the matrix that UUD.VE returns
				// for block, and the product is passed back through UUD.UE; CB allows matrix to be
				// both input and output.
				this.ReadTransform(reader, transform);
				UUD.VE(block, matrix);
				IYD.CB(matrix, transform, matrix);
				UUD.UE(block, matrix);
				ImGearVectorPoint3D origin = default(ImGearVectorPoint3D);
				// origin follows the transform in file order and is passed to UUD.WE with a
				// trailing 0.
				this.ReadPoint(reader, ref origin);
				UUD.WE(block, origin.m_x, origin.m_y, origin.m_z, 0);
			}
		}

		/// <summary>
		/// Builds a POLYLINE entity from a vertex count and that many points, then applies color,
		/// line style and the parent link. Unlike ReadLineString, it takes the count from
		/// reader.HC() rather than ReadInt16.
		/// </summary>
		private void ReadShape(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			IntPtr polyline = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			vertex.m_flags = 0U;
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.POLYLINE, "", ref polyline);
			ushort count = (ushort)reader.HC();
			UUD.PF(polyline, ref vertices);
			int vertexCount = 0;
			// Each point goes through ReadPoint, so in 2D files vertex.m_point.m_z keeps its
			// default 0 on every iteration.
			for (long i = 0L; i < (long)((ulong)count); i++)
			{
				this.ReadPoint(reader, ref vertex.m_point);
				// vertexCount is the out argument of UUD.AQ and is then passed to UUD.ZP with the
				// vertex, once per point.
				UUD.AQ(vertices, ref vertexCount);
				UUD.ZP(vertices, vertexCount, ref vertex);
			}
			this.ApplyColor(polyline, (int)display.Color);
			this.ApplyLineStyle(polyline, ref display);
			this.AddToParent(polyline, ref header, parent);
		}

		/// <summary>
		/// Passes a BLOCK named from the cell header to UUD.FN and reads the cell's nested elements
		/// with block as their parent. The display-header result is not checked here, so a cell is
		/// processed whatever its class.
		/// </summary>
		private void ReadCellHeader(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			this.ReadDisplayHeader(reader, ref display);
			IntPtr block = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			byte[] name = new byte[7];
			ushort[] levels = new ushort[4];
			ImGearVectorPoint3D rangeLow = default(ImGearVectorPoint3D);
			ImGearVectorPoint3D rangeHigh = default(ImGearVectorPoint3D);
			ImGearVectorPoint3D origin = default(ImGearVectorPoint3D);
			// totalLength is in words and counts from position, so the nested read ends at
			// position + totalLength*2; for example, position 500 and totalLength 60 give 620.
			ushort totalLength = (ushort)this.ReadInt16(reader);
			int position = (int)reader.PB;
			ushort firstName = (ushort)this.ReadInt16(reader);
			ushort secondName = (ushort)this.ReadInt16(reader);
			// The name is two Radix-50 words: six characters plus a terminating zero in the 7-byte
			// array.
			this.DecodeRadix50(firstName, secondName, name);
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.BLOCK, new string(this.ToChars(name)), ref block);
			UUD.CF(parentBlock, block);
			// The next word, the four level words, the range points, the transform and the origin
			// are read in file order before the nested elements.
			this.ReadInt16(reader);
			levels[0] = (ushort)this.ReadInt16(reader);
			levels[1] = (ushort)this.ReadInt16(reader);
			levels[2] = (ushort)this.ReadInt16(reader);
			levels[3] = (ushort)this.ReadInt16(reader);
			this.ReadPoint(reader, ref rangeLow);
			this.ReadPoint(reader, ref rangeHigh);
			float[] transform = new float[16];
			this.ReadTransform(reader, transform);
			this.ReadPoint(reader, ref origin);
			// M brackets the recursion, and the nested call passes block as the parent of the
			// cell's elements.
			this.M++;
			this.ReadElements(reader, block, -1, position + (totalLength << 1));
			this.M--;
		}

		private void ReadLineString(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			IntPtr polyline = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			vertex.m_flags = 0U;
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.POLYLINE, "", ref polyline);
			// count is cast to ushort, so a stored -1 gives 65535 iterations rather than none.
			ushort count = (ushort)this.ReadInt16(reader);
			UUD.PF(polyline, ref vertices);
			int vertexCount = 0;
			for (int i = 0; i < (int)count; i++)
			{
				this.ReadPoint(reader, ref vertex.m_point);
				UUD.AQ(vertices, ref vertexCount);
				UUD.ZP(vertices, vertexCount, ref vertex);
			}
			this.ApplyColor(polyline, (int)display.Color);
			this.ApplyLineStyle(polyline, ref display);
			this.AddToParent(polyline, ref header, parent);
		}

		private void ReadComplexHeader(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
		}

		/// <summary>
		/// Builds a POLYLINE from the curve's points but leaves out the first two and last two,
		/// which are still read so the reader advances. With count 7, indices 0, 1, 5 and 6 are
		/// read and discarded, and 2, 3 and 4 become vertices. With four or fewer points the
		/// polyline gets no vertices.
		/// </summary>
		private void ReadCurve(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			// When Complex is nonzero the method returns before reading anything, and ReadElements
			// steps over the element by its word count.
			if (header.Complex != 0)
			{
				return;
			}
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			IntPtr polyline = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			IntPtr vertices = IntPtr.Zero;
			ImGearVectorVertex vertex = default(ImGearVectorVertex);
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.POLYLINE, "", ref polyline);
			short count = this.ReadInt16(reader);
			UUD.PF(polyline, ref vertices);
			int vertexCount = 0;
			for (int i = 0; i < (int)count; i++)
			{
				if (i <= 1 || i >= (int)(count - 2))
				{
					this.ReadPoint(reader, ref vertex.m_point);
				}
				else
				{
					this.ReadPoint(reader, ref vertex.m_point);
					UUD.AQ(vertices, ref vertexCount);
					UUD.ZP(vertices, vertexCount, ref vertex);
				}
			}
			this.ApplyColor(polyline, (int)display.Color);
			this.ApplyLineStyle(polyline, ref display);
			this.AddToParent(polyline, ref header, parent);
		}

		/// <summary>
		/// Reads a surface header (U and V flag words, pole counts and orders) and passes them to
		/// UUD.EJ and UUD.SJ for a NURBS_SURFACE entity. ReadSurfaceData then consumes the pole,
		/// knot and weight elements that follow. ReadElements does not skip type 24, so the reader
		/// stays where ReadSurfaceData left it.
		/// </summary>
		private void ReadBSplineSurface(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			IntPtr surface = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.NURBS_SURFACE, "", ref surface);
			// A 32-bit field before the U flags is read and ignored.
			this.ReadInt32(reader);
			int flags = 0;
			IYD.SurfaceFlagsU flagsU;
			flagsU.Value = (ushort)this.ReadInt16(reader);
			// Bit 7 of each flag word is Closed. U sets the bit value 4 and V the bit value 8 in
			// flags, and ReadSurfaceData tests bit value 4 when counting U knots.
			if (flagsU.Closed != 0)
			{
				flags |= 4;
			}
			short poleCountU = this.ReadInt16(reader);
			this.ReadInt16(reader);
			this.ReadInt16(reader);
			IYD.SurfaceFlagsV flagsV;
			flagsV.Value = (ushort)this.ReadInt16(reader);
			if (flagsV.Closed != 0)
			{
				flags |= 8;
			}
			short poleCountV = this.ReadInt16(reader);
			this.ReadInt16(reader);
			this.ReadInt16(reader);
			this.ReadInt16(reader);
			// The low four bits of each flag word hold the order minus two, so a stored 2 gives
			// order 4.
			UUD.EJ(surface, poleCountU, poleCountV, (int)(flagsU.Order + 2), (int)(flagsV.Order + 2));
			UUD.SJ(surface, flags);
			this.ReadSurfaceData(reader, surface);
			this.ApplyColor(surface, (int)display.Color);
			this.ApplyLineStyle(surface, ref display);
			this.AddToParent(surface, ref header, parent);
		}

		/// <summary>
		/// Builds a TEXT entity from its size multipliers, rotation, origin, string bytes and
		/// justification code, with a DefaultFontName font and the palette color. It then moves the
		/// text to the center of the element's range box when that box is not empty.
		/// </summary>
		private void ReadText(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			IntPtr text = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			IntPtr style = IntPtr.Zero;
			IntPtr font = IntPtr.Zero;
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.TEXT, "", ref text);
			UUD.DH(text, 0, ref style);
			// The first byte is read and ignored; the second is the justification code used in the
			// switch below.
			reader.UB();
			byte justification = reader.UB();
			int lengthMultiplier = this.ReadInt32(reader);
			int heightMultiplier = this.ReadInt32(reader);
			// Height and length use the same chain of factors. A heightMultiplier of 1000000 gives
			// 6*1000000/1000 = 6000, then /100000 = 0.06, then /1.69 ≈ 0.0355.
			UUD.QG(style, (float)(6f * heightMultiplier / 1000f / IYD.CoordinateScale / 1.69));
			UUD.OG(style, (float)(4f * lengthMultiplier / 1000f / IYD.CoordinateScale / 1.69));
			this.ReadRotation(reader, text);
			ImGearVectorPoint3D origin = default(ImGearVectorPoint3D);
			this.ReadPoint(reader, ref origin);
			UUD.WE(text, origin.m_x, origin.m_y, origin.m_z, 0);
			// The string is preceded by a length byte and one more byte. A zero byte is appended,
			// so UUD.KG receives a zero-terminated array of length+1 bytes.
			byte length = reader.UB();
			reader.UB();
			byte[] array = new byte[(int)length + 1];
			reader.VB(array, 0, (int)length);
			array[(int)length] = 0;
			UUD.KG(style, array);
			int alignment = 0;
			// Only the nine listed justification codes set bits; any other code leaves alignment
			// at 0.
			switch (justification)
			{
			case 0:
				alignment |= 9;
				break;
			case 1:
				alignment |= 17;
				break;
			case 2:
				alignment |= 33;
				break;
			case 6:
				alignment |= 10;
				break;
			case 7:
				alignment |= 18;
				break;
			case 8:
				alignment |= 34;
				break;
			case 12:
				alignment |= 12;
				break;
			case 13:
				alignment |= 20;
				break;
			case 14:
				alignment |= 36;
				break;
			}
			UUD.IH(text, alignment);
			UUD.WN(this.D, IYD.DefaultFontName, 400, 0, 0, ref font);
			UUD.MG(style, font);
			UUD.YG(style, this.GetColor((int)display.Color));
			this.AddToParent(text, ref header, parent);
			ImGearVectorMinMax bounds = default(ImGearVectorMinMax);
			// The header range is stored as unsigned values offset by 2^31. When the range is not
			// empty, the text is moved so its UUD.FE bounds center on the range center. Example:
			// XLow 2147483648+100000 and XHigh 2147483648+300000 give a center of 2.0, and bounds
			// of 0.5..1.5 give xOffset 2.0 - 1.0 = 1.0.
			if (header.XLow < header.XHigh && header.YLow < header.YHigh)
			{
				UUD.FE(text, ref bounds);
				float xOffset;
				float yOffset;
				float zOffset;
				if (this.K)
				{
					// In 3D the z offset is taken from ZLow alone, not a midpoint, with no bounds
					// correction; in 2D it is 0.
					zOffset = (float)(((double)header.ZLow - 2147483648.0) / 100000.0);
				}
				else
				{
					zOffset = 0f;
				}
				yOffset = (float)((((double)header.YHigh + (double)header.YLow) / 2.0 - 2147483648.0) / 100000.0 - (double)(bounds.m_ymax + bounds.m_ymin) / 2.0);
				xOffset = (float)((((double)header.XHigh + (double)header.XLow) / 2.0 - 2147483648.0) / 100000.0 - (double)(bounds.m_xmax + bounds.m_xmin) / 2.0);
				UUD.WE(text, xOffset, yOffset, zOffset, 0);
			}
		}

		/// <summary>
		/// Builds an ARC from start and sweep angles in units of 1/360000 degree, two axis lengths,
		/// a rotation and a center. It returns without building anything when either axis is near
		/// zero.
		/// </summary>
		private void ReadArc(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			IntPtr arc = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			int direction = 1;
			int startAngle = this.ReadInt32(reader);
			int sweepAngle = this.ReadInt32(reader);
			// A negative raw sweep is sign-magnitude: adding 2^31 clears bit 31 and the result is
			// negated, with direction set to -1. The raw bits 0x80000064 (int -2147483548) give a
			// sweep of -100.
			if (sweepAngle < 0)
			{
				direction = -1;
				sweepAngle = -(int)((long)sweepAngle + 2147483648L);
			}
			else if (sweepAngle == 0)
			{
				// A raw sweep of 0 is replaced by 360000 before conversion.
				sweepAngle = 360000;
			}
			float primaryAxis = this.ReadVaxDouble(reader);
			float secondaryAxis = this.ReadVaxDouble(reader);
			// An axis whose square is below 1e-12 stops the method before UUD.FN is called, and
			// ReadElements then steps over the element.
			if ((double)(primaryAxis * primaryAxis) < 1E-12 || (double)(secondaryAxis * secondaryAxis) < 1E-12)
			{
				return;
			}
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.ARC, "", ref arc);
			// Angles become radians as raw / 360000 degrees × π/180, so a start of 32400000 is 90
			// degrees, about 1.5708. The end angle is start plus sweep, so a negative sweep gives
			// an end below the start.
			UUD.CG(arc, (float)((double)startAngle / 360000.0 * 3.1415926535897931 / 180.0));
			UUD.EG(arc, (float)((double)(startAngle + sweepAngle) / 360000.0 * 3.1415926535897931 / 180.0));
			UUD.YF(arc, (float)((double)primaryAxis / (double)IYD.CoordinateScale));
			UUD.AG(arc, (float)((double)secondaryAxis / (double)IYD.CoordinateScale));
			if (direction < 0)
			{
				// Negative sweeps also pass -1 to UUD.GG.
				UUD.GG(arc, -1);
			}
			this.ReadRotation(reader, arc);
			ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
			// The center is stored as VAX doubles, unlike line and polyline points, which are
			// 32-bit integers.
			this.ReadDoublePoint(reader, ref center);
			UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
			this.ApplyColor(arc, (int)display.Color);
			this.ApplyLineStyle(arc, ref display);
			this.AddToParent(arc, ref header, parent);
		}

		/// <summary>
		/// Like ReadArc without angles: two VAX axis lengths divided by CoordinateScale, then the
		/// rotation and a VAX-double center.
		/// </summary>
		private void ReadEllipse(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			IntPtr ellipse = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.ELLIPSE, "", ref ellipse);
			float axis = this.ReadVaxDouble(reader);
			UUD.UF(ellipse, (float)((double)axis / (double)IYD.CoordinateScale));
			axis = this.ReadVaxDouble(reader);
			UUD.WF(ellipse, (float)((double)axis / (double)IYD.CoordinateScale));
			this.ReadRotation(reader, ellipse);
			ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
			this.ReadDoublePoint(reader, ref center);
			UUD.WE(ellipse, center.m_x, center.m_y, center.m_z, 0);
			this.ApplyColor(ellipse, (int)display.Color);
			this.ApplyLineStyle(ellipse, ref display);
			this.AddToParent(ellipse, ref header, parent);
		}

		/// <summary>
		/// Builds an EASYLINE from two integer points. One point struct is read and passed to
		/// UUD.EQ, then overwritten by the second read for UUD.GQ.
		/// </summary>
		private void ReadLine(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			IntPtr line = IntPtr.Zero;
			IntPtr parentBlock = IntPtr.Zero;
			UUD.GF(parent, ref parentBlock);
			UUD.FN(this.D, ImGearVectEntities.EASYLINE, "", ref line);
			ImGearVectorPoint3D point = default(ImGearVectorPoint3D);
			this.ReadPoint(reader, ref point);
			UUD.EQ(line, ref point);
			this.ReadPoint(reader, ref point);
			UUD.GQ(line, ref point);
			this.ApplyColor(line, (int)display.Color);
			this.ApplyLineStyle(line, ref display);
			this.AddToParent(line, ref header, parent);
		}

		/// <summary>
		/// Reads a named-view group element. For each view record it calls UUD.ZM and passes the
		/// view matrix to UUD.EM. In 3D it also passes a yaw and pitch derived from the origin to
		/// UUD.LM. Finally it passes the view and views to UUD.WL.
		/// </summary>
		private void ReadViews(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IntPtr views = IntPtr.Zero;
			UUD.DO(this.D, ref views);
			this.ReadInt16(reader);
			this.ReadInt16(reader);
			this.ReadInt16(reader);
			short count = this.ReadInt16(reader);
			// Only the low two bits of count are kept and the loop runs count + 1 times, giving 1
			// to 4 records; a raw 6 gives 6 & 3 = 2 and three records.
			count &= 3;
			// Eighteen bytes and then two more are read and discarded before the first record.
			byte[] array = new byte[18];
			reader.VB(array, 0, 18);
			reader.UB();
			reader.UB();
			for (int i = 0; i <= (int)count; i++)
			{
				IntPtr view = IntPtr.Zero;
				UUD.ZM(this.D, ref view);
				// The leading word and the four level words of each record are consumed to stay in
				// step with the record layout.
				this.ReadInt16(reader);
				short[] levels = new short[4];
				levels[0] = this.ReadInt16(reader);
				levels[1] = this.ReadInt16(reader);
				levels[2] = this.ReadInt16(reader);
				levels[3] = this.ReadInt16(reader);
				IYD.ViewVector origin;
				origin.X = this.ReadInt32(reader);
				origin.Y = this.ReadInt32(reader);
				origin.Z = this.ReadInt32(reader);
				// The origin is always read as three integers, even in 2D files, and divided by
				// 100000.
				double x = (double)origin.X / 100000.0;
				double y = (double)origin.Y / 100000.0;
				double z = (double)origin.Z / 100000.0;
				this.ReadInt32(reader);
				this.ReadInt32(reader);
				this.ReadInt32(reader);
				float[] matrix = new float[16];
				this.ReadViewMatrix(reader, matrix);
				UUD.EM(view, matrix);
				if (this.K)
				{
					// yaw is atan2(x, z) and pitch is atan2(-y, |origin|); an origin of (0, 0, 5)
					// gives a yaw and pitch of 0.
					double yaw = Math.Atan2(x, z);
					double length = Math.Sqrt(x * x + y * y + z * z);
					double pitch = Math.Atan2(-y, length);
					UUD.LM(view, (float)yaw, ImGearVectDir.XZ, -1);
					UUD.LM(view, (float)pitch, ImGearVectDir.YZ, -1);
				}
				// A trailing VAX double and 32-bit integer end each record and are discarded.
				this.ReadVaxDouble(reader);
				this.ReadInt32(reader);
				UUD.WL(view, views);
			}
		}

		/// <summary>
		/// After one ignored word, overwrites L[0] through L[254] with red, green, blue byte
		/// triples from the element; L[255] keeps its DefaultPalette value. The file triples are in
		/// red, green, blue order, whereas the constructor reads DefaultPalette as blue, green,
		/// red.
		/// </summary>
		private void ReadColorTable(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			if (this.ReadDisplayHeader(reader, ref display))
			{
				return;
			}
			this.ReadInt16(reader);
			for (int i = 0; i < 255; i++)
			{
				this.L[i].Red = reader.UB();
				this.L[i].Green = reader.UB();
				this.L[i].Blue = reader.UB();
			}
		}

		/// <summary>
		/// Acts only when bit 31 of ZLow is set and either bit 17 or bit 18 is set (mask 393216) or
		/// bit 16 is clear (mask 65536). It passes UUD.SN a name built from the YOE.B(8012) format
		/// string and the element's level. When bit 16 is clear it also passes the display color to
		/// UUD.GP.
		/// </summary>
		private void ReadLevelSymbology(FH reader, ref IYD.ElementHeader header, IntPtr parent)
		{
			if ((header.ZLow & IYD.HighBit) != 0U && ((header.ZLow & 393216U) != 0U || (header.ZLow & 65536U) == 0U))
			{
				IntPtr layer = IntPtr.Zero;
				IYD.DisplayHeader display = default(IYD.DisplayHeader);
				if (this.ReadDisplayHeader(reader, ref display))
				{
					return;
				}
				string layerName = string.Format(YOE.B(8012), header.Level);
				UUD.SN(this.D, layerName, ref layer);
				if ((header.ZLow & 65536U) == 0U)
				{
					ImGearVectorColorEx color = this.GetColor((int)display.Color);
					UUD.GP(layer, ref color);
				}
			}
		}

		/// <summary>
		/// Consumes the elements after a surface header until one of an unhandled type appears.
		/// Type 21 gives a row of poles, 25 is boundary data read and discarded, 26 gives knots,
		/// and 28 gives a row of weights. poleRow and weightRow advance independently, so the k-th
		/// pole element and the k-th weight element both address row k.
		/// </summary>
		private void ReadSurfaceData(FH reader, IntPtr surface)
		{
			bool flag = true;
			int i = 0;
			int weightRow = 0;
			int flags = 0;
			IYD.DisplayHeader display = default(IYD.DisplayHeader);
			IYD.ElementHeader header = default(IYD.ElementHeader);
			ImGearVectorPoint3DEx point = default(ImGearVectorPoint3DEx);
			int orderU = 0;
			int orderV = 0;
			int poleRow = 0;
			int poleCountU = 0;
			int poleCountV = 0;
			UUD.RJ(surface, ref flags);
			UUD.LJ(surface, ref orderU);
			UUD.MJ(surface, ref orderV);
			UUD.FJ(surface, ref poleCountU);
			UUD.GJ(surface, ref poleCountV);
			while (flag)
			{
				long start = reader.PB;
				this.ReadElementHeader(reader, ref header);
				long position = reader.PB;
				if (header.Deleted == 0)
				{
					switch (header.Type)
					{
					case 21:
					{
						this.ReadDisplayHeader(reader, ref display);
						// Each pole is passed to UUD.IJ at column i of the current row, with m_w
						// set to 1 by ReadPointEx until a weight row replaces it.
						short count = this.ReadInt16(reader);
						for (i = 0; i < (int)count; i++)
						{
							this.ReadPointEx(reader, ref point);
							UUD.IJ(surface, i, poleRow, ref point);
						}
						poleRow++;
						break;
					}
					case 25:
					{
						this.ReadDisplayHeader(reader, ref display);
						this.ReadInt16(reader);
						short count = this.ReadInt16(reader);
						for (i = 0; i < (int)count; i++)
						{
							this.ReadInt32(reader);
							this.ReadInt32(reader);
						}
						break;
					}
					case 26:
					{
						IntPtr knots = IntPtr.Zero;
						this.ReadDisplayHeader(reader, ref display);
						int knotCountU;
						// Interior U knot count: poleCountU - 1 for a closed U direction,
						// poleCountU - orderU otherwise. The V count is the element's remaining
						// 32-bit values after 16 words of range and display header; 36 words with
						// 2 U knots give (36 - 16)/2 - 2 = 8 V knots.
						if ((flags & 4) != 0)
						{
							knotCountU = poleCountU - 1;
						}
						else
						{
							knotCountU = poleCountU - orderU;
						}
						int knotCountV = (header.WordsToFollow - 16) / 2 - knotCountU;
						UUD.JJ(surface, ref knots);
						int written = 0;
						i = 0;
						// Each knot sequence is clamped: orderU zeros, then the interior knots,
						// then ones until poleCountU + orderU values are written. Five poles,
						// order 3 and 2 interior knots give 0,0,0,k1,k2,1,1,1, eight values.
						while (i < orderU)
						{
							UUD.H(knots, 0f);
							i++;
							written++;
						}
						for (i = 0; i < knotCountU; i++)
						{
							int knot = this.ReadInt32(reader);
							// Raw knots are fractions of 2^31, so 1073741824 becomes 0.5.
							UUD.H(knots, (float)knot / 2.1474836E+09f);
							written++;
						}
						while (written < poleCountU + orderU)
						{
							UUD.H(knots, 1f);
							written++;
						}
						UUD.KJ(surface, ref knots);
						written = 0;
						i = 0;
						while (i < orderV)
						{
							UUD.H(knots, 0f);
							i++;
							written++;
						}
						for (i = 0; i < knotCountV; i++)
						{
							int knot = this.ReadInt32(reader);
							UUD.H(knots, (float)knot / 2.1474836E+09f);
							written++;
						}
						while (written < poleCountV + orderV)
						{
							UUD.H(knots, 1f);
							written++;
						}
						break;
					}
					case 28:
					{
						this.ReadDisplayHeader(reader, ref display);
						// Weights are raw 32-bit integers stored in m_w without scaling, one per U
						// pole of the current weight row. Each point is fetched with UUD.HJ,
						// changed, and passed back to UUD.IJ.
						for (i = 0; i < poleCountU; i++)
						{
							int weight = this.ReadInt32(reader);
							UUD.HJ(surface, i, weightRow, ref point);
							point.m_w = weight;
							UUD.IJ(surface, i, weightRow, ref point);
						}
						weightRow++;
						break;
					}
					default:
						// Setting reader.PB back to start lets ReadElements read the unhandled
						// element next. The handled cases instead seek past their element with the
						// same word-count formula that ReadElements uses.
						reader.PB = start;
						flag = false;
						return;
					}
					reader.SB(position + (long)((ulong)header.WordsToFollow) * 2L - (long)(Marshal.SizeOf(typeof(IYD.ElementHeader)) - 4), EZ.A);
				}
			}
		}

		/// <summary>
		/// Classifies the first four bytes against the four design and library signatures. A
		/// compound-file match, or anything else, gives Unknown, which leaves K false in EB.
		/// reader.PB is assigned back to the saved value after the read.
		/// </summary>
		private IYD.FileType DetectFileType(FH reader)
		{
			IYD.FileType result = IYD.FileType.Unknown;
			long position = reader.PB;
			byte[] array = new byte[4];
			reader.VB(array, 0, 4);
			reader.PB = position;
			if (IYD.BytesEqual(IYD.Design2DSignature, array, 4))
			{
				result = IYD.FileType.Design2D;
			}
			else if (IYD.BytesEqual(IYD.Design3DSignature, array, 4))
			{
				result = IYD.FileType.Design3D;
			}
			else if (IYD.BytesEqual(IYD.Library2DSignature, array, 4))
			{
				result = IYD.FileType.Library2D;
			}
			else if (IYD.BytesEqual(IYD.Library3DSignature, array, 4))
			{
				result = IYD.FileType.Library3D;
			}
			return result;
		}

		/// <summary>
		/// Unpacks two Radix-50 words into up to six bytes, each word holding c0*1600 + c1*40 + c2.
		/// Codes map 0 to space, 1–26 to 'A'–'Z', 27 to '$', 28 to '.' and 30–39 to '0'–'9'; any
		/// other code ends decoding early. A zero byte follows the last decoded character, so name
		/// needs seven bytes. Example: 1683 = 1*1600 + 2*40 + 3 decodes to "ABC".
		/// </summary>
		private void DecodeRadix50(ushort first, ushort second, byte[] name)
		{
			ushort[] array = new ushort[6];
			array[0] = (ushort)((int)first / 1600);
			array[1] = (ushort)(((int)first - (int)array[0] * 1600) / 40);
			array[2] = (ushort)((int)first - ((int)array[0] * 1600 + (int)array[1] * 40));
			array[3] = (ushort)((int)second / 1600);
			array[4] = (ushort)(((int)second - (int)array[3] * 1600) / 40);
			array[5] = (ushort)((int)second - ((int)array[3] * 1600 + (int)array[4] * 40));
			int i = 0;
			while (i < 6)
			{
				if (array[i] == 0)
				{
					name[i] = 32;
				}
				else if (array[i] >= 1 && array[i] <= 26)
				{
					name[i] = (byte)((int)array[i] + 65 - 1);
				}
				else if (array[i] == 27)
				{
					name[i] = 36;
				}
				else if (array[i] == 27)
				{
					name[i] = 63;
				}
				else if (array[i] == 28)
				{
					name[i] = 46;
				}
				else
				{
					if (array[i] < 30 || array[i] > 39)
					{
						break;
					}
					name[i] = (byte)((int)array[i] + 48 - 30);
				}
				i++;
			}
			name[i] = 0;
		}

		/// <summary>
		/// Builds a rotation matrix from a quaternion, scaling by 2/norm so a non-unit quaternion
		/// still gives a pure rotation. A zero quaternion makes the scale 0 and yields the
		/// identity. The translation entries are 0 and matrix[15] is 1.
		/// </summary>
		private void QuaternionToMatrix(float[] matrix, ref IYD.Quaternion quaternion)
		{
			double norm = quaternion.X * quaternion.X + quaternion.Y * quaternion.Y + quaternion.Z * quaternion.Z + quaternion.W * quaternion.W;
			double scale = (norm > 0.0) ? (2.0 / norm) : 0.0;
			double xs = quaternion.X * scale;
			double ys = quaternion.Y * scale;
			double zs = quaternion.Z * scale;
			double xx = quaternion.X * xs;
			double xy = quaternion.X * ys;
			double xz = quaternion.X * zs;
			double yy = quaternion.Y * ys;
			double yz = quaternion.Y * zs;
			double zz = quaternion.Z * zs;
			double wx = quaternion.W * xs;
			double wy = quaternion.W * ys;
			double wz = quaternion.W * zs;
			matrix[0] = (float)(1.0 - (yy + zz));
			matrix[4] = (float)(xy + wz);
			matrix[8] = (float)(xz - wy);
			matrix[12] = 0f;
			matrix[1] = (float)(xy - wz);
			matrix[5] = (float)(1.0 - (xx + zz));
			matrix[9] = (float)(yz + wx);
			matrix[13] = 0f;
			matrix[2] = (float)(xz + wy);
			matrix[6] = (float)(yz - wx);
			matrix[10] = (float)(1.0 - (xx + yy));
			matrix[14] = 0f;
			matrix[3] = 0f;
			matrix[7] = 0f;
			matrix[11] = 0f;
			matrix[15] = 1f;
		}

		/// <summary>
		/// In 3D, reads four fixed-point integers as W, X, Y, Z and converts them with
		/// QuaternionToMatrix. That rotation is multiplied on the right of the matrix UUD.VE
		/// returns, and the product is passed to UUD.UE. In 2D the single integer is an angle in
		/// 1/360000 degree, converted to radians and passed to UUD.YE with axis (0, 0, 1); 32400000
		/// gives π/2.
		/// </summary>
		private void ReadRotation(FH reader, IntPtr entity)
		{
			int value = this.ReadInt32(reader);
			if (this.K)
			{
				float[] rotation = new float[16];
				IYD.Quaternion quaternion;
				quaternion.W = value * IYD.FixedPointScale;
				value = this.ReadInt32(reader);
				quaternion.X = value * IYD.FixedPointScale;
				value = this.ReadInt32(reader);
				quaternion.Y = value * IYD.FixedPointScale;
				value = this.ReadInt32(reader);
				quaternion.Z = value * IYD.FixedPointScale;
				this.QuaternionToMatrix(rotation, ref quaternion);
				float[] matrix = new float[16];
				UUD.VE(entity, matrix);
				IYD.CB(matrix, rotation, matrix);
				UUD.UE(entity, matrix);
				return;
			}
			UUD.YE(entity, (float)((double)((float)value / 360000f) * 3.1415926535897931 / 180.0), 0f, 0f, 1f, -1);
		}

		/// <summary>
		/// Gets parentBlock for parent from UUD.GF and passes it with entity to UUD.CF. Most
		/// readers call this after setting color and style; ReadText calls it before its
		/// recentering step.
		/// </summary>
		private void AddToParent(IntPtr entity, ref IYD.ElementHeader header, IntPtr parent)
		{
			IntPtr parentBlock = IntPtr.Zero;
			UUD.GF(parent, ref parentBlock);
			UUD.CF(parentBlock, entity);
		}

		/// <summary>
		/// Maps the 3-bit Style to one of seven 16-bit patterns; style 0 leaves the pattern at 0.
		/// UUD.LN fills lineStyle from the pattern, and UUD.YO receives it for the entity.
		/// </summary>
		private void ApplyLineStyle(IntPtr entity, ref IYD.DisplayHeader display)
		{
			ushort pattern = 0;
			switch (display.Style)
			{
			case 1:
				pattern = IYD.LineStyle1;
				break;
			case 2:
				pattern = IYD.LineStyle2;
				break;
			case 3:
				pattern = IYD.LineStyle3;
				break;
			case 4:
				pattern = IYD.LineStyle4;
				break;
			case 5:
				pattern = IYD.LineStyle5;
				break;
			case 6:
				pattern = IYD.LineStyle6;
				break;
			case 7:
				pattern = IYD.LineStyle7;
				break;
			}
			int lineStyle = 0;
			UUD.LN(this.D, pattern, 0f, ref lineStyle);
			UUD.YO(entity, lineStyle);
		}

		/// <summary>
		/// Looks up L at index + 1 and returns the color opaque with m_flags -1. An entry outside L
		/// falls back to the last one: color 0 reads L[1], 254 reads L[255], and 255 (entry 256)
		/// also falls back to L[255].
		/// </summary>
		private ImGearVectorColorEx GetColor(int index)
		{
			ImGearVectorColorEx result = default(ImGearVectorColorEx);
			int entry = index + 1;
			if (entry < 0 || entry >= this.L.Length)
			{
				entry = this.L.Length - 1;
			}
			result.m_color.m_r = this.L[entry].Red;
			result.m_color.m_g = this.L[entry].Green;
			result.m_color.m_b = this.L[entry].Blue;
			result.m_color.m_a = 255;
			result.m_flags = -1;
			return result;
		}

		private void ApplyColor(IntPtr entity, int index)
		{
			ImGearVectorColorEx color = this.GetColor(index);
			UUD.WO(entity, ref color);
		}

		private void Swap(ref byte first, ref byte second)
		{
			byte b = first;
			first = second;
			second = b;
		}

		/// <summary>
		/// Converts an 8-byte VAX double, stored as four little-endian 16-bit words with the most
		/// significant word first, into an IEEE double and returns it as a float. Values whose
		/// square is below 1e-12 return 0. When the first four bytes are zero the conversion is
		/// skipped and 0 is returned.
		/// </summary>
		private float ReadVaxDouble(FH reader)
		{
			IYD.VaxDouble vax = default(IYD.VaxDouble);
			vax.Byte0 = reader.UB();
			vax.Byte1 = reader.UB();
			vax.Byte2 = reader.UB();
			vax.Byte3 = reader.UB();
			vax.Byte4 = reader.UB();
			vax.Byte5 = reader.UB();
			vax.Byte6 = reader.UB();
			vax.Byte7 = reader.UB();
			float result;
			if (vax.Int0 == 0 && vax.Int1 == 0)
			{
				result = 0f;
			}
			else
			{
				// Swapping each byte pair puts the words in big-endian order, so Byte0 holds the
				// sign and the top exponent bits.
				this.Swap(ref vax.Byte0, ref vax.Byte1);
				this.Swap(ref vax.Byte2, ref vax.Byte3);
				this.Swap(ref vax.Byte4, ref vax.Byte5);
				this.Swap(ref vax.Byte6, ref vax.Byte7);
				ushort sign = (ushort)(((vax.Byte0 & 128) == 0) ? 0 : 1);
				// The VAX exponent has eight bits biased by 128 with a fraction of 0.1f; IEEE uses
				// eleven bits biased by 1023 with 1.f, so the rebias is 1023 - 128 - 1 = 894. A
				// VAX exponent of 129 (the value 1.0) becomes 1023.
				ushort exponent = (ushort)(((int)(vax.Byte0 & 127) << 1 | (vax.Byte1 & 128) >> 7) + 894);
				// The four fraction bits after the exponent go into the low nibble of the first
				// IEEE 16-bit word.
				byte mantissa = (byte)((vax.Byte1 & 120) >> 3);
				IYD.IeeeDouble ieee = default(IYD.IeeeDouble);
				ieee.Short0 = (ushort)((int)exponent << 4 | (int)mantissa | (int)((int)sign << 15));
				this.Swap(ref ieee.Byte0, ref ieee.Byte1);
				// The IEEE exponent is three bits wider, so the remaining fraction bits shift
				// right by three across byte boundaries and the last three VAX fraction bits are
				// dropped.
				ieee.Byte2 = (byte)((int)vax.Byte1 << 5 | (int)vax.Byte2 >> 3);
				ieee.Byte3 = (byte)((int)vax.Byte2 << 5 | (int)vax.Byte3 >> 3);
				ieee.Byte4 = (byte)((int)vax.Byte3 << 5 | (int)vax.Byte4 >> 3);
				ieee.Byte5 = (byte)((int)vax.Byte4 << 5 | (int)vax.Byte5 >> 3);
				ieee.Byte6 = (byte)((int)vax.Byte5 << 5 | (int)vax.Byte6 >> 3);
				ieee.Byte7 = (byte)((int)vax.Byte6 << 5 | (int)vax.Byte7 >> 3);
				// Reversing all eight bytes turns the big-endian assembly into the double layout
				// of a little-endian host.
				this.Swap(ref ieee.Byte7, ref ieee.Byte0);
				this.Swap(ref ieee.Byte6, ref ieee.Byte1);
				this.Swap(ref ieee.Byte5, ref ieee.Byte2);
				this.Swap(ref ieee.Byte4, ref ieee.Byte3);
				result = ((ieee.Value * ieee.Value < 1E-12) ? 0f : ((float)ieee.Value));
			}
			return result;
		}

		/// <summary>
		/// Reads a 2×2 matrix (2D) or 3×3 matrix (3D) of VAX doubles row by row into the
		/// column-major layout, with row i and column j at j*4+i. All other entries are 0 except
		/// matrix[10] and matrix[15], which start at 1; in 3D matrix[10] is then overwritten.
		/// </summary>
		private void ReadViewMatrix(FH reader, float[] matrix)
		{
			Array.Clear(matrix, 0, matrix.Length);
			int size = this.K ? 3 : 2;
			matrix[10] = (matrix[15] = 1f);
			for (int i = 0; i < size; i++)
			{
				for (int j = 0; j < size; j++)
				{
					matrix[j * 4 + i] = this.ReadVaxDouble(reader);
				}
			}
		}

		/// <summary>
		/// Reads fixed-point integers row by row into the column-major matrix. 2D files fill the
		/// 2×2 block (entries 0, 4, 1, 5); 3D files fill the 3×3 block in the order 0, 4, 8, 1, 5,
		/// 9, 2, 6, 10. Unread entries stay 0 except matrix[10] and matrix[15], which default to 1.
		/// </summary>
		private void ReadTransform(FH reader, float[] matrix)
		{
			Array.Clear(matrix, 0, matrix.Length);
			matrix[10] = (matrix[15] = 1f);
			matrix[0] = this.ReadInt32(reader) * IYD.FixedPointScale;
			matrix[4] = this.ReadInt32(reader) * IYD.FixedPointScale;
			if (this.K)
			{
				matrix[8] = this.ReadInt32(reader) * IYD.FixedPointScale;
			}
			matrix[1] = this.ReadInt32(reader) * IYD.FixedPointScale;
			matrix[5] = this.ReadInt32(reader) * IYD.FixedPointScale;
			if (this.K)
			{
				matrix[9] = this.ReadInt32(reader) * IYD.FixedPointScale;
				matrix[2] = this.ReadInt32(reader) * IYD.FixedPointScale;
				matrix[6] = this.ReadInt32(reader) * IYD.FixedPointScale;
				matrix[10] = this.ReadInt32(reader) * IYD.FixedPointScale;
			}
		}

		/// <summary>
		/// Reads a 32-bit value stored as two little-endian 16-bit words, high word first: the
		/// bytes go into Byte2, Byte3, Byte0, Byte1 in that order. On a little-endian host the
		/// bytes 01 00 02 00 give 0x00010002 = 65538.
		/// </summary>
		private int ReadInt32(FH reader)
		{
			return (int)new IYD.Int32Bytes
			{
				Byte2 = reader.UB(),
				Byte3 = reader.UB(),
				Byte0 = reader.UB(),
				Byte1 = reader.UB()
			}.Value;
		}

		/// <summary>
		/// Two bytes in little-endian order, assuming a little-endian host, as the Int16Bytes
		/// overlay implies.
		/// </summary>
		private short ReadInt16(FH reader)
		{
			return (short)new IYD.Int16Bytes
			{
				Byte0 = reader.UB(),
				Byte1 = reader.UB()
			}.Value;
		}

		/// <summary>
		/// Reads x, y and, in 3D, z as VAX doubles divided by CoordinateScale; in 2D m_z is left
		/// unchanged. Returns 8, or 12 in 3D.
		/// </summary>
		private int ReadDoublePoint(FH reader, ref ImGearVectorPoint3D point)
		{
			int size = 8;
			point.m_x = this.ReadVaxDouble(reader);
			point.m_x /= IYD.CoordinateScale;
			point.m_y = this.ReadVaxDouble(reader);
			point.m_y /= IYD.CoordinateScale;
			if (this.K)
			{
				point.m_z = this.ReadVaxDouble(reader);
				point.m_z /= IYD.CoordinateScale;
				size += 4;
			}
			return size;
		}

		/// <summary>
		/// Reads x, y and, in 3D, z as 32-bit integers divided by CoordinateScale, so 250000 gives
		/// 2.5. In 2D m_z keeps whatever the caller set. The returned size is 8 in both cases.
		/// </summary>
		private int ReadPoint(FH reader, ref ImGearVectorPoint3D point)
		{
			int size = 8;
			int value = this.ReadInt32(reader);
			point.m_x = value / IYD.CoordinateScale;
			value = this.ReadInt32(reader);
			point.m_y = value / IYD.CoordinateScale;
			if (this.K)
			{
				value = this.ReadInt32(reader);
				point.m_z = value / IYD.CoordinateScale;
			}
			return size;
		}

		/// <summary>
		/// Same reading as ReadPoint for a homogeneous point, also setting m_w to 1 so poles start
		/// out unweighted.
		/// </summary>
		private int ReadPointEx(FH reader, ref ImGearVectorPoint3DEx point)
		{
			int size = 8;
			int value = this.ReadInt32(reader);
			point.m_x = value / IYD.CoordinateScale;
			value = this.ReadInt32(reader);
			point.m_y = value / IYD.CoordinateScale;
			if (this.K)
			{
				value = this.ReadInt32(reader);
				point.m_z = value / IYD.CoordinateScale;
			}
			point.m_w = 1f;
			return size;
		}

		/// <summary>
		/// Widens each byte to a char one for one, including zero bytes, so the string's length
		/// equals the array's.
		/// </summary>
		private char[] ToChars(byte[] bytes)
		{
			char[] array = new char[bytes.Length];
			for (int i = 0; i < bytes.Length; i++)
			{
				array[i] = (char)bytes[i];
			}
			return array;
		}

		/// <summary>
		/// Fills header from the element header bytes. The first byte gives Level (its low six
		/// bits); the second gives Type (low seven bits) and Deleted (top bit). WordsToFollow and
		/// the six 32-bit range values follow.
		/// </summary>
		private void ReadElementHeader(FH reader, ref IYD.ElementHeader header)
		{
			byte low = reader.UB();
			byte high = reader.UB();
			header.Level = (ushort)(low & 63);
			header.Complex = (ushort)((low & 128) >> 8);
			header.Type = (ushort)(high & 127);
			header.Deleted = (ushort)((high & 128) >> 7);
			header.WordsToFollow = (ushort)this.ReadInt16(reader);
			header.XLow = (uint)this.ReadInt32(reader);
			header.YLow = (uint)this.ReadInt32(reader);
			header.ZLow = (uint)this.ReadInt32(reader);
			header.XHigh = (uint)this.ReadInt32(reader);
			header.YHigh = (uint)this.ReadInt32(reader);
			header.ZHigh = (uint)this.ReadInt32(reader);
		}

		/// <summary>
		/// Reads the four display-header words and returns true when ElementClass, the low four
		/// bits of Properties, is nonzero. Callers that check the result return without building
		/// anything and leave the element to the skip in ReadElements.
		/// </summary>
		private bool ReadDisplayHeader(FH reader, ref IYD.DisplayHeader display)
		{
			display.GraphicGroup = (ushort)this.ReadInt16(reader);
			display.AttributeIndex = this.ReadInt16(reader);
			display.Properties = this.ReadInt16(reader);
			display.Symbology = this.ReadInt16(reader);
			return display.ElementClass != 0;
		}

		/// <summary>
		/// Compares the first count bytes; both arrays must hold at least count bytes.
		/// </summary>
		private static bool BytesEqual(byte[] first, byte[] second, int count)
		{
			int i;
			for (i = 0; i < count; i++)
			{
				if (first[i] != second[i])
				{
					break;
				}
			}
			return i == count;
		}

		/// <summary>
		/// Six-byte signature tables, of which DB and DetectFileType compare only the first four
		/// bytes.
		/// </summary>
		private static byte[] CompoundFileSignature = new byte[]
		{
			208,
			207,
			17,
			224,
			161,
			177
		};

		private static byte[] Design2DSignature = new byte[]
		{
			8,
			9,
			254,
			2,
			1,
			8
		};

		private static byte[] Design3DSignature = new byte[]
		{
			200,
			9,
			254,
			2,
			1,
			8
		};

		private static byte[] Library2DSignature = new byte[]
		{
			8,
			5,
			23,
			0,
			0,
			0
		};

		private static byte[] Library3DSignature = new byte[]
		{
			200,
			5,
			23,
			0,
			0,
			0
		};

		/// <summary>
		/// DefaultBlockName replaces a shared cell name whose first byte is zero; both strings come
		/// from YOE.B.
		/// </summary>
		private static string DefaultBlockName = YOE.B(8019);

		private static string DefaultFontName = YOE.B(8042);

		/// <summary>
		/// Sixteen-bit patterns that ApplyLineStyle picks for styles 1 to 7; the field names follow
		/// style numbers, not declaration order.
		/// </summary>
		private static ushort LineStyle1 = 43690;

		private static ushort LineStyle5 = 52428;

		private static ushort LineStyle2 = 61680;

		private static ushort LineStyle3 = 65280;

		private static ushort LineStyle7 = 65304;

		private static ushort LineStyle4 = 65416;

		private static ushort LineStyle6 = 65316;

		/// <summary>
		/// Default palette of 256 triples, read by the constructor in blue, green, red order; a
		/// color-table element later overwrites the first 255 entries.
		/// </summary>
		private static byte[] DefaultPalette = new byte[]
		{
			0, 0, 0, 255, 255, 255, 0, 0, 255, 0, 255, 0, 0, 255, 255, 0, 255, 0, 255, 0, 255, 255, 255, 0, 255, 255, 255, 0, 0, 255, 0, 255, 0, 0, 255, 255, 255, 0, 0, 255, 0, 255, 255, 255, 0, 255, 255, 255, 255, 0, 102, 204, 0, 102, 153, 51, 102, 102, 0, 102, 51, 0, 102, 0, 0, 102, 255, 255, 51, 204, 255, 102, 153, 255, 51, 102, 255, 51, 51, 255, 51, 255, 204, 102, 204, 204, 51, 153, 204, 51, 102, 204, 51, 51, 204, 51, 0, 204, 51, 255, 153, 51, 204, 153, 51, 153, 153, 102, 102, 153, 51, 51, 153, 51, 0, 153, 102, 255, 102, 51, 204, 102, 51, 153, 102, 51, 102, 102, 51, 51, 102, 51, 0, 102, 51, 255, 51, 51, 204, 51, 51, 153, 51, 51, 102, 51, 51, 51, 51, 51, 0, 51, 51, 255, 0, 51, 204, 0, 51, 153, 0, 102, 102, 0, 51, 51, 0, 51, 0, 0, 51, 204, 255, 51, 153, 255, 0, 102, 255, 0, 255, 204, 51, 204, 204, 0, 153, 204, 0, 102, 204, 0, 51, 204, 0, 0, 204, 0, 255, 153, 0, 204, 153, 0, 153, 153, 51, 102, 153, 0, 51, 153, 0, 0, 153, 51, 255, 102, 0, 204, 102, 0, 153, 102, 0, 102, 102, 0, 51, 102, 0, 0, 102, 0, 255, 51, 0, 204, 51, 0, 153, 51, 0, 102, 51, 0, 51, 51, 0, 0, 51, 0, 204, 0, 0, 153, 0, 51, 102, 0, 0, 51, 0, 0, 0, 153, 153, 153, 0, 153, 0, 0, 153, 153, 153, 0, 0, 153, 0, 153, 0, 0, 90, 255, 222, 160, 160, 160, 136, 136, 136, 121, 121, 121, 105, 105, 105, 52, 52, 52, 77, 77, 77, 40, 40, 40, 34, 34, 34, 28, 28, 28, 21, 21, 21, 14, 14, 14, 89, 53, 15, 255, 255, 204, 204, 255, 255, 204, 255, 204, 255, 204, 204, 233, 233, 233, 227, 227, 227, 221, 221, 221, 214, 214, 214, 170, 170, 170, 178, 178, 178, 189, 189, 189, 198, 198, 198, 0, 131, 127, 0, 175, 175, 41, 255, 108, 51, 19, 0, 16, 41, 57, 24, 24, 41, 82, 86, 111, 204, 0, 255, 153, 255, 255, 102, 255, 255, 51, 255, 255, 255, 204, 255, 204, 204, 255, 153, 204, 255, 102, 204, 255, 51, 204, 255, 0, 204, 255, 255, 153, 255, 204, 153, 255, 153, 153, 255, 102, 153, 255, 51, 153, 255, 0, 153, 255, 255, 102, 255, 204, 102, 255, 153, 102, 255, 102, 102, 255, 51, 102, 255, 0, 102, 255, 255, 51, 255, 204, 51, 255, 153, 51, 255, 102, 51, 255, 51, 51, 255, 0, 51, 255, 153, 0, 255, 102, 0, 255, 51, 0, 255, 255, 0, 204, 204, 255, 0, 153, 255, 204, 102, 255, 204, 51, 255, 204, 0, 255, 204, 255, 204, 0, 204, 204, 204, 153, 204, 204, 102, 204, 204, 51, 204, 204, 0, 204, 204, 255, 153, 204, 204, 153, 204, 153, 153, 204, 102, 153, 204, 51, 153, 204, 0, 153, 204, 255, 102, 204, 204, 102, 204, 153, 102, 204, 102, 102, 204, 51, 102, 204, 0, 102, 204, 255, 51, 204, 204, 51, 204, 153, 51, 204, 102, 51, 204, 51, 51, 204, 0, 51, 204, 204, 0, 204, 153, 0, 204, 102, 0, 204, 51, 0, 204, 0, 0, 204, 255, 255, 153, 204, 255, 153, 153, 255, 153, 102, 255, 153, 51, 255, 153, 0, 255, 153, 255, 204, 153, 204, 204, 153, 153, 204, 153, 102, 204, 153, 51, 204, 153, 0, 204, 153, 255, 153, 153, 204, 153, 153, 153, 153, 153, 102, 153, 153, 51, 153, 153, 255, 102, 153, 204, 102, 153, 153, 102, 153, 102, 102, 153, 51, 102, 153, 0, 102, 153, 255, 51, 153, 204, 51, 153, 102, 51, 153, 51, 51, 153, 0, 51, 153, 255, 0, 153, 204, 0, 153, 102, 0, 153, 51, 0, 153, 0, 255, 51, 51, 255, 0, 255, 102, 102, 102, 204, 102, 102, 255, 102, 51, 255, 102, 255, 255, 102, 204, 204, 102, 153, 255, 102, 51, 204, 102, 0, 255, 102, 255, 153, 102, 204, 153, 102, 153, 204, 102, 102, 153, 102, 51, 153, 102, 0, 204, 102, 204, 102, 102, 153, 102, 102, 102, 102, 102, 51, 102, 102, 0, 102, 102, 0, 4, 15, 197, 145, 90, 127, 127, 127, 0, 255, 255, 128, 128, 0, 0, 0, 255, 255, 255, 0, 0, 255, 0, 255, 0, 0, 255, 255, 255
		};

		/// <summary>
		/// Explicit 28-byte layout whose Marshal.SizeOf drives the skip arithmetic in ReadElements
		/// and ReadSurfaceData. TypeWord packs Level in bits 0–5, Complex in bit 7, Type in bits
		/// 8–14 and Deleted in bit 15, and each setter keeps the other bits.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct ElementHeader
		{
			public ushort Level
			{
				get
				{
					return (ushort)(this.TypeWord & 63);
				}
				set
				{
					this.TypeWord = (ushort)((int)(this.TypeWord & 65472) | (value & 63));
				}
			}

			public ushort Complex
			{
				get
				{
					return (ushort)((ulong)(this.TypeWord >> 7) & 1UL);
				}
				set
				{
					this.TypeWord = (ushort)((int)(this.TypeWord & 65407) | (int)((value & 1) << 7));
				}
			}

			public ushort Type
			{
				get
				{
					return (ushort)((ulong)(this.TypeWord >> 8) & 127UL);
				}
				set
				{
					this.TypeWord = (ushort)((int)(this.TypeWord & 33023) | (int)((value & 127) << 8));
				}
			}

			public ushort Deleted
			{
				get
				{
					return (ushort)((ulong)(this.TypeWord >> 15) & 1UL);
				}
				set
				{
					this.TypeWord = (ushort)((int)(this.TypeWord & 32767) | (int)((value & 1) << 15));
				}
			}

			[FieldOffset(0)]
			public ushort TypeWord;

			[FieldOffset(2)]
			public ushort WordsToFollow;

			/// <summary>
			/// Range values are unsigned with their origin at 2^31; ReadText subtracts 2147483648
			/// before dividing by 100000.
			/// </summary>
			[FieldOffset(4)]
			public uint XLow;

			[FieldOffset(8)]
			public uint YLow;

			[FieldOffset(12)]
			public uint ZLow;

			[FieldOffset(16)]
			public uint XHigh;

			[FieldOffset(20)]
			public uint YHigh;

			[FieldOffset(24)]
			public uint ZHigh;
		}

		/// <summary>
		/// Display-header words. ElementClass is the low four bits of Properties and is checked by
		/// ReadDisplayHeader; Style (bits 0–2), Weight (bits 3–7) and Color (bits 8–15) come from
		/// Symbology.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct DisplayHeader
		{
			public uint ElementClass
			{
				get
				{
					return (uint)((ulong)this.Properties & 15UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -16) | (int)(value & 15U));
				}
			}

			public uint ReservedBits
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 4) & 15UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -241) | (int)((value & 15U) << 4));
				}
			}

			public uint Locked
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 8) & 1UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -257) | (int)((value & 1U) << 8));
				}
			}

			public uint IsNew
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 9) & 1UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -513) | (int)((value & 1U) << 9));
				}
			}

			public uint Modified
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 10) & 1UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -1025) | (int)((value & 1U) << 10));
				}
			}

			public uint HasAttributes
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 11) & 1UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -2049) | (int)((value & 1U) << 11));
				}
			}

			public uint ViewIndependent
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 12) & 1UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -4097) | (int)((value & 1U) << 12));
				}
			}

			public uint Planar
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 13) & 1UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -8193) | (int)((value & 1U) << 13));
				}
			}

			public uint NonSnappable
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 14) & 1UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -16385) | (int)((value & 1U) << 14));
				}
			}

			public uint Hole
			{
				get
				{
					return (uint)((ulong)((long)this.Properties >> 15) & 1UL);
				}
				set
				{
					this.Properties = (short)((int)(this.Properties & -32769) | (int)((value & 1U) << 15));
				}
			}

			public uint Style
			{
				get
				{
					return (uint)((ulong)this.Symbology & 7UL);
				}
				set
				{
					this.Symbology = (short)((int)(this.Symbology & -8) | (int)(value & 7U));
				}
			}

			public uint Weight
			{
				get
				{
					return (uint)((ulong)((long)this.Symbology >> 3) & 31UL);
				}
				set
				{
					this.Symbology = (short)((int)(this.Symbology & -249) | (int)((value & 31U) << 3));
				}
			}

			public uint Color
			{
				get
				{
					// The 255 mask removes the sign extension of the signed short, so Color is
					// always in 0–255.
					return (uint)((ulong)((long)this.Symbology >> 8) & 255UL);
				}
				set
				{
					this.Symbology = (short)((int)(this.Symbology & -65281) | (int)((value & 255U) << 8));
				}
			}

			[FieldOffset(0)]
			public ushort GraphicGroup;

			[FieldOffset(2)]
			public short AttributeIndex;

			[FieldOffset(4)]
			public short Properties;

			[FieldOffset(8)]
			public short Symbology;

			[FieldOffset(10)]
			public short Extra;
		}

		/// <summary>
		/// Single-bit accessors over a 16-bit Value: bit n reads (Value &gt;&gt; n) &amp; 1, and
		/// each setter clears bit n before OR-ing in the new bit.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct BitFlags
		{
			public ushort Bit0
			{
				get
				{
					return (ushort)((ulong)this.Value & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65534) | (int)(value & 1));
				}
			}

			public ushort Bit1
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 1) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65533) | (int)((value & 1) << 1));
				}
			}

			public ushort Bit2
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 2) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65531) | (int)((value & 1) << 2));
				}
			}

			public ushort Bit3
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 3) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65527) | (int)((value & 1) << 3));
				}
			}

			public ushort Bit4
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 4) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65519) | (int)((value & 1) << 4));
				}
			}

			public ushort Bit5
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 5) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65503) | (int)((value & 1) << 5));
				}
			}

			public ushort Bit6
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 6) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65471) | (int)((value & 1) << 6));
				}
			}

			public ushort Bit7
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 7) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65407) | (int)((value & 1) << 7));
				}
			}

			public ushort Bit8
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 8) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65279) | (int)((value & 1) << 8));
				}
			}

			public ushort Bit9
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 9) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65023) | (int)((value & 1) << 9));
				}
			}

			public ushort Bit10
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 10) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 64511) | (int)((value & 1) << 10));
				}
			}

			public ushort Bit11
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 11) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 63487) | (int)((value & 1) << 11));
				}
			}

			public ushort Bit12
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 12) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 61439) | (int)((value & 1) << 12));
				}
			}

			public ushort Bit13
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 13) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 57343) | (int)((value & 1) << 13));
				}
			}

			public ushort Bit14
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 14) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 49151) | (int)((value & 1) << 14));
				}
			}

			public ushort Bit15
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 15) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 32767) | (int)((value & 1) << 15));
				}
			}

			[FieldOffset(0)]
			public ushort Value;
		}

		/// <summary>
		/// U-direction flag word for ReadBSplineSurface: Order (bits 0–3) holds the order minus
		/// two, and Closed is bit 7.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct SurfaceFlagsU
		{
			public ushort Order
			{
				get
				{
					return (ushort)(this.Value & 15);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65520) | (value & 15));
				}
			}

			public ushort CurveDisplay
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 4) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65519) | (int)((value & 1) << 1));
				}
			}

			public ushort PolygonDisplay
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 5) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65503) | (int)((value & 1) << 5));
				}
			}

			public ushort Rational
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 6) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65471) | (int)((value & 1) << 6));
				}
			}

			public ushort Closed
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 7) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65407) | (int)((value & 1) << 7));
				}
			}

			public ushort HighByte
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 8) & 255UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 255) | ((int)value & 255) << 8);
				}
			}

			[FieldOffset(0)]
			public ushort Value;
		}

		/// <summary>
		/// V-direction flag word: Order (bits 0–3) holds the order minus two, bits 4–5 are
		/// Reserved, and Closed is bit 7.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct SurfaceFlagsV
		{
			public ushort Order
			{
				get
				{
					return (ushort)(this.Value & 15);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65520) | (value & 15));
				}
			}

			public ushort Reserved
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 4) & 3UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65487) | (int)((value & 3) << 4));
				}
			}

			public ushort Rational
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 6) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65471) | (int)((value & 1) << 6));
				}
			}

			public ushort Closed
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 7) & 1UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 65407) | (int)((value & 1) << 7));
				}
			}

			public ushort HighByte
			{
				get
				{
					return (ushort)((ulong)(this.Value >> 8) & 255UL);
				}
				set
				{
					this.Value = (ushort)((int)(this.Value & 255) | ((int)value & 255) << 8);
				}
			}

			[FieldOffset(0)]
			public ushort Value;
		}

		/// <summary>
		/// Results of DetectFileType; that method never produces Reserved, and anything it does not
		/// recognize gives Unknown.
		/// </summary>
		private enum FileType
		{
			Unknown,
			Design2D,
			Design3D,
			Reserved,
			Library2D,
			Library3D
		}

		/// <summary>
		/// Double components that ReadRotation fills W first, then X, Y, Z, before
		/// QuaternionToMatrix uses them.
		/// </summary>
		private struct Quaternion
		{
			public double X;

			public double Y;

			public double Z;

			public double W;
		}

		/// <summary>
		/// Eight-byte overlay that lets ReadVaxDouble load the input bytes one at a time and swap
		/// them in place.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct VaxDouble
		{
			[FieldOffset(0)]
			public byte Byte0;

			[FieldOffset(1)]
			public byte Byte1;

			[FieldOffset(2)]
			public byte Byte2;

			[FieldOffset(3)]
			public byte Byte3;

			[FieldOffset(4)]
			public byte Byte4;

			[FieldOffset(5)]
			public byte Byte5;

			[FieldOffset(6)]
			public byte Byte6;

			[FieldOffset(7)]
			public byte Byte7;

			[FieldOffset(0)]
			public int Int0;

			[FieldOffset(0)]
			public int Int1;

			[FieldOffset(0)]
			public double Value;
		}

		/// <summary>
		/// Overlay whose bytes ReadVaxDouble assembles and then reads back through Value; Short0
		/// covers Byte0 and Byte1.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct IeeeDouble
		{
			[FieldOffset(0)]
			public byte Byte0;

			[FieldOffset(1)]
			public byte Byte1;

			[FieldOffset(2)]
			public byte Byte2;

			[FieldOffset(3)]
			public byte Byte3;

			[FieldOffset(4)]
			public byte Byte4;

			[FieldOffset(5)]
			public byte Byte5;

			[FieldOffset(6)]
			public byte Byte6;

			[FieldOffset(7)]
			public byte Byte7;

			[FieldOffset(0)]
			public ushort Short0;

			[FieldOffset(2)]
			public ushort Short1;

			[FieldOffset(4)]
			public ushort Short2;

			[FieldOffset(6)]
			public ushort Short3;

			[FieldOffset(0)]
			public double Value;
		}

		/// <summary>
		/// Overlay that lets ReadInt32 place each byte; on a little-endian host Byte0 is the least
		/// significant byte of Value.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct Int32Bytes
		{
			[FieldOffset(0)]
			public uint Value;

			[FieldOffset(0)]
			public byte Byte0;

			[FieldOffset(1)]
			public byte Byte1;

			[FieldOffset(2)]
			public byte Byte2;

			[FieldOffset(3)]
			public byte Byte3;
		}

		/// <summary>
		/// Overlay for ReadInt16; on a little-endian host Byte0 is the low byte of Value.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private struct Int16Bytes
		{
			[FieldOffset(0)]
			public ushort Value;

			[FieldOffset(0)]
			public byte Byte0;

			[FieldOffset(1)]
			public byte Byte1;
		}

		/// <summary>
		/// Raw integer view origin that ReadViews reads before dividing by 100000.
		/// </summary>
		private struct ViewVector
		{
			public int X;

			public int Y;

			public int Z;
		}

		/// <summary>
		/// Element type codes whose numbers match the cases in ReadElements and ReadSurfaceData,
		/// for example 21 for poles, 26 for knots and 28 for weights.
		/// </summary>
		private enum ElementType
		{
			CellLibraryHeader = 1,
			CellHeader,
			Line,
			LineString,
			GroupData,
			Shape,
			LevelSymbology = 10,
			Curve,
			ComplexChain,
			ComplexShape = 14,
			Ellipse,
			Arc,
			Text,
			BSplinePole = 21,
			BSplineSurfaceHeader = 24,
			BSplineSurfaceBoundary,
			BSplineKnot,
			BSplineCurveHeader,
			BSplineWeightFactor,
			SharedCellDefinition = 34,
			SharedCellInstance
		}

		/// <summary>
		/// Subtypes of type 5, chosen by the header Level; ReadElements handles ColorTable (1) and
		/// NamedView (3).
		/// </summary>
		private enum GroupDataLevel
		{
			ColorTable = 1,
			NamedView = 3,
			ReferenceFile = 9
		}
	}
}
