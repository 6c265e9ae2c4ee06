namespace ImageGear.Web
{
  /// <summary>
  /// Defines what data and methods that must be supported in order to component plug-ins
  /// for Pegasus.
  /// </summary>
  public interface IImageComponent
  {
    /// <summary>
    /// Gets or sets the data to be serviced.
    /// </summary>
    /// <value>
    /// A data structure of type "PegasusComponentData" which relays the task to be performed
    /// by this component.
    /// </value>
    PegasusComponentData ImageDataRequest
    { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the ImageGear is licensed.
    /// </summary>
    /// <value>
    /// If <see langword="true"/> the check of the ImageGear for .NET license succeeded 
    /// and if <see langword="false"/> the check of the ImageGear for .NET license failed.
    /// </value>
    bool IsControlLicensed
    { get; set; }

    /// <summary>
    /// Causes the module to perform the task specified by <see cref="ImageDataRequest" />.
    /// </summary>
    /// <returns>
    /// Module status on task completion.
    /// </returns>
    int PerformTask();

    /// <summary>
    /// Causes the module to shutdown.
    /// </summary>
    void Shutdown();

    /// <summary>
    /// Performs an unlicensed task directly if <see cref="IsControlLicensed"/> is set to FALSE, 
    /// bypassing the task interpreter.
    /// </summary>
    /// <param name="imageComponentData">
    /// The structure containing all the values used to complete processing.
    /// </param>
    /// <returns>
    /// Module status on task completion.
    /// </returns>
    int PerformUnlicensedTask(ImageComponentData imageComponentData);
  }
}
