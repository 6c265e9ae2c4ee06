/*
 * Marks the region of pixels connected to a start point that a pixel checker accepts, and returns
 * it as an ROI mask cropped to the region's bounding box. Fill is a scanline flood fill written as
 * a loop with its own stack instead of recursion. Each segment record holds a span on one row, its
 * direction and its parent's span, and a phase number says which neighbouring row part to scan
 * next. KYE carries the state shared by all steps: the used mask, the limits, the bounding box,
 * the checker and the stack.
 */
using System;
using System.Collections;
using ImageGear.Core;
using ImageGear.Processing;


namespace A {
    internal class LYE {
        /// <summary>
        /// One horizontal span of the fill. X and Y are the seed, and Direction is +1 or −1 for the
        /// row ahead. ParentLeft and ParentRight are the span of the segment it was found from,
        /// ParentMode is the phase that parent resumes at, and Left and Right are the span ends
        /// once expanded.
        /// </summary>
        private struct IYE {
            public int X;
            public int Y;
            public int Direction;
            public int ParentLeft;
            public int ParentRight;
            public int ParentMode;
            public int Left;
            public int Right;

            public IYE(int x, int y, int direction, int parentLeft, int parentRight, int parentMode) {
                X = x;
                Y = y;
                Direction = direction;
                ParentLeft = parentLeft;
                ParentRight = parentRight;
                ParentMode = parentMode;
                Left = Right = 0;
            }
        }
        /// <summary>
        /// Stack built on an ArrayList: pushes add at the end and pops remove the last item, so
        /// records come back in reverse order; popping an item of the other kind fails the cast.
        /// </summary>
        private class JYE : ArrayList {
            public void Push(int xCoord, int yCoord) {
                Add(new ImGearPoint(xCoord, yCoord));
            }

            public void Push(IYE info) {
                Add(info);
            }

            public ImGearPoint Pop() {
                ImGearPoint point = (ImGearPoint)this[Count - 1];
                RemoveAt(Count - 1);
                return point;
            }

            public IYE PopInfo() {
                IYE info = (IYE)this[Count - 1];
                RemoveAt(Count - 1);
                return info;
            }
        }

        private class KYE {
            private ImGearDIB _src;
            /// <summary>
            /// Indexed [y, x]; true marks pixels already placed in the region.
            /// </summary>
            public bool[,] used;

            public int left;
            public int top;
            public int right;
            public int bottom;
            public int minY;
            public int maxY;
            public int minX;
            public int maxX;
            public IImGearPixelChecker _checker;
            public JYE stack;

            /// <summary>
            /// Reused buffer that each CheckPixel call fills with the current pixel before passing
            /// it to the checker.
            /// </summary>
            private ImGearPixel pixel;
            private byte[] _8bitPix;
            private short[] _16bitPix;
            private int[] _32bitPix;

            // stdsrc
            private byte[] _8bitStdSrc;
            private short[] _16bitStdSrc;
            private int[] _32bitStdSrc;

            /// <summary>
            /// Only pixel images of 8, 16 or 32 bits get direct arrays; the cast to SK assumes
            /// this.
            /// </summary>
            public KYE(ImGearDIB src) {
                _src = src;
                pixel = new ImGearPixel(this._src.ChannelCount, this._src.BitsPerChannel);

                // pix
                _8bitPix = null;
                _16bitPix = null;
                _32bitPix = null;

                // stdsrc
                _8bitStdSrc = null;
                _16bitStdSrc = null;
                _32bitStdSrc = null;

                switch (this._src.BitsPerChannel) {
                    case 8:
                        _8bitPix = (byte[])pixel.A;
                        _8bitStdSrc = (byte[])((SK)this._src).A;
                        break;
                    case 16:
                        _16bitPix = (short[])pixel.A;
                        _16bitStdSrc = (short[])((SK)this._src).A;
                        break;
                    case 32:
                        _32bitPix = (int[])pixel.A;
                        _32bitStdSrc = (int[])((SK)this._src).A;
                        break;
                }
            }

