using System;
using System.IO;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game from the Game scene, as the host does, with its own save folder, and reads
    /// what the game prints.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _output = new StringWriter();

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            PaidAdvertise.Result = AdvertiseResult.Error;
            Console.SetOut(_output);
            Session = Session.Start();
        }

        protected Session Session { get; private set; }
        protected static string Scene => SceneManager.GetActiveScene().name;
        protected static IDataService Data => new LocalDataService();

        /// <summary>
        /// Runs host commands and gives what they printed.
        /// </summary>
        protected string Run(params string[] commands)
        {
            var start = _output.ToString().Length;
            foreach (var command in commands)
            {
                Session.Execute(command);
            }

            return _output.ToString().Substring(start);
        }

        /// <summary>
        /// Quits, which saves, and starts the game again from the save, after the time away given.
        /// </summary>
        protected void Restart(int millisecondsAway = 0)
        {
            Run("quit");
            System.Threading.Thread.Sleep(millisecondsAway);
            Session = Session.Start();
        }

        protected static T Get<T>()
        {
            return UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        protected static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        public void Dispose()
        {
            Console.SetOut(_console);
        }
    }
}
