namespace A
{
    public static class SessionValidator
    {
        /// <summary>
        /// A race record is valid once the server has given it a session id.
        /// </summary>
        public static bool IsValid(DXV record)
        {
            return record != null && !string.IsNullOrEmpty(record.PlayerSessionId);
        }
    }
}
