/*
 * Describes the config read from JSON: logic settings, logging switches, per-language text
 * overrides, the chat server and commander names. DDF pairs a config with its numeric id, and QDF
 * compares chat servers by host and port.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;
using GameLogic;
using System;
using JetBrains.Annotations;

namespace A
{
    public sealed class LDF
    {
        [Json(Optional = true)]
        private string _abCode;

        [Json]
        public XNF Logic;

        [Json(Optional = true)]
        public int AbTestParam;

        [Json(Optional = true)]
        public bool GoogleAnalyticsVerbose;

        [Json(Optional = true)]
        public bool LogEventTrackerEnabled;

        [Json(Optional = true)]
        public bool SendInfoLogsToServer;

        [Json(Optional = true)]
        public Dictionary<string, NDF> LanguageOverrides;

        [Json]
        public QDF ChatServer;

        [Json]
        public List<ZDF> CommanderNames;

        /// <summary>
        /// Never null: returns an empty string when the optional code was missing from the JSON.
        /// </summary>
        public string I
        {
            get { return _abCode ?? string.Empty; }
        }
    }

    public sealed class QDF
    {
        [Json]
        public string Host;

        [Json]
        public int Port;

        public override string ToString()
        {
            return $"{Host}:{Port}";
        }

        /// <summary>
        /// Equal only to an object of exactly the same runtime type with the same host and port.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (XUF.FA(null, obj)) return false;
            if (XUF.FA(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            var other = (QDF) obj;
            return string.Equals(Host, other.Host) && Port == other.Port;
        }

        /// <summary>
        /// Uses only the host, which stays consistent with Equals because equal objects share a
        /// host.
        /// </summary>
        public override int GetHashCode()
        {
            return Host.GetHashCode();
        }
    }

    public sealed class DDF
    {
        [Json]
        public LDF Config;

        [Json]
        public int ConfigId;

        [UsedImplicitly]
        public DDF()
        {
        }

        [PUF]
        public DDF(LDF config, int configId)
        {
            Config = config;
            ConfigId = configId;
        }

        public override string ToString()
        {
            return string.Format("ConfigId: {0}", ConfigId);
        }
    }

    /// <summary>
    /// Overrides for one language, found by key in LanguageOverrides; each PDF pairs a text key
    /// with its text.
    /// </summary>
    public sealed class NDF
    {
        [Json]
        public List<PDF> OverrideEntries;
    }

    public sealed class PDF
    {
        [Json]
        public string Key;

        [Json]
        public string Text;
    }

    public sealed class ZDF
    {
        [Json]
        public string Name;
    }
}
