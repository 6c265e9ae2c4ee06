/*
 * Modulates pixel values in place with a one-dimensional wave. A subclass's BuildProfile fills
 * profile, and its GetPosition maps each pixel to a fractional index into profile. Apply
 * multiplies each covered channel by 1 + wave × amplitude and clamps the result to the sample
 * type's range. Apply calls BuildProfile before reading any position, which matters because the
 * linear subclasses set the fields GetPosition reads inside BuildProfile. The constructor
 * normalizes the frequency and phase that all subclasses share.
 */
using ImageGear.Core;

namespace A
{
    internal class WaveEffect : NL
    {
        protected SK image;

        /// <summary>
        /// Wave values indexed by position. The base constructor does not set it, so a subclass
        /// must fill it in BuildProfile.
        /// </summary>
        protected float[] profile;

        /// <summary>
        /// One amplitude per channel, starting at channel 0; the array's length sets how many
        /// channels are changed.
        /// </summary>
        protected float[] amplitudes;

        protected float angularFrequency;

        protected float phase;

        protected float damping;

        public WaveEffect(SK image, float[] amplitudes, float frequency, float phase, float damping, IImGearRectangle area)
            : base((ImGearDIB)image, area)
        {
            this.image = image;
            this.amplitudes = amplitudes;
            // Radians per unit of position, 2π·frequency; frequency 0.1 gives about 0.628. Any
            // value below 1e−6, including zero and negatives, becomes 1e−6, which keeps
            // PaletteWave's 2π/ω division finite.
            angularFrequency = (float)(frequency * 2f * System.Math.PI);
            if ((double)angularFrequency < 1E-06)
            {
                angularFrequency = 1E-06f;
            }
            this.phase = phase;
            this.damping = damping;
            // Phase is only reduced from above: 7 becomes about 0.717, while a negative phase is
            // kept as given.
            while ((double)this.phase > 6.2831853071795862)
            {
                this.phase = (float)((double)this.phase - 6.2831853071795862);
            }
        }

        /// <summary>
        /// Overridden to fill profile and any fields GetPosition reads; this base version does
        /// nothing.
        /// </summary>
        public virtual void BuildProfile()
        {
        }

        /// <summary>
        /// Returns the fractional profile index for a pixel; this base version maps every pixel to
        /// 0.
        /// </summary>
        public virtual float GetPosition(int x, int y)
        {
            return 0f;
        }

