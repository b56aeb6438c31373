/*
 * Keeps the player's mail by id, saved as Json. Initialize must run first: it keeps the state that
 * applied mail changes and, for a new save only, creates the empty inbox, which otherwise comes
 * from the saved Json. Mail is added once per id, and the read, apply and delete operations look
 * mail up by id and do nothing when it is absent.
 */
using System.Collections.Generic;
using GameLogic.Inbox;
using GameLogicSupport.Json;

namespace A {
  public sealed class InboxState : HFI {
    [Json] Dictionary<string, SFI> _inbox;
    HNF _state;

    public void Initialize(HNF state, bool isNew) {
      _state = state;
      if (isNew) {
        _inbox = new Dictionary<string, SFI>();
      }
    }

    public int Z {
      get {
        int count = 0;
        foreach (SFI inboxMail in _inbox.Values) {
          if (!inboxMail.Read) {
            count++;
          }
        }
        return count;
      }
    }

    public IList<SFI> KA() {
      var result = new List<SFI>();
      foreach (SFI inboxMail in _inbox.Values) {
        result.Add(inboxMail);
      }
      return result;
    }

    public void AA(SFI mail) {
      // A repeated id keeps the stored mail; differing time, title or body only logs an error.
      if (_inbox.ContainsKey(mail.Id)) {
        if (_inbox[mail.Id].ServerTime != mail.ServerTime || _inbox[mail.Id].Title != mail.Title || _inbox[mail.Id].Body != mail.Body) {
          UnityEngine.Debug.LogError("Mail already exists in the inbox but the contents are different");
        }
      } else {
        _inbox.Add(mail.Id, mail);
      }
    }

    public void FA(ReadMail operation) {
      SFI mail;
      if (_inbox.TryGetValue(operation.MailId, out mail)) {
        mail.Read = true;
      }
    }

    public void IA(ApplyMail operation) {
      SFI mail;
      if (_inbox.TryGetValue(operation.MailId, out mail)) {
        mail.Apply(_state);
      }
    }

    public void JA(DeleteMail operation) {
      _inbox.Remove(operation.MailId);
    }
  }
}
