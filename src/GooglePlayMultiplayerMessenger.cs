/*
 * Encodes and decodes the byte messages exchanged over Google Play real-time multiplayer. Every
 * message starts with one header byte taken from MessageHeader; Sync methods build the rest with
 * BitConverter and pass it, with a reliability flag and sendTo, to
 * GooglePlayServiceManagerScript.INSTANCE. RecieveMessage routes on the first byte to the matching
 * Apply method, which checks length with hasBytes, reads fields with Get helpers that advance a
 * shared head offset, and calls into GeneralNetworkManagerScript, SceneManagerScript or
 * TObjectManagerScript. Player numbers travel as one byte, so only 0..255 round-trip.
 */
using UnityEngine;

public class GooglePlayMultiplayerMessenger {
		
	/// <summary>
	/// Each member's numeric value is its wire header, so reordering members changes the protocol
	/// on both ends.
	/// </summary>
	public enum MessageHeader
	{
		SyncUIDFromUIDString = 0,
		SyncReady,
		SyncLoadScene,
		SyncGameStart,
		SyncGameOver,
		SyncRematch,
		
		SyncDeath,
		SyncPosition,
		SyncScore,
		SyncSpawnTomato,
		SyncLight
	};
	
	public static void RecieveMessage(byte[] message)
	{
		if (message == null || message.Length == 0)
			return;
		// A byte beyond the defined values casts to an undefined MessageHeader and lands in
		// default.
		MessageHeader header = GetHeader(message[0]);
		switch(header)
		{
		case MessageHeader.SyncUIDFromUIDString:
			ApplySyncUIDFromUIDString(message);
			break;
		case MessageHeader.SyncReady:
			ApplySyncReady(message);
			break;
		case MessageHeader.SyncLoadScene:
			ApplySyncLoadScene(message);
			break;
		case MessageHeader.SyncGameStart:
			ApplySyncGameStart(message);
			break;
		case MessageHeader.SyncGameOver:
			ApplySyncGameOver(message);
			break;
		case MessageHeader.SyncDeath:
			ApplySyncDeath(message);
			break;
		case MessageHeader.SyncRematch:
			ApplySyncRematch(message);
			break;
		case MessageHeader.SyncPosition:
			ApplySyncPosition(message);
			break;
		case MessageHeader.SyncScore:
			ApplySyncScore(message);
			break;
		case MessageHeader.SyncSpawnTomato:
			ApplySyncSpawnTomato(message);
			break;
		case MessageHeader.SyncLight:
			ApplySyncLight(message);
			break;
			
		default:
			Debug.LogError("NO HEADER FUNCTION FROUND! Header: "+header);
			break;
		}
	}
	
	// APPLY Functions
	public static void ApplySyncUIDFromUIDString(byte[] message)
	{
		// Layout is header, 4-byte length, ID bytes, one number byte; a 2-character ID makes
		// 1+4+2+1 = 8 bytes. Both checks reject a negative or oversized length before GetString
		// reads it.
		int head = 1;
		if (!hasBytes(message, head, sizeof(int)))
			return;
		int strLen = System.BitConverter.ToInt32(message, head);
		if (!hasBytes(message, head + sizeof(int), strLen) || !hasBytes(message, head + sizeof(int) + strLen, 1))
			return;
		string IDString = GetString(message,ref head);
		// head now points just past the string, at the number byte.
		int uid = message[head];
		GeneralNetworkManagerScript.INSTANCE.SetUID(IDString, uid);
	}	
	public static void ApplySyncReady(byte[] message)
	{
		if (!hasBytes(message, 1, 1))
			return;
		int uid = message[1];
		GeneralNetworkManagerScript.INSTANCE.ClientReady(uid);
	}
	public static void ApplySyncLoadScene(byte[] message)
	{
		int head = 1;
		if (!hasBytes(message, head, sizeof(int)))
			return;
		// The level is the 4-byte int at offset 1.
		int level = GetInt32(message,ref head);
		GeneralNetworkManagerScript.INSTANCE.LoadScene(level);
	}
	public static void ApplySyncGameStart(byte[] message)
	{
		GeneralNetworkManagerScript.INSTANCE.ClearLog();
		SceneManagerScript.INSTANCE.RestartGame();
	}
	
	//~ this will be after lose
	public static void ApplySyncGameOver(byte[] message)
	{
		if (!hasBytes(message, 1, 1))
			return;
		int uid = message[1];
		SceneManagerScript.INSTANCE.GameLose(uid);
	}
	
