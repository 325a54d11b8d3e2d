/*
 * Receives real-time multiplayer messages from Google Play Games, queues them as UTF-8 text, and
 * dispatches each by its first underscore-separated token to GameController, MultiProfilePopUp or
 * a scene load. Board setup arrives either as one dollar-separated string passed to
 * createOpponentBoard or as separate LevelIntPosi and LevelIntScale messages. Both paths build the
 * board from the create, position and scale strings kept in GameController statics. A peer
 * disconnect returns to the MultiplayerMode scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MsgManager : MonoBehaviour {
	private string _lastReceivedMessage;
	/// <summary>
	/// Shared between the network callback and Update, so every access goes through lock.
	/// </summary>
	private readonly Queue<string> receivedMessages = new Queue<string>();
	private string messageString;
	public static MsgManager obj;
	public static string OpponentDataString=string.Empty;
	public static bool ResetOpponentBoard= false;
	void Awake()
	{
		obj = this;
	}
	void OnEnable()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
		// manager off these static events.
		GPGMultiplayerManager.onPeerConnectedEvent += HandleOnPeerConnectedEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent += onRealTimeMessageReceivedEvent;
		GPGMultiplayerManager.onPeerDisconnectedEvent += onPeerDisconnectedEvent;
	}
	void OnDisable()
	{
		GPGMultiplayerManager.onPeerConnectedEvent -= HandleOnPeerConnectedEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= onRealTimeMessageReceivedEvent;
		GPGMultiplayerManager.onPeerDisconnectedEvent -= onPeerDisconnectedEvent;
	}
	void HandleOnPeerConnectedEvent (string msg)
	{
		// Unity's object null check also treats a destroyed mode screen as absent.
		if(MultiPlayerMode.Obj)
		MultiPlayerMode.Obj.ShowLoadingBar(true);
		
	}
	/// <summary>
	/// The callback only queues the text; Update handles every queued message in order on the
	/// main thread.
	/// </summary>
	void onRealTimeMessageReceivedEvent( string senderParticipantId, byte[] message )
	{
		messageString = System.Text.Encoding.UTF8.GetString( message );
		_lastReceivedMessage = messageString;
		lock(receivedMessages)
			receivedMessages.Enqueue(messageString);
	}
	
	// Update is called once per frame
	void Update () {
	
		while(true)
		{
			// The lock is held only for the dequeue, so gotMsg runs unlocked and a slow handler
			// does not block the receiving callback.
			string msg;
			lock(receivedMessages)
			{
				if(receivedMessages.Count == 0)
					break;
				msg = receivedMessages.Dequeue();
			}
			gotMsg(msg);
			
		}
	}
	
	public void SendAllBlockPositions(string str)
	{
		// The payload holds one position entry per '#'-separated part, and the entries are applied
		// in order.
		string [] temp = str.Split('#');
		for(int i=0;i<temp.Length;i++)
		{
			GameController.Obj.UpdateMultiPosi(temp[i]);
			
		}		
	}

	
	public void gotMsg(string strr)
	{
		// Splitting on '_' leaves str[1] holding only the text up to the next underscore, so
		// payloads of the short commands must not contain one.
		string [] str = strr.Split('_');
		
		if (str[0] == "MoveUpdate")
		{
			if(!GameController.isSinglePlayer && str.Length > 1)
			{
				UnityEngine.Debug.Log("alex Moveupdate..");
				SendAllBlockPositions(str[1]);
			}
		}
		else if (str[0] == "CreateLevel")
		{

			Debug.Log("BOB..GOT LEVL FROM OPP SUCCESS");
			if(!GameController.isSinglePlayer)
			{
				
				// Substring keeps the whole payload after "CreateLevel_", underscores included:
				// "CreateLevel_a_b" yields "a_b".
				string realStr=strr.Substring(str[0].Length+1);
				OpponentDataString = realStr;
				if(Application.loadedLevelName == "MultiplayerMode")
				{
					ResetOpponentBoard = true;
				}
				GameController.opponent_success = true;
				// The acknowledgement arrives as SUCCESS_DATA, which sets reply_from_opponent on
				// the sender.
				GPGMultiplayerUI.mee.sendMyMessage("SUCCESS_DATA", "got data");
			}
		}
		else if (str[0] == "LevelIntPosi")
		{
			if(!GameController.isSinglePlayer && str.Length > 1)
			{
				UnityEngine.Debug.Log("alexLevelIntPosi..");
				GameController.Receiver_init_pos = str[1];
				
			}
		}
		else if (str[0] == "LevelIntScale")
		{
			if(!GameController.isSinglePlayer && str.Length > 1)
			{
				UnityEngine.Debug.Log("alexLevelIntScale..");
				GameController.Receiver_init_scl = str[1];
				// The board is built from Receiver_Create and from the position stored by an
				// earlier LevelIntPosi, so that message must arrive first.
				GameController.Obj.CreateMultiBoard(GameController.Receiver_Create);
				GameController.Obj.SetMultiPosition(GameController.Receiver_init_pos,GameController.Receiver_init_scl);
				GameController.Obj.InitialMultiPosi();
				
			}
		}
		else if(str[0] == "GameLoose")
		{
			if(!GameController.isSinglePlayer)
			{
				UnityEngine.Debug.Log("alexGameLoose..");
				GameController.Obj.LooseGame();
				
			}
		}
		else if(str[0] == "OppMatchWon")
		{
			if(!GameController.isSinglePlayer)
			{
				UnityEngine.Debug.Log("alexMatchWon..");
				GameController.Obj.OppMatchWon();
				
			}
		}
		else if(str[0] == "OppMatchLoose")
		{
			if(!GameController.isSinglePlayer)
			{
				UnityEngine.Debug.Log("alexMatchWon..");
				GameController.Obj.OppMatchLoose();
				
			}
		}
		else if(str[0] == "OpponentMoves")
		{
			if(!GameController.isSinglePlayer && str.Length > 1)
			{
				GameController.Obj.UpdateOpponentMoves(str[1]);
			}
		}
		else if(str[0] == "SendOppFlagCode")
		{
			if(str.Length > 1)
			{
				MultiProfilePopUp.OppFlagCode = str[1];
				MultiProfilePopUp.Obj.ShowOpponentFlag(GameController.Obj.OppFlag);
			}
		}
        else if (str[0] == "MyRank")
        {
            int oppRank;
            // A rank that is missing or not a number is ignored; the shared rank is the one chosen
            // from both players' ranks.
            // A rank that reaches the lobby is dropped: the game scene's own rank asks again.
            if (str.Length > 1 && int.TryParse(str[1], out oppRank) && Application.loadedLevelName == "MultiPlayer")
            {
                // The first rank of a round is answered, since ours may have reached the other
                // side while it was still in the previous round.
                bool answerRank = GameController.OppRank == 0;
                GameController.OppRank=oppRank;
                GameController.MyRank=MultiProfilePopUp.Obj.calculateRank();
                UnityEngine.Debug.Log("BOB.. RECEIVED IN MESS:=opp"+GameController.OppRank+" my: "+GameController.MyRank);	
                GameController.DecidedRank =GameController.Obj.CalculateMinRank(GameController.MyRank,GameController.OppRank);	
                if (answerRank)
                    GPGMultiplayerUI.mee.sendMyMessage("MyRank",GameController.MyRank.ToString());
            }
        }
		else if(strr.StartsWith("SUCCESS_DATA"))
		{
			GameController.reply_from_opponent=true;
		}
	}
	
	public void createOpponentBoard(string targetString)
	{
		Debug.Log("Target string .. "+targetString);
		string [] targetLevelArray = targetString.Split('$');
		// Fewer than three '$' parts are ignored, and parts beyond the third go unused. Example:
		// "c$p$s" gives create c, position p and scale s.
		if(targetLevelArray.Length < 3)
			return;
		GameController.Receiver_Create = targetLevelArray[0];
		GameController.Receiver_init_pos = targetLevelArray[1];
		GameController.Receiver_init_scl = targetLevelArray[2];
		GameController.Obj.CreateMultiBoard(GameController.Receiver_Create);
		GameController.Obj.SetMultiPosition(GameController.Receiver_init_pos,GameController.Receiver_init_scl);
		GameController.Obj.InitialMultiPosi();
	}
	
	void onPeerDisconnectedEvent(string msg)
	{
		// Any peer leaving sends this player back to the MultiplayerMode scene.
		Application.LoadLevel("MultiplayerMode");
	}
}
