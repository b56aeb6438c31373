using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Forge recipes in the order the forge lists them; the first is the one the tutorials use.
    /// </summary>
    public sealed class DAI
    {
        [Json]
        public List<NAI> Recipes;

        public void Initialize(XNF config)
        {
            foreach (var recipe in Recipes)
            {
                recipe.Initialize(config);
            }
        }
    }
}
