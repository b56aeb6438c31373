/*
 * Holds one parsed event-stream message, whose fields are set only inside the assembly. ToString
 * prints the event and the data.
 */
using System;

namespace A
{
  public sealed class IHV
  {
    public string Id { get; internal set; }

    public string Event { get; internal set; }

    public string Data { get; internal set; }

    public TimeSpan Retry { get; internal set; }

    public override string ToString()
    {
      return string.Format("\"{0}\": \"{1}\"", this.Event, this.Data);
    }
  }
}
