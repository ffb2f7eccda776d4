/*
 * Uses up food and consumable items from the player's stack container. Both Consume overloads
 * first go through Apply, which fires the consume signal only for consumable items. When the
 * item's OnConsume data asks for removal, the item leaves the container, and an optional
 * replacement thing is added with a count of 1. The Cell overload also increments a per-item
 * statistic and takes one unit from that cell before adding a replacement. The Item overload
 * removes by Uid from the container.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Containers.Controllers;
using Containers.Models;
using Other;
using Statistics.Signals;
using Survival.Signals;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// Потребитель вещей
    /// </summary>
    public class Consumator
    {
        private readonly StackContainer _container;
        private readonly AnalyticsManager _analitics;
        private readonly Consume _consume;
        private readonly StatisticsInc _statisticsInc;

        /// <summary>
        /// Фабрика
        /// </summary>
        public Consumator
        (
            StackContainer container,
            AnalyticsManager analitics,
            Consume consume,
            StatisticsInc statisticsInc
        )
        {
            _container = container;
            _analitics = analitics;
            _consume = consume;
            _statisticsInc = statisticsInc;
        }

        /// <summary>
        /// Является ли вещь потребляемой?
        /// </summary>
        public bool Consumable(Item item)
        {
            // A null item counts as not consumable, so Apply rejects it without throwing.
            return item != null && (item.Kind == ThingClass.Food || item.Kind == ThingClass.Consumable);
        }

        /// <summary>
        /// Употребить предмет
        /// </summary>
        public void Consume(Cell cell)
        {
            // If the cell holds no thing, Apply returns false and nothing happens.
            Item item = cell.Thing;
            // The consume signal fires even when OnConsume.Remove is false. Only removal,
            // statistics and analytics depend on Remove.
            if (Apply(item))
            {
                if (item.OnConsume.Remove)
                {
                    // Example: an item whose Uid string is "Apple" increments the statistic
                    // "item.use.Apple".
                    _statisticsInc.Fire("item.use." + item.Uid.Uid);
                    // The analytics payload is keyed by the item's Uid text with the value "1".
                    _analitics.Event("game.item.use", new Dictionary<string, object>() { { item.Uid.ToString(), "1" } });

                    if (string.IsNullOrEmpty(item.OnConsume.Replacement))
                    {
                        //Замены на другую вещь нет
                        _container.Remove(item.Uid);
                    }
                    else
                    {
                        //Заменяем текущую вещь вещью item.OnConsume.Replacement
                        cell.Remove(1);
                        // The replacement always arrives as a single unit, after one unit has been
                        // removed from the cell that was used.
                        _container.Put(new ThingType(item.OnConsume.Replacement), 1);
                    }
                }
            }
        }

        /// <summary>
        /// Употребить предмет
        /// </summary>
        public void Consume(Item item)
        {
            // Apply runs before the Remove check, so the consume signal fires even when the item
            // is not removed. This overload sends analytics but does not increment the statistic.
            if (Apply(item) && item.OnConsume.Remove)
            {
                _analitics.Event("game.item.use", new Dictionary<string, object>() { { item.Uid.ToString(), "1" } } );
                _container.Remove(item.Uid);
                if (string.IsNullOrEmpty(item.OnConsume.Replacement) == false)
                {
                    // The replacement is added only after the original has been removed from the
                    // container.
                    _container.Put(new ThingType(item.OnConsume.Replacement), 1);
                }
            }
        }

        /// <summary>
        /// Применить предмет
        /// </summary>
        private bool Apply(Item item)
        {
            // Non-consumable items return false without firing the consume signal.
            if (!Consumable(item))
            {
                return false;
            }

            _consume.Fire(item);
            return true;
        }
    }
}
