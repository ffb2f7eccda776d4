/*
 * A serializable struct with a string, a flag, a long, a string array and an int.
 */
using System;
using UnityEngine;

namespace Survival.MapEvents
{
    [Serializable]
    public struct EventJson
    {
        public string U;
        public bool S;
        public long T;
        public string[] R;
        public int D;
    }
}
