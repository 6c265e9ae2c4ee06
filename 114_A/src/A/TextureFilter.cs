/*
 * Tiles a texture over an 8-bit RGB page and replaces each pixel with the texture value scaled by
 * that pixel's brightness, so image lightness modulates the texture's colours.
 */
namespace A
{
	using ImageGear.Core;
	using ImageGear.Processing;
	using System.Runtime.CompilerServices;

	internal class TextureFilter
	{
		public TextureFilter(ImGearRasterPage image, ImGearRasterPage texture)
		{
			int textureStride = texture.DIB.GetRaster(1).Offset;
			int imageStride = image.DIB.GetRaster(1).Offset;
			int width = image.DIB.Width;
			int height = image.DIB.Height;
			int textureWidth = texture.DIB.Width;
			int textureHeight = texture.DIB.Height;
			byte[] imagePixels = (byte[])image.DIB.GetRaster(0).Content;
			byte[] texturePixels = (byte[])texture.DIB.GetRaster(0).Content;
			int channelCount = texture.DIB.ChannelCount;
			int isColor = (channelCount == 3) ? 1 : 0;
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					// Modulo indexing repeats the texture in both directions when it is smaller
					// than the page.
					int textureRow = i % textureHeight;
					int textureColumn = j % textureWidth;
					int imageIndex = i * imageStride + j * 3;
					int textureIndex = textureRow * textureStride + textureColumn * channelCount;
					// Brightness is the channel sum over 768, so white gives 765/768, about 0.996;
					// a grey of 128 scales a texture value of 200 to 100.
					double brightness = (imagePixels[imageIndex] + imagePixels[imageIndex + 1] + imagePixels[imageIndex + 2]) / 768f;
					if (isColor > 0)
					{
						for (int k = 0; k < 3; k++)
						{
							imagePixels[imageIndex + k] = (byte)((double)texturePixels[textureIndex + k] * brightness);
						}
					}
					else
					{
						// Textures without exactly three channels, four-channel ones included,
						// contribute only their first channel to all three outputs.
						for (int k = 0; k < 3; k++)
						{
							imagePixels[imageIndex + k] = (byte)((double)texturePixels[textureIndex] * brightness);
						}
					}
				}
			}
		}
	}
}
