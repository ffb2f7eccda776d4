/*
 * Checks and previews where a construction piece would go near the player, then builds it on
 * request. Show snaps the hit point to a grid position and rotation. It then checks support, the
 * cell type and the distance from the player, and draws a right or wrong preview. Show caches the
 * construction, placement, position, rotation and an acceptability flag. Accept reads that cache,
 * so it only builds what the most recent Show judged acceptable.
 */
using Zenject;
using Survival.Widgets;
using Construct;
using Construct.Model;
using UnityEngine;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Survival.Controllers;

namespace Survival.Windows
{
    public class BuilderPreviewManager
    {
        private readonly BuilderPreview _view;
        private readonly Building _building;
        private readonly Builder _builder;
        private readonly Coordinates _coordinates;
        private Air _placement;
        private Vector3 _position;
        private Quaternion _rotation;
        private Construction _construction;
        /// <summary>
        /// Set true only when the last Show drew a right preview. Accept depends on it.
        /// </summary>
        private bool _acceptable;

        /// <summary>
        /// Фабрика
        /// </summary>
        public BuilderPreviewManager
        (
            BuilderPreview view,
            Building building,
            Builder builder,
            Coordinates coordinates
        )
        {
            _view = view;
            _building = building;
            _builder = builder;
            _coordinates = coordinates;
        }

        /// <summary>
        /// Отображает предпросмотр строительства
        /// </summary>
        /// <param name="position">Позиция игрока</param>
        /// <param name="hit">Клик мыши в точке луча</param>
        public bool Show(Vector3 position, Vector3 hit, Construction construction)
        {
            // Reset first so that a hidden or wrong preview can never be accepted on the strength
            // of an earlier result.
            _acceptable = false;

            _construction = construction;
            _placement = _construction.Placement;
            // Ground and Center pieces count as floor and are checked against platform cells.
            // Every other placement is checked against wall cells.
            bool isFloor = _placement == Air.Ground || _placement == Air.Center;

            // Snaps the raw hit to a grid-aligned world position. The distance check below uses
            // this snapped point, not the raw hit.
            _position = _coordinates.ToPosition(hit);
            Location grid = _coordinates.ToGrid(_position);

            _rotation = _coordinates.Orientation(grid);

            bool support = false;

            // At grid level zero or below, ground pieces and in-water sections need no support.
            // Other pieces, and any piece above zero, ask the builder about the section at this
            // grid cell and yaw.
            if (grid.Z <= 0)
            {
                if (_construction.Placement == Construct.Air.Ground || _construction.SectionType == Construct.SectionType.InWater)
                {
                    support = true;
                }
                else
                {
                    // The yaw is cast to int before being passed, so a rotation of 90 degrees
                    // arrives as 90.
                    support = _builder.HasSupport(_construction.GetSection(grid, (int)_rotation.eulerAngles.y), _construction.SectionType);
                }
            }
            else
            {
                support = _builder.HasSupport(_construction.GetSection(grid, (int)_rotation.eulerAngles.y), _construction.SectionType);
            }

            bool belonging = false;

            if (isFloor)
            {
                belonging = _coordinates.IsPlatform(grid);
            }
            else
            {
                belonging = _coordinates.IsWall(grid);
            }

            //Расстояние между построенным и EditMode
            float distance = Vector3.Distance(position, _position);

            // Example: the snapped point 5 units from the player, or 0.3 units, hides the preview
            // and returns false. At 2 units a preview is drawn and true is returned.
            if (distance < 0.4f || distance > 4f)
            {
                _view.Hide();
                return false;
            }

            //Иначе
            if (support && belonging && _building.IsEmpty(_position, _placement))
            {
                // Building.IsEmpty runs only when support and belonging both hold, because &&
                // stops at the first false.
                _view.Right(_construction, _position, _rotation);
                _acceptable = true;
            }
            else
            {
                _view.Wrong(_construction, _position, _rotation);
            }

            // True means a preview is visible, right or wrong. Only _acceptable tells whether it
            // can be built.
            return true;
        }

        /// <summary>
        /// Скрывает
        /// </summary>
        public void Hide()
        {
            //Скрываем предпросмотр
            _view.Hide();
        }

        /// <summary>
        /// Валидная часть для строительства (при условии что предпросмотр был активен)
        /// </summary>
        public bool Accept()
        {
            //Если есть хорошая цель - создать новую часть конструкции
            return _acceptable && _builder.Create(_construction, _placement, _position, _rotation) != null;
        }
    }
}
