using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace SmartFoxClient
{
    /// <summary>
    /// The managed SmartFox client behind Module1's client bridge. Its events are queued until
    /// FixedUpdate and then handed to the SFSClientHandler.
    /// </summary>
    public class ClientServices
    {
        /// <summary>
        /// The client that Module1 uses; resetClient replaces it.
        /// </summary>
        public static ClientServices Instance;

        private SmartFox smartFox;

        public ClientServices(SFSClientHandler handler, bool debug)
        {
            smartFox = new SmartFox(debug);
            smartFox.AddEventListener(SFSEvent.CONNECTION, handler.OnConnection);
            smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, handler.OnConnectionLost);
            smartFox.AddEventListener(SFSEvent.LOGIN, handler.OnLogin);
            smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, handler.OnLoginError);
            smartFox.AddEventListener(SFSEvent.LOGOUT, handler.OnLogout);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, handler.OnExtensionResponse);
        }

        public void Connect(string server, int port)
        {
            smartFox.Connect(server, port);
        }

        public void Disconnect()
        {
            smartFox.Disconnect();
        }

        public void Login(string userName, string password, string zoneName, SFSObject additionalParams)
        {
            smartFox.Send(new LoginRequest(userName, password, zoneName, additionalParams));
        }

        public void Logout()
        {
            smartFox.Send(new LogoutRequest());
        }

        /**
         *   Tells the server that the client is still there.
         **/
        public void KeepAlive()
        {
            smartFox.Send(new ExtensionRequest("keepAlive", SFSObject.NewInstance()));
        }

        public void SendRequest(string request, SFSObject data)
        {
            smartFox.Send(new ExtensionRequest(request, data));
        }

        /**
         *   Hands the queued events to the handler; called once a frame.
         **/
        public void FixedUpdate()
        {
            smartFox.ProcessEvents();
        }

        public void LeaveRoom()
        {
            smartFox.Send(new LeaveRoomRequest());
        }
    }
}
