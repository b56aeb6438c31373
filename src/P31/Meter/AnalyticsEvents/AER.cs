using System;
using System.Collections.Generic;
using UnityEngine;

namespace P31.Meter.AnalyticsEvents
{
    /// <summary>
    /// Base for hit builders, where T is the derived type. Every setter returns UA(), so chained
    /// calls keep the derived type.
    /// </summary>
    public abstract class AER<T>
    {
        private Dictionary<int, string> _custom_dimensions = new Dictionary<int, string>();
        private Dictionary<int, string> _custom_metrics = new Dictionary<int, string>();
        private string _campaignName = string.Empty;
        private string _campaignSource = string.Empty;
        private string _campaignMedium = string.Empty;
        private string _campaignKeyword = string.Empty;
        private string _campaignContent = string.Empty;
        private string _campaignId = string.Empty;
        private string _campaignAdNetworkId = string.Empty;
        private string _campaignSourcePlatform = string.Empty;

        /// <summary>
        /// Add a custom dimension to the hit.
        /// </summary>
        /// <param name="index">Index of the custom dimension.</param>
        /// <param name="value">Value of the custom dimension.</param>
        /// <returns>This instance.</returns>
        public T LA(int index, string value)
        {
            // Dictionary.Add throws ArgumentException if the index is already present, so each
            // index can be set only once per hit.
            _custom_dimensions.Add(index, value);
            return UA();
        }

        /// <summary>
        /// Gets the custom dimensions in this event.
        /// </summary>
        /// <returns>The custom dimensions in this event.</returns>
        public Dictionary<int, string> NV()
        {
            // Returns the live dictionary, so changes made by the caller alter this hit.
            return _custom_dimensions;
        }

        /// <summary>
        /// Add a custom metric to the hit.
        /// </summary>
        /// <param name="index">Index of the custom metric.</param>
        /// <param name="value">Value of the custom metric.</param>
        /// <returns>This instance.</returns>
        public T RV(int index, string value)
        {
            // Values are stored as strings. As with dimensions, a repeated index throws.
            _custom_metrics.Add(index, value);
            return UA();
        }

        /// <summary>
        /// Gets the custom metrics in this event.
        /// </summary>
        /// <returns>The custom metrics in this event.</returns>
        public Dictionary<int, string> AV()
        {
            // The live dictionary, not a copy.
            return _custom_metrics;
        }

        /// <summary>
        /// Gets the campaign name.
        /// </summary>
        /// <returns>The campaign name.</returns>
        public string VV()
        {
            return _campaignName;
        }

        /// <summary>
        /// Sets the campaign name.
        /// </summary>
        /// <param name="campaign">The campaign name. Can be empty, but not <code>null</code>.</param>
        /// <returns>This instance.</returns>
        public T WV(string campaign)
        {
            // A null value is ignored without a log, keeping the previous name.
            if (campaign != null)
            {
                _campaignName = campaign;
            }
            return UA();
        }

        /// <summary>
        /// Gets the campaign source.
        /// </summary>
        /// <returns>The campaign source.</returns>
        public string CV()
        {
            return _campaignSource;
        }

        /// <summary>
        /// Sets the campaign source.
        /// </summary>
        /// <param name="campaign">The campaign source. Can be empty, but not <code>null</code>.</param>
        /// <returns>This instance.</returns>
        public T JV(string campaign)
        {
            if (campaign != null)
            {
                _campaignSource = campaign;
            }
            else
            {
                // Only the campaign source logs on null. An empty string is still accepted.
                Debug.Log("Campaign source cannot be null or empty");
            }
            return UA();
        }

        /// <summary>
        /// Gets the campaign medium.
        /// </summary>
        /// <returns>The campaign medium.</returns>
        public string OV()
        {
            return _campaignMedium;
        }

        /// <summary>
        /// Sets the campaign medium.
        /// </summary>
        /// <param name="campaign">The campaign medium. Can be empty, but not <code>null</code>.</param>
        /// <returns>This instance.</returns>
        public T GV(string campaign)
        {
            if (campaign != null)
            {
                _campaignMedium = campaign;
            }
            return UA();
        }

        /// <summary>
        /// Gets the campaign keyword.
        /// </summary>
        /// <returns>The campaign keyword.</returns>
        public string UV()
        {
            return _campaignKeyword;
        }

        /// <summary>
        /// Sets the campaign keyword.
        /// </summary>
        /// <param name="campaign">The campaign keyword. Can be empty, but not <code>null</code>.</param>
        /// <returns>This instance.</returns>
        public T MV(string campaign)
        {
            if (campaign != null)
            {
                _campaignKeyword = campaign;
            }
            return UA();
        }

        /// <summary>
        /// Gets the campaign content.
        /// </summary>
        /// <returns>The campaign content.</returns>
        public string DV()
        {
            return _campaignContent;
        }

        /// <summary>
        /// Sets the campaign content.
        /// </summary>
        /// <param name="campaign">The campaign content. Can be empty, but not <code>null</code>.</param>
        /// <returns>This instance.</returns>
        public T QV(string campaign)
        {
            if (campaign != null)
            {
                _campaignContent = campaign;
            }
            return UA();
        }

        /// <summary>
        /// Gets the campaign identifier.
        /// </summary>
        /// <returns>The campaign identifier.</returns>
        public string EV()
        {
            return _campaignId;
        }

        /// <summary>
        /// Sets the campaign identifier.
        /// </summary>
        /// <param name="campaign">The campaign identifier. Can be empty, but not <code>null</code>.</param>
        /// <returns>This instance.</returns>
        public T TV(string campaign)
        {
            if (campaign != null)
            {
                _campaignId = campaign;
            }
            return UA();
        }

        /// <summary>
        /// Gets the campaign ad network identifier.
        /// </summary>
        /// <returns>The campaign ad network identifier.</returns>
        public string PV()
        {
            return _campaignAdNetworkId;
        }

        /// <summary>
        /// Sets the campaign ad network identifier.
        /// </summary>
        /// <param name="campaign">The campaign ad network identifier. Can be empty, but not <code>null</code>.</param>
        /// <returns>This instance.</returns>
        public T BV(string campaign)
        {
            if (campaign != null)
            {
                _campaignAdNetworkId = campaign;
            }
            return UA();
        }

        /// <summary>
        /// Gets the campaign action's source platform.
        /// </summary>
        /// <returns>The campaign action's source platform.</returns>
        public string YV()
        {
            return _campaignSourcePlatform;
        }

        /// <summary>
        /// Sets the campaign action's source platform.
        /// </summary>
        /// <param name="campaign">The campaign action's source platform. Can be empty, but not <code>null</code>.</param>
        /// <returns>This instance.</returns>
        public T XV(string campaign)
        {
            if (campaign != null)
            {
                _campaignSourcePlatform = campaign;
            }
            return UA();
        }

        /// <summary>
        /// Must return the instance itself; every setter's chaining depends on it.
        /// </summary>
        public abstract T UA();
        /// <summary>
        /// Checks required fields. Each shown override returns null when the hit cannot be sent,
        /// and otherwise returns the instance.
        /// </summary>
        public abstract T MA();
    }
}
