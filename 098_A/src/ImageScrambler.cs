/*
 * Reversibly scrambles a rectangular region of an image with a text key, changing the image in
 * place. The constructor turns the requested region into inclusive image coordinates. Scramble and
 * Unscramble then apply the same building blocks in mirrored order: row and column shuffles (a
 * key-derived stride transposition plus a per-line rotation) placed around a key XOR of every
 * sample. Each step copies a row or column out, changes it and writes it back. When the image is a
 * WY, the steps run on a one-channel 8-bit SK copy of the region's rows in the Gy space, so every
 * public call brackets them with PrepareWorkingImage and RestoreSourceImage.
 */
namespace A
{
    using System;
    using IG = ImageGear.Core;

    /// <summary>
    /// Every private step reads the image, key and region from fields rather than parameters, so
    /// those fields must describe the current working image whenever a step runs.
    /// </summary>
    internal class ImageScrambler
    {
        /// <summary>
        /// Columns permutes each region column over its height, and Rows permutes each region row
        /// over its width.
        /// </summary>
        public enum Direction { Columns, Rows }
        /// <summary>
        /// Scramble uses Forward and Unscramble uses Reverse; for the same direction, key and
        /// region, a Reverse shuffle exactly undoes a Forward one.
        /// </summary>
        public enum Pass { Forward, Reverse }

        /// <summary>
        /// The image being changed. While a WY is processed, it points at the working copy until
        /// RestoreSourceImage points it back.
        /// </summary>
        IG.ImGearDIB image;
        /// <summary>
        /// Its character codes supply the transposition stride, the per-line rotation amounts and
        /// the XOR values.
        /// </summary>
        string key;
        /// <summary>
        /// Inclusive bounds: Right and Bottom are the last column and row worked on, as the loops'
        /// &lt;= tests show.
        /// </summary>
        IG.ImGearRectangle region;
        /// <summary>
        /// Set only when PrepareWorkingImage swaps in a working copy; a non-null value tells
        /// RestoreSourceImage to write rows back.
        /// </summary>
        IG.ImGearDIB sourceImage;
        /// <summary>
        /// The region in source-image rows, kept while region addresses the working copy.
        /// </summary>
        IG.ImGearRectangle savedRegion;

        /// <summary>
        /// No pixels change here; the region is only normalised, and all work waits for Scramble or
        /// Unscramble.
        /// </summary>
        public ImageScrambler(IG.ImGearDIB image, string key, IG.ImGearRectangle region)
        {
            this.image = image;
            this.key = key;
            this.region = region;
            // An empty region selects the whole image, with Right = Width - 1 and Bottom = Height
            // - 1 as the last valid column and row.
            if (region.IsEmpty()) 
            {
                this.region.Left = this.region.Top = 0;
                this.region.Right = this.image.Width - 1;
                this.region.Bottom = this.image.Height - 1;
            }
            else
            {
                int swap;
                if (this.region.Left > this.region.Right)
                {
                    swap = this.region.Left;
                    this.region.Left = this.region.Right;
                    this.region.Right = swap;
                }
                if (this.region.Top > this.region.Bottom)
                {
                    swap = this.region.Top;
                    this.region.Top = this.region.Bottom;
                    this.region.Bottom = swap;
                }
                // After inverted edges are swapped, each edge is clamped into 0..Width-1 or
                // 0..Height-1. For example, Left 50 and Right -10 on a 40-pixel-wide image first
                // become Left -10 and Right 50, then Left 0 and Right 39.
                if (this.region.Left < 0) 
                {
                    this.region.Left = 0;
                }
                if (this.region.Left >= image.Width)
                {
                    this.region.Left = image.Width - 1;
                }
                if (this.region.Top < 0)
                {
                    this.region.Top = 0;
                }
                if (this.region.Top >= image.Height)
                {
                    this.region.Top = image.Height - 1;
                }
                if (this.region.Right < 0)
                {
                    this.region.Right = 0;
                }
                if (this.region.Right >= image.Width)
                {
                    this.region.Right = image.Width - 1;
                }
                if (this.region.Bottom < 0)
                {
                    this.region.Bottom = 0;
                }
                if (this.region.Bottom >= image.Height)
                {
                    this.region.Bottom = image.Height - 1;
                }
                // An empty region skips this assignment, but RestoreSourceImage reads savedRegion
                // only after PrepareWorkingImage has set it.
                savedRegion = this.region;
            }
        }

