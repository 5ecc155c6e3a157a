// Stands in for the maker's licensing web service, which can't be had here: a server on 127.0.0.1, on a free port,
// that answers every connection with "HTTP/1.1 403 Forbidden" and closes it. It speaks no TLS and never grants,
// activates or deactivates anything; a client that asks for TLS fails its handshake on that answer.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace LicenseServer
{
    public sealed class RefusingLicenseServer : IDisposable
    {
        private static readonly byte[] Refusal = Encoding.ASCII.GetBytes(
            "HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>
        /// Starts listening on a free port of 127.0.0.1; Dispose stops it.
        /// </summary>
        public RefusingLicenseServer()
        {
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.BeginAcceptTcpClient(OnConnection, null);
        }

        public string Url { get; private set; }

        private void OnConnection(IAsyncResult result)
        {
            TcpClient client;
            try
            {
                client = listener.EndAcceptTcpClient(result);
                listener.BeginAcceptTcpClient(OnConnection, null);
            }
            catch (Exception)
            {
                // The listener was stopped.
                return;
            }
            using (client)
            {
                try
                {
                    // The request is read as far as its first chunk, then refused whatever it asks.
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 5000;
                    stream.Read(new byte[65536], 0, 65536);
                    stream.Write(Refusal, 0, Refusal.Length);
                }
                catch (Exception)
                {
                    // The client went away first.
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
