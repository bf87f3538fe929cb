// Stand-in for the Fleck package, which NuGet does not serve here: the WebSocket server members
// that 016_SelmeDor calls, with the work done by System.Net.HttpListener's WebSockets.
using System;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Fleck
{
    public interface IWebSocketConnectionInfo
    {
        string ClientIpAddress { get; }

        int ClientPort { get; }
    }

    public interface IWebSocketConnection
    {
        Action OnOpen { get; set; }

        Action OnClose { get; set; }

        Action<Exception> OnError { get; set; }

        Action<string> OnMessage { get; set; }

        bool IsAvailable { get; }

        IWebSocketConnectionInfo ConnectionInfo { get; }

        Task Send(string message);
    }

    /// <summary>
    /// Serves WebSocket clients at a ws:// location; each connection is handed to the start
    /// action for its handlers before it opens.
    /// </summary>
    public class WebSocketServer
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// supportDualStack is kept for the callers: HttpListener listens as its prefix says.
        /// </summary>
        public WebSocketServer(string location, bool supportDualStack = true)
        {
            var uri = new Uri(location);
            listener.Prefixes.Add($"http://{uri.Host}:{uri.Port}{uri.AbsolutePath.TrimEnd('/')}/");
        }

        public void Start(Action<IWebSocketConnection> config)
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    if (!context.Request.IsWebSocketRequest)
                    {
                        context.Response.StatusCode = 400;
                        context.Response.Close();
                        continue;
                    }
                    var connection = new Connection(context.Request.RemoteEndPoint);
                    config(connection);
                    _ = connection.Run(context);
                }
            });
        }

        private class Connection : IWebSocketConnection, IWebSocketConnectionInfo
        {
            private readonly SemaphoreSlim sending = new SemaphoreSlim(1);
            private WebSocket socket;

            public Connection(IPEndPoint remote)
            {
                ClientIpAddress = remote.Address.ToString();
                ClientPort = remote.Port;
            }

            public Action OnOpen { get; set; } = () => { };
            public Action OnClose { get; set; } = () => { };
            public Action<Exception> OnError { get; set; } = e => { };
            public Action<string> OnMessage { get; set; } = m => { };
            public string ClientIpAddress { get; }
            public int ClientPort { get; }
            public IWebSocketConnectionInfo ConnectionInfo => this;
            public bool IsAvailable => socket != null && socket.State == WebSocketState.Open;

            public async Task Run(HttpListenerContext context)
            {
                try
                {
                    socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
                    OnOpen();
                    var buffer = new byte[4096];
                    var message = new StringBuilder();
                    while (socket.State == WebSocketState.Open)
                    {
                        var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                            break;
                        }
                        message.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                        if (result.EndOfMessage)
                        {
                            OnMessage(message.ToString());
                            message.Clear();
                        }
                    }
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
                OnClose();
            }

            public async Task Send(string message)
            {
                await sending.WaitAsync();
                try
                {
                    await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
                finally
                {
                    sending.Release();
                }
            }
        }
    }
}