        /// <summary>
        /// Only for a WY image: copies the full-width rows Top..Bottom into a new image
        /// region.Height rows tall and makes that copy current. Other images are shuffled and XORed
        /// in place.
        /// </summary>
        void PrepareWorkingImage()
        {
            if (this.image is WY)
            {
                this.sourceImage = this.image;
                var depths = new int[] {8};
                var working = new SK(this.image.Width, this.region.Height, new IG.ImGearColorSpace(IG.ImGearColorSpaceIDs.Gy), depths, true);
                for (int i = 0; i < this.region.Height; i++)
                {
                    // Source row i + Top becomes working row i; working.Width elements go into
                    // working.A, starting at working.S(i).
                    IG.ImGearPixelArray row = this.sourceImage.GetRowCopy(0, i + this.region.Top, working.Width);
                    Array.Copy(row.A, 0, working.A, working.S(i), working.Width);
                    this.image = working;
                }
                // The region now addresses the working copy. Its columns are unchanged because the
                // copy keeps the full source width, while its rows run from 0 to Height - 1.
                this.savedRegion = this.region;
                this.region.Bottom = this.region.Height - 1;
                this.region.Top = 0;
            }
        }

        /// <summary>
        /// Undoes PrepareWorkingImage. It restores the source-coordinate region, writes each
        /// working row i back to source row i + Top, and makes the source image current again. It
        /// does nothing when no working copy was made.
        /// </summary>
        void RestoreSourceImage()
        {
            if (this.sourceImage != null)
            {
                this.region = savedRegion;
                for (int i = 0; i < this.region.Height; i++)
                {
                    IG.ImGearPixelArray row = this.image.GetRowCopy(0, i, this.image.Width);
                    this.sourceImage.UpdateRowFrom(0, i + this.region.Top, row);
                }
                this.image = sourceImage;
            }
        }

        /// <summary>
        /// Shuffles columns and then rows, XORs the region with the key, then shuffles columns and
        /// rows again. The returned object is the image given to the constructor, changed in place.
        /// </summary>
        public IG.ImGearDIB Scramble()
        {
            PrepareWorkingImage();
            this.Shuffle(Direction.Columns, Pass.Forward);
            this.Shuffle(Direction.Rows, Pass.Forward);
            this.XorRegion();
            this.Shuffle(Direction.Columns, Pass.Forward);
            this.Shuffle(Direction.Rows, Pass.Forward);
            RestoreSourceImage();
            return this.image;
        }

        /// <summary>
        /// Runs Scramble's steps backwards with Reverse passes: rows before columns in each pair,
        /// with the XOR in the middle because it is its own inverse. Any change to Scramble's
        /// sequence needs the mirrored change here, or unscrambling will not restore the pixels.
        /// </summary>
        public IG.ImGearDIB Unscramble()
        {
            PrepareWorkingImage();
            this.Shuffle(Direction.Rows, Pass.Reverse);
            this.Shuffle(Direction.Columns, Pass.Reverse);
            this.XorRegion();
            this.Shuffle(Direction.Rows, Pass.Reverse);
            this.Shuffle(Direction.Columns, Pass.Reverse);
            RestoreSourceImage();
            return this.image;
        }

        /// <summary>
        /// Cyclically rotates count elements of source into target. A positive shift reads ahead:
        /// target[i] = source[(i + shift) mod count]. A negative shift writes ahead: target[(i -
        /// shift) mod count] = source[i]. Shifts of k and -k therefore undo each other. Example
        /// with count 5: shift 2 gives s2 s3 s4 s0 s1, and shift -2 gives s3 s4 s0 s1 s2. A zero
        /// shift writes nothing.
        /// </summary>
        void RotateBytes(byte[] target, byte[] source, int count, int shift)
        {
            int num2, num;
            if (shift > 0)
            {
                num = 0;
                // shift % count brings a key code larger than the line back into range. Because
                // num2 then starts below count and grows by one, a single subtraction is enough to
                // wrap it.
                for (num2 = shift % count; num < count; num++)
                {
                    if (num2 >= count)
                    {
                        num2 -= count;
                    }
                    target[num] = source[num2];
                    num2++;
                }
            }
            else if (shift < 0)
            {
                num = 0;
                for (num2 = -shift % count; num < count; num++)
                {
                    if (num2 >= count)
                    {
                        num2 -= count;
                    }
                    target[num2] = source[num];
                    num2++;
                }
            }
        }

