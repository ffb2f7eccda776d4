/*
 * Checks inventory, chest and grill behaviour, partly through host clicks on named UI cells and
 * partly by calling StackContainer, Manufacture and StationInstance directly. Cell texts read as
 * "Thing quantity", empty for an empty cell, and actions behind a video need "ad Ok" first because
 * GameTest sets the advertise result to Error.
 */
using System.Linq;
using Containers.Controllers;
using Containers.Models;
using Manufactures;
using Survival.Controllers;
using Survival.Installers;
using Survival.Models;
using Things.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ContainerTests : GameTest
    {
        private static readonly Items Items = SurvivalInstaller.Data<Items>("Items");
        private static readonly ThingType Plank = new ThingType("Plank");
        private static readonly ThingType Leaf = new ThingType("Leaf");
        private static readonly ThingType RawFish = new ThingType("RawFish");
        private static readonly ThingType CookedFish = new ThingType("CookedFish");
        private static readonly StationInstance.Settings Grill = SurvivalInstaller.Data<StationManager.Stations>("Stations").All.Single(x => x.Uid == "Grill");

        private static Cell Filled(ThingType thing, int quantity)
        {
            var cell = new Cell();
            cell.Set(Items.Get(thing), quantity);
            return cell;
        }

        /// <summary>
        /// The frame count sets how far the view turns before Action opens what it faces: 18 frames
        /// reach the chest in these tests, 36 and 54 a station with FabricOutput cells.
        /// </summary>
        private void OpenStation(int frames)
        {
            Run("press LookTouchpad", $"frames {frames}", "release LookTouchpad", "frames 1", "press Action", "release Action");
        }

        [Fact]
        public void BackpackSelectionMovesMergesUpToStackSizeAndSwapsDifferentThings()
        {
            // Backpack1 starts with 4 planks and the stack size is 20: the 18 added make 22, which
            // the click pair merges into 20 in Backpack4, leaving 2 in Backpack1.
            Get<StackContainer>().Put(Plank, 18);
            Run("click Backpack", "click Backpack1", "click Backpack4");
            Assert.Equal(("Plank 2", "Plank 20"), (Text("Backpack1"), Text("Backpack4")));
            // Moving onto an empty cell carries the whole stack; Backpack2 and Backpack3 hold
            // different things, so they trade places.
            Run("click Backpack1", "click Backpack5", "click Backpack2", "click Backpack3");
            Assert.Equal(new[] { "", "Plastic 2", "Leaf 4", "Plank 2" }, new[] { 1, 2, 3, 5 }.Select(i => Text("Backpack" + i)));
        }

        [Fact]
        public void StationsKeepTheirOpenedCellsAndCookWhileTheGameIsClosedAndCollectMovesTheOutputIntoTheInventory()
        {
            OpenStation(18);
            // The successful video unlocks Chest7, which then takes the planks selected from
            // Backpack1.
            Run("ad Ok", "click ChestLock7", "click Backpack1", "click Chest7", "click CloseBackpack", "click Belt3");
            OpenStation(36);
            // The unlocked cell must outlast the quit and two seconds away: after the restart
            // Chest7 gives its planks back without a locked message.
            Restart(2000);

            OpenStation(18);
            Assert.DoesNotContain("locked", Run("click Chest7", "click Backpack5"));
            Assert.Equal(("", "Plank 4"), (Text("Chest7"), Text("Backpack5")));
            Run("click CloseBackpack", "click Belt0");
            OpenStation(36);
            Run("frames 1");
            Assert.Equal("CookedFish 1", Text("FabricOutput0"));
            Run("click Collect", "click CloseBackpack");
            Assert.Equal("Gained Cooked fish x1", Text("Console"));
            Assert.Equal(1, Get<StackContainer>().Count(CookedFish));
        }

        [Fact]
        public void TheGrillsOutputIsNeitherSelectedNorPutIntoItsVideoDoublesItCappedAtStackSizeAndAStackThatDoesNotFitStaysOnCollect()
        {
            var output = Get<StationManager>().Get("Grill").StorageOutput.Cells[0];
            OpenStation(54);
            // Selecting Backpack1 and clicking the output puts nothing in: the output stays at 0
            // and all four planks stay in the inventory.
            Run("click Backpack1", "click FabricOutput0", "click Backpack1");
            Assert.Equal((0, 4), (output.Quantity, Get<StackContainer>().Count(Plank)));
            output.Set(Items.Get(CookedFish), 3);
            Run("click FabricOutput0");
            Assert.Null(Get<SelectionManager>().Selected);
            // Each Double after a video doubles up to the stack size: 3 becomes 6, then 6 would be
            // 12 and is capped at 10.
            Run("ad Ok", "click Double");
            Assert.Equal(6, output.Quantity);
            Run("click Double");
            Assert.Equal(10, output.Quantity);
            // 400 leaves fill the inventory, so Collect moves nothing and all 10 cooked fish stay
            // in the output.
            Get<StackContainer>().Put(Leaf, 400);
            Run("click Collect");
            Assert.Equal(10, output.Quantity);
            Assert.Equal(0, Get<StackContainer>().Count(CookedFish));
        }

        [Fact]
        public void ChestShowsItsStorageAndALockedCellOpensAfterTheVideo()
        {
            OpenStation(18);
            Assert.Equal("Chest", Text("ChestTitle"));
            // Cells up to 4 carry no lock; Chest5 stays locked, even after its lock is clicked,
            // until a video succeeds, and later locks such as ChestLock9 remain.
            Assert.Null(GameObject.Find("ChestLock4"));
            Assert.Contains("Chest5 is locked", Run("click Backpack1", "click Chest5"));
            Assert.Contains("Chest5 is locked", Run("click ChestLock5", "click Chest5"));
            Run("ad Ok", "click ChestLock5", "click Chest5");
            Assert.NotNull(GameObject.Find("ChestLock9"));
            Assert.Equal("Plank 4", Text("Chest5"));
            Assert.Equal(0, Get<StackContainer>().Count(Plank));
        }

        [Fact]
        public void DraggingACellOntoAnotherMovesItsThingButNotOntoALockedChestCell()
        {
            OpenStation(18);
            Run("press Backpack1", "frames 3", "release Backpack1 Chest0");
            Assert.Equal(("", "Plank 4"), (Text("Backpack1"), Text("Chest0")));
            Run("press Backpack2", "frames 3", "release Backpack2 Chest7");
            // Dropped on the locked Chest7, the leaves go nowhere and all 4 stay in the inventory.
            Assert.Equal(("", 4), (Text("Chest7"), Get<StackContainer>().Count(Leaf)));
        }

        [Fact]
        public void StackContainerStacksUpToStackSizeThenFillsEmptyCellsAndLosesWhatDoesNotFit()
        {
            var inventory = Get<StackContainer>();
            // Room for planks is 16 more in the 4-plank stack plus 16 empty cells × 20, 336 in
            // all; one more does not fit.
            Assert.True(inventory.IsEnoughSpace(Plank, 16 + 16 * 20));
            Assert.False(inventory.IsEnoughSpace(Plank, 16 + 16 * 20 + 1));
            // Of 400 only 336 fit, giving 340 in all; the rest is lost and the message reports
            // just the 336.
            inventory.Put(Plank, 400);
            Assert.Equal(340, inventory.Count(Plank));
            Assert.Equal("Gained Plank x336", Text("Console"));
            // The leaves only top up their stack of 4 to 20, gaining 16; the 5 planks find no
            // room, so the last message is still the leaf one.
            inventory.Put(Leaf, 20);
            inventory.Put(Plank, 5);
            Assert.Equal("Gained Palm leaf x16", Text("Console"));
            Assert.True(inventory.IsEnoughSpace(RawFish, 8));
            Assert.False(inventory.IsEnoughSpace(Leaf, 1));
        }

        [Fact]
        public void ManufactureRunsOnlyWithInputAndRoomInTheOutputCarriesProgressOverAndReturnsTheBatchesDone()
        {
            var input = new[] { new Cell() };
            var output = new[] { Filled(CookedFish, 10) };
            var manufacture = new Manufacture(Grill.Recipe, input, output, Items);
            // No batch runs without input or while the output holds a full stack of 10, and no
            // progress builds up meanwhile.
            Assert.Equal(0, manufacture.Execute(5));
            input[0] = Filled(RawFish, 3);
            Assert.Equal(0, manufacture.Execute(5));
            Assert.Equal(0, manufacture.Percentage);
            // With room again, 1 second gives 0.5, so a batch takes 2 seconds; 4 more seconds make
            // 5 in all, two batches use 2 of the 3 raw fish and 0.5 carries over.
            output[0].Reset();
            Assert.Equal(0, manufacture.Execute(1));
            Assert.Equal(0.5f, manufacture.Percentage);
            Assert.Equal(2, manufacture.Execute(4));
            Assert.Equal((1, 2, 0.5f), (input[0].Quantity, output[0].Quantity, manufacture.Percentage));
        }

        [Fact]
        public void StationRefreshRunsTheManufactureOnlyForTheSecondsSinceTheLastRefresh()
        {
            var station = new StationInstance(Grill, new ContainersFactory(Items), Items);
            var fired = 0;
            station.StorageOutput.Listen(() => fired++);
            // File time counts 100 ns ticks, so dividing by 10^7 gives seconds; the first Refresh
            // runs with empty input and only sets where timing starts.
            var now = System.DateTime.UtcNow.ToFileTimeUtc() / 10000000 + 10;
            station.Refresh(now);
            station.StorageInput.Cells[0].Set(Items.Get(RawFish), 3);
            // The two one-second refreshes add up to one 2-second batch: 3 raw fish become 2, the
            // output 1, and its listeners fire once.
            station.Refresh(now + 1);
            station.Refresh(now + 2);
            Assert.Equal((2, 1, 1), (station.StorageInput.Cells[0].Quantity, station.StorageOutput.Cells[0].Quantity, fired));
        }
    }
}
