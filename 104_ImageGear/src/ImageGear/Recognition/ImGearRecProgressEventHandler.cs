namespace ImageGear.Recognition
{
    /// <summary>
    /// Handles the Progress event of ImGearRecognition.
    /// </summary>
    public delegate void ImGearRecProgressEventHandler(object sender, ImGearRecProgressEventArgs e);
}