        /// <summary>
        /// Same rotation as RotateBytes, for 16-bit samples.
        /// </summary>
        void RotateShorts(short[] target, short[] source, int count, int shift)
        {
            int num2, num;
            if (shift > 0)
            {
                num = 0;
                for (num2 = shift % count; num < count; num++)
                {
                    if (num2 >= count)
                    {
                        num2 -= count;
                    }
                    target[num] = source[num2];
                    num2++;
                }
            }
            else if (shift < 0)
            {
                num = 0;
                for (num2 = -shift % count; num < count; num++)
                {
                    if (num2 >= count)
                    {
                        num2 -= count;
                    }
                    target[num2] = source[num];
                    num2++;
                }
            }
        }

        /// <summary>
        /// Same rotation as RotateBytes, for 32-bit samples.
        /// </summary>
        void RotateInts(int[] target, int[] source, int count, int shift)
        {
            int num2, num;
            if (shift > 0)
            {
                num = 0;
                for (num2 = shift % count; num < count; num++)
                {
                    if (num2 >= count)
                    {
                        num2 -= count;
                    }
                    target[num] = source[num2];
                    num2++;
                }
            }
            else if (shift < 0)
            {
                num = 0;
                for (num2 = -shift % count; num < count; num++)
                {
                    if (num2 >= count)
                    {
                        num2 -= count;
                    }
                    target[num2] = source[num];
                    num2++;
                }
            }
        }

        /// <summary>
        /// count covers every channel of every pixel, so single samples move and one pixel's
        /// channels can land in different pixels. The element type is taken from target and source
        /// is cast to match; any other element type leaves target untouched.
        /// </summary>
        void Rotate(IG.ImGearPixelArray target, IG.ImGearPixelArray source, int shift)
        {
            int num = target.PixelCount * target.ChannelCount;
            Type elementType = target.A.GetType().GetElementType();
            if (elementType == typeof(byte))
            {
                RotateBytes((byte[])target.A, (byte[])source.A, num, shift);
            }
            else if (elementType == typeof(short))
            {
                RotateShorts((short[])target.A, (short[])source.A, num, shift);
            }
            else if (elementType == typeof(int))
            {
                RotateInts((int[])target.A, (int[])source.A, num, shift);
            }
        }

        /// <summary>
        /// Reads the line as a grid stride elements wide and lists it column by column. The first
        /// longGroups columns hold groupLength + 1 elements (hence &lt;=) and the rest hold
        /// groupLength, covering count = stride * groupLength + longGroups in total. Forward
        /// gathers into target in that order, and Reverse scatters back to the original positions.
        /// Example with count 7 and stride 3: groupLength is 2, longGroups is 1, and Forward yields
        /// s0 s3 s6 s1 s4 s2 s5.
        /// </summary>
        void TransposeBytes(byte[] source, byte[] target, int longGroups, int groupLength, int stride, Pass pass)
        {
            int num = 0;
            for (int i = 0; i < longGroups; i++)
            {
                int num5 = i;
                int num2;
                if (pass == Pass.Forward)
                {
                    for (num2 = 0; num2 <= groupLength; num2++)
                    {
                        target[num++] = source[num5];
                        num5 += stride;
                    }
                    continue;
                }
                for (num2 = 0; num2 <= groupLength; num2++)
                {
                    target[num5] = source[num++];
                    num5 += stride;
                }
            }
            // These remaining columns are one element shorter. When stride exceeds count,
            // groupLength is 0, so only the loop above moves elements, one each, and the line is
            // copied unchanged.
            for (int j = longGroups; j < stride; j++)
            {
                int num5 = j;
                int num2;
                if (pass == Pass.Forward)
                {
                    for (num2 = 0; num2 < groupLength; num2++)
                    {
                        target[num++] = source[num5];
                        num5 += stride;
                    }
                    continue;
                }
                for (num2 = 0; num2 < groupLength; num2++)
                {
                    target[num5] = source[num++];
                    num5 += stride;
                }
            }
        }

        /// <summary>
        /// Same transposition as TransposeBytes, for 16-bit samples.
        /// </summary>
        void TransposeShorts(short[] source, short[] target, int longGroups, int groupLength, int stride, Pass pass)
        {
            int num = 0;
            for (int i = 0; i < longGroups; i++)
            {
                int num5 = i;
                int num2;
                if (pass == Pass.Forward)
                {
                    for (num2 = 0; num2 <= groupLength; num2++)
                    {
                        target[num++] = source[num5];
                        num5 += stride;
                    }
                    continue;
                }
                for (num2 = 0; num2 <= groupLength; num2++)
                {
                    target[num5] = source[num++];
                    num5 += stride;
                }
            }
            for (int j = longGroups; j < stride; j++)
            {
                int num5 = j;
                int num2;
                if (pass == Pass.Forward)
                {
                    for (num2 = 0; num2 < groupLength; num2++)
                    {
                        target[num++] = source[num5];
                        num5 += stride;
                    }
                    continue;
                }
                for (num2 = 0; num2 < groupLength; num2++)
                {
                    target[num5] = source[num++];
                    num5 += stride;
                }
            }
        }

