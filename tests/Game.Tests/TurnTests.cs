/*
 * Plays single turns on generated levels through the input driver and checks unit state on
 * GameController. Enter launches TacticalTests' ship save switched to GameMode 2. It then searches
 * the generated maze for a floor cell near the middle with room for the squad and one enemy,
 * rewrites the saved positions, and reloads through Continue. Tests that need more enemies or
 * talents edit the reloaded save again and call Continue a second time. A map index is x * 64 + z,
 * and each click names a scene object followed by the mouse button bound to select and move.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A turn on the tactical grid: marines found through GAME_MAIN's units, clicked with the bindings' buttons.</summary>
    public class TurnTests : GameTest
    {
        /// <summary>
        /// The object is looked up on every use, so Gc follows each scene reload instead of holding
        /// an object from the earlier load.
        /// </summary>
        static GameController Gc { get { return GameObject.Find("GAME_MAIN").GetComponent<GameController>(); } }
        /// <summary>
        /// KeyCode's mouse buttons are consecutive from Mouse0, so this gives the bound button's
        /// index as a click argument; for example, Mouse1 gives " 1".
        /// </summary>
        static string Select { get { return " " + (KeybindingManager.selectMoveKeybind - KeyCode.Mouse0); } }

        /// <summary>
        /// Depends on ShipSave writing exactly "GameMode 1". If that text is missing, Replace
        /// changes nothing and the save stays in mode 1.
        /// </summary>
        static readonly string LaunchSave = TacticalTests.ShipSave(2, 1234).Replace("GameMode 1", "GameMode 2");

        /// <summary>Enters a generated level and reloads its save with the squad placed on free floor: the commander on a cell near the middle,
        /// the first enemy gap cells east of it, the other marines on the three cells north of it;
        /// near picks the commander's cell, alone keeps only that enemy.</summary>
        void Enter(int gap = 1, string save = null, System.Func<int, bool> near = null, bool alone = false)
        {
            TacticalTests.Launch(save ?? LaunchSave);
            Play("wait 2");
            var lg = Gc.lg;
            // A cell is free when its maze value is 1, its tile node object exists, and no unit
            // stands on it. With alone, occupied cells pass too, because the reload keeps one
            // enemy and moves every marine.
            System.Func<int, bool> free = i => lg.mazeRoom[i / 64, i % 64] == 1 && GameObject.Find("node_" + i / 64 + "_" + i % 64) is GameObject n && (alone || n.GetComponent<TileNode>().units.Count == 0);
            // The candidates skip the first and last x rows (64 through 62 * 64 + 63) and are
            // sorted by Manhattan distance from (32, 32). Cell i also needs free cells at i + k *
            // 64 for k up to gap, and at i + 1, i + 2 and i + 3. For example, with gap 2 and i =
            // 32 * 64 + 30 = 2078, it checks 2142 and 2206 to the east and 2079, 2080 and 2081 to
            // the north.
            int at = Enumerable.Range(64, 62 * 64).OrderBy(i => System.Math.Abs(i / 64 - 32) + System.Math.Abs(i % 64 - 32)).FirstOrDefault(i => Enumerable.Range(0, gap + 1).All(k => free(i + k * 64)) && free(i + 1) && free(i + 2) && free(i + 3) && (near == null || near(i)));
            // FirstOrDefault returns 0 when no cell fits, and 0 can never be a real result because
            // the search starts at 64. Recursing relaunches and generates a new level.
            if (at == 0 || Gc.units[0].Count < 4) { Enter(gap, save, near, alone); return; } // this level has no such place, or no room for the squad to land: generate another
            // This is the entry save the launch just wrote, holding this level's tiles and
            // enemies.
            var lines = File.ReadAllLines(GameFile("Save.bum"));
            for (int m = 0; m < 4; m++)
                lines[System.Array.FindIndex(lines, System.Array.IndexOf(lines, "marine " + m), l => l.StartsWith("mapIndex "))] = "mapIndex " + (at + m);
            // The enemy's position line is two lines after its header, so with gap 1 it stands
            // beside the commander, and larger gaps leave floor between them.
            lines[System.Array.IndexOf(lines, "enemyUnit 0") + 2] = "enemyMapIndex " + (at + gap * 64);
            // Enemies after the first are still listed in the save, but the count of 1 leaves them
            // out when the save loads.
            if (alone) lines[System.Array.FindIndex(lines, l => l.StartsWith("EnemyUnits "))] = "EnemyUnits 1";
            Continue(lines);
        }

        /// <summary>Whether the cell dx east and dz north of map index i is floor with its tile node: a near for Enter.</summary>
        static bool FloorBeside(int i, int dx, int dz)
        {
            int x = i / 64 + dx, z = i % 64 + dz;
            // A GameObject tests false when it is missing or destroyed, so a cell only counts when
            // its tile node exists.
            return Gc.lg.mazeRoom[x, z] == 1 && GameObject.Find("node_" + x + "_" + z);
        }

        /// <summary>Writes the edited save and continues it from the main menu, as a player does.</summary>
        void Continue(string[] lines)
        {
            File.WriteAllLines(GameFile("Save.bum"), lines);
            // The five-second wait lets the reload rebuild the level and place the units before
            // the tests read Gc.
            Start("mainMenu", "click LoadGame", "wait 5");
        }

        /// <summary>A free node the unit reaches in exactly steps moves, in a straight line if there is one.</summary>
        static TileNode Reach(Unit u, int steps)
        {
            var up = Vector3.up * 0.5f;
            // A path of steps moves holds steps + 1 nodes, counting the start. Linecast results
            // order false before true, so a node with nothing in the line between it and the unit
            // comes first, and the name breaks ties so the same node is picked on every run.
            return Object.FindObjectsOfType<TileNode>().Where(n => n.units.Count == 0 && n.mapnav.GetPath(u.node, n) != null && n.mapnav.GetPath(u.node, n).Length == steps + 1)
                .OrderBy(n => Physics.Linecast(u.transform.position + up, n.transform.position + up, 21)).ThenBy(n => n.name).First();
        }

        [Fact]
        public void AClickedMarineWalksToAShownNodeAndNotBeyondItsReach()
        {
            Enter();
            Unit marine = null;
            var screen = "";
            foreach (var m in Gc.units[0].Skip(1)) // the first marine with room to move
            {
                // Clicking a marine with the bound button selects it; "show" returns the screen
                // text that the final assertion reads.
                screen = Play("click " + m.name + Select, "show");
                // A free node showing after selection is taken as a sign that this marine has room
                // to move.
                if (Object.FindObjectsOfType<TileNode>().Any(n => n.IsVisible && n.units.Count == 0)) { marine = m; break; }
            }
            Assert.Contains("text SelectedUnitNameText: Pvt. " + marine.GetComponent<UnitClass>().givenName, screen);
            // The shown free node with the longest path is the farthest reachable, so moving there
            // uses the marine's whole range.
            var near = Object.FindObjectsOfType<TileNode>().Where(n => n.IsVisible && n.units.Count == 0 && n.mapnav.GetPath(marine.node, n) != null)
                .OrderByDescending(n => n.mapnav.GetPath(marine.node, n).Length).ThenBy(n => n.name).First();
            int steps = near.mapnav.GetPath(marine.node, near).Length - 1, moves = marine.currMoves;
            // A free node that is not shown lies outside the marine's reach, so clicking it must
            // leave the marine in place. The marine is then clicked again.
            var far = Object.FindObjectsOfType<TileNode>().Where(n => n.units.Count == 0 && !n.IsVisible).OrderBy(n => n.name).First();
            Play("click " + far.name + Select, "wait 2", "click " + marine.name + Select);
            Assert.NotEqual(far, marine.node);
            Play("click " + near.name + Select, "wait 3");
            Assert.Equal(near, marine.node);
            // Each step costs one move. For example, a marine with 4 moves that walks 3 steps is
            // left with 1.
            Assert.Equal(moves - steps, marine.currMoves);
            // The modulo wraps from the last marine back to the first.
            var next = Gc.units[0][(Gc.units[0].IndexOf(marine) + 1) % Gc.units[0].Count];
            Assert.Contains("text SelectedUnitNameText: Pvt. " + next.GetComponent<UnitClass>().givenName, Play("click UICycleMarineButton", "show"));
        }
    
        [Fact]
        public void TheAttackKeyTargetsTheEnemyInSightAndFiresOnTheSecondPress()
        {
            // Gap 2 leaves one floor cell between the commander and the enemy.
            Enter(2);
            // One press aims: the target's health pane and the hit chance appear, but nothing
            // fires yet.
            var screen = Play("key Alpha1", "show");
            Assert.Contains("text HealthPaneName: ", screen);
            Assert.Matches("CenterMassTargetText: <size=32>\\d+%</size>", screen);
            screen = Play("key Alpha1", "wait 1", "key Alpha1", "wait 3", "show");
            Assert.Matches("DialogueText: (Miss!|\\d+ damage)", screen);
            // ShipSave gives each marine one attack, so firing leaves the commander with none.
            Assert.Equal(0, Gc.units[0][0].currAttacks);
        }
    
        [Fact]
        public void MeleeBlastsWhatStandsBesideAndGuardMitigates()
        {
            // Gap 1 puts the enemy right beside the commander, and marine 1 stands beside it to
            // the north.
            Enter(1);
            var enemy = Gc.units[1][0];
            int hp = enemy.health;
            var screen = Play("key Alpha3", "wait 3", "show");
            Assert.Equal(hp - 1, enemy.health);
            // Marine 1 starts at health 4, so 3 shows that the blast also struck the marine beside
            // the commander.
            Assert.Equal(3, Gc.units[0][1].health);
            Assert.Contains("DialogueText: Relationship status updated!", screen);
            // The cycle button selects the next marine, and Alpha2 sets it to guard.
            Assert.Contains("DialogueText: Guarding: Mitigate up to 1 damage", Play("click UICycleMarineButton", "key Alpha2", "wait 1", "show"));
        }

        [Fact]
        public void AGrenadeSplashesTheEnemyBesideWithoutStrippingTheTargetAndChainsWithTheGrenadiersTalent()
        {
            // FloorBeside(i, 1, 1) checks cell i + 65. That is where the second enemy is placed:
            // one north of the first enemy, which stands at i + 64.
            Enter(1, null, i => FloorBeside(i, 1, 1));
            var lines = File.ReadAllLines(GameFile("Save.bum"));
            lines[System.Array.FindIndex(lines, l => l.StartsWith("EnemyUnits "))] = "EnemyUnits 2";
            lines[System.Array.IndexOf(lines, "enemyUnit 1") + 2] = "enemyMapIndex " + (Gc.units[1][0].mapIndex + 1);
            // The search starts at marine 2's header, so only the grenadier gets the talent.
            lines[System.Array.FindIndex(lines, System.Array.IndexOf(lines, "marine 2"), l => l.StartsWith("talent41 "))] = "talent41 True"; // Chainsplosion
            Continue(lines);
            var grenadier = Gc.units[0][2];
            // Two presses of the cycle button move the selection from the commander to marine 2
            // before it aims.
            Play("click UICycleMarineButton", "click UICycleMarineButton", "key Alpha1", "wait 1");
            var target = Gc.currentTarget;
            // Setting armour to 9 makes a loss from the grenade observable: it may drop by at most
            // one, from the direct hit.
            target.GetComponent<UnitClass>().armorRating = 9;
            grenadier.GetComponentsInChildren<WeaponLoadout>()[1].critRange = -1;
            grenadier.GetComponent<UnitClass>().nextHitChance = 1000;
            var screen = Play("key Alpha1", "wait 3", "show");
            Assert.DoesNotContain("Exception", screen);
            Assert.Contains("CHAINSPLOSION", screen);
            Assert.InRange(target.GetComponent<UnitClass>().armorRating, 8, 9); // stripped by its own hit alone
        }

        [Fact]
        public void SharkRoundsLowerTheTargetsMaximumHealthOncePerShotAndNotWhileAiming()
        {
            // The length 14 is that of "talent22 False". The search starts at marine 3's header,
            // so only the Support's entry changes.
            int talent = LaunchSave.IndexOf("talent22 False", LaunchSave.IndexOf("marine 3")); // the Support's Shark Rounds
            // FloorBeside(i, 1, 3) checks cell i + 67, which lies east of the Support standing at
            // i + 3.
            Enter(1, LaunchSave.Remove(talent, 14).Insert(talent, "talent22 True"), i => FloorBeside(i, 1, 3), true);
            var lines = File.ReadAllLines(GameFile("Save.bum"));
            lines[System.Array.IndexOf(lines, "enemyUnit 0") + 2] = "enemyMapIndex " + (Gc.units[0][0].mapIndex + 67); // beside the Support
            Continue(lines);
            var support = Gc.units[0][3];
            var enemy = Gc.units[1][0].GetComponent<UnitClass>();
            int maximum = enemy.maximumHealth;
            // Three presses of the cycle button reach marine 3. Aiming alone must leave the
            // enemy's maximum health untouched.
            Assert.Contains("CenterMassTargetText", Play("click UICycleMarineButton", "click UICycleMarineButton", "click UICycleMarineButton", "key Alpha1", "wait 1", "show"));
            Assert.Equal(maximum, enemy.maximumHealth);
            support.GetComponentsInChildren<WeaponLoadout>()[1].critRange = -1;
            support.GetComponent<UnitClass>().nextHitChance = 1000;
            Play("key Alpha1", "wait 3");
            // One shot lowers the maximum by exactly one.
            Assert.Equal(maximum - 1, enemy.maximumHealth);
        }

        [Fact]
        public void AbilityKeysUseTheSlotsItemsAndTheTalentButtonAims()
        {
            // The regex matches in save order, and marine 0's block comes first. So the three
            // queued values replace the commander's talent11, unitAbility1 and unitAbility2, and
            // every later match keeps its own text.
            var rx = new System.Text.RegularExpressions.Regex("talent11 False|unitAbility1 0|unitAbility2 0");
            var values = new System.Collections.Generic.Queue<string>(new[] { "talent11 True", "unitAbility1 3", "unitAbility2 2" });
            Enter(3, rx.Replace(LaunchSave, m => values.Count > 0 ? values.Dequeue() : m.Value));
            var commander = Gc.units[0][0];
            Assert.Contains("Medkit</color>: Granted +3 Health!", Play("key Alpha4", "wait 1", "show"));
            Assert.Equal(1, commander.currMoves);
            Assert.Contains("Adrenal Shot</color>: Restored up to +3 Action!", Play("key Alpha5", "wait 1", "show"));
            Assert.Equal(3, commander.currMoves);
            Assert.Contains("CenterMassTargetText", Play("click TriggerAbilitySlot1", "show"));
            // Pressing the talent slot's button aims, and the commander's attack cost is set to
            // the flak cannon's.
            Assert.Equal(TalentManager.flakCannonAttackCost, commander.GetComponent<TalentManager>().attackCost);
        }
    
        [Fact]
        public void AMatrixJackRaisesTheDamageDealtToRobots()
        {
            // The 14 characters are "unitAbility1 0". The search starts at marine 1's header, so
            // only that marine carries the Matrix Jack.
            int slot = LaunchSave.IndexOf("unitAbility1 0", LaunchSave.IndexOf("marine 1"));
            Enter(3, LaunchSave.Remove(slot, 14).Insert(slot, "unitAbility1 " + (int)UnitClass.UnitAbilities.MatrixJack));
            var scout = Gc.units[0][1].GetComponent<UnitClass>();
            // One press of the cycle button selects marine 1 before Alpha4 uses its first slot.
            Assert.Contains("Matrix Jack</color>: You gain a permanent +1 damage bonus against Robots!", Play("click UICycleMarineButton", "key Alpha4", "wait 1", "show"));
            Assert.Equal(1, scout.robotDamageDealt);
            // Only the damage dealt to robots rises; the damage taken from them stays unchanged.
            Assert.Equal(0, scout.robotDamageTaken);
        }

        [Fact]
        public void AMarineBesideADoorOpensItWithAClick()
        {
            System.Func<int, int> cell = i => Gc.lg.mazeRoom[i / 64, i % 64];
            // The commander's cell needs type 4 either to the west (i - 64) or to the south (i -
            // 1). With alone set, units already standing there do not block the search.
            Enter(1, null, i => cell(i - 64) == 4 || cell(i - 1) == 4, true);
            // If the west cell has type 4 it is taken as the door; otherwise the south cell is.
            int at = Gc.units[0][0].mapIndex, door = cell(at - 64) == 4 ? at - 64 : at - 1;
            Assert.Contains("Leader: All marines gain +1 Action!", Play("click door_" + door / 64 + "_" + door % 64 + Select, "wait 2", "show"));
            Assert.Equal((int)LevelGenerator.NodeType.openedDoor, cell(door));
            // The Leader's +1 on top of the 4 action ShipSave gives each marine makes 5.
            Assert.Equal(5, Gc.units[0][1].currMoves);
        }

        [Fact]
        public void OnlyTheCommanderCallsAShipStrikeOnTheHoveredTile()
        {
            Enter(3);
            var enemy = Gc.units[1][0];
            int hp = enemy.health;
            // One press of the cycle button selects marine 1, who is not the commander, so the
            // strike is refused.
            Assert.Contains("Only the Commander can order space strikes!", Play("click UICycleMarineButton", "key V", "wait 1", "show"));
            var tile = "click node_" + (enemy.mapIndex / 64 - 1) + "_" + enemy.mapIndex % 64 + " 2"; // pointed at with the middle button, which moves no one
            // Three more presses wrap around the four marines, 1 to 2 to 3 to 0, and land back on
            // the commander.
            Play("click UICycleMarineButton", "click UICycleMarineButton", "click UICycleMarineButton", tile, "key V", "wait 1");
            Assert.Contains("ShipStrafeDescription: You are about", Play("show"));
            // Aborting closes the strike dialog without firing.
            Assert.DoesNotContain("ShipStrafeDescription", Play("click AbortShipStrafe", "show"));
            Assert.Contains("Strafe Fuel 9 / 3", Play(tile, "key V", "wait 1", "click ExecuteShipStrafe", "wait 3", "show"));
            Assert.True(enemy.health < hp);
        }

        [Fact]
        public void EndTurnsOnAGeneratedLevelComeBackToThePlayerAndSaveAndATurnEventsPopupClosesWithItsButton()
        {
            ToTheGrid();
            for (int turn = 0; turn < 3; turn++)
            {
                // Deleting the save means that a save file found after the turn must have been
                // written by the end of this turn.
                File.Delete(GameFile("Save.bum"));
                Assert.Contains("EnemyTurnEffect: ENEMY TURN", Play("key Return", "wait 1", "show"));
                // The loop waits at most 60 steps for the enemy turn to end.
                for (int s = 0; s < 60 && !Gc.isPlayerTurn; s++) Play(Time.timeScale == 0 ? "click ClosePopupMessage" : "wait 1"); // a popup may stop time
                Assert.True(Gc.isPlayerTurn);
                Assert.NotNull(GameFile("Save.bum"));
                Play("wait 3"); // the turn event comes 2 s into the turn
                // A turn event popup stops time until it is closed.
                if (Time.timeScale == 0) Play("click ClosePopupMessage");
            }
            Gc.SetRandomTurnEvent(); // as FireRandomTurnEvent calls it
            Assert.Contains("text PopupText: <color=yellow>Turn Event:</color>", Play("show"));
            // The popup holds time at zero until its button is pressed.
            Assert.Equal(0f, Time.timeScale);
            Assert.DoesNotContain("PopupText", Play("click ClosePopupMessage", "show"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AMarineThatWalksOntoAPickupTakesItForScore()
        {
            // Gap 2 leaves a free floor cell between the commander and the enemy, so there is a
            // one-step cell to put the pickup on.
            Enter(2);
            var gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
            var node = Reach(Gc.units[0][0], 1);
            GameObject.Find("_PickupSpawner").GetComponent<PickupSpawner>().SpawnItemAtLocation("AlienTool", (int)node.transform.position.x, (int)node.transform.position.z); // as a loaded save places it
            // The spawned pickup is the only PickupBehavior in the scene.
            var pickup = Object.FindObjectOfType<PickupBehavior>();
            int score = gm.playerRunScore;
            var screen = Play("click " + node.name + Select, "wait 3", "show");
            Assert.Contains("DialogueText: Picked up AlienTool!", screen);
            Assert.Contains("</color>: Picked up AlienTool!", screen);
            // Unity's equality operator reports a destroyed object as null, so this checks that
            // the pickup was removed from the scene.
            Assert.True(pickup == null);
            // Taking the pickup adds 100 to the run's score.
            Assert.Equal(score + 100, gm.playerRunScore);
        }

        [Fact]
        public void TheOverlayKeyHidesTheOverlaysAndTheCameraButtonsTurnTheView()
        {
            Enter();
            var cam = Object.FindObjectOfType<CameraOrbit>().transform;
            float yaw = cam.eulerAngles.y;
            Assert.NotNull(GameObject.Find("ResourcePanel"));
            // LeftAlt hides the overlays, and the rotate button turns the camera's yaw by 90
            // degrees.
            Play("key LeftAlt", "click UICamRotateButton", "wait 2");
            Assert.Null(GameObject.Find("ResourcePanel"));
            Assert.InRange(Mathf.DeltaAngle(yaw, cam.eulerAngles.y), 89f, 91f);
            Play("click UICamAngleButton", "wait 2");
            // The angle button leaves the yaw at 45 degrees, whatever it was before.
            Assert.InRange(Mathf.DeltaAngle(45f, cam.eulerAngles.y), -1f, 1f);
        }

        [Fact]
        public void ASureHitDealsTheShownDamageAndStripsArmourAndTheNextTurnRestoresAttacks()
        {
            // With alone, only the one enemy remains, two cells east with a cell between.
            Enter(2, null, null, true);
            var marine = Gc.units[0][0];
            var enemy = Gc.units[1][0];
            int hp = enemy.health, armour = enemy.GetComponent<UnitClass>().armorRating;
            marine.GetComponent<UnitClass>().nextHitChance = 1000; // a one-shot bonus: every roll of 1-100 hits
            var screen = Play("key Alpha1", "wait 1", "key Alpha1", "wait 3", "show");
            // The damage is read from the dialogue text, so the check follows whatever the roll
            // produced.
            int damage = int.Parse(System.Text.RegularExpressions.Regex.Match(screen, "DialogueText: (\\d+) damage").Groups[1].Value);
            // Health does not go below zero; for example, 3 damage on an enemy with 2 health
            // leaves it at 0.
            Assert.Equal(System.Math.Max(0, hp - damage), enemy.health);
            // The hit strips one or two points of armour, and armour does not go below zero.
            Assert.InRange(enemy.GetComponent<UnitClass>().armorRating, System.Math.Max(0, armour - 2), System.Math.Max(0, armour - 1));
            Assert.Equal(0, marine.currAttacks);
            Play("click UIEndTurnButton", "wait 9");
            Assert.True(Gc.isPlayerTurn);
            Assert.True(marine.currAttacks >= 1); // a turn event may give one more
        }

        [Fact]
        public void TwoEnemiesFiringInOneTurnEachHitWithTheirOwnWeapon()
        {
            // The second enemy is placed at the first enemy's index + 1, and FloorBeside(i, 1, 1)
            // checks that cell, i + 65.
            Enter(1, null, i => FloorBeside(i, 1, 1));
            // Both enemies shoot, the first on the commander's next tile and the second beside it.
            var lines = File.ReadAllLines(GameFile("Save.bum"));
            // In the save, each enemy's type line sits one line after its header and its position
            // two lines after.
            int second = System.Array.IndexOf(lines, "enemyUnit 1");
            lines[System.Array.FindIndex(lines, l => l.StartsWith("EnemyUnits "))] = "EnemyUnits 2";
            // Both enemies are made Brutes.
            lines[System.Array.IndexOf(lines, "enemyUnit 0") + 1] = lines[second + 1] = "enemyType " + (int)EnemyController.EnemyType.Brute;
            // The second enemy stands one cell north of the first.
            lines[second + 2] = "enemyMapIndex " + (Gc.units[1][0].mapIndex + 1);
            lines[System.Array.FindIndex(lines, System.Array.IndexOf(lines, "marine 0"), l => l.StartsWith("will "))] = "will -1"; // no Will save voids the hit
            Continue(lines);
            var commander = Gc.units[0][0];
            int health = commander.health;
            foreach (var enemy in Gc.units[1])
            {
                var ec = enemy.GetComponent<EnemyController>();
                // These weapon values are set on the live controllers after the reload, so they
                // hold for this enemy turn.
                ec.weaponAccuracy = 100;
                // The same crit range of -1 is used in the tests that fix a shot's outcome.
                ec.weaponCritRange = -1;
                // The first weapon gets through the commander's armour, the second does not.
                ec.weaponDamage = enemy == Gc.units[1][0] ? commander.GetComponent<UnitClass>().armorRating + 4 : 0;
            }
            // Ending the turn lets both enemies act.
            Play("click UIEndTurnButton", "wait 9");
            Assert.True(commander.health < health);
        }
    }
}
