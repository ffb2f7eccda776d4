using System;
using Acme.Gui.Abstractions;
using Survival.Interfaces;
using Survival.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    /// <summary>
    /// The HUD; its panels are attached under it.
    /// </summary>
    public class HudPanelView : AbstractWindowView
    {
    }

    /// <summary>
    /// The backpack window: the inventory as the main panel and one secondary panel beside it.
    /// </summary>
    public class UIBackpackView : AbstractWindowView
    {
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _secondary;
        [SerializeField] private Button _close;

        public void AttachMain(IBackpack panel) => panel.Attach(_main);
        public void AttachSecondary(IBackpack panel) => panel.Attach(_secondary);
        public void Listen(Action onClose) => _close.onClick.AddListener(() => onClose());
        public void Unlisten() => _close.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// The crafting window: the recipes and the focused recipe's info.
    /// </summary>
    public class UICraftingView : AbstractWindowView
    {
        [SerializeField] private Transform _recipes;
        [SerializeField] private Transform _info;
        [SerializeField] private Button _close;

        public void AttachRecipes(ICrafting panel) => panel.Attach(_recipes);
        public void AttachInfo(ICrafting panel) => panel.Attach(_info);
        public void DetachPanel(ICrafting panel) => panel.Detach();
        public void Listen(Action onClose) => _close.onClick.AddListener(() => onClose());
        public void Unlisten() => _close.onClick.RemoveAllListeners();
    }
}
