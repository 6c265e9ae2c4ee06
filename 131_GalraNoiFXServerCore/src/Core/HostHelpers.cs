namespace GalraNo.iFX.Server.Core
{
    /// <summary>
    /// Starts and closes the process's service host.
    /// </summary>
    public static class HostHelpers
    {
        private static LaunchHost _host;

        public static void Start(LaunchHost host)
        {
            Close();
            _host = host;
            host.Open();
        }

        public static void Close()
        {
            if (_host != null)
            {
                _host.Close();
                _host = null;
            }
        }
    }
}
