/*
 * Routes Unity log messages. Errors, asserts and exceptions go to ReportLog, warnings go to DID.YD
 * with their stack trace, and other types are dropped. An exception counts as fatal unless
 * SID.Quitting is set. A fatal report hashes the crash and forwards it unless IgnoredByStats
 * filters the hash.
 */
namespace A
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Annotations;
  using UnityEngine;

  public static class ZCD
  {
    private static bool _hasUnityException;

    private static HashSet<string> PreviousExceptions = new HashSet<string>();

    private static Func<HFN, string> cachedHashFoo;

    private static bool ignoreAllCrashes = true;

    public static void HandleLog(string condition, [CanBeNull] string stackTrace, LogType type)
    {
      var isExceptionType = type == LogType.Exception;

      if (type == LogType.Error || type == LogType.Assert || isExceptionType)
      {
        ReportLog(condition, stackTrace, isExceptionType && !SID.Quitting);
      }
      else
      {
        if (type == LogType.Warning)
        {
          if (stackTrace == null)
          {
            DID.YD("Warning: " + condition);
          }
          else
          {
            DID.YD("Warning: " + condition + "\n" + stackTrace);
          }
        }
      }
    }

    private static void ReportLog(string condition, [CanBeNull] string stackTrace, bool isFatal)
    {
      // Set by the first fatal report, after which every later report, fatal or not, is dropped.
      // So at most one fatal report reaches IgnoredByStats.
      if (_hasUnityException)
      {
        return;
      }

      var log = condition;

      if (stackTrace != null)
      {
        log = log + "\n" + stackTrace;
      }

      DID.YD(log);

      AID.UD.UN(log, isFatal);

      if (isFatal)
      {
        _hasUnityException = true;

        var crashSummary = NPD.Z(stackTrace ?? condition);

        if (IgnoredByStats(crashSummary))
        {
          return;
        }

        DID.YD("ExceptionHash = " + crashSummary);
        DID.TD("ExceptionHash", crashSummary);

        DID.ED(condition, stackTrace);
      }
    }

    /// <summary>
    /// A hash already in PreviousExceptions is ignored. When ignoreAllCrashes is false, 90% of new
    /// hashes are dropped at random. Otherwise the hash is recorded and reported.
    /// </summary>
    private static bool IgnoredByStats(string crashSummary)
    {
      if (PreviousExceptions.Contains(crashSummary))
      {
        return true;
      }

      if (!ignoreAllCrashes && UnityEngine.Random.value < 0.9f)
      {
        return true;
      }

      PreviousExceptions.Add(crashSummary);

      return false;
    }

    public static void SetIgnoredCrashes([CanBeNull] HFN ignoredCrashes, bool cached)
    {
      if (!cached)
      {
        ignoreAllCrashes = true;
      }

      // The delegate is created once and reused through cachedHashFoo.
      YDN.I<string>(ignoredCrashes, PreviousExceptions, cachedHashFoo ?? (cachedHashFoo = GetCrashHash));

      if (PRD.VN)
      {
        Debug.Log("IgnoredCrashes: " + string.Join(", ", PreviousExceptions.ToArray()) + " Cached: " + cached);
      }
    }

    private static string GetCrashHash(HFN shs)
    {
      return shs.MD;
    }
  }
}
