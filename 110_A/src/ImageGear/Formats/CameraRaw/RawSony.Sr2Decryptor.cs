using System;

namespace ImageGear.Formats.CameraRaw
{
	/// <remarks>The Sony loader of WOB decrypts with it.</remarks>
	internal partial class RawSony
	{
		/// <summary>
		/// Decryption dispatcher for SR2SubIFD only (other blocks are stored as is)
		/// </summary>
		internal class Sr2Decryptor
		{
			private const int	PadSize = 128;

			private uint[]		_pad;
			private int         _index;
			private int         _key;

			public Sr2Decryptor(int	key)
			{
				_pad = new uint[Sr2Decryptor.PadSize];
				_key  = key;
			}

			public int Key
			{
				get { return _key; }
				set { _key = value; }
			}

			private static uint SwapBytes(uint	value)
			{
				return value << 24 | (0xff00 & value) << 8 | (0xff0000 & value) >> 8 | value >> 24;
			}

			public void Decrypt(ref byte[]	data,
						  int			count,
						  bool			start)
			{
				int offset = 0;

				if (data == null)
				{
					return;
				}

				count = Math.Min(count, data.Length / 4);

				if (start)
				{
					_index = 0;

					while (_index < 4)
					{
						_key = _key * 48828125 + 1;
						_pad[_index] = (uint)_key;
						_index++;
					}

					_pad[3] = _pad[3] << 1 | (_pad[0] ^ _pad[2]) >> 31;
					_index = 4;

					while (_index < 127)
					{
						_pad[_index] =
							(_pad[(_index - 4)] ^ _pad[(_index - 2)]) << 1 |
							(_pad[(_index - 3)] ^ _pad[(_index - 1)]) >> 31;

						_index++;
					}

					_index = 0;

					while (_index < 127)
					{
						_pad[_index] = SwapBytes(_pad[_index]);
						_index++;
					}
				}

				while (count-- > 0)
				{
					_pad[(_index & (Sr2Decryptor.PadSize - 1))] =
						_pad[((_index + 1) & (Sr2Decryptor.PadSize - 1))] ^
						_pad[((_index + Sr2Decryptor.PadSize / 2 + 1) & (Sr2Decryptor.PadSize - 1))];

					data[offset++] ^= (byte)(_pad[(_index & (Sr2Decryptor.PadSize - 1))] & 0xff);
					data[offset++] ^= (byte)(_pad[(_index & (Sr2Decryptor.PadSize - 1))] >> 8);
					data[offset++] ^= (byte)(_pad[(_index & (Sr2Decryptor.PadSize - 1))] >> 16);
					data[offset++] ^= (byte)(_pad[(_index & (Sr2Decryptor.PadSize - 1))] >> 24);


					_index++;
				}
			}
		}
	}
}
