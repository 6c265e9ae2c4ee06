using System;

namespace A
{
    /// <summary>
    /// The layout state flags of a Word layout element (DQC.TextFlags), written from their
    /// callers: A is none; B forces a break before the element; E marks an element moved on to the
    /// next page and F one split there; J and K mark header and footer content; C, D, G, H and I are
    /// the paragraph states the container sets and reads while it lays out its lines.
    /// </summary>
    [Flags]
    internal enum OWC
    {
        A = 0,
        B = 1,
        C = 2,
        D = 4,
        E = 8,
        F = 16,
        G = 32,
        H = 64,
        I = 128,
        J = 256,
        K = 512,
    }
}
