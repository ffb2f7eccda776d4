using Save.Models;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstStartCreatesAndSavesANewGameAndTheSecondContinuesIt()
        {
            Assert.Equal("Game", Scene);
            Assert.True(Data.GetBool("SaveGameIs"));
            Assert.Equal(100, Data.GetObject<PlayerJson>("Player.Data").Dublon);
            Assert.Equal("100/100", Text("Health"));

            Get<Survival.Controllers.SaveGameManager>().GetPlayer().Dublon = 7;
            Restart();

            Assert.Equal(7, Get<Survival.Controllers.SaveGameManager>().GetPlayer().Dublon);
        }
    }
}
