using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Construct.Model;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Construct
{
    /// <summary>
    /// Keeps the sections of the raft and their objects in the scene; saved under "Builder.Data".
    /// </summary>
    public class Builder
    {
        private const string Key = "Builder.Data";

        private readonly IDataService _data;
        private readonly Constructions _constructions;
        private readonly Coordinates _coordinates;
        private readonly Dictionary<Section, GameObject> _sections = new Dictionary<Section, GameObject>();

        public Builder(IDataService data, Constructions constructions, Coordinates coordinates)
        {
            _data = data;
            _constructions = constructions;
            _coordinates = coordinates;
        }

        public Section Create(Section section, Construction construction)
        {
            var size = construction.Size;
            var rotation = construction.SectionType == SectionType.Wall ? _coordinates.Orientation(new Location(section.X, section.Y, section.Z)) : Quaternion.identity;
            var go = new GameObject(construction.Uid);
            go.transform.position = section.Position;
            go.transform.rotation = rotation;
            // The box stands on the section's level; a turned piece swaps its width and depth.
            var box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, size.y / 2 - (construction.Placement == Air.Ground ? size.y : 0), 0);
            box.size = rotation == Quaternion.identity ? size : new Vector3(size.z, size.y, size.x);
            _sections[section] = go;
            return section;
        }

        /// <summary>
        /// Builds at a position; null when a piece of that placement already stands there.
        /// </summary>
        public Section Create(Construction construction, Air placement, Vector3 position, Quaternion rotation)
        {
            var grid = _coordinates.ToGrid(position);
            if (Find(grid, placement) != null)
            {
                return null;
            }

            return Create(new Section
            {
                Uid = Guid.NewGuid().ToString(),
                Element = construction.Uid,
                X = grid.X,
                Y = grid.Y,
                Z = grid.Z,
                Position = position,
                Orientation = placement
            }, construction);
        }

        public void RemoveObject(string uid)
        {
            var section = _sections.Keys.FirstOrDefault(x => x.Uid == uid);
            if (section != null)
            {
                Object.Destroy(_sections[section]);
                _sections.Remove(section);
            }
        }

        /// <summary>
        /// A wall rests on a floor beside it or on a wall below; a centre piece on the floor of its
        /// cell; a floor above the water on a wall below beside it; anything else on what is below.
        /// </summary>
        public bool HasSupport(Section section, SectionType type)
        {
            var x = section.X;
            var y = section.Y;
            var z = section.Z;
            switch (type)
            {
                case SectionType.Wall:
                    return IsAny(Air.Ground, z, (x - 1, y), (x + 1, y), (x, y - 1), (x, y + 1)) || IsAny(section.Orientation, z - 1, (x, y));
                case SectionType.Center:
                    return IsAny(Air.Ground, z, (x, y));
                case SectionType.Ground:
                    return _sections.Keys.Any(s => s.Z == z - 1 && s.Orientation != Air.Ground && Math.Abs(s.X - x) + Math.Abs(s.Y - y) == 1);
                default:
                    return _sections.Keys.Any(s => s.X == x && s.Y == y && s.Z == z - 1);
            }
        }

        /// <summary>
        /// The position of a piece of the first placement whose cell has no piece of the second,
        /// or zero when there is none.
        /// </summary>
        public Vector3 GetFreeSectionAir(Air stand, Air free)
        {
            var section = _sections.Keys.FirstOrDefault(s => s.Orientation == stand && Find(new Location(s.X, s.Y, s.Z), free) == null);
            return section?.Position ?? Vector3.zero;
        }

        private bool IsAny(Air placement, int z, params (int x, int y)[] cells)
        {
            return cells.Any(c => Find(new Location(c.x, c.y, z), placement) != null);
        }

        public Section Find(Location grid, Air placement)
        {
            return _sections.Keys.FirstOrDefault(s => s.X == grid.X && s.Y == grid.Y && s.Z == grid.Z && s.Orientation == placement);
        }

        public void Save()
        {
            _data.SetObject(Key, new BuilderJson { Sections = _sections.Keys.Where(x => !_constructions.Find(x.Element).Temporary).ToList() });
        }

        /// <summary>
        /// Takes down what stands and builds the saved raft.
        /// </summary>
        public void Load()
        {
            foreach (var go in _sections.Values)
            {
                Object.Destroy(go);
            }

            _sections.Clear();
            foreach (var section in _data.GetObject<BuilderJson>(Key)?.Sections ?? new List<Section>())
            {
                Create(section, _constructions.Find(section.Element));
            }
        }

        [Serializable]
        private class BuilderJson
        {
            public List<Section> Sections;
        }
    }
}
