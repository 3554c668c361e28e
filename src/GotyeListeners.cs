/*
 * Receives callbacks from the gotye chat SDK and forwards the ones the game uses to
 * ChatSdkInterface. The remaining handlers are empty so that the class can implement all six
 * listener interfaces. A status code of 0 is treated as success.
 */
using gotye;
using System.Collections.Generic;

class GotyeListeners : ChatListener, DownloadListener, GotyeListener, LoginListener, PlayListener, RoomListener
{
	public void onSendMessage(GotyeStatusCode code, GotyeMessage message)
	{
		if (code == 0)
		{
			ChatSdkInterface.OnSendMessage(message);
		}
	}

	public void onReceiveMessage(GotyeMessage message)
	{
		// Text messages go straight to the game. Audio messages are downloaded first and reach the
		// game from onDownloadMediaInMessage, and any other type is dropped.
		switch (message.Type)
		{
			case GotyeMessageType.Text:
				{
					ChatSdkInterface.OnMessageReviced(message);
					break;
				}
			case GotyeMessageType.Audio:
				{
					GotyeAPI.GetInstance().DownloadMediaInMessage(message);
					break;
				}
		}
	}

	public void onDownloadMediaInMessage(GotyeStatusCode code, GotyeMessage message)
	{
		// Forwarded whatever the status code, so a failed download still reaches the game.
		ChatSdkInterface.OnMessageReviced(message);
	}

	public void onReport(GotyeStatusCode code, GotyeMessage message)
	{
	}

	public void onStartTalk(GotyeStatusCode code, bool isRealTime,
		int targetType, GotyeChatTarget target)
	{
	}

	public void onStopTalk(GotyeStatusCode code, GotyeMessage message, bool isVoiceReal)
	{
		if (code == 0)
		{
			ChatSdkInterface.OnStopTalk(message);
		}
		else
		{
			// Any nonzero code when recording stops is reported as a failed send.
			ChatSdkInterface.OnSendFailed();
		}
	}

	public void onDecodeMessage(GotyeStatusCode code, GotyeMessage message)
	{
		ChatSdkInterface.OnDecodeMedia(message);
	}

	public void onGetMessageList(GotyeStatusCode code, List<GotyeMessage> list)
	{
	}

	public void onEnterRoom(GotyeStatusCode code, GotyeRoom room)
	{
	}

	public void onLeaveRoom(GotyeStatusCode code, GotyeRoom room)
	{
	}

	public void onGetRoomList(GotyeStatusCode code, List<GotyeRoom> gotyeroom)
	{
	}

	public void onGetRoomMemberList(GotyeStatusCode code, GotyeRoom room, int pageIndex,
		List<GotyeUser> currentPageMembers, List<GotyeUser> totalMembers)
	{
	}

	public void onLogin(GotyeStatusCode code, GotyeUser user)
	{
		DebugEx.LogDebug("CALL BACK : LOGIN " + user.Name + "  " + code);
		// Fresh, relogin and offline logins all count as logged in; other codes are only logged.
		if (code == GotyeStatusCode.CodeReloginOK ||
			code == 0 ||
			code == GotyeStatusCode.CodeOfflineLoginOK)
		{
            ChatSdkInterface.OnLogin();
        }
	}

	public void onLogout(GotyeStatusCode code)
	{
	}

	public void onReconnecting(GotyeStatusCode code, GotyeUser currentUser)
	{
        // Forwarded on every reconnect, with no check of the code.
        ChatSdkInterface.OnReconnecting();
	}

	public void onPlayStart(GotyeStatusCode code, GotyeMessage message)
	{
	}

	public void onPlaying(GotyeStatusCode code, int position)
	{
	}

	public void onPlayStop(GotyeStatusCode code)
	{
	}

	public void onPlayStartReal(GotyeStatusCode code, GotyeRoom room, GotyeUser who)
	{
	}

	public void onDownloadMedia(GotyeStatusCode code, GotyeMedia media)
	{
	}
}
