using System;
using ImageGear.Core;

namespace A
{
    /// <summary>Mirrors a raster in place.</summary>
    internal static class VK
    {
        public static void A(SK image, ImGearFlipModes mode)
        {
            int channels = image.ChannelCount;
            int stride = image.P();
            Array pixel = Array.CreateInstance(image.A.GetType().GetElementType(), channels);
            if (mode == ImGearFlipModes.HORIZONTAL)
            {
                for (int y = 0; y < image.Height; y++)
                {
                    int left = image.S(y);
                    int right = left + (image.Width - 1) * channels;
                    for (; left < right; left += channels, right -= channels)
                    {
                        Array.Copy(image.A, left, pixel, 0, channels);
                        Array.Copy(image.A, right, image.A, left, channels);
                        Array.Copy(pixel, 0, image.A, right, channels);
                    }
                }
            }
            else
            {
                Array row = Array.CreateInstance(pixel.GetType().GetElementType(), stride);
                for (int top = 0, bottom = image.Height - 1; top < bottom; top++, bottom--)
                {
                    Array.Copy(image.A, image.S(top), row, 0, stride);
                    Array.Copy(image.A, image.S(bottom), image.A, image.S(top), stride);
                    Array.Copy(row, 0, image.A, image.S(bottom), stride);
                }
            }
        }
    }
}