        /// <summary>
        /// Same transposition as TransposeBytes, for 32-bit samples.
        /// </summary>
        void TransposeInts(int[] source, int[] target, int longGroups, int groupLength, int stride, Pass pass)
        {
            int num = 0;
            for (int i = 0; i < longGroups; i++)
            {
                int num5 = i;
                int num2;
                if (pass == Pass.Forward)
                {
                    for (num2 = 0; num2 <= groupLength; num2++)
                    {
                        target[num++] = source[num5];
                        num5 += stride;
                    }
                    continue;
                }
                for (num2 = 0; num2 <= groupLength; num2++)
                {
                    target[num5] = source[num++];
                    num5 += stride;
                }
            }
            for (int j = longGroups; j < stride; j++)
            {
                int num5 = j;
                int num2;
                if (pass == Pass.Forward)
                {
                    for (num2 = 0; num2 < groupLength; num2++)
                    {
                        target[num++] = source[num5];
                        num5 += stride;
                    }
                    continue;
                }
                for (num2 = 0; num2 < groupLength; num2++)
                {
                    target[num5] = source[num++];
                    num5 += stride;
                }
            }
        }

        /// <summary>
        /// Dispatches on source's element type and casts target to that same type, so both arrays
        /// must share it; for other types nothing moves.
        /// </summary>
        void Transpose(IG.ImGearPixelArray source, IG.ImGearPixelArray target, int longGroups, int groupLength, int stride, Pass pass)
        {
            Type elementType = source.A.GetType().GetElementType();
            if (elementType == typeof(byte))
            {
                TransposeBytes((byte[])source.A, (byte[])target.A, longGroups, groupLength, stride, pass);
            }
            else if (elementType == typeof(short))
            {
                TransposeShorts((short[])source.A, (short[])target.A, longGroups, groupLength, stride, pass);
            }
            else if (elementType == typeof(int))
            {
                TransposeInts((int[])source.A, (int[])target.A, longGroups, groupLength, stride, pass);
            }
        }

        /// <summary>
        /// The stride is the integer average of the key's character codes; for example, key "AB"
        /// gives (65 + 66) / 2 = 65. Each line is rotated by the code of key[line index %
        /// key.Length]. Forward transposes and then rotates by minus that code, while Reverse
        /// rotates by plus it and then un-transposes. An empty key makes the division below throw
        /// DivideByZeroException.
        /// </summary>
        void Shuffle(Direction direction, Pass pass)
        {
            int groupLength, i, stride = 0;
            for (i = 0; i < this.key.Length; i++)
            {
                stride += this.key[i];
            }
            stride /= this.key.Length;
            int count;
            int longGroups;
            int shift;
            if (direction == Direction.Rows)
            {
                // The line length counts samples, not pixels, so both the grid and the rotation
                // work on single channel values.
                count = this.region.Width * this.image.ChannelCount;
                groupLength = count / stride;
                longGroups = count % stride;
                for (i = this.region.Top; i <= this.region.Bottom; i++)
                {
                    IG.ImGearPixelArray row;
                    IG.ImGearPixelArray buffer;
                    // The rotation Forward applied last is undone first. buffer matches row's
                    // pixel and channel counts and the image's bits per channel, and Rotate and
                    // Transpose cast both arrays to one element type.
                    if (pass == Pass.Reverse)
                    {
                        row = this.image.GetRowCopy(this.region.Left, i, this.region.Width);
                        buffer = new IG.ImGearPixelArray(row.PixelCount, row.ChannelCount, this.image.BitsPerChannel);
                        // The line index is the row's image index, so row Top uses key[Top %
                        // key.Length], not key[0]. In a working copy the rows are renumbered from
                        // 0, and both passes see the same numbering.
                        shift = this.key[i % this.key.Length];
                        Rotate(buffer, row, shift);
                        Transpose(buffer, row, longGroups, groupLength, stride, pass);
                        this.image.UpdateRowFrom(this.region.Left, i, row);
                    }
                    else
                    {
                        // Row goes into buffer by transposition, then buffer is rotated back into
                        // row, so the row that is written back carries both steps.
                        row = this.image.GetRowCopy(this.region.Left, i, this.region.Width);
                        buffer = new IG.ImGearPixelArray(row.PixelCount, row.ChannelCount, this.image.BitsPerChannel);
                        Transpose(row, buffer, longGroups, groupLength, stride, pass);
                        shift = -this.key[i % this.key.Length];
                        Rotate(row, buffer, shift);
                        this.image.UpdateRowFrom(this.region.Left, i, row);
                    }
                }
            }
            else
            {
                // Columns run the same two steps over region.Height samples times the channel
                // count, fetched and written back through the column copy calls.
                count = this.region.Height * this.image.ChannelCount;
                groupLength = count / stride;
                longGroups = count % stride;
                for (i = this.region.Left; i <= this.region.Right; i++)
                {
                    IG.ImGearPixelArray column;
                    IG.ImGearPixelArray buffer;
                    if (pass == Pass.Reverse)
                    {
                        column = this.image.GetColumnCopy(i, this.region.Top, this.region.Height);
                        buffer = new IG.ImGearPixelArray(column.PixelCount, column.ChannelCount, this.image.BitsPerChannel);
                        shift = this.key[i % this.key.Length];
                        Rotate(buffer, column, shift);
                        Transpose(buffer, column, longGroups, groupLength, stride, pass);
                        this.image.UpdateColumnFrom(i, this.region.Top, column);
                    }
                    else
                    {
                        column = this.image.GetColumnCopy(i, this.region.Top, this.region.Height);
                        buffer = new IG.ImGearPixelArray(column.PixelCount, column.ChannelCount, this.image.BitsPerChannel);
                        Transpose(column, buffer, longGroups, groupLength, stride, pass);
                        shift = -this.key[i % this.key.Length];
                        Rotate(column, buffer, shift);
                        this.image.UpdateColumnFrom(i, this.region.Top, column);
                    }
                }
            }
        }

