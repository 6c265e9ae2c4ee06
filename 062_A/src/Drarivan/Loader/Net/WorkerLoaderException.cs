namespace Drarivan.Loader.Net
{
  using System.Diagnostics.CodeAnalysis;
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// Standard exception
  /// </summary>
  [Serializable]
  [SuppressMessage("Microsoft.Design", "CA1064:ExceptionsShouldBePublic", Justification = "Only used inside of workerloader and workerimports")]
  internal class WorkerLoaderException : Exception, ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="WorkerLoaderException" /> class.
    /// </summary>
    public WorkerLoaderException()
      : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkerLoaderException" /> class.
    /// </summary>
    /// <param name="message">The message text for this exception.</param>
    public WorkerLoaderException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkerLoaderException" /> class.
    /// </summary>
    /// <param name="message">The message text for this exception.</param>
    /// <param name="innerException">The exception that is the cause of the current exception.</param>
    public WorkerLoaderException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
