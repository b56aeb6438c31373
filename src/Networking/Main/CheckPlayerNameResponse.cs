using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace Networking.Main
{
    /// <summary>
    /// Communicates to the client if the requested player name is valid, and what the canonical version of the name is.
    /// </summary>
    public class CheckPlayerNameResponse : ServerToClientMessage
    {
        /// <summary>
        /// Static and not tagged Json; these are the values Error may carry.
        /// </summary>
        public static string ErrorTooShort = "TooShort";
        public static string ErrorTooLong = "TooLong";

        /// <summary>
        /// Returns back the same name that was requests, with canonical case and the same length as the request.
        /// The game will pad it with dots ("...") as necessary to match the display width requirement.
        /// </summary>
        [Json]
        public string Name;

        /// <summary>
        /// Non-null of there is a problem with the requested name.
        /// "TooShort" and "TooLong" are currently the only error codes returned.
        /// </summary>
        [Json(Optional = true)]
        public string Error;

        [UsedImplicitlyAttribute]
        public CheckPlayerNameResponse()
        {
        }

        /// <summary>
        /// Pass a null error for an acceptable name.
        /// </summary>
        [PublicAPI]
        public CheckPlayerNameResponse(string name, string error)
        {
            Name = name;
            Error = error;
        }
    }
}
