/*
 * Base of every inbox mail, holding the serialized id, server time, title, body and read flag. The
 * abstract MailType property is the JSON type tag, and _typesByTag maps it to a class: Text to
 * XFI, Donation to RFI. A new MailType needs an entry in that table to be readable.
 */
using System.Collections.Generic;
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Inbox {
  [JsonPolymorphic]
  public abstract class SFI {
    [UsedImplicitly]
    static readonly Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
      { MailType.Text, typeof(XFI) },
      { MailType.Donation, typeof(RFI) }
    };

    [Json] public string Id;
    [Json] public long ServerTime;
    [Json] public string Title;
    [Json] public string Body;
    [Json] public bool Read;
    [Json(TypeTag = true)] public abstract MailType MailType { get; }
    public abstract bool Applied { get; }
    public abstract void Apply(HNF state);

    protected SFI() {}

    protected SFI(string id, long serverTime, string title, string body) {
      Id = id;
      ServerTime = serverTime;
      Title = title;
      Body = body;
    }
  }
}
