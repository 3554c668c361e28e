// Replaces the Gotye chat service: the listener interfaces whose callbacks GotyeAPI delivers.
using System.Collections.Generic;

namespace gotye
{
    public interface GotyeListener
    {
    }

    public interface ChatListener : GotyeListener
    {
        void onSendMessage(GotyeStatusCode code, GotyeMessage message);
        void onReceiveMessage(GotyeMessage message);
        void onDownloadMediaInMessage(GotyeStatusCode code, GotyeMessage message);
        void onReport(GotyeStatusCode code, GotyeMessage message);
        void onStartTalk(GotyeStatusCode code, bool isRealTime, int targetType, GotyeChatTarget target);
        void onStopTalk(GotyeStatusCode code, GotyeMessage message, bool isVoiceReal);
        void onDecodeMessage(GotyeStatusCode code, GotyeMessage message);
        void onGetMessageList(GotyeStatusCode code, List<GotyeMessage> list);
    }

    public interface DownloadListener : GotyeListener
    {
        void onDownloadMedia(GotyeStatusCode code, GotyeMedia media);
    }

    public interface LoginListener : GotyeListener
    {
        void onLogin(GotyeStatusCode code, GotyeUser user);
        void onLogout(GotyeStatusCode code);
        void onReconnecting(GotyeStatusCode code, GotyeUser currentUser);
    }

    public interface PlayListener : GotyeListener
    {
        void onPlayStart(GotyeStatusCode code, GotyeMessage message);
        void onPlaying(GotyeStatusCode code, int position);
        void onPlayStop(GotyeStatusCode code);
        void onPlayStartReal(GotyeStatusCode code, GotyeRoom room, GotyeUser who);
    }

    public interface RoomListener : GotyeListener
    {
        void onEnterRoom(GotyeStatusCode code, GotyeRoom room);
        void onLeaveRoom(GotyeStatusCode code, GotyeRoom room);
        void onGetRoomList(GotyeStatusCode code, List<GotyeRoom> gotyeroom);
        void onGetRoomMemberList(GotyeStatusCode code, GotyeRoom room, int pageIndex,
            List<GotyeUser> currentPageMembers, List<GotyeUser> totalMembers);
    }
}
