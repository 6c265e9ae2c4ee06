namespace A
{
    /// <summary>Converts one pixel of three channels into three channels.</summary>
    internal interface KT
    {
        void C(Color3 input, Color3 output);
    }

    /// <summary>Converts one pixel of three channels into four channels.</summary>
    internal interface QU
    {
        void B(Color3 input, Color4 output);
    }

    /// <summary>Converts one pixel of four channels into three channels.</summary>
    internal interface VU
    {
        void B(Color4 input, Color3 output);
    }
}
