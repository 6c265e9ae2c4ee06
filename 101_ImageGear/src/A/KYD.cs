namespace A
{
    /// <summary>The drawing of annotation marks a vector page holds (ImGearVectorPage.WB), which is saved into PDF by TOD.</summary>
    internal interface KYD
    {
    }
}
