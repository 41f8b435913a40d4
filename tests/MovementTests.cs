using System.Linq;
using com.ixvoto.gameplay.characters;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MovementTests
    {
        [Fact]
        public void RollingMovementShowsTheMovementRemainingAndCannotBeRepeated()
        {
            var game = Play.Started();
            game.Run("click movementButton", "wait 1.5");

            int rolled = int.Parse(game.Line("text rollResultText").Split(' ').Last());
            Assert.InRange(rolled, 2, 12);
            Assert.Equal($"text movementButtonTextRemaining: Movement Remaining: {rolled}", game.Line("text movementButtonTextRemaining"));

            game.Run("click movementButton", "wait 2");
            Assert.Equal($"text movementButtonTextRemaining: Movement Remaining: {rolled}", game.Line("text movementButtonTextRemaining"));
        }

        [Fact]
        public void TheHeroMovesToAnOfferedCellStepByStepAndSpendsItsSteps()
        {
            var game = Play.Started();
            game.Run("click movementButton", "wait 2");
            int rolled = Remaining(game);

            game.Run("cell 11 7", "wait 3");

            Assert.Equal("hero Barbarian 11,7 body 8", game.Line("hero Barbarian"));
            Assert.Equal(rolled - 2, Remaining(game));

            game.Run("cell 3 3", "wait 3");
            Assert.Equal("hero Barbarian 11,7 body 8", game.Line("hero Barbarian"));
        }

        [Fact]
        public void WallsMonstersAndFurnitureBlockTheWay()
        {
            var game = Play.Started();
            // The central room (x 10-15, z 7-11) is closed by walls; a goblin and the table close its corner at (10,7).
            Piece("Goblin").position = new Vector3(11, 0, 7);
            Piece("table").position = new Vector3(10, 0, 8);
            game.Run("click movementButton", "wait 2");

            string[] tiles = game.Line("tiles").Split(' ').Skip(1).ToArray();
            Assert.NotEmpty(tiles);
            Assert.All(tiles, tile => Assert.Equal(11, com.ixvoto.gameplay.RoomManager.LocationToRoom(Cell(tile))));
            Assert.DoesNotContain("11,7", tiles);
            Assert.DoesNotContain("10,8", tiles);
            Assert.DoesNotContain("10,7", tiles);
            Assert.DoesNotContain("13,8", tiles);
        }

        [Fact]
        public void AHeroBackOnTheStairwayIsAskedWhetherToLeave()
        {
            var game = Play.Started();
            Play.MovementDice(4);
            game.Run("click movementButton", "wait 2", "cell 11 8", "wait 2", "cell 12 8", "wait 1");
            Assert.Equal("text messageTitleText: Exit Dungeon?", game.Line("text messageTitleText"));

            game.Run("click messageBox.noButton", "wait 2");
            Assert.Equal("hero Barbarian 11,8 body 8", game.Line("hero Barbarian"));

            game.Run("cell 12 8", "wait 1", "click messageBox.yesButton", "wait 3");
            Assert.Null(game.Line("hero Barbarian"));
            Assert.Equal("turn Dwarf", game.Line("turn"));
            game.Run("click endTurnButton", "wait 2", "click endTurnButton", "wait 2", "click endTurnButton", "wait 2");
            Assert.Equal("turn Dwarf", game.Line("turn"));
        }

        internal static Transform Piece(string name)
        {
            return Engine.SceneObjects.First(go => go.name == name).transform;
        }

        private static int Remaining(Game game)
        {
            return int.Parse(game.Line("text movementButtonTextRemaining").Split(' ').Last());
        }

        private static Vector3Int Cell(string tile)
        {
            string[] xz = tile.Split(',');
            return new Vector3Int(int.Parse(xz[0]), 0, int.Parse(xz[1]));
        }
    }
}