        public void Apply()
        {
            int bitsPerChannel = ((ImGearDIB)image).BitsPerChannel;
            bool signed = ((ImGearDIB)image).Signed;
            BuildProfile();
            sbyte[] signedBytes = null;
            byte[] bytes = null;
            short[] shorts = null;
            ushort[] unsignedShorts = null;
            int[] ints = null;
            uint[] unsignedInts = null;
            // Picks a typed view of image.A by bit depth and signedness. With any other depth,
            // every view stays null and the per-channel switch below changes nothing, though index
            // still advances.
            switch (bitsPerChannel)
            {
                case 8:
                    if (signed)
                    {
                        signedBytes = (sbyte[])(object)image.A;
                    }
                    else
                    {
                        bytes = (byte[])(object)image.A;
                    }
                    break;
                case 16:
                    if (signed)
                    {
                        shorts = (short[])(object)image.A;
                    }
                    else
                    {
                        unsignedShorts = (ushort[])(object)image.A;
                    }
                    break;
                case 32:
                    if (signed)
                    {
                        ints = (int[])(object)image.A;
                    }
                    else
                    {
                        unsignedInts = (uint[])(object)image.A;
                    }
                    break;
            }
            int channelCount = ((ImGearDIB)image).ChannelCount;
            // Channels beyond amplitudes.Length are left unchanged, and extra amplitudes are
            // ignored. For example, 4 channels and 3 amplitudes give usedChannels 3 and
            // skippedChannels 1.
            int usedChannels = System.Math.Min(amplitudes.Length, channelCount);
            int skippedChannels = channelCount - usedChannels;
            // Rows run from B to F and columns from A to E, both inclusive. index starts at
            // image.S(row) and moves one step per channel, so a pixel's channels are treated as
            // consecutive entries.
            for (int row = B; row <= F; row++)
            {
                int index = image.S(row);
                for (int column = this.A; column <= E; column++)
                {
                    float position = GetPosition(column, row);
                    // Linear interpolation between neighbouring profile samples: position 3.25
                    // blends 75% of profile[3] with 25% of profile[4]. profile must hold an entry
                    // at lower + 1 for every position produced.
                    int lower = (int)position;
                    int upper = lower + 1;
                    float fraction = position - (float)lower;
                    float wave = (1f - fraction) * profile[lower] + fraction * profile[upper];
                    for (int channel = 0; channel < usedChannels; channel++)
                    {
                        // Example: wave 0.5 with amplitude 0.8 gives factor 1.4, so an unsigned
                        // byte of 200 becomes 280 and is clamped to 255. Wave −1 with amplitude 1
                        // gives factor 0.
                        float factor = 1f + wave * amplitudes[channel];
                        switch (bitsPerChannel)
                        {
                            case 8:
                                if (signed)
                                {
                                    int value = (int)((float)signedBytes[index] * factor);
                                    // Signed types are clamped symmetrically, so the lowest value
                                    // written is −127, not −128. The 16-bit and 32-bit signed
                                    // cases use −32767 and −2147483647 in the same way.
                                    if (value < -127)
                                    {
                                        signedBytes[index] = -127;
                                    }
                                    else if (value > 127)
                                    {
                                        signedBytes[index] = sbyte.MaxValue;
                                    }
                                    else
                                    {
                                        signedBytes[index] = (sbyte)value;
                                    }
                                }
                                else
                                {
                                    int value = (int)((float)(int)bytes[index] * factor);
                                    if (value < 0)
                                    {
                                        bytes[index] = byte.MinValue;
                                    }
                                    else if (value > 255)
                                    {
                                        bytes[index] = byte.MaxValue;
                                    }
                                    else
                                    {
                                        bytes[index] = (byte)value;
                                    }
                                }
                                break;
                            case 16:
                                if (signed)
                                {
                                    int value = (int)((float)shorts[index] * factor);
                                    if (value < -32767)
                                    {
                                        shorts[index] = -32767;
                                    }
                                    else if (value > 32767)
                                    {
                                        shorts[index] = short.MaxValue;
                                    }
                                    else
                                    {
                                        shorts[index] = (short)value;
                                    }
                                }
                                else
                                {
                                    int value = (int)((float)(int)unsignedShorts[index] * factor);
                                    if (value < 0)
                                    {
                                        unsignedShorts[index] = ushort.MinValue;
                                    }
                                    else if (value > 65535)
                                    {
                                        unsignedShorts[index] = ushort.MaxValue;
                                    }
                                    else
                                    {
                                        unsignedShorts[index] = (ushort)value;
                                    }
                                }
                                break;
                            case 32:
                                if (signed)
                                {
                                    // The product is converted to long so that results outside the
                                    // int range can be detected and clamped.
                                    long value = (long)((float)ints[index] * factor);
                                    if (value < -2147483647)
                                    {
                                        ints[index] = -2147483647;
                                    }
                                    else if (value > 2147483647)
                                    {
                                        ints[index] = int.MaxValue;
                                    }
                                    else
                                    {
                                        ints[index] = (int)value;
                                    }
                                }
                                else
                                {
                                    long value = (long)((float)unsignedInts[index] * factor);
                                    if (value < 0)
                                    {
                                        unsignedInts[index] = uint.MinValue;
                                    }
                                    else if (value > uint.MaxValue)
                                    {
                                        unsignedInts[index] = uint.MaxValue;
                                    }
                                    else
                                    {
                                        unsignedInts[index] = (uint)value;
                                    }
                                }
                                break;
                        }
                        index++;
                    }
                    // Steps past the channels that have no amplitude to reach the next pixel.
                    index += skippedChannels;
                }
            }
        }
    }
}