	public static void ApplySyncRematch(byte[] message)
	{
		SceneManagerScript.INSTANCE.RequestingRematch();
	}
	
	public static void ApplySyncDeath(byte[] message)
	{
		if (!hasBytes(message, 1, 1))
			return;
		int uid = message[1];
		
		// A death for an unknown number is dropped.
		GeneralNetClient client = findClient(uid);
		if (client == null)
			return;
		// The client's ControllerID picks its entry in the scene's Controllers.
		PlayerControllerScript relatedController = (PlayerControllerScript)SceneManagerScript.INSTANCE.Controllers[client.ControllerID];
		
		SceneManagerScript.INSTANCE.TomatoLost (relatedController.MyChar);
	}
	
	public static void ApplySyncPosition(byte[] message)
	{
		int head = 1;
		// Needs 14 bytes: header, number byte, three floats.
		if (!hasBytes(message, head, 1 + 3 * sizeof(float)))
			return;
		int uid = message[1];
		head = 2;
		// x and y carry the position and z the scale, as SyncPosition packs them.
		Vector3 value = GetVector3(message,ref head);
		GeneralNetClient client = findClient(uid);
		if (client == null)
			return;
		PlayerControllerScript relatedController = (PlayerControllerScript)SceneManagerScript.INSTANCE.Controllers[client.ControllerID];
		relatedController.MyChar.OnNetSync(value);
	}
	
	public static void ApplySyncScore(byte[] message){}
	
	public static void ApplySyncLight(byte[] message)
	{
		if (!hasBytes(message, 1, 1 + 3 * sizeof(float)))
			return;
		int uid = message[1];
		
		
		int head = 2;
		Vector3 value = GetVector3(message,ref head);

		// Only x and y of the received vector are used.
		SceneManagerScript.INSTANCE.SyncLight(uid, new Vector2(value.x,value.y));
	}
	
	public static void ApplySyncSpawnTomato(byte[] message)
	{
		int head = 1;
		// Needs 13 bytes: header, two floats, one int.
		if (!hasBytes(message, head, 2 * sizeof(float) + sizeof(int)))
			return;
		float x = GetFloat(message, ref head);
		float y = GetFloat(message, ref head);
		int type = GetInt32(message, ref head);
		TObjectManagerScript.INSTANCE.NetSpawnTomato(new Vector2(x,y),type);
	}
	
