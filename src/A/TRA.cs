/*
 * Serializable pairing of a LanguageType with a string and a sprite.
 */
using System;
using UnityEngine;

namespace A
{
    [Serializable]
    [Renamable]
    public sealed class TRA
    {
        public LanguageType I;
        public string Z;
        public Sprite NR;
    }
}
