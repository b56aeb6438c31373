/*
 * Fills the hunt results panel from a TitanResultOperation. Fill wraps the hunt in a TitanBattle,
 * then sets the outcome and name texts, the star strip, the titan art, the health slider and text,
 * the player's contribution and damage, the top-player rows, the loot tier and the reward list.
 * Show calls SA.GFF and plays the WA sound group, and Hide stops this component's coroutines.
 * OnEnable reads the dialog stored by Fill, so Fill has to run before the object is enabled.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class TitanHuntResultsItem : MonoBehaviour
    {
        [UsedImplicitlyAttribute]
        [SerializeField]
        private XHA Z;
        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        private XHA KA;

        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        private AYA AA;
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private AYA FA;
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private RectTransform IA;
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private RectTransform JA;
        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        private AYA EA;
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private AYA CA;
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private AYA RA;
        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        private List<AYA> HA;
        [UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private Slider GA;
        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        private AYA YA;
        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        private ZRA SA;
        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        [SoundGroup]
        private string WA;

        private TitanHuntResultsDialog _dialog;
        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            // _dialog is null until Fill runs, so enabling the object earlier would fail here.
            Z.LF = _dialog.Collect;
            ChameleonUtil.SA(Z, 1f);
        }

        public void Fill(TitanHuntResultsDialog dialog, TitanResultOperation hunt)
        {
            _dialog = dialog;
            // Wraps the hunt in a TitanBattle so the shared slider code and the fields below can read it.
            // Values this screen doesn't use are zero or empty.
            TitanBattle info = new TitanBattle(string.Empty, hunt.EnemyConfigId, 0, hunt.Stars, 0, hunt.MaxHealth, hunt.DamageReceived, 0L, hunt.TopPlayers, hunt.PlayerDamage, true);

            AA.VF(EQF.RA(hunt.KA ? "titan.huntresults.escaped" : "titan.huntresults.defeated"));
            FA.VF(EQF.RA(JQF.EJ(info.EnemyConfigId)));

            UnityEngine.Vector2 starsRectSize = IA.sizeDelta;
            // Width is star count times height, one square per star. For example, a strip 30 high
            // with 3 stars becomes 90 by 30, and 0 stars collapses the width to zero.
            starsRectSize.x = info.Stars * starsRectSize.y;
            IA.sizeDelta = starsRectSize;

            var child = _dialog.GameData.VA.FA.JA(info.EnemyConfigId);

            ChameleonUtil.GA(JA);
            UnityEngine.RectTransform artPrefab = UnityEngine.Object.Instantiate(child.Z);
            artPrefab.SetParent(JA, false);
            // Bottom-centre pivot and anchors keep the art standing 10 units above JA's bottom
            // edge when it is scaled up or down.
            artPrefab.pivot = new UnityEngine.Vector2(.5f, 0f);
            artPrefab.anchorMin = new UnityEngine.Vector2(.5f, 0f);
            artPrefab.anchorMax = new UnityEngine.Vector2(.5f, 0f);
            artPrefab.anchoredPosition = new UnityEngine.Vector2(0, 10);
            artPrefab.localScale = UnityEngine.Vector3.one;

            var bounds = ZOF.FA(artPrefab, JA);

            // Scales the art so its measured height matches JA's height. A container 200 high and
            // bounds 400 high give a scale of 0.5, and Abs keeps the factor positive.
            float scale = UnityEngine.Mathf.Abs(JA.rect.height / bounds.size.y);
            artPrefab.localScale = UnityEngine.Vector3.one * scale;

            ((CYA)(object)GA).DA(info);

            EA.BF("common.value_and_max_spaces", info.YA, info.MaxHealth);

            // A negative contribution is shown as 0.
            CA.KI(JQF.QI(UnityEngine.Mathf.Max(0, hunt.Contribution)));
            RA.KI(System.String.Empty + info.PlayerDamage);

            // Rows filled is the smaller of slot count and top-player count. With 5 slots and 3
            // players, rows 0 to 2 are filled and rows 3 and 4 are hidden by the second loop.
            int slots = HA.Count, results = UnityEngine.Mathf.Min(slots, info.TopPlayers.Count);
            for (int i = 0; i < results; i++)
            {
                var player = info.TopPlayers[i];
                var textComp = HA[i];
                // The placeholder stays until AKF's callback replaces it with the name. textComp
                // and player are declared inside the loop, so each callback updates its own row.
                textComp.KI(JQF.WF("common.unknown") + " " + player.Damage);
                _dialog.UserManager.AKF(player.PlayerId, playerName => textComp.KI(playerName + " " + player.Damage));
                textComp.gameObject.SetActive(true);
            }
            for (int i = results; i < slots; i++)
            {
                HA[i].gameObject.SetActive(false);
            }

            YA.VF("titan.huntresults.loottier", JQF.UI(hunt.RewardTier));

            List<CatalogueEntity> rewards = THA.UA(hunt.I);
            SA.HFF(rewards);
        }

        public void Show()
        {
            SA.GFF(null);
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(WA);
        }

        public void Hide()
        {
            // Stops only coroutines started on this component.
            StopAllCoroutines();
        }
    }
}
