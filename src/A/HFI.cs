/*
 * Works with GameLogic.Inbox types. KA lists SFI entries, AA takes a single SFI, and FA, IA and JA
 * take ReadMail, ApplyMail and DeleteMail.
 */
using System.Collections.Generic;
using GameLogic.Inbox;

namespace A {
  public interface HFI {
    int Z {
      get;
    }

    IList<SFI> KA();

    void AA(SFI p0);

    void FA(ReadMail p0);

    void IA(ApplyMail p0);

    void JA(DeleteMail p0);
  }
}
