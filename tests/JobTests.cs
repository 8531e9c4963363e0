using Xunit;

namespace BrickPuzzle.Tests
{
    /// <summary>
    /// One short test a job of ../shared/JOBS.md, through the program's own start and commands.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Start_ShowsTheMenu()
        {
            using var play = new Play();
            string screen = play.Run("show");
            Assert.Contains("scene: menu", screen);
            Assert.Contains("window MainScreen", screen);
            Assert.Contains("button PlayInfinity (on)", screen);
            Assert.Contains("button OpenLevelPanel (on)", screen);
        }
    }
}
