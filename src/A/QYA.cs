/*
 * Drives one mission button. QA stores the mission, the mission source and the click callback,
 * then runs PA and DA. DA redraws the texts, slider, icon and chest colours from the mission's JA,
 * EA and CA state and its wanted-mission data. PA, called again on updates, redraws once JA
 * becomes Finished and starts or stops the ready pulse that Update plays on the background scale.
 */
using GameLogic;
using GameLogic.Battle;
using GameLogic.Missions;
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
  /// <summary>
  /// Main Missions button
  /// </summary>
  public sealed class QYA : MonoBehaviour
  {
    [UsedImplicitlyAttribute]
    [SerializeField]
    private AYA m_ImageText;
    [SerializeField]
    [UsedImplicitlyAttribute]
    private AYA m_RemainingTimeText;
    public UII AssignedMission { get; private set; }
    [UsedImplicitlyAttribute]
    [SerializeField]
    private AYA m_TitleText;
    [SerializeField]
    [UsedImplicitlyAttribute]
    private UnityEngine.UI.Slider Slider;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private BGA m_Background;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private Image m_IconImage;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private Image ChestLeft;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private Image ChestBottom;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private GameObject ReadyEffect;
    [SerializeField]
    [UsedImplicitlyAttribute]
    private AnimationCurve ReadyAnimation;
    private HJI MissionsManager;

    [SerializeField]
    [UsedImplicitlyAttribute]
    private Color ColorNative;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private Color ColorConquered;

    [SerializeField]
    [UsedImplicitlyAttribute]
    private Color ColorRare;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private Image CheckImage;

    /// <summary>
    /// DA sets this to the inverse of JA.Finished; PA compares it with the current flag to catch
    /// the moment JA finishes and redraw.
    /// </summary>
    private bool Missionpenita = false;
    private bool IsAnimationStarted;

    public RectTransform LA => m_Background.ZFF;

    public void QA(UII assignedMission, HJI world, Action onClick)
    {
      MissionsManager = world;
      m_Background.LF = onClick;
      AssignedMission = assignedMission;
      // AssignedMission must already be set here, since both calls read it.
      PA();
      DA();
    }

    public void DA()
    {
      m_ImageText.VF(EQF.RA(JQF.LJ(AssignedMission.Id)));

      TNF missionState = AssignedMission.JA;
      TNF skipState = AssignedMission.EA;

      if (missionState.Finished)
      {
        // In the Finished branch the slider and the value/max text show CA.AA out of CA.FA;
        // otherwise the slider is emptied and the text is filled from JA.
        int maxProgress = AssignedMission.CA.FA;

        Slider.maxValue = maxProgress;

        int progress = AssignedMission.CA.AA;
        Slider.value = progress;

        m_RemainingTimeText.BF("common.value_and_max", progress, maxProgress);
      }
      else
      {
        Slider.value = 0;
        m_RemainingTimeText.VF(AssignedMission.JA);
      }

      Missionpenita = !missionState.Finished;
      // The title row appears only while EA is not Finished and CA.IA is false, and then shows EA.
      bool isMissionSkipped = !skipState.Finished && !AssignedMission.CA.IA;
      m_TitleText.gameObject.SetActive(isMissionSkipped);
      if (isMissionSkipped)
      {
        m_TitleText.VF(skipState);
      }

      YJI wantedMissionData = MissionsManager.WantedMissions[AssignedMission.Id];
      bool isMissionCompleteable = Missionpenita || isMissionSkipped;
      bool isRare = wantedMissionData.Rare;

      m_IconImage.sprite = isRare ? HHA.FA(IconType.WantedChestRare) : HHA.FA(IconType.WantedChestCommon);

      // A completeable mission (JA not Finished, or the title row showing) gets a teal icon, the
      // ColorConquered chest and a darker chest bottom; otherwise it gets a grey icon, the rare or
      // native chest colour and a white bottom.
      m_IconImage.color = isMissionCompleteable ? new Color(0f, 0.5f, 0.45f) : new Color(0.5f, 0.5f, 0.5f);

      ChestLeft.color = isMissionCompleteable ? ColorConquered :
                          isRare ? ColorRare : ColorNative;

      ChestBottom.color = isMissionCompleteable ? new Color(0.6f, 0.6f, 0.6f) : Color.white;

      m_ImageText.PF = isRare ? GetElementTextColor(wantedMissionData.Mission.GoalSubject) : TextColor.MissionCyan;

      m_ImageText.gameObject.SetActive(!Missionpenita);
      CheckImage.gameObject.SetActive(Missionpenita);

      m_Background.RRF = !isMissionCompleteable;
    }

    private TextColor GetElementTextColor(string goalSubject)
    {
      // Enum.Parse throws when goalSubject is not an ElementType name; this is reached only for
      // rare missions. Elements without a case fall back to MissionCyan.
      ElementType elementType = (ElementType)Enum.Parse(typeof(ElementType), goalSubject);
      switch (elementType)
      {
        case ElementType.Blue:
          return TextColor.HeroCardBlue;
        case ElementType.Purple:
          return TextColor.HeroCardPurple;
        case ElementType.Green:
          return TextColor.HeroCardGreen;
        case ElementType.Yellow:
          return TextColor.HeroCardYellow;
        case ElementType.Red:
          return TextColor.HeroCardRed;
        default:
          return TextColor.MissionCyan;
      }
    }

    [UsedImplicitlyAttribute]
    private void Update()
    {
      if (IsAnimationStarted)
      {
        UpdateAnimation();
      }
    }

    public void PA()
    {
      if (Missionpenita && AssignedMission.JA.Finished)
      {
        DA();
      }

      // The pulse starts once, when JA.Finished and CA.IA both hold, and it is stopped with the
      // scale reset as soon as either becomes false.
      if (!IsAnimationStarted && AssignedMission.JA.Finished && AssignedMission.CA.IA)
      {
        IsAnimationStarted = true;
        ReadyEffect.SetActive(true);
      }
      else if (IsAnimationStarted)
      {
        if (!AssignedMission.JA.Finished || !AssignedMission.CA.IA)
        {
          IsAnimationStarted = false;
          ResetAnimation();
        }
      }
    }

    private void UpdateAnimation()
    {
      float time = (float)XLF.HA.YA % 3f;
      // The reading of XLF.HA.YA wraps every 3. The curve input stays 0 for the first 2 and runs
      // from 0 to 1 over the last 1. For example, 8.5 gives time 2.5 and input 0.5, while 7.5
      // gives input 0.
      float animationTime = Mathf.Max(0f, time - 3f + 1f);
      m_Background.transform.localScale = Vector3.one * ReadyAnimation.Evaluate(animationTime);
    }

    private void ResetAnimation()
    {
      ReadyEffect.SetActive(false);
      m_Background.transform.localScale = Vector3.one;
    }
  }
}
