using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Invitation received delegate. This delegate will be called when a new real-time
    /// invitation comes in. You can register for these invitations to be aware that
    /// such an invitation has arrived.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
