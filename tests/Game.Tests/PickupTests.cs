using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The item pickups that a level's save holds.</summary>
    public class PickupTests : GameTest
    {
        // A fixed start keeps the levels the same from run to run (see MissionEndTests).
        public PickupTests() { UnityEngine.Random.InitState(1); }

        /// <summary>The save's pickups, each as its ItemName, ItemX and ItemZ lines.</summary>
        string[] Pickups()
        {
            var lines = Save().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            int at = lines.FindIndex(l => l.StartsWith("ItemPickups "));
            return Enumerable.Range(0, int.Parse(lines[at].Substring(12))).Select(i => string.Join(" ", lines.Skip(at + 1 + 3 * i).Take(3))).ToArray();
        }

        [Fact]
        public void TheNextLevelsSaveHoldsOnlyItsOwnPickups()
        {
            ToTheGrid();
            Play("key BackQuote", "type playerwin", "key Return", "key BackQuote", "wait 3");
            var first = Pickups();
            Play("click CloseMissionDebriefingScreen", "wait 8", "key Escape", "click MenuSaveGame");
            var second = Pickups();
            Assert.Equal(12, first.Length);
            Assert.Equal(12, second.Length);
            Assert.Empty(second.Intersect(first));
        }
    }
}
