/*
 * Shows rewarded video ads through the Unity Ads API, which it finds at run time by reflection
 * rather than through a compile-time reference. The Type property finds the loaded assembly once
 * and caches its Advertisement type. Call, Get and Set then invoke static members of that type by
 * name. Show runs Init on first use, stores the two callbacks in static fields, and gives Unity
 * Ads a result callback built from HandleShowResult. That callback later clears WatchingAd and
 * routes the outcome to one of the stored callbacks.
 */
using System;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using UnityEngine;

namespace Quanta.Client.Mono
{
    /// <summary>
    /// A wrapper for the UnityEngine.Advertisements.Advertisement class, reached through reflection.
    /// </summary>
    public static class Advertisement
    {
        public static bool IsReady
        {
            // Asks whether the "rewardedVideo" placement is ready; the type array selects the
            // IsReady(string) overload.
            get { return Call<bool>("IsReady", new[] { typeof(string) }, "rewardedVideo"); }
        }

        /// <summary>
        /// True from the moment Show hands an ad over until HandleShowResult receives its result.
        /// </summary>
        public static bool WatchingAd { get; private set; }

        [CanBeNull]
        private static Type _type;

        [CanBeNull]
        private static Action _onFinished;
        [CanBeNull]
        private static Action _onUserSkipped;
        private static bool _isInit;

        private static Type Type
        {
            get
            {
                // Resolved once and cached. First throws InvalidOperationException when no loaded
                // assembly name contains "UnityEngine.Advertisements", so that assembly must be
                // loaded before the first use.
                if (_type == null)
                {
                    var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    var assembly = assemblies.First(HasAdvertismentsWrapper);
                    _type = assembly.GetType("UnityEngine.Advertisements.Advertisement");
                }

                return _type;
            }
        }

        [NotNull]
        public static TReturn Call<TReturn>(string method, Type[] parameters, params object[] args)
        {
            // The type array picks an overload by exact parameter types, and Invoke gets a null
            // target because only static members are called.
            return (TReturn)Type.GetMethod(method, parameters).Invoke(null, args);
        }

        public static void Call(string method, Type[] parameters, params object[] args)
        {
            Type.GetMethod(method, parameters).Invoke(null, args);
        }

        [NotNull]
        private static T Get<T>(string property)
        {
            // Static property read with no index arguments; the cast throws if the property's type
            // is not T.
            return (T)Type.GetProperty(property).GetValue(null, null);
        }

        private static void Set<T>(string property, T value)
        {
            Type.GetProperty(property).SetValue(null, value, null);
        }

        public static void Show(Action onFinished, Action onUserSkipped)
        {
            if (!_isInit)
            {
                Init();
            }

            // When no ad is ready, the skip callback runs at once, so the caller learns that
            // nothing played.
            if (IsReady)
            {
                // The callbacks live in static fields, so a second Show before the first result
                // replaces the first pair.
                _onFinished = onFinished;
                _onUserSkipped = onUserSkipped;
                var type = Type.Assembly.GetType("UnityEngine.Advertisements.ShowOptions");
                var type2 = Type.Assembly.GetType("UnityEngine.Advertisements.ShowResult");
                // ShowResult is known only at run time, so the callback is built as
                // Action<ShowResult> over HandleShowResult closed on that type; the struct
                // constraint fits because ShowResult is an enum.
                var type3 = typeof(Action<>).MakeGenericType(new[] { type2 });
                var showOptions = type.GetConstructor(new Type[0]).Invoke(new object[0]);
                var method = typeof(Advertisement).GetMethod("HandleShowResult", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(type2);
                var value = Delegate.CreateDelegate(type3, method);
                type.GetProperty("resultCallback").SetValue(showOptions, value, null);
                Call("Show", new[] { typeof(string), type }, "rewardedVideo", showOptions);
                WatchingAd = true;
                return;
            }
            onUserSkipped.SafeInvoke();
        }

        [UsedImplicitly]
        private static void HandleShowResult<T>(T result) where T : struct
        {
            WatchingAd = false;
            // Matched by enum name because the type is unknown at compile time. A failure is
            // reported to the caller as a skip, and any other value only clears WatchingAd.
            switch (result.ToString())
            {
                case "Finished":
                    _onFinished.SafeInvoke();
                    break;
                case "Skipped":
                    _onUserSkipped.SafeInvoke();
                    break;
                case "Failed":
                    if (DebugSettings.IsLoggingEnabled)
                    {
                        Debug.LogError("The ad failed to be shown.");
                    }
                    _onUserSkipped.SafeInvoke();
                    break;
            }
        }

        public static void Init()
        {
            // Initialize runs only where Unity Ads reports support and it is not yet initialized.
            // debugMode follows the logging setting either way, and _isInit stops Show from
            // calling Init again.
            if (Get<bool>("isSupported"))
            {
                if (!Get<bool>("isInitialized"))
                {
                    Call("Initialize", new[] { typeof(string), typeof(bool) }, "YOUR_UNITY_ADS_GAME_ID", false);
                }
            }
            Set("debugMode", DebugSettings.IsLoggingEnabled);
            _isInit = true;
        }

        private static bool HasAdvertismentsWrapper(Assembly assembly)
        {
            var name = assembly.GetName().Name;
            return name.Contains("UnityEngine.Advertisements");
        }
    }
}
