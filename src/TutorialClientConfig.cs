/*
 * Defines TutorialStep, one serializable step carrying an id, type, checkpoint flag, level, story
 * character, background, mood, music, and fade and skip flags. It also defines ProvinceStorySteps,
 * a province id with its list of steps. JTA.AssignStoryStepIds fills Id, FadeIn, FadeOut and
 * DisableSkipButton on questline steps.
 */
using System;
using System.Collections.Generic;
using GameLogic.Map;
using GameLogicSupport.Json;
using UnityEngine;

[Serializable]
public class TutorialStep
{
    public string Id;

    public TutorialStepType Type;

    public bool IsCheckpoint;

    public LevelId LevelId;

    [Header("Story")]
    public StoryCharacter Character;

    public StoryBackground Background;

    public bool CharacterIsOnLeft;

    public StoryCharacterMood CharacterMood;

    public PlaylistType Music = PlaylistType.SameAsPrevious;

    public bool FadeIn;

    public bool FadeOut;

    public bool DisableSkipButton;
}

[Serializable]
public class ProvinceStorySteps
{
    public string ProvinceId;

    public List<TutorialStep> Steps;
}
