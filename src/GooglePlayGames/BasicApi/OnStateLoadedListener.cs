namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Callback to handle the result of loading State from the cloud.
    /// </summary>
    public interface OnStateLoadedListener
    {
        /// <summary>
        /// Called when data have loaded.
        /// </summary>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="slot">The slot index number.</param>
        /// <param name="data">Data as opaque data.</param>
        void OnStateLoaded(bool success, int slot, byte[] data);

        /// <summary>
        /// Called when data do not merged before to saved.
        /// This conflict should be solved than save.
        /// </summary>
        /// <returns>The conflict.</returns>
        /// <param name="slot">The slot index number.</param>
        /// <param name="localData">Local data.</param>
        /// <param name="serverData">Server data.</param>
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

        /// <summary>
        /// Called once saving the given slot finishes, and success is false if it failed. It uses
        /// the same slot numbers as OnStateLoaded and OnStateConflict.
        /// </summary>
        void OnStateSaved(bool success, int slot);
    }
}
