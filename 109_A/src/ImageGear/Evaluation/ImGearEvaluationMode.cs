namespace ImageGear.Evaluation
{
    /// <summary>
    /// How ImageGear runs in evaluation: showing the trial dialog from time to time, or stamping
    /// a watermark on what it hands out.
    /// </summary>
    public enum ImGearEvaluationMode
    {
        TrialDialog = 0,
        Watermark = 1,
    }
}
