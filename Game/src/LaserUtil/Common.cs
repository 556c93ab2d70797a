namespace LaserUtil
{
    /// <summary>
    /// Helpers shared with the passport side.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The key that names a game server in front of an invite code, so a code tells which server its
        /// player is on. The key is the server id as the passport hands it out.
        /// </summary>
        public static string GenerateGSKey(string gsId)
        {
            return gsId ?? string.Empty;
        }
    }
}