            public bool CheckPixel(int x, int y) {
                int channels = _src.ChannelCount;

                // For WY images only the first channel is read, through GetPixelCopy; other images
                // are read straight from the pixel array at S(y) plus x times channels.
                if (_src is WY) {
                    pixel[0] = _src.GetPixelCopy(x, y)[0];
                } else {
                    int offset = ((SK)_src).S(y) + x * channels;

                    switch (_src.BitsPerChannel) {
                        case 8:
                            for (int i = 0; i < channels; ++i) {
                                _8bitPix[i] = _8bitStdSrc[i + offset];
                            }
                            break;
                        case 16:
                            for (int i = 0; i < channels; ++i) {
                                pixel[i] = _16bitStdSrc[i + offset];
                            }
                            break;
                        case 32:
                            for (int i = 0; i < channels; ++i) {
                                _32bitPix[i] = _32bitStdSrc[i + offset];
                            }
                            break;
                    }
                }

                // The checker returns true to reject a pixel, so the fill spreads only where this
                // returns false.
                return _checker.CheckPixel(pixel);
            }
        }

        static bool FindUnmarked(KYE info, int yCoord, ref int xCoord, int lastX) {
            // Rows outside top..bottom−1 have nothing to find. xCoord is advanced by reference, so
            // on success it holds the first unused, accepted column up to lastX inclusive.
            if (yCoord < info.top || yCoord >= info.bottom)
                return false;

            for (; xCoord <= lastX; ++xCoord) {
                if (!info.used[yCoord, xCoord] && !info.CheckPixel(xCoord, yCoord))
                    return true;
            }

            return false;
        }

        static void StartSegment(KYE info, ref IYE segment, int xCoord, int yCoord,
          bool reverse, int mode) {
            // The current record is saved as it is, and then this same variable becomes the child.
            // Its seed moves to the found pixel and its direction flips when the scan was on the
            // row behind. The current span becomes its parent span, and mode records which phase
            // the parent resumes at.
            info.stack.Push(segment);
            segment.X = xCoord;
            segment.Y = yCoord;
            if (reverse)
                segment.Direction = -segment.Direction;
            segment.ParentLeft = segment.Left;
            segment.ParentRight = segment.Right;
            segment.ParentMode = mode;
        }

