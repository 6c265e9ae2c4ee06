namespace A
{
    // The string table of this assembly is YEF; the WPF controls read it under this name.
    internal class VHF : YEF
    {
    }
}
