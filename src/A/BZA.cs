/*
 * Lists the player's owned troops in a scrolling list, each entry carrying the 1-based numbers of
 * the teams that contain that troop. YA stores the controller and rebuilds the list, and SA also
 * rebuilds it from scratch. OnEnable wires the input callback and the sort-changed event, so the
 * controller must already be set by then. A sort-changed event re-sorts the existing entries in
 * place with the same comparison used at build time. Update refreshes the list view every frame
 * once it exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class BZA : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private LRA I;

        [SerializeField, UsedImplicitly]
        private WYA Z;

        [UsedImplicitly, SerializeField]
        private RectTransform KA;

        [UsedImplicitly, SerializeField]
        private ScrollRect AA;

        [UsedImplicitly, SerializeField]
        private RectTransform FA;

        [SerializeField, UsedImplicitly]
        private RectTransform IA;

        private PZA controller;

        private YQF<VZA, ZZA> listView;

        public IEnumerable<GYA> GA
        {
            get
            {
                // Skips entries with no KA object and those whose object lacks a GYA component.
                return from entry in this.listView.EA
                where entry.KA != null
                select entry.KA.GetComponent<GYA>() into item
                where item != null
                select item;
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // This is assigned, not added, so it replaces any earlier handler on I.
            this.I.TF = new Action(this.controller.RJI);
            // The handler is subscribed here and removed in OnDisable, so repeated enable cycles
            // never leave duplicate subscriptions.
            this.Z.FH += new Action(this.ResortList);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            this.Z.FH -= new Action(this.ResortList);
        }

        [UsedImplicitly]
        private void Update()
        {
            if (this.listView != null)
            {
                this.listView.SA();
            }
        }

        public void YA(PZA newController)
        {
            this.controller = newController;
            this.Z.BJF();
            this.SA();
        }

        public void SA()
        {
            this.RebuildList();
        }

        private void ResortList()
        {
            if (this.listView != null)
            {
                // Re-sorting keeps the existing entries, so the team numbers and callbacks built
                // in RebuildList stay in place.
                this.listView.EA.Sort(new Comparison<SQF<VZA, ZZA>>(this.CompareEntries));
                this.listView.SA();
            }
        }

        private void RebuildList()
        {
            var entries = new List<KeyValuePair<string, VZA>>();
            var troops = this.controller.NNF.AF.OwnedIdToTroopDefinitions.Values.ToList<VMF>();
            // The initial order uses the same XRF comparison as ResortList, so a rebuild and a
            // re-sort give the same order.
            troops.Sort(new Comparison<VMF>(this.Z.XRF));
            foreach (var troop in troops)
            {
                var key = troop.Key;
                var teamNumbers = new List<int>();
                // The break stops after the first matching slot in a team, so each team is listed
                // once. For example, a troop in teams at index 0 and 2 gets [1, 3].
                for (var i = 0; i < this.controller.NNF.AF.Teams.Count; i++)
                {
                    var team = this.controller.NNF.AF.Teams[i];
                    foreach (var member in team.TeamMembers)
                    {
                        if (member.OwnedTroopId == key)
                        {
                            teamNumbers.Add(i + 1);
                            break;
                        }
                    }
                }

                // Selecting an entry calls UA, which forwards the troop key to controller.HJI; AA
                // sends the key to GJI.
                entries.Add(new KeyValuePair<string, VZA>(key, new VZA
                {
                    Prefab = this.IA,
                    I = troop.TroopDefinition,
                    KA = this.UA,
                    CA = true,
                    Z = teamNumbers,
                    AA = new Action<string>(this.controller.GJI)
                }));
            }

            // Each rebuild replaces the previous list view outright, and the view scrolls only if
            // the ScrollRect is vertical.
            this.listView = new YQF<VZA, ZZA>(entries, this.FA, this.KA, this.AA.vertical, null);
        }

        public void UA(string troopId)
        {
            this.controller.HJI(troopId);
        }

        private int CompareEntries(SQF<VZA, ZZA> left, SQF<VZA, ZZA> right)
        {
            var sorter = this.Z;
            // Entries hold the key and definition separately, so they are wrapped back into VMF
            // values for XRF.
            var leftTroop = new VMF { Key = left.I, TroopDefinition = left.Z.I };
            return sorter.XRF(leftTroop, new VMF { Key = right.I, TroopDefinition = right.Z.I });
        }
    }
}