        static void Fill(ref KYE info, int x, int y) {
            // The first segment has row y+1 ahead and a one-pixel parent span at the start column,
            // so phases 1 and 2 between them cover the whole row y−1.
            IYE segment = new IYE(x, y, 1, x, x, 0);
            int xCoord = 0;
            int yCoord;
            int phase = -1;

            while (true) {
                if (phase < 0) {
                    segment.Right = segment.Left = segment.X;
                    // The seed is marked without consulting the checker: child seeds were already
                    // accepted by FindUnmarked, and the start point is taken as given.
                    info.used[segment.Y, segment.X] = true;

                    // Both loops stop at the first pixel that is outside the limits, already used
                    // or rejected, so Left and Right end one step beyond the span; the bounding
                    // box therefore uses Left+1 and Right−1.
                    while (--segment.Left >= info.left && !info.used[segment.Y, segment.Left]
                      && !info.CheckPixel(segment.Left, segment.Y)) {
                        info.used[segment.Y, segment.Left] = true;
                    }

                    while (++segment.Right < info.right && !info.used[segment.Y, segment.Right]
                      && !info.CheckPixel(segment.Right, segment.Y)) {
                        info.used[segment.Y, segment.Right] = true;
                    }

                    if (segment.Left + 1 < info.minX)
                        info.minX = segment.Left + 1;
                    if (segment.Right - 1 > info.maxX)
                        info.maxX = segment.Right - 1;

                    if (segment.Y < info.minY)
                        info.minY = segment.Y;

                    if (segment.Y > info.maxY)
                        info.maxY = segment.Y;

                    // Only ends that fell outside the image are pulled back in. An end that
                    // stopped on a rejected or used pixel stays one column beyond the span, so the
                    // scans of the next rows also reach pixels that touch the span diagonally.
                    if (segment.Left < info.left)
                        ++segment.Left;
                    if (segment.Right >= info.right)
                        --segment.Right;

                    xCoord = segment.Left;
                    phase = 0;
                }

                // Phase 0 scans the row ahead across Left..Right. Phase 1 scans the row behind
                // from Left to ParentLeft, and phase 2 scans it from ParentRight to Right. The
                // part of the row behind between those two belongs to the parent and is skipped.
                if (phase == 0) {
                    // row ahead in the current direction
                    yCoord = segment.Y + segment.Direction;
                    if (FindUnmarked(info, yCoord, ref xCoord, segment.Right)) {
                        StartSegment(info, ref segment, xCoord, yCoord, false, 0);
                        phase = -1;
                        continue;
                    }

                    xCoord = segment.Left;
                    phase = 1;
                }

                if (phase == 1) {
                    // row behind, left of the parent segment
                    yCoord = segment.Y - segment.Direction;
                    if (FindUnmarked(info, yCoord, ref xCoord, segment.ParentLeft)) {
                        StartSegment(info, ref segment, xCoord, yCoord, true, 1);
                        phase = -1;
                        continue;
                    }

                    xCoord = segment.ParentRight;
                    phase = 2;
                }

                // row behind, right of the parent segment
                yCoord = segment.Y - segment.Direction;
                // Phase 2 is reached by falling through from the blocks above, which is how a
                // restored record with ParentMode 2 resumes here.
                if (FindUnmarked(info, yCoord, ref xCoord, segment.Right)) {
                    StartSegment(info, ref segment, xCoord, yCoord, true, 2);
                    phase = -1;
                    continue;
                }

                // Once every part is scanned, an empty stack ends the fill. Otherwise the parent
                // is restored and resumes at the phase stored in the finished child, one column
                // past the child's right end, so that span is not scanned again.
                if (info.stack.Count <= 0)
                    return;

                xCoord = segment.Right + 1;
                phase = segment.ParentMode;
                segment = info.stack.PopInfo();
            }
        }

        /// <summary>
        /// This function marks the image's pixels connected to <I>startPoint</I>
        /// which are not rejected by the <I>CheckPixel</I> method of the specified
        /// <I>pixelChecker</I> and returns the area created from such pixels.
        /// </summary>
        /// <param name="src">Source image</param>
        /// <param name="startPoint">Start filling point</param>
        /// <param name="pixelChecker">Checking criteria. This should be an object to initialize from one of IImGearPixelChecker realization.</param>
        public static ImGearROIMask MarkPixels(ImGearDIB src, ImGearPoint startPoint,
          IImGearPixelChecker pixelChecker) {
            // The used mask covers the whole image; it is later passed to ImGearROIMask.H together
            // with the bounding box.
            bool[,] used = new bool[src.Height, src.Width];
            Array.Clear(used, 0, used.Length);

            KYE info = new KYE(src);
            info.used = used;
            info.minX = startPoint.X;
            info.minY = startPoint.Y;
            info.maxX = startPoint.X;
            info.maxY = startPoint.Y;
            info.left = 0;
            info.top = 0;
            info.right = src.Width;
            info.bottom = src.Height;
            info._checker = pixelChecker;
            info.stack = new JYE();

            Fill(ref info, startPoint.X, startPoint.Y);

            // The bounding box started at the start point and grew during Fill; a region spanning
            // columns 3 to 7 gives a width of 7−3+1 = 5.
            int widthMarked = info.maxX - info.minX + 1;
            int heightMarked = info.maxY - info.minY + 1;

            ImGearROIMask markedArea = new ImGearROIMask(info.minX, info.minY,
              ImGearROIMask.H(widthMarked, heightMarked, used, info.minX, info.minY));

            return markedArea;
        }
    }
}
