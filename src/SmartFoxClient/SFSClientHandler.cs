/*
 * Turns SmartFox client events into one-line text events posted to the replay platform:
 * connection, lost-connection and extension responses go under Network, and login, login-error and
 * logout events go under Auth. ClientServices registers these handlers, and replay.post records
 * each text with its session frame when its method is recorded.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace SmartFoxClient
{
    /// <summary>
    /// Turns the SmartFox client's events into replay events: connection and extension events
    /// are Network events, login and logout events are Auth events.
    /// </summary>
    public class SFSClientHandler
    {
        public void OnConnection(BaseEvent evt)
        {
            if ((bool)evt.Params["success"])
            {
                replay.post(replay.NetworkMethod, "Connected");
            }
            else
            {
                replay.post(replay.NetworkMethod, "Connection failed: " + evt.Params["errorMessage"]);
            }
        }

        public void OnConnectionLost(BaseEvent evt)
        {
            replay.post(replay.NetworkMethod, "Connection lost: " + evt.Params["reason"]);
        }

        public void OnLogin(BaseEvent evt)
        {
            replay.post(replay.AuthMethod, "Logged in as " + evt.Params["user"]);
        }

        public void OnLoginError(BaseEvent evt)
        {
            replay.post(replay.AuthMethod, "Login failed: " + evt.Params["errorMessage"]);
        }

        public void OnLogout(BaseEvent evt)
        {
            replay.post(replay.AuthMethod, "Logged out");
        }

        public void OnExtensionResponse(BaseEvent evt)
        {
            SFSObject data = (SFSObject)evt.Params["params"];
            // Only the command name and the dump text are posted, so a replayed response reaches
            // the receiver as text and not as an SFSObject.
            replay.post(replay.NetworkMethod, evt.Params["cmd"] + ": " + data.GetDump());
        }
    }
}
