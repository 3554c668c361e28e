/*
 * Queues chat messages and resends them until they are acknowledged or expire, and logs the chat
 * SDK back in while offline. SendMessage only queues a message. MsgSenderIEnumerator, run as a
 * coroutine, does the sending, and OnMessageSended drops a message once its id is reported sent.
 */
using gotye;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class ChatMessageSender
{
	public ChatMessageSender(float retry, float maxHold)
	{
		this.retryTime = retry;
		this.maxHoldTime = maxHold;

		this.unSuccessedMsgs = new Dictionary<string, GotyeMessage>();
		this.lastReloginTime = 0.0f;
	}

	public IEnumerator MsgSenderIEnumerator()
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);

			if (GotyeAPI.GetInstance().IsOnLine() == 1)
			{
				if (this.unSuccessedMsgs.Count > 0)
				{
					foreach (KeyValuePair<string, GotyeMessage> msgPair in new List<KeyValuePair<string, GotyeMessage>>(this.unSuccessedMsgs))
					{
						// DbId holds the time the message was first queued and Date holds its last
						// send. With retry 3 and hold 10, a message queued at 20 is sent on the
						// first tick after 23 and dropped after 30.
						if (Time.realtimeSinceStartup - msgPair.Value.DbId > this.maxHoldTime)
						{
							this.unSuccessedMsgs.Remove(msgPair.Key);
						}
						else
						{
							if (Time.realtimeSinceStartup - msgPair.Value.Date > this.retryTime)
							{
								long tempDbid = msgPair.Value.DbId;
								msgPair.Value.Date = 0;
								msgPair.Value.DbId = 0;
								GotyeAPI.GetInstance().SendMessage(msgPair.Value);
								msgPair.Value.Date = (long)Time.realtimeSinceStartup;
								msgPair.Value.DbId = tempDbid;
							}
						}
					}
				}
			}
			else
			{
				if (Time.realtimeSinceStartup - this.lastReloginTime > 5.0f)
				{
					ChatSdkInterface.SdkLogin();
					this.lastReloginTime = Time.realtimeSinceStartup;
				}
			}
		}
	}

	public void SendMessage(GotyeMessage msg)
	{
		msg.Date = (long)Time.realtimeSinceStartup;
		msg.DbId = (long)Time.realtimeSinceStartup;
		// Dictionary.Add throws if a message with the same ExtraData text is already queued.
		unSuccessedMsgs.Add(Encoding.UTF8.GetString(msg.ExtraData), msg);
	}

	public void OnMessageSended(string id)
	{
		if (unSuccessedMsgs.ContainsKey(id))
		{
			unSuccessedMsgs.Remove(id);
		}
	}

	private readonly float retryTime;
	private readonly float maxHoldTime;

	private float lastReloginTime;
	private Dictionary<string, GotyeMessage> unSuccessedMsgs;
}
