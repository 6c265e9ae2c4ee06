using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using GalraNo.ServiceManager.BL.Console.Common;
using GalraNo.ServiceManager.Contract.Service;

namespace GalraNo.ServiceManager.BL.Console.Proxy
{
    /// <summary>
    /// The account the console uses to reach a server's Remote Manager.
    /// </summary>
    public class Credentials
    {
        public Credentials(string username, string password, string domain)
        {
            Username = username;
            Password = password;
            Domain = domain;
        }

        public string Username { get; private set; }
        public string Password { get; private set; }
        public string Domain { get; private set; }
    }

    /// <summary>
    /// Opens a channel to the Remote Manager of a server.
    /// </summary>
    internal static class RemoteManagerProxy
    {
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);

        public static T Call<T>(IPAddress address, Credentials credentials, TimeSpan timeout, Func<IRemoteManager, T> call)
        {
            // A basic HTTP (SOAP 1.1) binding; each call has a connection of its own.
            TextMessageEncodingBindingElement encoding = new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8);
            encoding.ReaderQuotas.MaxStringContentLength = 64 * 1024 * 1024;
            encoding.ReaderQuotas.MaxArrayLength = 64 * 1024 * 1024;
            HttpTransportBindingElement transport = new HttpTransportBindingElement { MaxReceivedMessageSize = 64 * 1024 * 1024, KeepAliveEnabled = false };
            CustomBinding binding = new CustomBinding(encoding, transport)
            {
                OpenTimeout = timeout,
                SendTimeout = timeout,
                ReceiveTimeout = timeout
            };

            ChannelFactory<IRemoteManager> factory = new ChannelFactory<IRemoteManager>(binding, new EndpointAddress(RemoteManagerEndpoint.ServiceUri(address)));
            if (credentials != null)
                factory.Credentials.Windows.ClientCredential = new NetworkCredential(credentials.Username, credentials.Password, credentials.Domain);
            IRemoteManager channel = factory.CreateChannel();
            // The call blocks its thread; its reply must not wait for that thread's (the UI's)
            // synchronization context.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                T result = call(channel);
                ((IClientChannel)channel).Close();
                factory.Close();
                return result;
            }
            catch
            {
                ((IClientChannel)channel).Abort();
                factory.Abort();
                throw;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
