/*
 * A button showing an enemy's portrait, element icon and element colour, drawn larger on boss
 * levels. Clicking it shows a tooltip with the enemy's name.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace FENVENIA.UI
{
  public sealed class EnemyIcon : BaseButton
  {
    [UsedImplicitly][SerializeField] private Button _button;
    [UsedImplicitly][SerializeField] private UnityEngine.UI.Image _enemyImage;
    [UsedImplicitly][SerializeField] private UnityEngine.UI.Image _elementImage;
    [UsedImplicitly][SerializeField] private Image _selectedImage;
    [UsedImplicitly][SerializeField] private LayoutElement _layoutElement;

    [Inject] private ActivityManager _activityManager;

    /// <summary>
    /// Used for both preferred width and height: 190 for normal levels and 216 for boss levels.
    /// </summary>
    readonly float _itemSize = 190f;
    readonly float _itemBossSize = 216f;

    protected override Button Button
    {
      get { return _button; }
    }

    /// <summary>
    /// The key must be present in both the GameData battle enemies and the ClientData enemies. Its
    /// Element then indexes ClientData.Elements for both the icon and the colour.
    /// </summary>
    public void SetupIcon(string key, ConfigurationManager config, bool isBossLevel)
    {
      OnceOnly();

      var enemy = config.GameData.Battle.Enemies[key];
      var enemyInfo = config.ClientData.Enemies[key];

      _enemyImage.sprite = enemyInfo.GetPortrait();
      _elementImage.sprite = config.ClientData.Elements[enemy.Element].Icon;
      _selectedImage.color = config.ClientData.Elements[enemy.Element].Color;

      _layoutElement.preferredHeight = isBossLevel ? _itemBossSize : _itemSize;
      _layoutElement.preferredWidth = isBossLevel ? _itemBossSize : _itemSize;

      // Each call replaces Click. The tooltip body comes from an empty key, so only the name
      // changes per enemy.
      Click = () =>
        {
          _activityManager.ShowTooltip(LocalizedText.FromKey(LocalizedTexts.EnemyNameKey(key)), LocalizedText.FromKey(string.Empty), TooltipAnchor, 0, TextAnchor.MiddleCenter, Tooltip.VerticalPosition.Auto, null);
        };
    }
  }
}
