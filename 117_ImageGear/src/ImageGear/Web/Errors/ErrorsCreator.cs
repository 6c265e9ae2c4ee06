namespace ImageGear.Web.Errors
{
    /// <summary>
    /// Holds the last error a data connection met where it returns instead of throwing.
    /// </summary>
    internal class ErrorsCreator
    {
        private int errorCode;
        private string errorMessage;

        private ErrorsCreator()
        {
        }

        internal static ErrorsCreator Create()
        {
            return new ErrorsCreator();
        }

        internal void SetError(int code, string message)
        {
            errorCode = code;
            errorMessage = message;
        }
    }
}
