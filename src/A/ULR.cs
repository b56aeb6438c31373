/*
 * Config assigns the reward amount and the connection in one call, and both public fields can also
 * be set directly.
 */
namespace A
{
    /// <summary>
    /// The daily reward.
    /// </summary>
    public sealed class ULR : RLR
    {
        public int Reward;
        public OHR Connection;

        public void Config(int reward, OHR connection)
        {
            Reward = reward;
            Connection = connection;
        }
    }
}
