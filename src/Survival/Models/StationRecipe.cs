using System;
using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// What a station makes: Input is turned into Output after Duration seconds.
    /// </summary>
    [Serializable]
    public class StationRecipe
    {
        public string Uid;
        public Ingredient[] Input;
        public Ingredient[] Output;
        public int Duration;
    }
}
