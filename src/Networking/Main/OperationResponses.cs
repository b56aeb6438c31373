/*
 * Defines results of single game operations, carried in a list by UpdateProgressOkResponse. The
 * base class tags each result with its type name through Id, and a static table built from the two
 * listed subclasses maps those tags back to types.
 */
using System;
using System.Collections.Generic;
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;


namespace Networking.Main
{
    public class OperationResponse
    {
        [Json(TypeTag = true)]
		// ReSharper disable once UnusedMember.Global
        public string Id => GetType().Name;

        [UsedImplicitly]
        static Dictionary<object, Type> _typesByTag = Utils.TypesByTag(new[]
		{
			typeof (AckResponse),
			typeof (OpponentDataResponse),
		});

        public override string ToString()
        {
            return Id;
        }
    }

    /// <summary>
    /// A simple generic success message, used for sending when an operation is acknowledged.
    /// </summary>
    public class AckResponse : OperationResponse
    {
        public static AckResponse Ack = new AckResponse();

        /// <summary>
        /// Every AckResponse equals every other, matching the constant hash code, so any ack
        /// compares equal to the shared Ack instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is AckResponse;
        }

        public override int GetHashCode()
        {
            return -1;
        }
    }

    public class OpponentDataResponse : OperationResponse
    {
        [Json(Optional = true)]
        public HBF Data;

        [UsedImplicitlyAttribute]
        public OpponentDataResponse()
        {
        }

        [PublicAPI]
        public OpponentDataResponse(HBF data)
        {
            Data = data;
        }
    }
}
