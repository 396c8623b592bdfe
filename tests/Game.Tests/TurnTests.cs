using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A turn on the tactical grid: marines found through GAME_MAIN's units, clicked with the bindings' buttons.</summary>
    public class TurnTests : GameTest
    {
        static GameController Gc { get { return GameObject.Find("GAME_MAIN").GetComponent<GameController>(); } }
        static string Select { get { return " " + (KeybindingManager.selectMoveKeybind - KeyCode.Mouse0); } }

        /// <summary>Enters a generated level; with pick, reloads its save with the first enemy on the node picked near the commander.</summary>
        void Enter(System.Func<Unit, TileNode> pick = null)
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234).Replace("GameMode 1", "GameMode 2"));
            Play("wait 2");
            if (pick == null) return;
            var node = pick(Gc.units[0][0]);
            var path = GameFile("Save.bum");
            var lines = File.ReadAllLines(path);
            lines[System.Array.IndexOf(lines, "enemyUnit 0") + 2] = "enemyMapIndex " + node.idx;
            File.WriteAllLines(path, lines);
            Start("mainMenu", "click LoadGame", "wait 3");
        }

        /// <summary>A free node the unit reaches in exactly steps moves, in a straight line if there is one.</summary>
        static TileNode Reach(Unit u, int steps)
        {
            var up = Vector3.up * 0.5f;
            return Object.FindObjectsOfType<TileNode>().Where(n => n.units.Count == 0 && n.mapnav.GetPath(u.node, n) != null && n.mapnav.GetPath(u.node, n).Length == steps + 1)
                .OrderBy(n => Physics.Linecast(u.transform.position + up, n.transform.position + up, 21)).ThenBy(n => n.name).First();
        }

        [Fact]
        public void AClickedMarineWalksToAShownNodeAndNotBeyondItsReach()
        {
            Enter();
            var marine = Gc.units[0][1];
            var screen = Play("click " + marine.name + Select, "show");
            Assert.Contains("text SelectedUnitNameText: Pvt. Ann1 \"Ace1\" Lee1", screen);
            var far = Reach(marine, 6);
            Play("click " + far.name + Select, "wait 2");
            Assert.NotEqual(far, marine.node);
            var near = Reach(marine, 3);
            Assert.True(near.IsVisible);
            Play("click " + near.name + Select, "wait 3");
            Assert.Equal(near, marine.node);
            Assert.Equal(1, marine.currMoves);
            Assert.Contains("text SelectedUnitNameText: Pvt. Ann2 \"Ace2\" Lee2", Play("click UICycleMarineButton", "show"));
        }
    }
}
