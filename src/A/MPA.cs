/*
 * Popup asking for missing materials, tracked as GetMaterials, with body as its frame. MFF sets
 * the resource icon and message and replaces the button's click action.
 */
using System;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace A {
    public sealed class MPA : ORA {
        public override string TrackingId {
            get { return "GetMaterials"; }
        }

        public override LHA Frame {
            get { return body; }
        }

        [FormerlySerializedAs("VP"), SerializeField, UsedImplicitlyAttribute]
        private LHA body;

        [FormerlySerializedAs("NB"), SerializeField, UsedImplicitlyAttribute]
        private Image icon;

        [FormerlySerializedAs("PB"), SerializeField, UsedImplicitlyAttribute]
        private AYA message;

        [FormerlySerializedAs("ZB"), SerializeField, UsedImplicitlyAttribute]
        private XHA button;

        public void MFF(ResourceType resource, Action onClick) {
            icon.sprite = HHA.IA(resource);
            // Only Iron picks the iron message; every other resource type gets the food message.
            message.VF(EQF.RA(resource == ResourceType.Iron
                ? "base.getmaterials.missing.iron"
                : "base.getmaterials.missing.food"));

            button.LF = onClick;
        }
    }
}
