/*
 * A contract for running a recipe over input and output cells. Execute advances the work by a
 * delta and returns an int. Reset and RecipeIsActual complete the cycle.
 */
using Containers.Models;
using Survival.Models;

namespace Manufactures
{
    public interface IManufacture
    {
        StationRecipe Recipe { get; set; }
        Cell[] Input { get; set; }
        Cell[] Output { get; set; }
        LongEntry Progress { get; set; }
        long Estimaged { get; }
        float Percentage { get; }
        int Duration { get; }

        int Execute(int delta);
        void Reset();

        bool RecipeIsActual();
    }
}
