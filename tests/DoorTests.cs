using UnityEngine;
using Xunit;

namespace Tests
{
    public class DoorTests
    {
        [Fact]
        public void TheHeroOpensADoorBesideItButNotOneAfar()
        {
            var game = Play.Started();
            game.Run("click movementButton", "wait 2", "click door11", "wait 2");
            Assert.Equal("door door11 13,6.5 closed", game.Line("door door11"));

            game.Run("cell 13 7", "wait 3", "click door11", "wait 2");

            Assert.Equal("door door11 13,6.5 open", game.Line("door door11"));
            Assert.Contains("13,6", game.Line("tiles").Split(' '));
        }

        [Fact]
        public void ARoomsPiecesShowOnlyOnceAHeroSeesIntoTheRoom()
        {
            var game = Play.Started();
            Play.MovementDice(4);
            Assert.Null(game.Line("monster Fimir"));
            Assert.Null(game.Line("furniture chest"));

            // Through the open door of the central room, then the door of the Fimir's room.
            game.Run("click movementButton", "wait 2", "cell 13 7", "wait 3", "click door11", "wait 2", "cell 14 6", "wait 3");
            Assert.Null(game.Line("monster Fimir"));
            game.Run("click door6", "wait 3");

            Assert.Equal("monster Fimir 15,3 body 2", game.Line("monster Fimir"));
            Assert.Equal("furniture chest 17,1", game.Line("furniture chest"));
            game.Run("hover chest");
            Assert.Equal("furniture chest 17,1 faded", game.Line("furniture chest"));
        }

        [Fact]
        public void ASearchFindsTheSecretDoorOfTheRoomAndTheHeroWalksThroughIt()
        {
            var game = Play.Started();
            Play.MovementDice(4);
            Assert.Null(game.Line("door secretDoor"));
            game.Run("click searchForSecretDoorsButton", "wait 2");
            Assert.Equal("door secretDoor 9.5,10 closed", game.Line("door secretDoor"));

            game.Run("click movementButton", "wait 2", "cell 10 10", "wait 4", "click secretDoor", "wait 2", "cell 9 10", "wait 2");
            Assert.Equal("hero Barbarian 9,10 body 8", game.Line("hero Barbarian"));
        }

        [Fact]
        public void NoSearchForSecretDoorsWithAMonsterInTheRoom()
        {
            var game = Play.Started();
            MovementTests.Piece("Goblin").position = new Vector3(15, 0, 7);
            game.Run("click endTurnButton", "wait 2");

            Assert.Equal("button searchForSecretDoorsButton: off", game.Line("button searchForSecretDoorsButton"));
            game.Run("click searchForSecretDoorsButton", "wait 2");
            Assert.Null(game.Line("door secretDoor"));
        }
    }
}
