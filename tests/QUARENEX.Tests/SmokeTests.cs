using Xunit;

namespace QUARENEX.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void PlayedGameShowsTheHud()
        {
            TestGame.StartPlayed();
            Assert.Contains("[HUDView]", TestGame.Screen());
        }
    }
}
