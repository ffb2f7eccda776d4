/*
 * Turns a recipe's ingredients in the input cells into its products in the output cells, timed by
 * a progress counter. Execute spends the given seconds in steps, each no longer than the recipe
 * still needs. When progress reaches the duration, it takes the ingredients, adds the products and
 * starts over. Progress is a LongEntry keyed "Progress", the kind of entry
 * ContainersFactory.Entries restores under a station uid.
 */
using System;
using System.Linq;
using Containers.Models;
using Survival.Models;
using Things.Models;

namespace Manufactures
{
    /// <summary>
    /// Runs a station recipe on its input and output cells: progress grows only while the input
    /// holds the ingredients and the output has room.
    /// </summary>
    public class Manufacture : IManufacture
    {
        private readonly Items _db;

        public Manufacture(StationRecipe recipe, Cell[] input, Cell[] output, Items db)
        {
            Recipe = recipe;
            Input = input;
            Output = output;
            Progress = new LongEntry { Key = "Progress" };
            _db = db;
        }

        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress { get; set; }
        public long Estimaged => Duration - Progress.Value;
        public float Percentage => (float) Progress.Value / Duration;
        public int Duration => Recipe.Duration;

        /// <summary>
        /// Returns how many times the recipe was done during delta seconds.
        /// </summary>
        public int Execute(int delta)
        {
            var done = 0;
            while (delta > 0 && RecipeIsActual())
            {
                // Caps the step at the remaining time. With Duration 10, Progress 7 and delta 5,
                // step is 3, and the loop keeps 2 for the next round.
                var step = (int) Math.Min(delta, Estimaged);
                Progress.Value += step;
                delta -= step;
                if (Progress.Value < Duration)
                {
                    continue;
                }

                foreach (var ingredient in Recipe.Input)
                {
                    var left = ingredient.Amount;
                    // Takes each ingredient's amount across every input cell that holds it, in
                    // cell order. RecipeIsActual has already checked that the cells hold enough in
                    // total.
                    foreach (var cell in Input.Where(x => Holds(x, ingredient)))
                    {
                        var take = Math.Min(left, cell.Quantity);
                        cell.Remove(take);
                        left -= take;
                    }
                }

                foreach (var ingredient in Recipe.Output)
                {
                    // Prefers a cell that already holds the product, else the first empty one.
                    var cell = Output.FirstOrDefault(x => Holds(x, ingredient)) ?? Output.First(x => x.Thing == null);
                    cell.Set(_db.Get(ingredient.Thing), cell.Quantity + ingredient.Amount);
                }

                Progress.Value = 0;
                done++;
            }

            return done;
        }

        public void Reset()
        {
            Progress.Value = 0;
        }

        public bool RecipeIsActual()
        {
            // An output fits when some cell is empty, or holds the product with room for the whole
            // amount within its StackSize.
            return Recipe.Input.All(x => Input.Where(c => Holds(c, x)).Sum(c => c.Quantity) >= x.Amount)
                   && Recipe.Output.All(x => Output.Any(c => c.Thing == null || Holds(c, x) && c.Quantity + x.Amount <= c.Thing.StackSize));
        }

        private static bool Holds(Cell cell, Ingredient ingredient)
        {
            return cell.Thing != null && cell.Thing.Uid.Uid == ingredient.Thing.Uid;
        }
    }
}
