/*
 * Runs the side scenes through key, click and wait commands. The tests read object positions,
 * camera rotations and the effect manager's pools directly. Most of them end by asserting that the
 * engine loop recorded no exceptions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The side modes: corridor shooter, first-person demo, FX bench, planet view, screenshots.</summary>
    public class SideTests : GameTest
    {
        /// <summary>
        /// Joins one command several times with newlines, e.g. Repeat("key W", 3) gives three
        /// lines.
        /// </summary>
        static string Repeat(string command, int times) { return string.Join("\n", Enumerable.Repeat(command, times)); }

        /// <summary>
        /// Sends each line in its own Play call, so every repeated key press is a separate step.
        /// </summary>
        void Run(string lines) { foreach (var c in lines.Split('\n')) Play(c); }

        [Fact]
        public void CorridorWalksFiresAndOpensTheDoorWithE()
        {
            // The first E press comes before the player reaches the door, so no door text shows.
            // Twelve W presses then move the player past z 0.6, where the open prompt appears.
            var screen = Start("mainMenu", "click NewCommando", "wait 1.1", "key E", "show");
            Assert.Contains("scene: corridorShooter", screen);
            Assert.DoesNotContain("text Door", screen);
            Run(Repeat("key W", 12));
            Assert.True(GameObject.Find("Player").transform.position.z > 0.6f);
            Assert.Contains("text DoorStatus: Open door (E)", Play("show"));
            // Clicking the player fires, and the muzzle flash must exist 0.35 seconds later.
            Play("wait 1", "click Player", "wait 0.35");
            Assert.NotNull(GameObject.Find("muzzleflash_04"));
            Assert.DoesNotContain("text Door", Play("wait 1", "key E", "wait 2", "show"));
            // Pressing E at the door removes its prompt and drops the door below y 0.
            Assert.True(GameObject.Find("Door").transform.position.y < 0f);
            Play("click Door 1");
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void CorridorTalksToTheNpcWithE()
        {
            Start("corridorShooter", "wait 1.1");
            // Sixteen D presses bring the player to the NPC's talk prompt.
            Run(Repeat("key D", 16));
            Assert.Contains("text NpcDialogueStatus: Talk (E)", Play("show"));
            Assert.Contains("text NpcDialogueBox:", Play("key E", "show"));
        }

        [Fact]
        public void FpsDemoFromTheConsoleFiresAndRecoils()
        {
            var screen = Start("mainMenu", "key BackQuote", "type fpsdemo", "key Return", "wait 1", "show");
            Assert.Contains("scene: firstPersonShooter", screen);
            var cam = GameObject.Find("FirstPersonCharacter").transform;
            var fx = Object.FindObjectOfType<FXManager>();
            // Each of three shots pitches the camera upward, to an x Euler angle between 300 and
            // 355 degrees, and takes a light from the pool. After 1.5 seconds the camera must be
            // within one degree of its rest rotation.
            for (int shot = 0; shot < 3; shot++)
            {
                Play("click Target", "wait 0.1");
                Assert.InRange(cam.localRotation.eulerAngles.x, 300f, 355f);
                Assert.Contains(fx.lightPool, l => !l.isAvailable);
                Play("wait 1.5");
                Assert.True(Quaternion.Angle(cam.localRotation, Quaternion.identity) < 1f);
            }
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void FxBenchFiresWithSpaceAndTheMouseButtons()
        {
            Start("firstPersonShooter", "key Space");
            var fx = Object.FindObjectOfType<FXManager>();
            // Space fires at once and takes a pooled light. The two numbered clicks leave exactly
            // one fire object, and a plain click places the explosion at the target.
            Assert.Contains(fx.lightPool, l => !l.isAvailable);
            Play("click Target 1", "click Target 2");
            Assert.Single(fx.fireObjects);
            Play("click Target");
            Assert.Equal(GameObject.Find("Target").transform.position, fx.explosionTransform.position);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PlanetViewFliesToPlanetsAndLaunchesCapsules()
        {
            var screen = Start("universeView", "key Alpha1", "wait 2", "show");
            Assert.Contains("text MandrakeMoonViewLabelSmall:", screen);
            Assert.DoesNotContain("text ScredMinorViewLabel:", screen);
            var cam = GameObject.Find("PlanetCamera").transform;
            // Alpha1 flies the camera to 15 units in front of Mandrake Moon along -z and shows
            // only its label. Alpha2 then moves it to 25 units from Scred Minor.
            Assert.True(Vector3.Distance(cam.position - GameObject.Find("MandrakeMoon").transform.position, new Vector3(0f, 0f, -15f)) < 0.1f);
            Play("key Alpha2", "wait 2");
            Assert.True(Vector3.Distance(cam.position - GameObject.Find("ScredMinor").transform.position, new Vector3(0f, 0f, -25f)) < 0.1f);
            Play("key Space");
            // Space launches four capsules and spawns a detonator clone.
            Assert.Equal(4, Object.FindObjectsOfType<CapsuleLaunch>().Length);
            Assert.NotNull(GameObject.Find("currentDetonator(Clone)"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void F12WritesAScreenshot()
        {
            Start("mainMenu", "key F12");
            // After F12, GameFile must return a value for the screenshot pattern.
            Assert.NotNull(GameFile("Screenshot-*.png"));
        }
    }
}
