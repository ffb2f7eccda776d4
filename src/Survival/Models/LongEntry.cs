using System;

namespace Survival.Models
{
    /// <summary>
    /// A named number, such as a station's progress or whether a chest cell is open.
    /// </summary>
    [Serializable]
    public class LongEntry
    {
        public string Key;
        public long Value;
    }
}