        /// <summary>
        /// XORs the first Width * ChannelCount samples of one region row with the key's character
        /// codes in turn, restarting at key[0] on every row. Each code is cut to the low 8 bits
        /// here. Because XOR with the same value twice is the identity, one call both scrambles and
        /// unscrambles. Example with key "AB": samples 10, 20, 30 become 10^65, 20^66, 30^65.
        /// </summary>
        void XorBytes(byte[] values)
        {
            int num = this.region.Width * this.image.ChannelCount;
            int index = 0;
            for (int i = 0; i < num; i++)
            {
                if (index >= this.key.Length)
                {
                    index -= this.key.Length;
                }
                byte num4 = (byte)this.key[index];
                values[i] = (byte)(values[i] ^ num4);
                index++;
            }
        }

        /// <summary>
        /// Same as XorBytes for 16-bit samples; a char fits in 16 bits, so the whole code is used.
        /// </summary>
        void XorShorts(short[] values)
        {
            int num = this.region.Width * this.image.ChannelCount;
            int index = 0;
            for (int i = 0; i < num; i++)
            {
                if (index >= this.key.Length)
                {
                    index -= this.key.Length;
                }
                short num4 = (short)this.key[index];
                values[i] = (short)(values[i] ^ num4);
                index++;
            }
        }

        /// <summary>
        /// Same for 32-bit samples; the code is widened to int, so only the low 16 bits of each
        /// sample can change.
        /// </summary>
        void XorInts(int[] values)
        {
            int num = this.region.Width * this.image.ChannelCount;
            int index = 0;
            for (int i = 0; i < num; i++)
            {
                if (index >= this.key.Length)
                {
                    index -= this.key.Length;
                }
                int num4 = this.key[index];
                values[i] = values[i] ^ num4;
                index++;
            }
        }

        /// <summary>
        /// Copies each region row out, XORs the array chosen by its element type, and writes the
        /// row back. Rows with other element types are written back unchanged.
        /// </summary>
        void XorRegion()
        {
            for (int i = this.region.Top; i <= this.region.Bottom; i++)
            {
                IG.ImGearPixelArray rowCopy = this.image.GetRowCopy(this.region.Left, i, this.region.Width);
                Type elementType = rowCopy.A.GetType().GetElementType();
                if (elementType == typeof(byte))
                {
                    this.XorBytes((byte[])rowCopy.A);
                }
                else if (elementType == typeof(short))
                {
                    this.XorShorts((short[])rowCopy.A);
                }
                else if (elementType == typeof(int))
                {
                    this.XorInts((int[])rowCopy.A);
                }
                this.image.UpdateRowFrom(this.region.Left, i, rowCopy);
            }
        }
    }
}
