/*
 * Server message telling the client to show a notification by key, with zero, one or two string
 * parameters.
 */
using GameLogicSupport.Json;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Networking.Main
{
    public class ShowLightweightNotification : ServerToClientMessage
    {
        [Json]
        public string Key;
        [Json(Optional = true)]
        public List<string> Params;


        [PublicAPI]
        public ShowLightweightNotification()
        {

        }

        /// <summary>
        /// With no parameter given, Params stays null rather than an empty list; the constructors
        /// below build a new list holding their parameters in order.
        /// </summary>
        [PublicAPI]
        public ShowLightweightNotification(string key)
        {
            Key = key;
        }

        [PublicAPI]
        public ShowLightweightNotification(string key, string param1)
        {
            Key = key;
            Params = new List<string>() { param1 };
        }

        [PublicAPI]
        public ShowLightweightNotification(string key, string param1, string param2)
        {
            Key = key;
            Params = new List<string>() { param1, param2 };
        }
    }
}
