/*
 * Drives the game scene through scripted input commands and checks player survival behaviour:
 * autosave timing, hunger and thirst on the HUD with their video restores, death from an empty
 * need, catching with the hook and the rod, eating and drinking from the belt, and the
 * first-launch barrier. Each test reads state through the shared properties: the stored player
 * record under "Player.Data", the live PlayerStatus, the player transform and the StackContainer
 * count for a thing uid. Steps inside a test depend on order, since each Run goes on from the
 * state the previous one left.
 */
using Containers.Controllers;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Survival.Models;
using Things.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests : GameTest
    {
        /// <summary>
        /// Reads the stored record again on every access, so asserts see what was last written, not
        /// the live player object.
        /// </summary>
        private static PlayerJson Saved => Data.GetObject<PlayerJson>("Player.Data");
        private static PlayerStatus Status => Get<PlayerStatus>();
        private static Transform Player => Object.FindObjectOfType<Movement>().transform;
        /// <summary>
        /// Builds a new ThingType from the uid on each call and counts it in the shared stack
        /// container.
        /// </summary>
        private static int Count(string uid) => Get<StackContainer>().Count(new ThingType(uid));

        [Fact]
        public void TheGameSavesItselfAfterMoreThanFifteenSecondsAndWhenTheSceneUnloads()
        {
            // The live player record; a change to it shows in Saved only after a save has run.
            var player = Get<SaveGameManager>().GetPlayer();
            player.Dublon = 9;
            // After 440 frames the stored value is still the starting 100, and 20 frames later it
            // is 9, so the timed save falls between frame 440 and frame 460.
            Run("frames 440");
            Assert.Equal(100, Saved.Dublon);
            Run("frames 20");
            Assert.Equal(9, Saved.Dublon);

            player.Dublon = 5;
            // One frame after the Map click the stored value is already 5, so leaving the scene
            // saves without waiting for the timer.
            Run("click Map", "frames 1");
            Assert.Equal("Map", Scene);
            Assert.Equal(5, Saved.Dublon);
        }

        [Fact]
        public void HungerAndThirstFallOnTheHudAndTheRestoreVideoGivesBackHalfTheMaximum()
        {
            // After 330 frames hunger has fallen by 2 and thirst by 3 while health stays full; at
            // 98 no HungerRestore button is offered.
            Run("frames 330");
            Assert.Equal(new[] { "100/100", "98/100", "97/100" }, new[] { Text("Health"), Text("Hunger"), Text("Thirst") });
            Assert.Null(GameObject.Find("HungerRestore"));

            // At 40 the button appears after a frame; a successful video adds 50, half of the
            // maximum 100, giving 90, which removes the button again.
            Status.Hunger.SetValue(40);
            Run("frames 1", "click HungerRestore", "android success", "frames 1");
            Assert.Null(GameObject.Find("ThirstRestore"));
            Assert.Equal("90/100", Text("Hunger"));
            Assert.Null(GameObject.Find("HungerRestore"));

            Status.Thirst.SetValue(20);
            // Thirst 20 plus 50 gives the 70 checked below.
            Run("ad Ok", "frames 1", "click ThirstRestore", "android success", "frames 1");
            Assert.Equal("70/100", Text("Thirst"));
        }

        [Theory]
        [InlineData("Thirst")]
        [InlineData("Hunger")]
        public void WithHungerOrThirstEmptyHealthFallsAndTheDeathLeadsToGameOver(string reason)
        {
            (reason == "Thirst" ? Status.Thirst : Status.Hunger).SetValue(0);
            // With health at 1, the first loss from the empty need kills, and 40 frames are enough
            // to reach GameOver with the reason saved under the parameter's name.
            Status.Health.SetValue(1);
            Run("frames 40");

            Assert.Equal("GameOver", Scene);
            Assert.True(Saved.IsDie);
            Assert.Equal(reason, Saved.Death);
            Assert.Equal(RespawnType.None, Saved.RespawnType);
            Assert.Equal(1, Get<StatisticsManager>().Get("player.death"));
        }

        [Fact]
        public void TheHookCatchesThePlankIntoTheInventoryAndTheDublonChestWhoseVideoPaysTheFirstTime150()
        {
            // A 20-frame press, a 30-frame pause and a 90-frame press of Action catch 5 planks and
            // the dublon chest, whose timer then reads 01:59.
            Run("press Action", "frames 20", "release Action", "frames 30", "press Action", "frames 90", "release Action", "frames 1");
            Assert.Equal(5, Count("Plank"));
            Assert.Equal("01:59", Text("DublonTime"));

            // The balance goes from the starting 100 to 250, so the first video pays 150, and the
            // chest object is gone.
            Run("click Dublon", "android success", "frames 1");
            Assert.Equal(250, Get<SaveGameManager>().GetPlayer().Dublon);
            Assert.Null(GameObject.Find("Dublon"));
        }

        [Fact]
        public void ACastIntoTheWaterCatchesARawFishAndACastOntoTheRaftNothing()
        {
            Run("click Belt1", "frames 1", "press Action", "release Action", "frames 15");
            Assert.Equal(3, Count("RawFish"));

            // Sets the private _pitch field by reflection to tilt the view down onto the raft; if
            // Movement has no such instance field GetField returns null and SetValue throws.
            typeof(Movement).GetField("_pitch", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Player.GetComponent<Movement>(), 80f);
            Run("frames 1", "press Action", "release Action", "frames 15");
            Assert.Equal(3, Count("RawFish"));
            Assert.Null(GameObject.Find("FishingDrawer"));
        }

        [Fact]
        public void EatingFoodRaisesHungerAndUsesItUpAndDrinkingLeavesTheEmptyCup()
        {
            // The belt food adds 10 (50 to 60) and uses one raw fish; the water cup adds 35 (50 to
            // 85) and is replaced by an empty cup.
            Status.Hunger.SetValue(50);
            Status.Thirst.SetValue(50);
            Run("click Belt3", "frames 1", "press Action", "release Action", "frames 1");
            Assert.Equal(60, Status.Hunger.Value);
            Assert.Equal(1, Count("RawFish"));

            Run("click Belt4", "frames 1", "press Action", "release Action", "frames 1");
            Assert.Equal(85, Status.Thirst.Value);
            Assert.Equal(0, Count("WaterCup"));
            Assert.Equal(1, Count("EmptyCup"));
        }

        /// <summary>
        /// Places the player at a fixed point with no rotation and holds the joystick for 15
        /// frames, so every call starts the same walk.
        /// </summary>
        private void WalkRightThroughTheRaftsCentre()
        {
            Player.position = new Vector3(0, 1, 0.5f);
            Player.rotation = Quaternion.identity;
            Run("press Joystick", "frames 15", "release Joystick", "frames 1");
        }

        [Fact]
        public void TheBarrierOfTheFirstLaunchHoldsThePlayerUntilTurningTheCameraDoesTheLookStepWhichRemovesIt()
        {
            WalkRightThroughTheRaftsCentre();
            // Starting from x 0, the barrier stops the walk between 0.1 and 0.25; one look drag
            // still leaves it in place.
            Assert.InRange(Player.position.x, 0.1f, 0.25f);
            Run("press LookTouchpad", "frames 4", "release LookTouchpad", "frames 1");
            Assert.NotNull(GameObject.Find("ColliderBarrier"));

            // The second look drag completes the step and removes the barrier, after which the
            // same walk passes x 0.75.
            Run("press LookTouchpad", "frames 4", "release LookTouchpad", "frames 1");
            Assert.Null(GameObject.Find("ColliderBarrier"));
            WalkRightThroughTheRaftsCentre();
            Assert.True(Player.position.x > 0.75f);
        }

        [Fact]
        public void TheBarrierOfTheFirstLaunchIsNotSavedSoARestartBeforeTheLookStepLeavesNone()
        {
            // The barrier is built only on the first launch, so a reload before the look step
            // brings none back.
            Restart();
            Assert.Null(GameObject.Find("ColliderBarrier"));
        }
    }
}
