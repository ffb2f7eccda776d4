using LoadLevelManager.Signals;
using UnityEngine.SceneManagement;

namespace LoadLevelManager
{
    public class LevelManager
    {
        private readonly UnLoadLevel _unLoadLevel;

        public LevelManager(UnLoadLevel unLoadLevel)
        {
            _unLoadLevel = unLoadLevel;
        }

        /// <summary>
        /// Tells the scene that it is left, so that it can save, then asks the engine for the scene.
        /// </summary>
        public void LoadScene(string sceneName)
        {
            _unLoadLevel.Fire();
            SceneManager.LoadScene(sceneName);
        }
    }
}
