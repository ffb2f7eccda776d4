using System;
using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// The items of a new game: the backpack's and the belt's, cell by cell; read from
    /// Resources/StartIngridients.
    /// </summary>
    [Serializable]
    public class StartIngridients
    {
        public Ingredient[] Backpack;
        public Ingredient[] Belt;
    }
}
