/*
 * Groups plain serializable fields into one object. Containers and Stations match the lists that
 * ContainersFactory.Save and SaveEntries return and that its Load takes.
 */
using System;
using System.Collections.Generic;
using Containers.Models;
using Survival.Controllers;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Save.Models
{
    /// <summary>
    /// The player's save, stored under "Player.Data".
    /// </summary>
    [Serializable]
    public class PlayerJson
    {
        public Vector3 Position;
        public int Health;
        public int Hunger;
        public int Thirst;
        public int Dublon;
        public int Level;
        public float CurrentWorldTime;
        public float TotalPlayerTime;
        public bool IsDie;
        public string Death;
        public RespawnType RespawnType;
        public bool IsDoneTutorial;
        /// <summary>
        /// The lists start empty rather than null, so a new save holds empty lists.
        /// </summary>
        public List<Ingredient> SavedItems = new List<Ingredient>();
        public List<StorageJson> Containers = new List<StorageJson>();
        public List<LongEntry> Stations = new List<LongEntry>();
    }
}
