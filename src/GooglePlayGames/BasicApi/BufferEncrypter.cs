namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Delegate that will be used to encrypt/decrypt the opaque state data before it leaves a device.
    /// </summary>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
