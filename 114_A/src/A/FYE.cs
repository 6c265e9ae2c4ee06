/*
 * Sets up two row windows over a DIB for a rectangle handled through the NL base. _iBlur holds
 * height plus twice dilation rows, with blurring pixels of padding on each side; _iRow holds
 * height rows with no padding. The constructor prefills _iBlur, and each call to Process pushes
 * height more rows into it.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;


namespace A {
    internal class FYE : NL {
        private int _height;
        private int _dilation;
        private int _blurring;

        protected EYE _iBlur;
        protected EYE _iRow;

        protected ImGearDIB _inverseSrc;

        public FYE(ImGearDIB src, int height, int blurring, int dilation,
          IImGearRectangle rect)
          : base(src, rect) {
            // Height is raised to at least 1, and dilation and blurring to at least 0, so the
            // window sizes below stay positive.
            if (height <= 0)
                height = 1;
            _height = height;

            _dilation = dilation;
            _blurring = blurring;

            _inverseSrc = src;

            if (_dilation < 0)
                _dilation = 0;
            if (_blurring < 0)
                _blurring = 0;

            int channels = _inverseSrc.ChannelCount;
            _iBlur = new EYE();
            _iRow = new EYE();

            Type type;
            if (src is GP) {
                type = Type.GetType(TZE.B(577));
            } else {
                // The element type of the pixel array sets the element type of both windows.
                type = ((SK)src).A.GetType().GetElementType();
            }

            _iBlur.Initialize(this.C, _height + 2 * _dilation, _blurring,
              type, channels);

            _iRow.Initialize(this.C, _height, 0, type, channels);

            int i;

            // top dilation
            for (i = 0; i < _dilation; ++i) {
                // The first dilation rows all repeat row B, copying the top edge. The next loop
                // goes on with rows B, B+1 and so on until _iBlur is full.
                _iBlur.Add(_inverseSrc, this.A, this.B);
            }

            for (int j = 0; i < _iBlur._raster.Length; ++i, ++j) {
                _iBlur.Add(_inverseSrc, this.A, this.B + j);
            }
        }

        public void Process(int row) {
            // The window leads by dilation rows: with dilation 2, row 10 fetches from row 12
            // onward, and the start row is clamped to F. Later rows past the image bottom are
            // clamped in EYE.Add.
            row += _dilation;

            if (row > F)
                row = F;

            for (int j = 0; j < _height; j++) {
                _iBlur.Add(_inverseSrc, this.A, row + j);
            }
        }
    }
}
