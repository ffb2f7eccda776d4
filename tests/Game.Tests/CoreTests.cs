/*
 * Checks world time, the day/night observable and statistics through the ObserverManager and
 * StatisticsManager resolved from the running scene. StartAt moves the saved game to a chosen
 * minute by editing the save between a quit and a new session.
 */
using System.Collections.Generic;
using Host;
using Observer;
using Other.Enums;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Xunit;

namespace Game.Tests
{
    public class CoreTests : GameTest
    {
        private static ObserverManager Observers => Get<ObserverManager>();

        /// <summary>
        /// Quitting saves first, so the CurrentWorldTime written here into Player.Data is what the
        /// next Session.Start loads.
        /// </summary>
        private void StartAt(float minutes)
        {
            Run("quit");
            var data = Data;
            var player = data.GetObject<PlayerJson>("Player.Data");
            player.CurrentWorldTime = minutes;
            data.SetObject("Player.Data", player);
            data.Save();
            Session.Start();
        }

        [Fact]
        public void WorldTimeStartsAtStartHourRunsOneMinuteASecondAndStopsWhileTheCraftingWindowPauses()
        {
            var time = Observers.GetObserver<float>("WorldTime");
            // 480 minutes is 8:00; 30 frames add one minute, and the 60 frames with Crafting open
            // add none.
            Assert.InRange(time.Value, 480, 480.1);
            Run("frames 30");
            Assert.InRange(time.Value, 481, 481.1);
            Run("click Crafting", "frames 60");
            Assert.InRange(time.Value, 481, 481.1);
            Run("click CloseCrafting", "frames 30");
            Assert.InRange(time.Value, 482, 482.1);
        }

        /// <summary>
        /// 1140 is 19:00 and 356 is 5:56; each frame count must bring exactly one switch, so seen
        /// holds just that one state.
        /// </summary>
        [Theory]
        [InlineData(1140, DayState.Day, DayState.Night, 2600)]
        [InlineData(356, DayState.Night, DayState.Day, 180)]
        public void SunSwitchesTheDayObservableAtDuskAndAtSunrise(float minutes, DayState before, DayState after, int frames)
        {
            StartAt(minutes);
            var day = Observers.GetObserver<DayState>("Day");
            var seen = new List<DayState>();
            day.Update += seen.Add;
            Assert.Equal(before, day.Value);
            Run($"frames {frames}");
            Assert.Equal(new[] { after }, seen);
        }

        [Fact]
        public void LaunchesPlayTimeAndCollectedDublonsAreCountedPerGameAndOverAllGamesAndSurviveARestart()
        {
            Run("press Action", "frames 20", "release Action", "frames 30", "press Action", "frames 90", "release Action", "ad Ok", "click Dublon", "android success", "frames 460");
            Restart();
            var statistics = Get<StatisticsManager>();
            // The first game and the restart give two launches, counted in this game and over all
            // games; the dublons from the ad show in every view.
            Assert.Equal(2, statistics.Get("player.gameLaunch"));
            Assert.Equal(15, statistics.Get("player.gameTime"));
            Assert.Equal(150, statistics.GetEntry("player.collected.dublon").Total);
            Assert.Equal(150, statistics.GetLocalEntry("player.collected.dublon").Total);
            Assert.Equal(150, statistics.GetGlobalEntry("player.collected.dublon").Total);
            Assert.Equal(2, statistics.GetGlobalEntry("player.gameLaunch").Total);
        }

        [Fact]
        public void NewGameClearsThisGamesStatisticsButKeepsThoseOfAllGames()
        {
            // Create starts a new game: this game's launch count restarts at 1 while the all-games
            // count keeps 2.
            Get<SaveGameManager>().Create();
            var statistics = Get<StatisticsManager>();
            Assert.Equal(1, statistics.Get("player.gameLaunch"));
            Assert.Equal(2, statistics.GetGlobalEntry("player.gameLaunch").Total);
            // An entry never recorded is null from GetEntry and GetGlobalEntry, while
            // GetLocalEntry and Get give zero.
            Assert.Null(statistics.GetEntry("player.sharkKills"));
            Assert.Null(statistics.GetGlobalEntry("player.sharkKills"));
            Assert.Equal(0, statistics.GetLocalEntry("player.sharkKills").Total);
            Assert.Equal(0, statistics.Get("player.sharkKills"));
        }
    }
}
