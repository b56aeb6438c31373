/*
 * Sends "New User" custom events to Fabric Answers, each with one parameter keyed by the category
 * name and valued by the step name. Enable and Disable gate sending, and a static set lets each
 * step name send at most once per process, even across categories; Disable does not clear that
 * set.
 */
using System;
using System.Collections.Generic;

namespace A {
    public static class NewUserTracking {
        private static bool enabled;
        private static HashSet<string> trackedSteps = new HashSet<string>();

        public static void Enable() {
            enabled = true;
        }

        public static void Track(Category category, string step) {
            // A step is only recorded once it is actually sent, so a step tried while disabled can
            // still be sent after Enable.
            if (!enabled || trackedSteps.Contains(step)) {
                return;
            }
            trackedSteps.Add(step);
            string eventName = "New User";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(category.ToString(), step);
            global::Fabric.Answers.Answers.LogCustom(eventName, parameters);
        }

        public static void Disable() {
            enabled = false;
        }

        public enum Category {
            Beginning = 0,
            Gameplay = 1,
        }
    }
}
