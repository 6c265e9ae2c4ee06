/*
 * Keeps a rolling window of image rows in arrays of the image's element type, each row padded on
 * both sides by repeating its edge pixels. Initialize must run first because it allocates the
 * rows. Each Add then rotates the window and copies the next image row into its last slot.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace A {
    internal class EYE {
        private int _outWidth;
        private int _rows;
        private int _dilation;
        private int _channels;
        /// <summary>
        /// Row buffers in window order: index 0 is the oldest row and the last index the newest.
        /// </summary>
        public Array[] _raster;

        public EYE() {
            _outWidth = 0;
            _rows = 0;
            _dilation = 0;
        }

        // parameters
        // outWidth - without dilation
        // rows - main rows without dilation
        // dilation
        // channels
        public void Initialize(int outWidth, int rows, int dilation, Type channelType,
          int channels) {
            this._outWidth = outWidth;
            this._rows = rows;
            this._dilation = dilation;

            this._channels = channels;

            switch (channelType.Name) {
                case ("Byte"): _raster = new byte[_rows][]; break;
                case ("SByte"): _raster = new sbyte[_rows][]; break;
                case ("Int16"): _raster = new short[_rows][]; break;
                case ("UInt16"): _raster = new ushort[_rows][]; break;
                case ("SInt16"): _raster = new short[_rows][]; break;
                case ("USInt16"): _raster = new ushort[_rows][]; break;
            }
            for (int i = 0; i < _raster.Length; i++) {
                // Each row holds outWidth pixels, dilation pixels on each side and rows further
                // pixels, times channels: width 10, dilation 2, 5 rows and 3 channels give
                // (10+4+5)*3 = 57 elements.
                _raster[i] = Array.CreateInstance(channelType, (_outWidth + 2 * _dilation + _rows) * _channels);
            }
        }

        /// <summary>
        /// Rotates the buffers one place, so the oldest row moves to the last slot and is reused
        /// without allocating; with one row or fewer nothing changes.
        /// </summary>
        public void Shift() {
            if (_raster.Length <= 1)
                return;

            int i;
            Array first = _raster[0];

            for (i = 0; i < _raster.Length - 1; ++i) {
                _raster[i] = _raster[i + 1];
            }

            _raster[i] = first;
        }

        public void Add(ImGearDIB src, int left, int row) {
            Shift();

            Array firstArray = _raster[_raster.Length - 1];

            // Rows past the bottom are clamped to the last image row, so the window keeps
            // repeating the bottom edge.
            if (row >= src.Height)
                row = src.Height - 1;

            ImGearPixelArray rowCopy = src.GetRowCopy(left, row, _outWidth);

            // The row is placed after dilation pixels of left padding. The loop then copies the
            // first pixel into each left pad slot and the last pixel into each right pad slot.
            // With dilation 2 and width 4, slots 2 to 5 hold the row, slots 0 and 1 repeat slot 2,
            // and slots 6 and 7 repeat slot 5.
            Array.Copy(rowCopy.A, 0, firstArray, _dilation * _channels, _outWidth * _channels);
            for (int i = 0; i < _dilation; ++i) {
                Array.Copy(firstArray, _dilation * _channels, firstArray, i * _channels, _channels);
                Array.Copy(firstArray, (_dilation + _outWidth - 1) * _channels, firstArray,
                  (i + _dilation + _outWidth) * _channels, _channels);
            }
        }

        public void ClearRowAt(int row) {
            Array.Clear(_raster[row], 0, _raster[row].Length);
        }

        public void Clear() {
            for (int i = 0; i < _raster.Length; ++i) {
                Array.Clear(_raster[i], 0, _raster[i].Length);
            }
        }
    }
}
