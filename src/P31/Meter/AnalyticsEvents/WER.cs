/*
 * Social event built with fluent setters, each returning the same instance, on top of AER's shared
 * fields. MA logs an error and returns null when the network, action or target is empty, checked
 * in that order, and returns the instance when all three are set.
 */
using P31.Meter.AnalyticsEvents;
using UnityEngine;

namespace P31.Meter.AnalyticsEvents
{
    public sealed class WER : AER<WER>
    {
        private string _network = string.Empty;
        private string _action = string.Empty;
        private string _target = string.Empty;

        public string GW()
        {
            return _network;
        }

        public WER UW(string network)
        {
            // A null argument leaves the previous value, which starts empty, in place, so MA still
            // treats the field as missing.
            if (network != null)
            {
                _network = network;
            }

            return this;
        }

        public string MW()
        {
            return _action;
        }

        public WER DW(string action)
        {
            if (action != null)
            {
                _action = action;
            }

            return this;
        }

        public string IW()
        {
            return _target;
        }

        public WER QW(string target)
        {
            if (target != null)
            {
                _target = target;
            }

            return this;
        }

        public override WER UA()
        {
            return this;
        }

        public override WER MA()
        {
            // Errors, not warnings, are logged here. For example, a set network and action with an
            // empty target logs only the target error.
            if (string.IsNullOrEmpty(_network))
            {
                Debug.LogError("No social network provided - Social hit cannot be sent");
                return null;
            }

            if (string.IsNullOrEmpty(_action))
            {
                Debug.LogError("No social action provided - Social hit cannot be sent");
                return null;
            }

            if (string.IsNullOrEmpty(_target))
            {
                Debug.LogError("No social target provided - Social hit cannot be sent");
                return null;
            }

            return this;
        }
    }
}
