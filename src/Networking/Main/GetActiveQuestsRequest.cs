/*
 * Client message with no fields that asks for the player's active quest lines.
 */
namespace Networking.Main
{
    public class GetActiveQuestsRequest : ClientToServerMessage
    {
    }
}
