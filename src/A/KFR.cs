namespace A
{
    /// <summary>
    /// Buying another copy of a character.
    /// </summary>
    public sealed class KFR : RLR
    {
        public OHR Connection;
        public SPR Data;
        public string CharacterName;

        public void Config(OHR connection, SPR data, string characterName)
        {
            Connection = connection;
            Data = data;
            CharacterName = characterName;
        }
    }
}
