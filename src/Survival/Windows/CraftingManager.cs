/*
 * Window controller for crafting that pairs the "Recipes" and "CraftInfo" panels taken from the
 * injected list. Listen attaches both panels to the view, passes Close as the view's close
 * callback, starts their input, fires the pause signal with true and records the open time.
 * Unlisten detaches and stops them and fires the pause signal with false. Close reports the time
 * spent and fires the back signal. Open focuses the recipe panel on a given value, and Show adds
 * ad calls after the base show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Other;
using Survival.Views;
using Zenject;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Survival.Interfaces;
using Survival.Signals;

namespace Survival.Windows
{
    /// <summary>
    /// Контроллер панелей крафта
    /// </summary>
    public class CraftingManager : AbstractWindowManager, IOpen<string>
    {
        private readonly UICraftingView _view;
        private readonly OnBack _onBack;
        private readonly List<ICrafting> _panels;
        private readonly Pause _onPause;
        private readonly AnalyticsManager _analitics;
        private readonly ICrafting _recipes;
        private readonly ICrafting _info;
        private DateTime _openTime;

        /// <summary>
        /// Фабрика для создания
        /// </summary>
        public CraftingManager
        (
            UICraftingView view,
            OnBack onBack,
            List<ICrafting> panels,
            Pause onPause,
            AnalyticsManager analitics
        ) : base(view)
        {
            // _panels must be assigned before Find is used on the next lines.
            _panels = panels;
            _onPause = onPause;
            _analitics = analitics;

            // Single throws if either panel is missing or duplicated, so construction fails.
            _recipes = Find("Recipes");
            _info = Find("CraftInfo");

            _view = view;
            _onBack = onBack;
        }

        /// <summary>
        /// Подключает панели крафта и дает возможность пользоваться ими
        /// </summary>
        public override void Listen()
        {
            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            // Paired with Pause(false) in Unlisten. Each Listen should be matched by an Unlisten.
            _onPause.Fire(true);
            // Start of the interval that Close reports to analytics.
            _openTime = DateTime.Now;
        }

        /// <summary>
        /// Отключает панели крафта
        /// </summary>
        public override void Unlisten()
        {
            _view.DetachPanel(_info);
            _view.DetachPanel(_recipes);
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
            _onPause.Fire(false);
        }

        /// <summary>
        /// Закрыть меню крафта
        /// </summary>
        private void Close()
        {
            //Расчет времени проведенного в активном окне
            string timeInWindows = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);

            //Отправка пакета в аналитику
            Dictionary<string, object> args = new Dictionary<string, object>
                { { "Time", timeInWindows } };
            // The event name is fixed, and the payload carries the rounded seconds since the last
            // Listen.
            _analitics.Event("window.look.craft", args);
            // Fires the back signal after the analytics event.
            _onBack.Fire();
        }

        /// <summary>
        /// Поиск панели из списка
        /// </summary>
        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        /// <summary>
        /// Casts the "Recipes" panel to RecipesManager. If that panel is any other ICrafting type,
        /// this throws InvalidCastException.
        /// </summary>
        public void Open(string value)
        {
            ((Survival.Windows.Panels.RecipesManager)_recipes).FocusOnRecipie(value);
        }

        /// <summary>
        /// Открыть
        /// </summary>
        public override void Show()
        {
            base.Show();
            UnityEngine.Debug.LogError("CraftingManager - Show");

            if (AMenu.mInstance)
            {
                AMenu.mInstance.showRateCenterAd();
            }
            YAdsController.ShowInsert(1, "制作界面");
        }
    }
}
