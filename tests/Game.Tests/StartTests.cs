/*
 * Covers a game kept across restarts and the game over flow: the statistics screen, paid respawn
 * with a rising price, the video path to reward boxes, a new game that clears player and builder
 * data, and the Android ad bridge's timers and rewards. Die empties thirst and drops health to 1,
 * so every death here is from thirst. Item and Box turn a configured ingredient and a shown box
 * into the same "amount icon" string, so opened boxes can be matched against the configured list
 * and the saved items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Acme.Cloud.DataService.Interfaces;
using Construct;
using Containers.Controllers;
using LoadLevelManager;
using Save.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.GameOver;
using Survival.Installers;
using Survival.Models;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        /// <summary>
        /// Forty frames let health run out; the extra frame lets the GameOver scene start.
        /// </summary>
        private void Die()
        {
            var status = Get<PlayerStatus>();
            status.Thirst.SetValue(0);
            status.Health.SetValue(1);
            Run("frames 40", "frames 1");
        }

        /// <summary>
        /// Same format as Box, so an ingredient and an opened box compare as equal strings.
        /// </summary>
        private static string Item(Ingredient item) => $"{item.Amount} {SurvivalInstaller.Data<Items>("Items").Get(item.Thing).Icon}";

        /// <summary>
        /// GameObject.Find returns null when no Box with that index exists, and GetComponent on it
        /// then throws.
        /// </summary>
        private static string Box(int index)
        {
            var box = GameObject.Find("Box" + index);
            return box.GetComponent<Text>().text + " " + box.GetComponent<Image>().sprite.name;
        }

        [Fact]
        public void FirstStartCreatesAndSavesANewGameAndTheSecondContinuesItsPositionStatsRaftAndInventory()
        {
            Assert.Equal("Game", Scene);
            // The first start writes the save flag and a record holding 100 for dublons, health,
            // hunger and thirst.
            Assert.True(Data.GetBool("SaveGameIs"));
            var saved = Data.GetObject<PlayerJson>("Player.Data");
            Assert.Equal(new[] { 100, 100, 100, 100 }, new[] { saved.Dublon, saved.Health, saved.Hunger, saved.Thirst });
            Assert.NotEmpty(saved.Containers);
            Assert.Equal("100/100", Text("Health"));

            var player = GameObject.Find("Player").transform;
            player.position = new Vector3(0.5f, 1, 0.3f);
            Get<PlayerStatus>().Hunger.SetValue(40);
            // The later count of 7 includes these 3 together with the planks the new game already
            // held.
            Get<StackContainer>().Put(new ThingType("Plank"), 3);
            Get<SaveGameManager>().GetPlayer().Dublon = 7;
            Restart();

            Assert.Equal(7, Get<SaveGameManager>().GetPlayer().Dublon);
            Assert.Equal(new Vector3(0.5f, 1, 0.3f), GameObject.Find("Player").transform.position);
            Assert.Equal("40/100", Text("Hunger"));
            Assert.Equal(7, Get<StackContainer>().Count(new ThingType("Plank")));
            // Four ThatchFoundation colliders show the saved raft was rebuilt.
            Assert.Equal(4, Object.FindObjectsOfType<BoxCollider>().Count(x => x.name == "ThatchFoundation"));
        }

        [Fact]
        public void GameOverShowsPlayTimeInQuarterHoursSharkKillsCollectedItemsAndTheReasonAndNextOpensTheRespawn()
        {
            var add = Get<StatisticsAdd>();
            // Fires raw statistics straight to the counter; the screen shows 3 for a game time of
            // 3599.
            add.Fire("player.gameTime", 3599);
            add.Fire("player.sharkKills", 2);
            add.Fire("resource.collected.all", 5);
            Die();

            Assert.Equal("GameOver", Scene);
            Assert.Equal(new[] { "YOU DIED OF THIRST", "3", "2", "5" }, new[] { "Heading", "PlayTime", "SharkKills", "Collected" }.Select(Text));
            // Next opens the respawn window, whose first price is 100.
            Run("click Next");
            Assert.Equal("100", Text("Price"));
        }

        [Fact]
        public void PayingRespawnsOnAFreePlaceOfTheRaftWithFullStatsAndTheNextDeathCostsMoreThanTheDublonsLeft()
        {
            Get<SaveGameManager>().GetPlayer().Dublon = 10;
            Die();
            Run("click Next");
            Assert.Equal(("100", "100"), (Text("Dublons"), Text("Price")));

            // Paying 100 out of 100 leaves 0 and reloads the game with every stat at its maximum.
            Run("click Pay", "frames 1");
            Assert.Equal("Game", Scene);
            Assert.Equal(0, Get<SaveGameManager>().GetPlayer().Dublon);
            var status = Get<PlayerStatus>();
            Assert.All(new[] { status.Health, status.Hunger, status.Thirst }, x => Assert.Equal(x.Maximum, x.Value));
            // The player is placed one unit above the builder's free section at ground level and
            // centre.
            Assert.Equal(Get<Builder>().GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up, GameObject.Find("Player").transform.position);
            Assert.NotEqual(0.5f, GameObject.Find("Player").transform.position.x);

            // After a second death the price has risen to 125; with 0 dublons Pay is disabled and
            // the click leaves the scene on GameOver.
            Die();
            Run("click Next", "click Pay", "frames 1");
            Assert.Equal(("0", "125"), (Text("Dublons"), Text("Price")));
            Assert.False(GameObject.Find("Pay").GetComponent<Button>().interactable);
            Assert.Equal("GameOver", Scene);
        }

        [Fact]
        public void TheVideoLeadsToTheBoxesOfTheConfiguredListAndTheOpenedBoxesAreSavedForTheGame()
        {
            Die();
            // World time at death, compared after the reload to show the video path keeps it.
            var time = Data.GetObject<PlayerJson>("Player.Data").CurrentWorldTime;
            Run("click Next", "click Video", "android success", "frames 45");
            // Assert.False and Assert.True take a GameObject here through Unity's implicit bool
            // conversion, which is false for null; Restart is shown only once boxes are opened.
            Assert.False(GameObject.Find("Restart"));
            Run("click Box0", "click Box1");
            var opened = new[] { Box(0), Box(1) };
            // Every opened box must be one of the ingredients configured under "Boxes".
            Assert.Subset(SurvivalInstaller.Data<BoxesWindowManager.Settings>("Boxes").Ingredients.Select(Item).ToHashSet(), opened.ToHashSet());
            Assert.True(GameObject.Find("Restart"));

            Run("click Restart");
            // Opened boxes are written to the record in opening order at the Restart click, before
            // the game scene loads.
            Assert.Equal(opened, Data.GetObject<PlayerJson>("Player.Data").SavedItems.Select(Item));
            Run("frames 1");
            Assert.Equal("Game", Scene);
            Assert.Equal(time, Get<SaveGameManager>().GetPlayer().CurrentWorldTime);
        }

        [Fact]
        public void ACompletedAdRespawnsOnceWithoutTheAndroidVideo()
        {
            Die();
            // Run returns the log text; exactly one respawn statistic shows the completed ad and
            // the later Android success don't both respawn.
            var output = Run("click Next", "ad Complete", "click Video", "android success", "frames 45");
            Assert.Single(Regex.Matches(output, "player.respawn"));
        }

        [Fact]
        public void ANewGameFromTheBoxesDeletesThePlayerAndBuilderDataButKeepsTheConversions()
        {
            // The conversions key must survive the new game, while Builder.Data is deleted until
            // the game scene writes it again.
            Get<IDataService>().SetInt("conversions", 3);
            Die();
            Run("click Next", "click NewGame", "frames 45", "click Box0");
            var box = Box(0);
            Run("click Restart");
            var data = Data;
            Assert.False(data.HasKey("Builder.Data"));
            Assert.Equal(3, data.GetInt("conversions", 0));
            Assert.Equal(box, Item(data.GetObject<PlayerJson>("Player.Data").SavedItems.Single()));

            Run("frames 1");
            Assert.Equal("Game", Scene);
            Assert.True(Data.HasKey("Builder.Data") && Data.HasKey("Player.Data"));
        }

        [Fact]
        public void EachGameOverDrawsItsBoxesAnew()
        {
            Die();
            var draws = new HashSet<string>();
            // Four rounds of three boxes each; loading GameOver directly starts the next round,
            // and at least two rounds must differ.
            for (var i = 0; i < 4; i++)
            {
                Run("click Next", "click NewGame", "frames 45", "click Box0", "click Box1", "click Box2");
                draws.Add(string.Join(", ", Enumerable.Range(0, 3).Select(Box)));
                Get<LevelManager>().LoadScene("GameOver");
                Run("frames 1");
            }

            Assert.True(draws.Count > 1);
        }

        [Fact]
        public void TheAdBridgeTimersAskAndroidForAnInterstitialAfterTwoMinutesAFullScreenVideoAfterFiveAndAVideoAfterTen()
        {
            // A fresh bridge starts its timers with the next start.
            Object.Destroy(GameObject.Find("AndroidCallUnity"));
            // The destroyed bridge is recreated by the restart, so its timers count from here.
            Restart();
            var thirst = Get<PlayerStatus>().Thirst;
            thirst.SetValue(30);
            // The thirst restore and crafting clicks come before the timers run; the cumulative
            // frames put the asks near 3600, 9000 and 18000, the 2:5:10 ratio the name states.
            Run("frames 1", "click ThirstRestore", "click Crafting");
            Assert.DoesNotContain("[Android] showInteractionAD", Run("frames 3590"));
            Assert.Contains("[Android] showInteractionAD 4", Run("frames 20"));
            Assert.DoesNotContain("[Android] showFullRewardVideo", Run("frames 5380"));
            Assert.Contains("[Android] showFullRewardVideo 1", Run("frames 20"));
            Assert.DoesNotContain("[Android] showRewardVideo", Run("frames 8980"));
            Assert.Contains("[Android] showRewardVideo 4", Run("frames 20"));
            // This success answers the timer's video, the last asked, so thirst stays at 30 and
            // the earlier restore request gets nothing.
            Run("android success");
            Assert.Equal(30, thirst.Value);
        }

        [Fact]
        public void AndroidSuccessGrantsOnlyTheRewardOfTheLastVideoAsked()
        {
            // The same hook sequence as the player tests catches the dublon chest, whose click
            // asks for reward video 6.
            Run("press Action", "frames 20", "release Action", "frames 30", "press Action", "frames 90", "release Action");
            Assert.Contains("[Android] showRewardVideo 6", Run("click Dublon"));
            var thirst = Get<PlayerStatus>().Thirst;
            thirst.SetValue(30);
            Run("frames 1", "click ThirstRestore");
            var before = thirst.Value;
            // Two successes add 50 only once, for the thirst restore asked last, and the chest's
            // 150 is never paid, leaving the balance at 100.
            Run("android success", "android success");
            Assert.Equal(before + 50, thirst.Value);
            Assert.Equal(100, Get<SaveGameManager>().GetPlayer().Dublon);
        }
    }
}
