// Replaces the Gotye chat SDK and its service: an in-memory service (online users, rooms and their
// members) shared by every GotyeAPI in the process. Each GotyeAPI is one client; its callbacks are
// queued and handed to its listeners by GotyeMonoBehaviour.Update, never during the call itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace gotye
{
    public class GotyeAPI
    {
        private static readonly Dictionary<string, GotyeAPI> users = new Dictionary<string, GotyeAPI>();
        private static readonly Dictionary<long, HashSet<string>> rooms = new Dictionary<long, HashSet<string>>();
        private static readonly List<GotyeAPI> pending = new List<GotyeAPI>();
        private static readonly GotyeAPI instance = new GotyeAPI();
        private static long lastMessageId;

        private readonly List<GotyeListener> listeners = new List<GotyeListener>();
        private readonly Queue<Action> callbacks = new Queue<Action>();
        private GotyeUser user;
        private GotyeChatTarget talkTarget;
        private float talkStart;
        private int talkMaxMs;
        private bool talkRealtime;
        private bool playing;

        public static GotyeAPI GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// For tests: forgets every user, room and undelivered callback.
        /// </summary>
        public static void Reset()
        {
            users.Clear();
            rooms.Clear();
            foreach (GotyeAPI api in pending)
            {
                api.callbacks.Clear();
            }
            pending.Clear();
        }

        // The service is in the process, so neither the app key nor the package is checked.
        public void Init(string appKey, string packageName)
        {
        }

        public void AddListener(GotyeListener listener)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        public void RemoveListener(GotyeListener listener)
        {
            listeners.Remove(listener);
        }

        // There is no word list here, so nothing is filtered.
        public void EnableTextFilter(int targetType, bool enable)
        {
        }

        // A later login of the same name from another GotyeAPI takes the name over.
        public void Login(string name, string password)
        {
            if (user != null && user.Name != name)
            {
                LeaveService();
            }
            GotyeUser u = user = new GotyeUser(name);
            users[name] = this;
            Post<LoginListener>(l => l.onLogin(GotyeStatusCode.CodeOK, u));
        }

        public void Logout()
        {
            LeaveService();
            user = null;
            Post<LoginListener>(l => l.onLogout(GotyeStatusCode.CodeOK));
        }

        public int IsOnLine()
        {
            return user != null && users.TryGetValue(user.Name, out GotyeAPI api) && api == this ? 1 : 0;
        }

        public void EnterRoom(GotyeRoom room)
        {
            GotyeStatusCode code = GotyeStatusCode.CodeNotLoginYet;
            if (IsOnLine() == 1)
            {
                if (!rooms.ContainsKey(room.ID))
                {
                    rooms[room.ID] = new HashSet<string>();
                }
                rooms[room.ID].Add(user.Name);
                code = GotyeStatusCode.CodeOK;
            }
            Post<RoomListener>(l => l.onEnterRoom(code, room));
        }

        public void LeaveRoom(GotyeRoom room)
        {
            GotyeStatusCode code = IsInRoom(room) ? GotyeStatusCode.CodeOK : GotyeStatusCode.CodeNotInRoom;
            if (code == GotyeStatusCode.CodeOK)
            {
                rooms[room.ID].Remove(user.Name);
            }
            Post<RoomListener>(l => l.onLeaveRoom(code, room));
        }

        public bool IsInRoom(GotyeChatTarget room)
        {
            return IsOnLine() == 1 && rooms.TryGetValue(room.ID, out HashSet<string> members) && members.Contains(user.Name);
        }

        /// <summary>
        /// Answers the sender with a copy that has a new id and date (unix seconds), and hands a copy
        /// to every other member of the receiving room.
        /// </summary>
        public void SendMessage(GotyeMessage message)
        {
            GotyeMessage sent = message.Copy();
            GotyeStatusCode code = IsOnLine() == 0 ? GotyeStatusCode.CodeNotLoginYet
                : !IsInRoom(message.Receiver) ? GotyeStatusCode.CodeNotInRoom : GotyeStatusCode.CodeOK;
            if (code == GotyeStatusCode.CodeOK)
            {
                sent.Id = ++lastMessageId;
                sent.Date = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                foreach (string name in rooms[message.Receiver.ID])
                {
                    if (name != user.Name)
                    {
                        GotyeMessage received = sent.Copy();
                        users[name].Post<ChatListener>(l => l.onReceiveMessage(received));
                    }
                }
            }
            Post<ChatListener>(l => l.onSendMessage(code, sent));
        }

        // There is no microphone: the recording is as long as the time until StopTalk.
        public void StartTalk(GotyeChatTarget target, GotyeWhineMode mode, bool realtime, int maxMs)
        {
            talkTarget = target;
            talkStart = Time.realtimeSinceStartup;
            talkMaxMs = maxMs;
            talkRealtime = realtime;
        }

        public void StopTalk()
        {
            if (talkTarget == null)
            {
                return;
            }
            int ms = Math.Min((int)((Time.realtimeSinceStartup - talkStart) * 1000), talkMaxMs);
            GotyeMessage message = new GotyeMessage(talkTarget, GotyeMessageType.Audio, null, ms);
            GotyeStatusCode code = ms > 0 ? GotyeStatusCode.CodeOK : GotyeStatusCode.CodeVoiceTooShort;
            bool realtime = talkRealtime;
            talkTarget = null;
            Post<ChatListener>(l => l.onStopTalk(code, message, realtime));
        }

        public void PlayMessage(GotyeMessage message)
        {
            playing = true;
            Post<PlayListener>(l => l.onPlayStart(GotyeStatusCode.CodeOK, message));
        }

        public void StopPlay()
        {
            if (playing)
            {
                playing = false;
                Post<PlayListener>(l => l.onPlayStop(GotyeStatusCode.CodeOK));
            }
        }

        // The audio travels inside the message, so its media is already here.
        public void DownloadMediaInMessage(GotyeMessage message)
        {
            Post<ChatListener>(l => l.onDownloadMediaInMessage(GotyeStatusCode.CodeOK, message));
        }

        // No media files are kept, so there is no cache to clear.
        public void ClearCache()
        {
        }

        public void Exit()
        {
            LeaveService();
            user = null;
            listeners.Clear();
            callbacks.Clear();
        }

        internal static void Deliver()
        {
            while (pending.Count > 0)
            {
                GotyeAPI api = pending[0];
                pending.RemoveAt(0);
                while (api.callbacks.Count > 0)
                {
                    api.callbacks.Dequeue()();
                }
            }
        }

        private void Post<T>(Action<T> call)
        {
            if (!pending.Contains(this))
            {
                pending.Add(this);
            }
            callbacks.Enqueue(() =>
            {
                foreach (GotyeListener listener in listeners.ToArray())
                {
                    if (listener is T t)
                    {
                        call(t);
                    }
                }
            });
        }

        private void LeaveService()
        {
            if (IsOnLine() == 1)
            {
                users.Remove(user.Name);
                foreach (HashSet<string> members in rooms.Values)
                {
                    members.Remove(user.Name);
                }
            }
        }
    }
}
