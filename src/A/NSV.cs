/*
 * Internal interface of thirteen methods, each ending in a Dictionary<string, object> named
 * custom. Nine of them take a category string, and several take nullable value types.
 */
using System.Collections.Generic;

namespace A
{
	internal interface NSV
	{
		/// <summary>
		/// Z and BV each add one nullable bool to the category.
		/// </summary>
		void Z(string category, bool? broadcast, Dictionary<string, object> custom);
		void BV(string category, bool? phoneflashattempt, Dictionary<string, object> custom);
		void VV(string category, string server, string region, string uniqueid, Dictionary<string, object> custom);
		void NV(string category, Dictionary<string, object> custom);
		void FV(string category, Dictionary<string, object> custom);
		void AV(string category, double? revenue, bool? currencyIsSpecial, Dictionary<string, object> custom);
		/// <summary>
		/// PV, YV and EV put a nullable decimal duration ahead of the category, unlike the other
		/// methods.
		/// </summary>
		void PV(decimal? subscriptionDuration, string category, bool? renewal, string receipt, string ticket, string code, Dictionary<string, object> custom);
		void YV(decimal? trialDuration, string category, string receipt, string ticket, string code, Dictionary<string, object> custom);
		void EV(decimal? consumableDuration, string category, int? combined, Dictionary<string, object> custom);
		/// <summary>
		/// RV takes a nullable int code and a message alongside receipt and ticket strings.
		/// </summary>
		void RV(int? code, string message, string receipt, string ticket, Dictionary<string, object> custom);
		void HV(string productId, string receipt, string transactionId, Dictionary<string, object> custom);
		/// <summary>
		/// QV and OV share one signature: an expiration time given as a string, plus custom.
		/// </summary>
		void QV(string expirationTime, Dictionary<string, object> custom);
		void OV(string expirationTime, Dictionary<string, object> custom);
	}
}
