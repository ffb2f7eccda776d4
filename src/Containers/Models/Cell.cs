using Things.Models;

namespace Containers.Models
{
    /// <summary>
    /// One slot of a storage: a thing and its quantity; a cell that reaches 0 is empty again.
    /// </summary>
    public class Cell
    {
        public Item Thing { get; private set; }
        public int Quantity { get; private set; }

        public void Set(Item thing, int quantity)
        {
            Thing = thing;
            Quantity = quantity;
            if (thing == null || quantity <= 0)
            {
                Reset();
            }
        }

        public void Add(int amount)
        {
            Quantity += amount;
        }

        public void Remove(int amount)
        {
            Set(Thing, Quantity - amount);
        }

        public void Reset()
        {
            Thing = null;
            Quantity = 0;
        }
    }
}
