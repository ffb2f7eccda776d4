/*
 * Checks the HUD through clicks and frames run by the host: belt selection, hiding while swimming,
 * status bars, window buttons, crafting and settings. UI state is read from whether a named
 * GameObject exists and from its Text or Image sprite.
 */
using System.Linq;
using Acme.Joys;
using Containers.Controllers;
using Other;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HudTests : GameTest
    {
        private static bool Shown(string name) => GameObject.Find(name) != null;

        private static int Count(string uid) => Get<StackContainer>().Count(new ThingType(uid));

        [Fact]
        public void SelectingABeltSlotMarksItAndShowsTheIconOfItsActivity()
        {
            var icons = new[] { "rod", "build", "eat", "hook" };
            // i % 4 wraps the last pass to Belt0, so the order is Belt1 rod, Belt2 build, Belt3
            // eat, Belt0 hook, each time checking that the previous slot lost its mark.
            for (var i = 1; i <= icons.Length; i++)
            {
                Run("click Belt" + i % 4, "frames 1");
                Assert.EndsWith(" *", Text("Belt" + i % 4));
                Assert.DoesNotContain("*", Text("Belt" + (i - 1)));
                Assert.Equal(icons[i - 1], GameObject.Find("ActionIcon").GetComponent<Image>().sprite.name);
            }
        }

        [Fact]
        public void TheBeltAndTheActionButtonHideWhileSwimmingEvenAfterAWindowAndComeBackOnTheRaft()
        {
            var player = GameObject.Find("Player").transform;
            // At x = 5 the player is off the raft; opening and closing the backpack must not bring
            // the belt back, only returning to the origin does.
            player.position = new Vector3(5, 1, 0);
            Run("frames 1", "click Backpack", "click CloseBackpack", "frames 1");
            Assert.False(Shown("Belt0") || Shown("Action"));
            player.position = new Vector3(0, 1, 0);
            Run("frames 1");
            Assert.True(Shown("Belt0") && Shown("Action"));
        }

        [Fact]
        public void TheStatusBarShowsTheStatusesWithARestoreButtonBelowHalf()
        {
            // 40 of 100 is below half, so Hunger gets a restore button; thirst, left as it
            // started, shows none.
            Get<PlayerStatus>().Hunger.SetValue(40);
            Run("frames 1");
            Assert.Equal("40/100", Text("Hunger"));
            Assert.True(Shown("HungerRestore"));
            Assert.False(Shown("ThirstRestore"));
        }

        [Fact]
        public void ThePauseBackpackAndCraftingButtonsOpenTheirWindowsInsteadOfTheHud()
        {
            foreach (var name in new[] { "Pause", "Backpack", "Crafting" })
            {
                Run("click " + name);
                Assert.True(Shown(name + "Window"));
                Assert.False(Shown("Belt0"));
                Run("click Close" + name);
                Assert.False(Shown(name + "Window"));
                Assert.True(Shown("Belt0"));
            }
        }

        [Fact]
        public void NoMenuOpensWhileTheHookIsCharging()
        {
            // Holding Action charges the hook; clicks on the three menus during the charge open
            // nothing.
            Run("press Action", "frames 5", "click Backpack", "click Crafting", "click Pause");
            Assert.False(Shown("BackpackWindow") || Shown("CraftingWindow") || Shown("PauseWindow"));
        }

        [Fact]
        public void TheBackpackFromTheHudShowsItsPanelsAndReportsTheInfoTimeOnCloseInsteadOfBackpackClose()
        {
            // Closed from the HUD, the backpack prints its info time as a window.look event and
            // does not fire BackpackClose; opened at the chest it is the other way round.
            var closed = false;
            Get<BackpackClose>().Listen(() => closed = true);
            Run("click Backpack", "click Backpack1");
            Assert.Equal("Plank 4 *", Text("Backpack1"));
            Assert.Equal("Plank", Text("InfoTitle"));
            Assert.Contains("window.look.InventoryInfo", Run("click CloseBackpack"));
            Assert.False(closed);
        }

        [Fact]
        public void TheBackpackOpenedAtTheChestFiresBackpackCloseWhenClosed()
        {
            var closed = false;
            Get<BackpackClose>().Listen(() => closed = true);
            Run("press LookTouchpad", "frames 18", "release LookTouchpad", "frames 1", "press Action", "release Action");
            Assert.Equal("Chest", Text("ChestTitle"));
            Assert.DoesNotContain("window.look", Run("click CloseBackpack"));
            Assert.True(closed);
        }

        [Fact]
        public void CraftingARecipeTakesItsIngredientsAndAddsTheResultOnlyWhenThereAreEnough()
        {
            Run("click Crafting", "click Recipe1");
            Assert.Equal("thatch_foundation", GameObject.Find("CraftIcon").GetComponent<Image>().sprite.name);
            // The two crafts use up the starting 4 planks and 4 leaves, giving 4 foundations; the
            // third finds nothing to use and changes nothing.
            Run("click Craft", "click Craft");
            Assert.Equal((0, 0, 4), (Count("Plank"), Count("Leaf"), Count("ThatchFoundation")));
            Run("click Craft");
            Assert.Equal((0, 0, 4), (Count("Plank"), Count("Leaf"), Count("ThatchFoundation")));
        }

        [Fact]
        public void SettingsApplyToTheMixerJoystickAndTextsAndAreSavedOnCloseAndLoadedAfterARestart()
        {
            // The mixer starts at 7.96 dB; six VolumeDown clicks take the volume from 1.0 to 0.4
            // in steps of 0.1.
            Get<AudioMixer>().GetFloat("Volume", out var decibels);
            Assert.Equal(7.96f, decibels, 2);
            var output = Run("click Pause", "click VolumeDown", "click VolumeDown", "click VolumeDown", "click VolumeDown", "click VolumeDown",
                "click VolumeDown", "click SensitivityDown", "click Language", "click Vibration", "click Graphics", "click Vibration");
            // Vibration is clicked twice and ends on, and the output must hold a vibrate call from
            // the toggling.
            Assert.Contains("[Handheld] Vibrate", output);
            var settings = Text("Settings");
            Assert.Equal("Volume 0.4 Sensitivity 0.9 Russian Vibration on CellShader off", settings);
            Run("click ClosePause");
            // Closing the pause window writes Settings.All; after the restart the mixer reads 0 dB
            // for 0.4, the joystick 0.9, and messages come in Russian.
            Assert.True(Data.HasKey("Settings.All"));

            Restart();
            Get<AudioMixer>().GetFloat("Volume", out decibels);
            Assert.Equal(0f, decibels, 2);
            Assert.Equal(0.9f, Get<JoysPlayer>().Sensitivity, 3);
            Get<AddItemMessage>().Fire(new ThingType("Plank"), 1);
            Assert.StartsWith("Получено", Text("Console"));
            Run("click Pause");
            Assert.Equal(settings, Text("Settings"));
        }

        [Fact]
        public void ThePauseWindowPausesTheGameAndKeepsTheVolumeBetweenZeroAndOneWithSilenceAtMinusEightyDecibels()
        {
            Run("click Pause", "click VolumeUp");
            Assert.True(Get<WorldTimeManager>().IsPaused);
            // VolumeUp at 1.0 stays 1.0, and eleven downs stop at 0.0, where the mixer reads -80
            // dB.
            Assert.StartsWith("Volume 1.0 ", Text("Settings"));
            Run(Enumerable.Repeat("click VolumeDown", 11).ToArray());
            Assert.StartsWith("Volume 0.0 ", Text("Settings"));
            Get<AudioMixer>().GetFloat("Volume", out var decibels);
            Assert.Equal(-80f, decibels);
            Run("click ClosePause");
            Assert.False(Get<WorldTimeManager>().IsPaused);
        }
    }
}
