namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// This is a rather sensitive enum, most especially if the Style is not manual
    /// For a style where activity is closed automatically, an instance that has not been closed is will be closed before a new session starts.
    /// </summary>
    public enum SessionStatus
    {
        /// <summary>
        /// Open is 0, so a default SessionStatus reads as Open.
        /// </summary>
        Open,
        Closed
    }
}
