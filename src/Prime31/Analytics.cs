using System.Collections.Generic;
using Fabric.Answers;

namespace Prime31
{
	public static class Analytics
	{
		/// <summary>
		/// Sends the event under its action's name, with its category and label as attributes.
		/// </summary>
		public static void LogEvent(EventCategory category, string action, string label)
		{
			Answers.LogCustom(action, new Dictionary<string, object> { { "category", category.ToString() }, { "label", label } });
		}
	}
}