	// SEND Functions
	public static void SyncUIDFromIDString(string IDString, int newUID, string sendTo = "")
	{
		byte[] header = {EncodeHeader(MessageHeader.SyncUIDFromUIDString)};
		
		byte[] uidStrBin = System.Text.Encoding.ASCII.GetBytes(IDString); //Convert to ASCII encoded byte[]
		// The prefix counts encoded bytes, which for ASCII equals characters.
		byte[] uidStrLen = System.BitConverter.GetBytes(uidStrBin.Length);
		// Keeps only the first byte of the int, the low byte on little-endian devices, so 255
		// arrives as 255 but 256 as 0.
		byte[] UID = {System.BitConverter.GetBytes(newUID)[0]};
		
		byte[] message = mergeBytes(header,uidStrLen,uidStrBin,UID);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message,true,sendTo);
	}	
	public static void SyncReady(int id, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncReady)},
			new byte[] {System.BitConverter.GetBytes(id)[0]}
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, true, sendTo);
	}
	
	public static void SyncLoadScene(int level, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncLoadScene)},
			System.BitConverter.GetBytes(level)
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, true, sendTo);
	}	
	public static void SyncGameStart(string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncGameStart)}
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, true, sendTo);
	}
	public static void SyncGameOver(int id, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncGameOver)},
			new byte[] {System.BitConverter.GetBytes(id)[0]}
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, true, sendTo);
	}
	
	public static void SyncRematch(int id, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncRematch)},
			new byte[] {System.BitConverter.GetBytes(id)[0]}
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, true, sendTo);
	}
	
	
	public static void SyncDeath(int id, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncDeath)},
			new byte[] {System.BitConverter.GetBytes(id)[0]}
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, true, sendTo);
	}	
	
	public static void SyncPosition(int id, Vector2 pos, float scale, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncPosition)},
			new byte[] {System.BitConverter.GetBytes(id)[0]},
			EncodeVector3(new Vector3(pos.x,pos.y, scale))
		);
		// Positions go unreliable (false) since they are sent often and a lost one is superseded;
		// spawns and state changes go reliable.
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, false, sendTo);
	}
	
	public static void SyncScore(int id, int score, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncScore)},
			new byte[] {System.BitConverter.GetBytes(id)[0]},
			System.BitConverter.GetBytes(score)
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, false, sendTo);
	}
	
	public static void SyncSpawnTomato(Vector2 pos, int type, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncSpawnTomato)},
			System.BitConverter.GetBytes (pos.x),
			System.BitConverter.GetBytes (pos.y),
			System.BitConverter.GetBytes (type)
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, true, sendTo);
	}
	
	
	public static void SyncLight(int id, Vector3 dir, string sendTo = "")
	{
		byte[] message = mergeBytes(
			new byte[] {EncodeHeader(MessageHeader.SyncLight)},
			new byte[] {System.BitConverter.GetBytes(id)[0]},
			EncodeVector3(dir)
		);
		GooglePlayServiceManagerScript.INSTANCE.OnRealTimeMessageSend(message, true, sendTo);
	}		
	
	//Utilities
	public static byte EncodeHeader (MessageHeader header)
	{
		// Same first-byte truncation as the number fields; the enum's values all fit.
		return System.BitConverter.GetBytes((int)header)[0];
	}
	
	/// <summary>
	/// x, y and z sit at byte offsets 0, 4 and 8, the order GetVector3 reads back.
	/// </summary>
	public static byte[] EncodeVector3(Vector3 input)
	{
		byte[] arr = new byte[12];
		byte[] data = System.BitConverter.GetBytes(input.x);
		System.Buffer.BlockCopy(data,0,arr,0,data.Length);
		data  = System.BitConverter.GetBytes(input.y);
		System.Buffer.BlockCopy(data,0,arr,4,data.Length);
		data  = System.BitConverter.GetBytes(input.z);
		System.Buffer.BlockCopy(data,0,arr,8,data.Length);
		return arr;
	}	
	
	protected static byte[] mergeBytes(params byte[][] inputs)
	{
		// One pass sizes the array, the second copies inputs in argument order; header 1 + number
		// 1 + vector 12 gives 14 bytes.
		int totalLength = 0;
		for(int i = 0; i < inputs.Length ; i++)
			totalLength += inputs[i].Length;
		
		byte[] retValue = new byte[totalLength];
		int head = 0;
		for(int i = 0; i < inputs.Length ; i++)
		{
			System.Buffer.BlockCopy(inputs[i],0,retValue,head,inputs[i].Length);
			head += inputs[i].Length;
		}

		return retValue;
	}
	
	public static MessageHeader GetHeader(byte header)
	{
		return (MessageHeader) header;
	}
	
	private static bool hasBytes(byte[] message, int head, int count)
	{
		// head equal to Length passes only with count 0; a negative count, such as a negative
		// length prefix, fails.
		return message != null && head >= 0 && count >= 0 && head <= message.Length && message.Length - head >= count;
	}
	
	private static GeneralNetClient findClient(int uid)
	{
		// Linear search over numbered clients; null when no client has that number.
		foreach (GeneralNetClient client in GeneralNetworkManagerScript.INSTANCE.GetClients())
		{
			if (client.UID == uid)
				return client;
		}
		return null;
	}
	
	public static string GetString(byte[] message, ref int head)
	{
		int strLen = GetInt32(message,ref head);
		
		// ASCII bytes from SyncUIDFromIDString decode to the same characters under UTF-8.
		string str = System.Text.Encoding.UTF8.GetString(message,head,strLen);
		head += strLen;
		return str;
	}
	
	public static int GetInt32(byte[] message, ref int head)
	{
		// Advances first, then reads from the old offset: head 1 reads bytes 1..4 and leaves head
		// at 5. No bounds check here, so callers check with hasBytes beforehand.
		head += sizeof(int);
		
		return System.BitConverter.ToInt32(message,head-sizeof(int));
	}
	public static float GetFloat(byte[] message, ref int head)
	{
		head += sizeof(float);
		
		return System.BitConverter.ToSingle(message,head-sizeof(float));
	}
	
	/// <summary>
	/// Consumes 12 bytes in x, y, z order.
	/// </summary>
	public static Vector3 GetVector3(byte[] message, ref int head)
	{
		float x,y,z;
		x = GetFloat(message,ref head);
		y = GetFloat (message, ref head);
		z = GetFloat (message, ref head);
		return new Vector3(x,y,z);
	}
}
