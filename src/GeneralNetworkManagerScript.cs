/*
 * Keeps one persistent roster of room participants, keyed two ways: by the ID string each peer
 * gets from the session and by a small number the server assigns. Peers join through AddClient;
 * the server numbers each one and sends the mapping through GooglePlayMultiplayerMessenger, whose
 * receive side calls SetUID, ClientReady and LoadScene back on INSTANCE. SetupServer or
 * SetupClient must run first, since they create the tables and enter InitSync, and SetUpOwnClient
 * must record the local ID string before the local player is added so the server can give itself
 * number 0. Update then repeats a ready handshake until the server starts the load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeneralNetworkManagerScript : MonoBehaviour {
	protected const float _initCheckTime = 1.5f;
	
	public enum Phase
	{
		Disconnected,
		InitSync,
		Lobby,
		Loading,
		LoadSync,
		Game
	}
	
	protected const float   _dummyMsgSendRate = 1.0f/16.0f;
	
	protected string ownUIDString = string.Empty;
	protected int ownUID = -1;
	
	/// <summary>
	/// Both tables hold the same GeneralNetClient objects; a client is here from AddClient on, but
	/// enters sortedClients only once SetUID gives it a number.
	/// </summary>
	protected Hashtable allClientsUString; //Mostly used when connecting
	protected SortedList<int, GeneralNetClient> sortedClients;
	
	public int RoomMaxSize = 2;
	public int RoomMinSize = 2;
	
	public static GeneralNetworkManagerScript INSTANCE = null;
	
	public NetworkPeerType PeerType;
	
	/// <summary>
	/// Seconds left before the next InitSync check; Update counts it down.
	/// </summary>
	protected float curtimer;
	
	protected int clientCount;
	
	protected Phase phase;

	public bool WaitingForOthers = false;
	
	protected string debugLog = string.Empty;
	
	protected Vector2 scrollPosition = Vector2.zero;

	protected Vector3 tempV3 = new Vector3(0.0f,0.0f,0.0f);

	// Use this for initialization
	void Awake ()
	{
		// A second copy destroys its own GameObject, so the first stays the INSTANCE that the
		// messenger calls into.
		if (INSTANCE != null)
		{
			DestroyImmediate(this.gameObject);
			return;
		}
		INSTANCE = this;
		DontDestroyOnLoad(this.gameObject);
		PeerType = NetworkPeerType.Disconnected;
	}
	void Start ()
	{
		allClientsUString = new Hashtable();
		sortedClients = new SortedList<int, GeneralNetClient>();
	}

	public void PlayGame()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		//if re not connected then just don't -please-
		if (PeerType == NetworkPeerType.Disconnected)
			return;

		// Only InitSync does work, once per _initCheckTime (1.5 s), since the timer is reset
		// before each check.
		switch (phase)
		{
		case Phase.InitSync:
			if (curtimer > 0.0f)
			{
				curtimer -= Time.deltaTime;
				break;
			}
			curtimer = _initCheckTime;
			if (PeerType == NetworkPeerType.Server)
			{
				bool SyncComplete = true;
				
				//Tell CLIENTS about unknown PLAYERS
				foreach (GeneralNetClient client in allClientsUString.Values)
				{
					if (client.UID == ownUID)
						continue;
					// Any other client not yet ready gets every known mapping resent to it on each
					// check.
					if(!client.Ready)
					{
						SyncComplete = false;
						foreach(GeneralNetClient known in allClientsUString.Values)
						{
							GooglePlayMultiplayerMessenger.SyncUIDFromIDString(
								known.UIDString,
								known.UID,
								client.UIDString);
						}
					}
				}
				
				// With RoomMinSize 2, the server plus one ready, numbered peer is enough to
				// broadcast and load.
				if(SyncComplete && sortedClients.Count >= RoomMinSize)
				{
					GooglePlayMultiplayerMessenger.SyncLoadScene(1,string.Empty);
					LoadScene(1);
				}
			}
			else if (PeerType == NetworkPeerType.Client && !WaitingForOthers)
			{
				
				bool SyncComplete = true;
				foreach (GeneralNetClient client in allClientsUString.Values)
				{
					// A client counts as synced once every ID string it has heard of has a number;
					// WaitingForOthers then stops repeat sends until AddClient or RemoveClient
					// clear it.
					if (client.UID <= -1)
					{
						SyncComplete = false;
						break;
					}
				}
				if(SyncComplete)
				{
					WaitingForOthers = true;
					//Send own ID
					GooglePlayMultiplayerMessenger.SyncReady (ownUID, string.Empty);
				}
			}
			break;
		case Phase.Loading:
			break;
		}
		
	}

	public void SetupClient ()
	{
		PeerType = NetworkPeerType.Client;
		
		// Fresh tables drop any roster from an earlier session.
		allClientsUString = new Hashtable();
		sortedClients = new SortedList<int, GeneralNetClient>();
		
		
		ownUID = -1;
		ownUIDString = string.Empty;
		
		phase = Phase.InitSync;
		WaitingForOthers = false;
	}
	public void SetupServer ()
	{
		PeerType = NetworkPeerType.Server;
		
		allClientsUString = new Hashtable();
		sortedClients = new SortedList<int, GeneralNetClient>();
		
		ownUID = -1;
		ownUIDString = string.Empty;
		
		phase = Phase.InitSync;
		WaitingForOthers = false;
	}
	
	public void Disconnect ()
	{
		PeerType = NetworkPeerType.Disconnected;
		phase = Phase.Disconnected;
	}
	
	public void AddClient (string syncedID, string name = "")
	{
		GeneralNetClient client = new GeneralNetClient();
		// Cleared even for a duplicate ID string, so a waiting client sends ready again on its
		// next check.
		WaitingForOthers = false;
		
		client.UIDString = syncedID;
		client.Name = name;
		
		// A repeated ID string keeps its existing entry and number.
		if(allClientsUString.ContainsKey(syncedID))
			return;
		
		allClientsUString.Add(syncedID, client);
		
		//If client dont need to calculate anything
		if(PeerType == NetworkPeerType.Client)
			return;
		
		int newUID = -1;
		if(syncedID == ownUIDString)
		{
			//im the server! up my own idstring to id 0
			newUID = 0;
		}
		else
		{
			// The newcomer is first sent every existing mapping, so it learns the whole room.
			foreach (GeneralNetClient numbered in sortedClients.Values)
			{
				GooglePlayMultiplayerMessenger.SyncUIDFromIDString(numbered.UIDString,numbered.UID,syncedID);
			}
			// Random.Range with ints excludes the upper bound, so numbers fall in 1..255, fitting
			// the single byte the messenger sends, and 0 stays with the server's own entry.
			newUID = Random.Range(1,256);
			while(sortedClients.ContainsKey(newUID))
				newUID = Random.Range(1,256);
		}
		
		GooglePlayMultiplayerMessenger.SyncUIDFromIDString(syncedID, newUID);
		SetUID(syncedID, newUID);
	}
	
	public bool RemoveClient (string syncedID)
	{
		if(allClientsUString.ContainsKey(syncedID))
		{
			WaitingForOthers = false;
			// Its number goes too, so it no longer counts toward the room's minimum size.
			sortedClients.Remove(((GeneralNetClient)allClientsUString[syncedID]).UID);
			allClientsUString.Remove(syncedID);
			return true;
		}
		return false;
	}
	public void SetUID(string syncedID, int newUID)
	{
		if (!allClientsUString.Contains(syncedID))
			return;

		GeneralNetClient client = (GeneralNetClient)allClientsUString[syncedID];
		
		if(client.UID == newUID)
			return;
		// The old number's slot is removed before re-adding because SortedList.Add throws on a key
		// already present; the new number must not belong to another client.
		if(sortedClients.ContainsValue(client)) sortedClients.Remove(client.UID);
		
		client.UID = newUID;
		sortedClients.Add(newUID, client);
		
		if(syncedID.Equals(ownUIDString))
		{
			ownUID = newUID;
		}
		// Counts numbered entries only.
		clientCount = sortedClients.Values.Count;
	}
	
	public void ClientReady(int uid)
	{
		GeneralNetClient client;
		// A ready message for a number not yet mapped has no effect.
		if (!sortedClients.TryGetValue(uid, out client))
			return;
		client.Ready = true;
	}
	
	public bool CheckAllReady()
	{
		// Returns true for an empty roster.
		foreach (GeneralNetClient client in allClientsUString.Values)
		{
			if (!client.Ready)
				return false;
		}
		return true;
	}
	
	public void ResetAllReady()
	{
		foreach (GeneralNetClient client in allClientsUString.Values)
		{
			client.Ready = false;
		}
	}
	
	public Phase NetPhase
	{
		get{return phase;}
	}
	
	public int LocalUID
	{
		get {return ownUID;}
	}	
	
	public GeneralNetClient GetClientFromUID(int uid)
	{
		// Throws KeyNotFoundException for a number that is not assigned.
		return sortedClients[uid];
	}
	
	public IList<GeneralNetClient> GetClients()
	{
		// Ordered by number ascending, so the server's 0 comes first when present.
		return sortedClients.Values;
	}
	
	public void SetUpOwnClient(string syncedID)
	{
		ownUIDString = syncedID;
	}
	
	public void LoadScene(int scene)
	{
		phase = Phase.Loading;
		WaitingForOthers = false;
		// Ready flags go back to false so the next ready round starts from none.
		ResetAllReady();
		
		GameManager.GetInstance().ToSurvival();
		
		ClearLog();
	}
	
	//Debug
	public void Log(string line)
	{
		// Lines end with CRLF; ClearLog empties the log on each scene load.
		debugLog+= line+"\r\n";
	}

	public void ClearLog()
	{
		debugLog = string.Empty;
	}		
	public void TestFunction(int uid, Vector3 v3)
	{
		if(uid != ownUID)
			tempV3 = v3;
	}   
	
	void OnGUI()
	{
	}
}
