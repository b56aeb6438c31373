/*
 * Holds, in one State instance, the character and trail catalogues, the avatar list and the reward
 * particle; each collection starts empty, so readers never meet a null list or dictionary unless
 * one is replaced.
 */
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The catalogues of characters, trails and avatars, and the reward particle.
    /// </summary>
    public sealed class ResourcesProvider : MonoBehaviour
    {
        public State resourcesState = new State();

        public sealed class State
        {
            public Catalog<CharacterDescriptionItem> CharactersCatalog = new Catalog<CharacterDescriptionItem>();
            public Catalog<Trail> trailsCatalog = new Catalog<Trail>();
            public List<Avatar> Avatars = new List<Avatar>();
            public GameObject RewardParticle;
        }

        public sealed class Catalog<T>
        {
            public Dictionary<string, T> Items = new Dictionary<string, T>();

            /// <summary>
            /// Looks the code up in Items. An unknown code throws KeyNotFoundException, so callers
            /// need a code that was added first.
            /// </summary>
            public T GetCharacter(string code)
            {
                return Items[code];
            }

            public T GetTrail(string code)
            {
                return Items[code];
            }
        }

        public sealed class Avatar
        {
            public Sprite Sprite;
        }
    }
}
