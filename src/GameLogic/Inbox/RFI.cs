/*
 * A mail that carries a list of catalogue entities and hands them over once. Its serialized
 * _applied flag records whether the entities were already given.
 */
using System.Collections.Generic;
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Inbox {
  [JsonPolymorphic]
  public sealed class RFI : SFI {
    [Json] bool _applied;
    [Json] List<CatalogueEntity> _donations;
    [UsedImplicitly]
    public RFI() {}

    [PUF]
    public RFI(string id, long serverTime, string title, string body, List<CatalogueEntity> donations) : base(id, serverTime, title, body) {
      _donations = donations;
    }

    public List<CatalogueEntity> KA => _donations;

    public override MailType MailType => MailType.Donation;

    public override bool Applied => _applied;

    /// <summary>
    /// The check runs on !Applied before anything is given. _applied is set last, so if
    /// GiveEntities throws the mail stays unapplied.
    /// </summary>
    public override void Apply(HNF state) {
      XUF.GA(!Applied, "DonationMail.cs:31");
      state.LF.GiveEntities(_donations);
      _applied = true;
    }
  }
}
