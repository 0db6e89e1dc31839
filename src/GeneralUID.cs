/// <summary>
/// Player numbers that are not handed out by the network handshake; an offline round is played
/// by SINGLE_PLAYER.
/// </summary>
public enum GeneralUID
{
	SINGLE_PLAYER = 0
}
