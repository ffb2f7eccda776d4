/*
 * Checks raft building both through host commands and by calling Builder, BuilderPreviewManager
 * and Coordinates directly. Built pieces are read back from the scene's BoxColliders as sorted
 * "name x,y,z" strings, and Put places pieces on a Builder made over a fresh data service, apart
 * from the running scene. The mapping these tests bear out is grid x = 2·world x + 15, grid y =
 * 2·world z + 15 and grid z = world height, so cell 15,15,0 is the world origin.
 */
using System.Linq;
using Construct;
using Construct.Model;
using Containers.Controllers;
using Survival.Installers;
using Survival.Models;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BuildingTests : GameTest
    {
        private static readonly Constructions Pieces = SurvivalInstaller.Data<Constructions>("Constructions");

        private static string[] Raft => Object.FindObjectsOfType<BoxCollider>().Where(x => Pieces.Find(x.name) != null)
            .Select(x => (x.name, grid: new Coordinates().ToGrid(x.transform.position)))
            .Select(x => $"{x.name} {x.grid.X},{x.grid.Y},{x.grid.Z}").OrderBy(s => s).ToArray();
        private static bool Shown(string name) => GameObject.Find(name) != null;

        private static Section Put(Builder builder, string uid, int x, int y, int z)
        {
            var piece = Pieces.Find(uid);
            // The Uid joins name and coordinates, so "ThatchFoundation" at 17,15,0 becomes
            // "ThatchFoundation17150", and the position inverts the grid mapping: (17-15)/2 = 1 on
            // x, height 0, (15-15)/2 = 0 on z.
            return builder.Create(new Section { Uid = uid + x + y + z, Element = uid, X = x, Y = y, Z = z, Position = new Vector3((x - 15) / 2f, z, (y - 15) / 2f), Orientation = piece.Placement }, piece);
        }

        [Fact]
        public void ANewGameHasTheThatchRaftAndOnlyTheVeryFirstLaunchTheBarrierInItsCentre()
        {
            Assert.Equal(new[] { "ColliderBarrier 16,16,0", "ThatchFoundation 15,15,0", "ThatchFoundation 15,17,0", "ThatchFoundation 17,15,0", "ThatchFoundation 17,17,0" }, Raft);
            Assert.True(Shown("ColliderBarrier"));

            Get<PlayerStatus>().Health.SetValue(0);
            Get<PlayerStatus>().Thirst.SetValue(0);
            Run("frames 1", "click Next", "click NewGame", "frames 60", "click Box0", "frames 30", "click Restart", "frames 30");

            Assert.DoesNotContain(Raft, s => s.StartsWith("ColliderBarrier"));
            Assert.False(Shown("ColliderBarrier"));
            Assert.Equal(4, Raft.Length);
        }

        [Fact]
        public void WithAPieceAndTheHammerThePreviewFollowsTheLookAndActionBuildsWhereItWasRightAndTheRaftIsSaved()
        {
            // Belt2 holds the build activity (see the icon order in HudTests); looking straight
            // ahead puts the preview at (0,0,2.5), where the piece shows as Wrong.
            Run("click Belt2", "frames 1");
            Assert.True(Shown("Wrong"));
            Assert.Equal(new Vector3(0, 0, 2.5f), GameObject.Find("BuilderPreview").transform.position);

            // Holding the look touchpad for 36 frames turns the view until the hit is (0,0,-3),
            // which is cell 15,9,0: x = 2·0+15 = 15, y = 2·(-3)+15 = 9.
            Run("press LookTouchpad", "frames 36", "release LookTouchpad", "frames 1");
            Assert.True(Shown("Right"));
            Assert.Equal(new Vector3(0, 0, -3), GameObject.Find("BuilderPreview").transform.position);

            Run("press Action", "release Action");
            Assert.Contains("ThatchFoundation 15,9,0", Raft);
            Assert.Equal(1, Get<StackContainer>().Count(new ThingType("ThatchFoundation")));

            Restart();
            Assert.Contains("ThatchFoundation 15,9,0", Raft);
        }

        [Fact]
        public void WithoutTheHammerNoPreviewShowsAndActionBuildsNothing()
        {
            // Without a Hammer the build slot does nothing: no preview appears and the raft keeps
            // its five starting colliders.
            Get<StackContainer>().Remove(new ThingType("Hammer"));
            Run("click Belt2", "frames 1", "press Action", "release Action");
            Assert.False(Shown("BuilderPreview"));
            Assert.Equal(5, Raft.Length);
        }

        [Fact]
        public void ThePreviewHidesOutsideTheDistanceAndIsWrongOnATakenPlaceOrTheWrongCellOrWithoutSupport()
        {
            var preview = Get<BuilderPreviewManager>();
            var player = new Vector3(0, 1, 0);
            var floor = Pieces.Find("ThatchFoundation");
            var wall = Pieces.Find("ThatchWall");

            // Show refuses hits too near to or too far from the player, here 0.1 and about 4.6
            // (√(1² + 4.5²)) away; with nothing shown, Accept builds nothing.
            Assert.False(preview.Show(player, new Vector3(0, 1, 0.1f), floor));
            Assert.False(Shown("BuilderPreview"));
            Assert.False(preview.Show(player, new Vector3(0, 0, 4.5f), floor));
            Assert.False(preview.Accept());

            // By the same mapping, (0,0,0) is cell 15,15,0, already a foundation, and (0.5,0,-1)
            // is cell 16,13,0, a wall cell where a floor does not go and a wall has no foundation
            // beside it.
            foreach (var (hit, piece) in new[] { (Vector3.zero, floor), (new Vector3(0.5f, 0, -1), floor), (new Vector3(0.5f, 0, -1), wall) })
            {
                Assert.True(preview.Show(player, hit, piece));
                Assert.True(Shown("Wrong"));
                Assert.False(preview.Accept());
            }

            // (0.6,0.2,0.1) rounds to cell 16,15,0, between the foundations at 15,15 and 17,15, so
            // the wall is Right and builds once; a second Accept on the same preview gives false.
            Assert.True(preview.Show(player, new Vector3(0.6f, 0.2f, 0.1f), wall));
            Assert.True(Shown("Right"));
            Assert.True(preview.Accept());
            Assert.Contains("ThatchWall 16,15,0", Raft);
            Assert.False(preview.Accept());
            Assert.Null(Get<Builder>().Create(floor, Air.Ground, new Vector3(1, 0, 1), Quaternion.identity));
        }

        [Fact]
        public void WallsCentrePiecesAndUpperFloorsNeedSupport()
        {
            var builder = new Builder(Data, Pieces, new Coordinates());
            bool Supported(string uid, int x, int y, int z) => builder.HasSupport(Pieces.Find(uid).GetSection(new Location(x, y, z), 0), Pieces.Find(uid).SectionType);
            // With one foundation at 15,15,0, a ground-level wall beside it is supported, one far
            // away or one level up is not; the barrier needs a foundation under it, and a level-1
            // floor needs something below.
            Put(builder, "ThatchFoundation", 15, 15, 0);

            Assert.True(Supported("ThatchWall", 16, 15, 0));
            Assert.False(Supported("ThatchWall", 18, 17, 0));
            Assert.False(Supported("ThatchWall", 16, 15, 1));
            Assert.True(Supported("ColliderBarrier", 15, 15, 0));
            Assert.False(Supported("ColliderBarrier", 17, 15, 0));
            Assert.False(Supported("ThatchFoundation", 15, 15, 1));

            // The wall then carries a wall above it and a level-1 floor beside it at 17,15,1, but
            // not one at 17,17,1.
            Put(builder, "ThatchWall", 16, 15, 0);
            Assert.True(Supported("ThatchWall", 16, 15, 1));
            Assert.True(Supported("ThatchFoundation", 17, 15, 1));
            Assert.False(Supported("ThatchFoundation", 17, 17, 1));
        }

        [Fact]
        public void OddCellsArePlatformsTheCellsBetweenAreWallsAndWallsAcrossXAreTurned()
        {
            var grid = new Coordinates();
            // ToPosition snaps to a cell: 2·1.2+15 = 17.4 and 2·(-0.6)+15 = 13.8 land on cell
            // 17,14; both coordinates odd make a platform, exactly one odd a wall.
            var cell = grid.ToGrid(grid.ToPosition(new Vector3(1.2f, 0.3f, -0.6f)));
            Assert.Equal((17, 14, 0), (cell.X, cell.Y, cell.Z));
            Assert.Equal(new[] { false, true, true, false }, new[] { grid.IsPlatform(cell), grid.IsWall(cell), grid.IsWall(new Location(16, 15, 0)), grid.IsWall(new Location(16, 16, 0)) });
            Assert.True(grid.IsPlatform(new Location(15, 17, 0)));
            // A wall with even x and odd y, such as 16,15, is turned 90 degrees about y; 17,14
            // stays at 0.
            Assert.Equal(90, grid.Orientation(new Location(16, 15, 0)).eulerAngles.y, 3);
            Assert.Equal(0, grid.Orientation(cell).eulerAngles.y, 3);
        }

        [Fact]
        public void TheFreeSpotIsAFoundationWithoutACentrePieceOrZeroWhenThereIsNone()
        {
            var builder = new Builder(Data, Pieces, new Coordinates());
            Put(builder, "ThatchFoundation", 15, 15, 0);
            Put(builder, "ColliderBarrier", 15, 15, 0);
            Put(builder, "ThatchFoundation", 17, 15, 0);
            // The foundation at 17,15,0 has no barrier yet, so its position (1,0,0) is given; once
            // both foundations carry one, the result is Vector3.zero.
            Assert.Equal(new Vector3(1, 0, 0), builder.GetFreeSectionAir(Air.Ground, Air.Center));

            Put(builder, "ColliderBarrier", 17, 15, 0);
            Assert.Equal(Vector3.zero, builder.GetFreeSectionAir(Air.Ground, Air.Center));
        }
    }
}
