using UnityEngine;

/// <summary>
/// Kept across loads (the host makes one copy). Starts a real-time match from the
/// lobby buttons and loads the multiplayer game once both players are connected.
/// </summary>
public class GPGMultiplayerUI : MonoBehaviour
{
	private static GPGMultiplayerUI _mee;
	// Found on first use too, since a script of the lobby may wake before this one.
	public static GPGMultiplayerUI mee
	{
		get
		{
			if(_mee == null)
				_mee = FindObjectOfType(typeof(GPGMultiplayerUI)) as GPGMultiplayerUI;
			return _mee;
		}
	}

	public int CurrentPlayerSelectedLevel, OpponentPlayerSelectedLevel;

	void Awake()
	{
		_mee = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable()
	{
		GPGMultiplayerManager.onPeerConnectedEvent += OnPeerConnected;
	}

	void OnDisable()
	{
		GPGMultiplayerManager.onPeerConnectedEvent -= OnPeerConnected;
	}

	public void sendMyMessage(string command, string payload)
	{
		GPGMultiplayer.sendMessageToAll(System.Text.Encoding.UTF8.GetBytes(command+"_"+payload));
	}

	public void QuickPlay()
	{
		StartMatch("QuickPlay");
	}

	public void PlayWithFrnds()
	{
		StartMatch("PlayWithFrnds");
	}

	public void Invitation()
	{
		StartMatch("Invitation");
	}

	void StartMatch(string how)
	{
		Debug.Log("Multiplayer: "+how+", starting a match");
		// A room left open by the last match is closed before looking for a new one.
		if(GPGMultiplayer.isConnected)
			GPGMultiplayer.leaveRoom();
		GPGMultiplayer.startMatch();
	}

	void OnPeerConnected(string participantId)
	{
		GameController.isSinglePlayer = false;
		// The delay lets the lobby show its loading bar (MsgManager) before the game loads.
		Invoke("LoadMultiPlayer", 1f);
	}

	void LoadMultiPlayer()
	{
		// An opponent who left meanwhile has sent this player back to the lobby (MsgManager).
		if(GPGMultiplayer.isConnected)
			Application.LoadLevel("MultiPlayer");
	}
}
