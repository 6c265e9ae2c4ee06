using System;

namespace A
{
    /// <summary>FFTW's planner flags (unsigned int in fftw3.h).</summary>
    [Flags]
    internal enum HXE : uint
    {
        /// <summary>FFTW_MEASURE.</summary>
        A = 0,
        /// <summary>FFTW_DESTROY_INPUT.</summary>
        B = 1,
        /// <summary>FFTW_UNALIGNED.</summary>
        C = 2,
        /// <summary>FFTW_PRESERVE_INPUT.</summary>
        E = 16,
        /// <summary>FFTW_PATIENT.</summary>
        F = 32,
        /// <summary>FFTW_EXHAUSTIVE.</summary>
        G = 8,
        /// <summary>FFTW_ESTIMATE: plans without measuring, so the buffers are not overwritten.</summary>
        H = 64,
    }
}
