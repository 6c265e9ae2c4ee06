/*
 * Holds a log message text together with a settable handled flag.
 */
namespace A
{
  internal class LogMessage
  {
    internal LogMessage(int code, string message)
    {
      this.message = message;
      this.code = code;
    }

    /// <summary>
    /// Combines the two strings as "source - message"; code keeps its default of 0.
    /// </summary>
    internal LogMessage(string source, string message)
    {
      this.message = source + " - " + message;
    }

    internal string Message
    {
      get { return this.message; }
    }

    internal bool IsHandled
    {
      get { return this.isHandled; }
      set { this.isHandled = value; }
    }

    private string message;
    private int code;
    private bool isHandled;
  }
}
