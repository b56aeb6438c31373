/*
 * Groups the store products by id and the list of character promos. Every collection starts as an
 * empty instance, so a new object can be read without null checks.
 */
using System.Collections.Generic;

namespace Pellevex
{
    /// <summary>
    /// The app's store products by id and its character promos.
    /// </summary>
    public sealed class AppParameters
    {
        public ProductParameters Products = new ProductParameters();

        public sealed class ProductParameters
        {
            public Dictionary<string, StoreProduct> FreemiumTypes = new Dictionary<string, StoreProduct>();
            public CharacterPromoList CharacterPromos = new CharacterPromoList();
        }

        public sealed class CharacterPromoList
        {
            public List<CharacterPromo> Promos = new List<CharacterPromo>();

            /// <summary>
            /// Reads by list position, so an index outside the list throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public CharacterPromo GetPromo(int index)
            {
                return Promos[index];
            }
        }
    }
}
