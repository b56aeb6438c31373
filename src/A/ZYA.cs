/*
 * Runs the row of wanted-mission buttons. On enable it pairs each Header button with one assigned
 * mission and subscribes to three Wallet events, which redraw every button, show a completion
 * alert or re-run each button's PA; OnDisable removes the same handlers. Header_Clicked picks an
 * action from the mission's JA, EA and CA state. FHF shows or hides the row and each tab by its
 * mission goal.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Missions;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
  public sealed class ZYA : Service
  {
    [SXF]
    private ALA Wallet;
    [UsedImplicitly]
    [SerializeField]
    private List<QYA> Header;
    [SXF]
    private OWA WorldManager;
    [SXF]
    private UXA UserAlert;

    [SXF]
    private TQA TutorialsManager;

    [UsedImplicitly]
    private void OnEnable()
    {
      KHJ();
      AssignMissionItems();
      Wallet.UQ += UpdateMissionItemsStatus;
      Wallet.OQ += Wallet_MissionCompleted;
      Wallet.WL += ServerNotifiedGUIManager_MissionUpdated;
    }

    [UsedImplicitly]
    private void OnDisable()
    {
      Wallet.UQ -= UpdateMissionItemsStatus;
      Wallet.OQ -= Wallet_MissionCompleted;
      Wallet.WL -= ServerNotifiedGUIManager_MissionUpdated;
    }

    private void AssignMissionItems()
    {
      IList<UII> assignedWantedMissions = Wallet.RXF.JF.IA();
      // Header and the mission list are expected to be the same length. The loop indexes Header by
      // the mission count, so a shorter Header throws ArgumentOutOfRangeException.
      XUF.GA(Header.Count == assignedWantedMissions.Count, "WantedMissions.cs:39");
      for (int i = 0; i < assignedWantedMissions.Count; i++)
      {
        // mission and missionItem are declared inside the loop, so each click callback captures
        // its own pair and not the last one.
        var mission = assignedWantedMissions[i];
        QYA missionItem = Header[i];
        missionItem.QA(mission, WorldManager.PA.Missions, () => Header_Clicked(mission, missionItem.LA));
      }
    }

    private void UpdateMissionItemsStatus()
    {
      foreach (QYA mission in Header)
      {
        mission.DA();
      }
    }

    private void Header_Clicked(UII mission, RectTransform item)
    {
      // Checks run in order: JA Finished with CA.IA, then EA not Finished, then JA not Finished.
      // Anything else falls through to the description alert.
      if (mission.JA.Finished && mission.CA.IA)
      {
        Wallet.VXF(mission.Id);
        UpdateMissionItemsStatus();
        return;
      }
      if (!mission.EA.Finished)
      {
        UserAlert.QHF(new EQF("missions.wanted", new EQF(JQF.LJ(mission.Id))), EQF.RA("missions.paused." + mission.Id), item, 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto);
        return;
      }
      if (!mission.JA.Finished)
      {
        var skips = Wallet.RXF.JF.EA;
        // When skips.AA() is zero, no skip is offered; the alert carries a timer tooltip started
        // from skips.JA() instead.
        if (skips.AA() == 0)
        {
          var tooltip = new RHA();
          tooltip.SetEnvironment(Wallet.RXF);
          tooltip.StartTimer(skips.JA());
          UserAlert.QHF(EQF.RA("missions.wanted.skips_used.title"), EQF.RA(String.Empty), item, 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, tooltip);
        }
        else
        {
          UserAlert.QHF(EQF.RA("missions.wanted.skip"), item, GGA.VerticalPosition.Bottom, new EHA[]
                    {
                        new EHA("button.skip", HHA.FA(IconType.Gems), CQF.Z(mission.JA.CurrentSkipCost.ToString()), new Action(delegate
                        {
                          // CanSkip is read when the button is pressed, not when the alert opens.
                          // When it is false, STF runs instead of QUF.
                          if (mission.JA.CanSkip)
                          {
                            UserAlert.QUF(mission.JA.CurrentSkipCost, () =>
                            {
                              Wallet.BXF(mission.Id);
                              UpdateMissionItemsStatus();
                            });
                          }
                          else
                          {
                            UserAlert.STF();
                          }
                        }), ZHA.ButtonStyle.Normal)
                    });
        }
      }
      else
      {
        UserAlert.QHF(new EQF("missions.wanted", new EQF(JQF.LJ(mission.Id))), EQF.RA("missions.description." + mission.Id), item, 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto);
      }
    }

    public void FHF(bool visible)
    {
      gameObject.SetActive(visible);
      if (!visible)
      {
        return;
      }
      // Missions are assigned here when the first tab has none. Every tab must then hold one,
      // since its Id is read directly.
      if (Header[0].AssignedMission == null)
      {
        AssignMissionItems();
      }
      foreach (QYA missionTab in Header)
      {
        string missionId = missionTab.AssignedMission.Id;
        YJI wantedMissionData = WorldManager.PA.Missions.WantedMissions[missionId];
        MissionGoal goal = wantedMissionData.Mission.Goal;
        // Tabs whose goal is not one of these three keep their current active state.
        switch (goal)
        {
          case MissionGoal.KillTitans:
            missionTab.gameObject.SetActive(TutorialsManager.JZF || Wallet.RXF.PA.IA(SimpleTutorialType.FirstTitanInfo));
            break;
          case MissionGoal.KillPvpEnemies:
            missionTab.gameObject.SetActive(Wallet.RXF.VA.RA);
            break;
          case MissionGoal.KillPveEnemies:
            missionTab.gameObject.SetActive(true);
            break;
        }
      }
    }

    private void Wallet_MissionCompleted(XII obj)
    {
      UserAlert.JTF("missions.completed", obj.AA, null, new EQF("common.rewardgiven"));
    }

    private void ServerNotifiedGUIManager_MissionUpdated()
    {
      for (int i = 0; i < Header.Count; i++)
      {
        Header[i].PA();
      }
    }
  }
}
