/*
 * Plain record of one networked participant: its assigned number and ID string, name, controller
 * slot, role, connection state, address and ready flag, with -1 meaning no number yet.
 */
using UnityEngine;

public class GeneralNetClient {
	public enum ConnectionState
	{
		Disconnected,
		Connecting,
		Connected
	};
	
	public enum PlayerType
	{
		Spectator,
		Player
	};
	
	public int 	UID;
	public string UIDString;
	public string	Name;
	public int 	ControllerID;
	
	public PlayerType Type;
	public ConnectionState State;
	
	public string IP;
	
	public bool Ready;

	public GeneralNetClient ()
	{
		UID = -1;
		UIDString = string.Empty;
		Name = string.Empty;
		ControllerID = -1;
		
		Type = PlayerType.Spectator;
		State = ConnectionState.Disconnected;
		
		IP = string.Empty;
		Ready = false;
	}
}
