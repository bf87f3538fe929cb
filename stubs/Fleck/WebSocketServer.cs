// Stand-in for the Fleck package, which NuGet does not serve here: the WebSocket server members
// that SelmeDor calls, with the work handed on to WebSocketSharp-netstandard's server, which
// listens on a plain TCP socket.
using System;
using System.Net;
using System.Threading.Tasks;
using WebSocketSharp;
using WebSocketSharp.Server;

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
    /// Serves WebSocket clients at a ws:// location: it listens on the location's host and port
    /// and serves its path; each connection is handed to the start action for its handlers
    /// before it opens.
    /// </summary>
    public class WebSocketServer
    {
        private readonly WebSocketSharp.Server.WebSocketServer server;
        private readonly string path;

        /// <summary>
        /// supportDualStack is kept for the callers: the server listens on the location's host.
        /// </summary>
        public WebSocketServer(string location, bool supportDualStack = true)
        {
            var uri = new Uri(location);
            server = new WebSocketSharp.Server.WebSocketServer(uri.GetLeftPart(UriPartial.Authority));
            path = uri.AbsolutePath;
        }

        public void Start(Action<IWebSocketConnection> config)
        {
            server.AddWebSocketService<Session>(path, session => config(session.Connection));
            server.Start();
        }

        private class Connection : IWebSocketConnection, IWebSocketConnectionInfo
        {
            public Connection(Session behavior)
            {
                Behavior = behavior;
            }

            public Session Behavior { get; }
            public Action OnOpen { get; set; } = () => { };
            public Action OnClose { get; set; } = () => { };
            public Action<Exception> OnError { get; set; } = e => { };
            public Action<string> OnMessage { get; set; } = m => { };
            public IPEndPoint Client { get; set; }
            public string ClientIpAddress => Client.Address.ToString();
            public int ClientPort => Client.Port;
            public IWebSocketConnectionInfo ConnectionInfo => this;
            public bool IsAvailable => Behavior.State == WebSocketState.Open;

            public Task Send(string message)
            {
                Behavior.Context.WebSocket.Send(message);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// The server's session for one connection: passes its events on to the connection's
        /// handlers.
        /// </summary>
        private class Session : WebSocketBehavior
        {
            public Session()
            {
                Connection = new Connection(this);
            }

            public Connection Connection { get; }

            /// <summary>
            /// Keeps the client's end point while the connection is open: the context drops it
            /// when the connection closes.
            /// </summary>
            protected override void OnOpen()
            {
                Connection.Client = Context.UserEndPoint;
                Connection.OnOpen();
            }

            protected override void OnClose(CloseEventArgs e) => Connection.OnClose();

            protected override void OnError(ErrorEventArgs e) => Connection.OnError(e.Exception ?? new Exception(e.Message));

            protected override void OnMessage(MessageEventArgs e) => Connection.OnMessage(e.Data);
        }
    }
}
