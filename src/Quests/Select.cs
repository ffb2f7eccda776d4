/*
 * A serializable pair of a path and a component uid.
 */
using System;

namespace Quests
{
    [Serializable]
    public struct Select
    {
        public string Path;
        public string ComponentUid;
    }
}
