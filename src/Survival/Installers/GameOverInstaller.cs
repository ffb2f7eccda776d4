/*
 * Binds the GameOver scene's services and windows into the container, using the shared bindings
 * from SurvivalInstaller and the settings read from the Boxes resource. Binding itself by its
 * interfaces makes Zenject call Initialize, which opens the statistics window first.
 */
using Acme.Gui.Controllers;
using Survival.GameOver;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Installers
{
    /// <summary>
    /// The GameOver scene's start: the statistics window, then the respawn and the boxes windows.
    /// </summary>
    public class GameOverInstaller : MonoInstaller, IInitializable
    {
        [SerializeField] private BoxView _box;

        public override void InstallBindings()
        {
            SurvivalInstaller.InstallCommon(Container);
            // The Boxes text asset is parsed with JsonUtility when the bindings are installed.
            Container.Bind<BoxesWindowManager.Settings>().FromInstance(SurvivalInstaller.Data<BoxesWindowManager.Settings>("Boxes"));
            Container.Bind<BoxView>().FromInstance(_box);
            // These views are taken from components in the scene's hierarchy, so each one must
            // exist in the GameOver scene.
            Container.Bind<StatisticsWindowView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<RespawnWindowView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<BoxesWindowView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<StatisticsWindowManager>().AsSingle();
            Container.Bind<StatisticsWindowManager.Transitions>().AsSingle();
            Container.Bind<RespawnWindowManager>().AsSingle();
            Container.Bind<RespawnWindowManager.Transitions>().AsSingle();
            Container.Bind<BoxesWindowManager>().AsSingle();
            Container.BindInterfacesTo<GameOverInstaller>().FromInstance(this);
        }

        public void Initialize()
        {
            Container.Resolve<WindowsController>().Window<StatisticsWindowManager>().Fire();
        }
    }
}
