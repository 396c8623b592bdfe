/*
 * Builds a playable level scene from a square integer grid of NodeType values (64 by 64 here),
 * where grid cell (i, j) becomes world position (i, 0, j). GenerateLevel is the entry point. It
 * picks a themed prefab set through SetLevelLayoutType, then gets the grid from a DungeonGenerator
 * or from its arguments, and seeds UnityEngine.Random. It then instantiates nav nodes, floors,
 * shaped walls, doors, black cubes and flattened destroyed walls for each cell, scatters clutter,
 * merges meshes, links the nav map and hands door state to the fog-of-war system. mazeRoom,
 * mazeDimension, clutterObjects and the active prefab fields are shared by every helper. The
 * neighbour helpers read i±1 and j±1 with no bounds check, so callers keep to interior cells.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class LevelGenerator : MonoBehaviour {
    /// <summary>
    /// mazeRoom stores these members cast to int (space 0 through destroyed 6), so the member order
    /// fixes what every stored grid value means, including grids passed in as oldMazeRoom or handed
    /// to SetMazeRoom.
    /// </summary>
    [Serializable]
    public enum NodeType {
        space,
        floor,
        wall,
        openedDoor,
        closedDoor,
        blackSpace,
		destroyed
    }

	/// <summary>
	/// currentLevelType and the levelType arguments carry these members as ints; -1 is also
	/// accepted and treated as humanShipInterior by SetLevelLayoutType and GenerateLevel.
	/// </summary>
	[Serializable]
	public enum LevelType {
		humanShipInterior,
		alienTempleRuins,
		alienShipInterior,
		robotShipInterior,
		robotPlanet,
		firePlanet,
		icePlanet
	}
	
	/// <summary>
	/// Receives one node per non-space cell through nodesCache; GenerateLevel later reads it by
	/// index, unlinks clutter cells, prunes unlinked nodes and calls LinkNodes.
	/// </summary>
	public MapNav map;

	/// <summary>
	/// Instantiated once per non-space cell; the code reads a TileNode and a Collider from each
	/// instance, so the prefab needs both components.
	/// </summary>
	public GameObject nodePrefab;
	
	/// <summary>
	/// Reassigned from the "_DungeonGeneratorObject" scene object on each GenerateLevel run, and a
	/// new DungeonGenerator component is added to it every time.
	/// </summary>
	public GameObject dungeonGeneratorObject;

	/// <summary>
	/// Instantiated for blackSpace cells, raised one unit above the tile position.
	/// </summary>
	public GameObject blackCube;

	public GameObject destroyedTilePrefab;


	/// <summary>
	/// The active prefab set. The SetLevelTo* methods overwrite these fields with one theme's
	/// prefabs, so any Inspector values are replaced as soon as SetLevelLayoutType matches a theme.
	/// Generation instantiates only from these fields.
	/// </summary>
	public GameObject floorTile1;
	public GameObject floorTile2;
	public GameObject floorTile3;
	public GameObject floorTileGrating;
	public GameObject floorTileGratingBurst;
	public GameObject wallTile;
	public GameObject alcoveWallTile;
	public GameObject alcoveBackWallTile;
	public GameObject terminalBlueScrolling;
	public GameObject wallFloorTile;
	public GameObject pillarTile;
	public GameObject doorTile;
	public GameObject doorFloorTile;
	public GameObject EndcapWallTile;
	public GameObject PortholeWallTile;
	public GameObject corner1WallTile;
	public GameObject corner2WallTile;
	public GameObject pillarWallTile;
	public GameObject[] environmentClutterPrefabs;
	/// <summary>
	/// Every clutter instance placed by GenerateLevel is added here. TileNearClutterObjects and
	/// TileIsClearOfClutter search this list by position.
	/// </summary>
	private List<GameObject> clutterObjects = new List<GameObject>();


	/// <summary>
	/// Each theme block below holds the same eighteen prefab slots plus a clutter array, in the
	/// same order as the active set above; its SetLevelTo* method copies it slot for slot.
	/// </summary>
	public GameObject humanSteampunkNonPatinaFloorTile1;
	public GameObject humanSteampunkNonPatinaFloorTile2;
	public GameObject humanSteampunkNonPatinaFloorTile3;
	public GameObject humanSteampunkNonPatinaFloorTileGrating;
	public GameObject humanSteampunkNonPatinaFloorTileGratingBurst;
	public GameObject humanSteampunkNonPatinaWallTile;
	public GameObject humanSteampunkNonPatinaAlCoveWallTile;
	public GameObject humanSteampunkNonPatinaAlcoveBackWallTile;
	public GameObject humanSteampunkNonPatinaTerminalBlueScrolling;
	public GameObject humanSteampunkNonPatinaWallFloorTile;
	public GameObject humanSteampunkNonPatinaPillarTile;
	public GameObject humanSteampunkNonPatinaDoorTile;
	public GameObject humanSteampunkNonPatinaDoorFloorTile;
	public GameObject humanSteampunkNonPatinaEndcapWallTile;
	public GameObject humanSteampunkNonPatinaPortholeWallTile;
	public GameObject humanSteampunkNonPatinaCorner1WallTile;
	public GameObject humanSteampunkNonPatinaCorner2WallTile;
	public GameObject humanSteampunkNonPatinaPillarWallTile;
	public GameObject[] humanShipInteriorEnvironmentClutterPrefabs;

	public GameObject alienTempleRuinsFloorTile1;
	public GameObject alienTempleRuinsFloorTile2;
	public GameObject alienTempleRuinsFloorTile3;
	public GameObject alienTempleRuinsFloorTileGrating;
	public GameObject alienTempleRuinsFloorTileGratingBurst;
	public GameObject alienTempleRuinsWallTile;
	public GameObject alienTempleRuinsAlCoveWallTile;
	public GameObject alienTempleRuinsAlcoveBackWallTile;
	public GameObject alienTempleRuinsTerminalBlueScrolling;
	public GameObject alienTempleRuinsWallFloorTile;
	public GameObject alienTempleRuinsPillarTile;
	public GameObject alienTempleRuinsDoorTile;
	public GameObject alienTempleRuinsDoorFloorTile;
	public GameObject alienTempleRuinsEndcapWallTile;
	public GameObject alienTempleRuinsPortholeWallTile;
	public GameObject alienTempleRuinsCorner1WallTile;
	public GameObject alienTempleRuinsCorner2WallTile;
	public GameObject alienTempleRuinsPillarWallTile;
	public GameObject[] alienTempleRuinsEnvironmentClutterPrefabs;

	public GameObject alienShipInteriorFloorTile1;
	public GameObject alienShipInteriorFloorTile2;
	public GameObject alienShipInteriorFloorTile3;
	public GameObject alienShipInteriorFloorTileGrating;
	public GameObject alienShipInteriorFloorTileGratingBurst;
	public GameObject alienShipInteriorWallTile;
	public GameObject alienShipInteriorAlCoveWallTile;
	public GameObject alienShipInteriorAlcoveBackWallTile;
	public GameObject alienShipInteriorTerminalBlueScrolling;
	public GameObject alienShipInteriorWallFloorTile;
	public GameObject alienShipInteriorPillarTile;
	public GameObject alienShipInteriorDoorTile;
	public GameObject alienShipInteriorDoorFloorTile;
	public GameObject alienShipInteriorEndcapWallTile;
	public GameObject alienShipInteriorPortholeWallTile;
	public GameObject alienShipInteriorCorner1WallTile;
	public GameObject alienShipInteriorCorner2WallTile;
	public GameObject alienShipInteriorPillarWallTile;
	public GameObject[] alienShipInteriorEnvironmentClutterPrefabs;

	public GameObject robotShipInteriorFloorTile1;
	public GameObject robotShipInteriorFloorTile2;
	public GameObject robotShipInteriorFloorTile3;
	public GameObject robotShipInteriorFloorTileGrating;
	public GameObject robotShipInteriorFloorTileGratingBurst;
	public GameObject robotShipInteriorWallTile;
	public GameObject robotShipInteriorAlCoveWallTile;
	public GameObject robotShipInteriorAlcoveBackWallTile;
	public GameObject robotShipInteriorTerminalBlueScrolling;
	public GameObject robotShipInteriorWallFloorTile;
	public GameObject robotShipInteriorPillarTile;
	public GameObject robotShipInteriorDoorTile;
	public GameObject robotShipInteriorDoorFloorTile;
	public GameObject robotShipInteriorEndcapWallTile;
	public GameObject robotShipInteriorPortholeWallTile;
	public GameObject robotShipInteriorCorner1WallTile;
	public GameObject robotShipInteriorCorner2WallTile;
	public GameObject robotShipInteriorPillarWallTile;
	public GameObject[] robotShipInteriorEnvironmentClutterPrefabs;

	public GameObject robotPlanetInteriorFloorTile1;
	public GameObject robotPlanetInteriorFloorTile2;
	public GameObject robotPlanetInteriorFloorTile3;
	public GameObject robotPlanetInteriorFloorTileGrating;
	public GameObject robotPlanetInteriorFloorTileGratingBurst;
	public GameObject robotPlanetInteriorWallTile;
	public GameObject robotPlanetInteriorAlCoveWallTile;
	public GameObject robotPlanetInteriorAlcoveBackWallTile;
	public GameObject robotPlanetInteriorTerminalBlueScrolling;
	public GameObject robotPlanetInteriorWallFloorTile;
	public GameObject robotPlanetInteriorPillarTile;
	public GameObject robotPlanetInteriorDoorTile;
	public GameObject robotPlanetInteriorDoorFloorTile;
	public GameObject robotPlanetInteriorEndcapWallTile;
	public GameObject robotPlanetInteriorPortholeWallTile;
	public GameObject robotPlanetInteriorCorner1WallTile;
	public GameObject robotPlanetInteriorCorner2WallTile;
	public GameObject robotPlanetInteriorPillarWallTile;
	public GameObject[] robotPlanetInteriorEnvironmentClutterPrefabs;

	public GameObject firePlanetInteriorFloorTile1;
	public GameObject firePlanetInteriorFloorTile2;
	public GameObject firePlanetInteriorFloorTile3;
	public GameObject firePlanetInteriorFloorTileGrating;
	public GameObject firePlanetInteriorFloorTileGratingBurst;
	public GameObject firePlanetInteriorWallTile;
	public GameObject firePlanetInteriorAlCoveWallTile;
	public GameObject firePlanetInteriorAlcoveBackWallTile;
	public GameObject firePlanetInteriorTerminalBlueScrolling;
	public GameObject firePlanetInteriorWallFloorTile;
	public GameObject firePlanetInteriorPillarTile;
	public GameObject firePlanetInteriorDoorTile;
	public GameObject firePlanetInteriorDoorFloorTile;
	public GameObject firePlanetInteriorEndcapWallTile;
	public GameObject firePlanetInteriorPortholeWallTile;
	public GameObject firePlanetInteriorCorner1WallTile;
	public GameObject firePlanetInteriorCorner2WallTile;
	public GameObject firePlanetInteriorPillarWallTile;
	public GameObject[] firePlanetInteriorEnvironmentClutterPrefabs;

	public GameObject icePlanetInteriorFloorTile1;
	public GameObject icePlanetInteriorFloorTile2;
	public GameObject icePlanetInteriorFloorTile3;
	public GameObject icePlanetInteriorFloorTileGrating;
	public GameObject icePlanetInteriorFloorTileGratingBurst;
	public GameObject icePlanetInteriorWallTile;
	public GameObject icePlanetInteriorAlCoveWallTile;
	public GameObject icePlanetInteriorAlcoveBackWallTile;
	public GameObject icePlanetInteriorTerminalBlueScrolling;
	public GameObject icePlanetInteriorWallFloorTile;
	public GameObject icePlanetInteriorPillarTile;
	public GameObject icePlanetInteriorDoorTile;
	public GameObject icePlanetInteriorDoorFloorTile;
	public GameObject icePlanetInteriorEndcapWallTile;
	public GameObject icePlanetInteriorPortholeWallTile;
	public GameObject icePlanetInteriorCorner1WallTile;
	public GameObject icePlanetInteriorCorner2WallTile;
	public GameObject icePlanetInteriorPillarWallTile;
	public GameObject[] icePlanetInteriorEnvironmentClutterPrefabs;

	/// <summary>
	/// A LevelType value as an int. The wall-shaping code in GenerateLevel branches on this field,
	/// while floor and door orientation branch on the method's local levelType.
	/// </summary>
	public int currentLevelType;

    /// <summary>
    /// Set to 64 by GenerateLevel. The clear, generation, clutter and door-scan loops all run to
    /// this bound, so any grid in mazeRoom must be at least this size in both dimensions.
    /// </summary>
    public int mazeDimension;

    /// <summary>
    /// Indexed [x, z], matching CalculateTilePositionFromIndices. Helpers read it live, so a later
    /// change to a cell affects later clutter checks and fog-of-war updates.
    /// </summary>
    public int[,] mazeRoom;

    /// <summary>
    /// Set once GenerateLevel has a filled grid in place, just before tile instantiation begins.
    /// </summary>
    public bool mazeRoomCreated;

	public GameObject saveManagerObject;

	public SaveManager saveManager;

    /// <summary>
    /// Holds GenerateLevel's return value, which is -1 when generation was abandoned to load a
    /// saved game.
    /// </summary>
    public int seed;

    public int alcoveSpawnChance = 30;

    public int terminalSpawnChance = 50;

	/// <summary>
	/// GenerateLevel tolerates this being null, but UpdateDoorsStatus and
	/// UpdateDestroyedTilesForFoW call GetComponent on it directly, so it must be assigned before
	/// either delayed call fires.
	/// </summary>
	public GameObject myFOWSystem;

	/// <summary>
	/// Set only at the very end of GenerateLevel, so it stays false when GenerateLevel returns -1
	/// early.
	/// </summary>
	public bool levelGenerationComplete;


	/// <summary>
	/// Copies references only and instantiates nothing. It must run before tile instantiation,
	/// because GenerateLevel and GetRandomFloorTile read the active fields.
	/// </summary>
	public void SetLevelToHumanShipInterior()
	{
		floorTile1 = humanSteampunkNonPatinaFloorTile1;
		floorTile2 = humanSteampunkNonPatinaFloorTile2;
		floorTile3 = humanSteampunkNonPatinaFloorTile3;
		floorTileGrating = humanSteampunkNonPatinaFloorTileGrating;
		floorTileGratingBurst = humanSteampunkNonPatinaFloorTileGratingBurst;
		wallTile = humanSteampunkNonPatinaWallTile;
		alcoveWallTile = humanSteampunkNonPatinaAlCoveWallTile;
		alcoveBackWallTile = humanSteampunkNonPatinaAlcoveBackWallTile;
		terminalBlueScrolling = humanSteampunkNonPatinaTerminalBlueScrolling;
		wallFloorTile = humanSteampunkNonPatinaWallFloorTile;
		pillarTile = humanSteampunkNonPatinaPillarTile;
		doorTile = humanSteampunkNonPatinaDoorTile;
		doorFloorTile = humanSteampunkNonPatinaDoorFloorTile;
		EndcapWallTile = humanSteampunkNonPatinaEndcapWallTile;
		PortholeWallTile = humanSteampunkNonPatinaPortholeWallTile;
		corner1WallTile = humanSteampunkNonPatinaCorner1WallTile;
		corner2WallTile = humanSteampunkNonPatinaCorner2WallTile;
		pillarWallTile = humanSteampunkNonPatinaPillarWallTile;
		environmentClutterPrefabs = humanShipInteriorEnvironmentClutterPrefabs;
	}

	/// <summary>
	/// Same slot-for-slot copy as the human ship version, sourced from the alien temple ruins
	/// prefabs.
	/// </summary>
	public void SetLevelToAlienTempleRuins()
	{
		floorTile1 = alienTempleRuinsFloorTile1;
		floorTile2 = alienTempleRuinsFloorTile2;
		floorTile3 = alienTempleRuinsFloorTile3;
		floorTileGrating = alienTempleRuinsFloorTileGrating;
		floorTileGratingBurst = alienTempleRuinsFloorTileGratingBurst;
		wallTile = alienTempleRuinsWallTile;
		alcoveWallTile = alienTempleRuinsAlCoveWallTile;
		alcoveBackWallTile = alienTempleRuinsAlcoveBackWallTile;
		terminalBlueScrolling = alienTempleRuinsTerminalBlueScrolling;
		wallFloorTile = alienTempleRuinsWallFloorTile;
		pillarTile = alienTempleRuinsPillarTile;
		doorTile = alienTempleRuinsDoorTile;
		doorFloorTile = alienTempleRuinsDoorFloorTile;
		EndcapWallTile = alienTempleRuinsEndcapWallTile;
		PortholeWallTile = alienTempleRuinsPortholeWallTile;
		corner1WallTile = alienTempleRuinsCorner1WallTile;
		corner2WallTile = alienTempleRuinsCorner2WallTile;
		pillarWallTile = alienTempleRuinsPillarWallTile;
		environmentClutterPrefabs = alienTempleRuinsEnvironmentClutterPrefabs;
	}

	/// <summary>
	/// Same copy, sourced from the alien ship interior prefabs.
	/// </summary>
	public void SetLevelToAlienShipInterior()
	{
		floorTile1 = alienShipInteriorFloorTile1;
		floorTile2 = alienShipInteriorFloorTile2;
		floorTile3 = alienShipInteriorFloorTile3;
		floorTileGrating = alienShipInteriorFloorTileGrating;
		floorTileGratingBurst = alienShipInteriorFloorTileGratingBurst;
		wallTile = alienShipInteriorWallTile;
		alcoveWallTile = alienShipInteriorAlCoveWallTile;
		alcoveBackWallTile = alienShipInteriorAlcoveBackWallTile;
		terminalBlueScrolling = alienShipInteriorTerminalBlueScrolling;
		wallFloorTile = alienShipInteriorWallFloorTile;
		pillarTile = alienShipInteriorPillarTile;
		doorTile = alienShipInteriorDoorTile;
		doorFloorTile = alienShipInteriorDoorFloorTile;
		EndcapWallTile = alienShipInteriorEndcapWallTile;
		PortholeWallTile = alienShipInteriorPortholeWallTile;
		corner1WallTile = alienShipInteriorCorner1WallTile;
		corner2WallTile = alienShipInteriorCorner2WallTile;
		pillarWallTile = alienShipInteriorPillarWallTile;
		environmentClutterPrefabs = alienShipInteriorEnvironmentClutterPrefabs;
	}

	/// <summary>
	/// Same copy, sourced from the robot ship interior prefabs.
	/// </summary>
	public void SetLevelToRobotShipInterior()
	{
		floorTile1 = robotShipInteriorFloorTile1;
		floorTile2 = robotShipInteriorFloorTile2;
		floorTile3 = robotShipInteriorFloorTile3;
		floorTileGrating = robotShipInteriorFloorTileGrating;
		floorTileGratingBurst = robotShipInteriorFloorTileGratingBurst;
		wallTile = robotShipInteriorWallTile;
		alcoveWallTile = robotShipInteriorAlCoveWallTile;
		alcoveBackWallTile = robotShipInteriorAlcoveBackWallTile;
		terminalBlueScrolling = robotShipInteriorTerminalBlueScrolling;
		wallFloorTile = robotShipInteriorWallFloorTile;
		pillarTile = robotShipInteriorPillarTile;
		doorTile = robotShipInteriorDoorTile;
		doorFloorTile = robotShipInteriorDoorFloorTile;
		EndcapWallTile = robotShipInteriorEndcapWallTile;
		PortholeWallTile = robotShipInteriorPortholeWallTile;
		corner1WallTile = robotShipInteriorCorner1WallTile;
		corner2WallTile = robotShipInteriorCorner2WallTile;
		pillarWallTile = robotShipInteriorPillarWallTile;
		environmentClutterPrefabs = robotShipInteriorEnvironmentClutterPrefabs;
	}
	
	/// <summary>
	/// Same copy, sourced from the robot planet prefabs, selected by LevelType.robotPlanet.
	/// </summary>
	public void SetLevelToRobotPlanetInterior()
	{
		floorTile1 = robotPlanetInteriorFloorTile1;
		floorTile2 = robotPlanetInteriorFloorTile2;
		floorTile3 = robotPlanetInteriorFloorTile3;
		floorTileGrating = robotPlanetInteriorFloorTileGrating;
		floorTileGratingBurst = robotPlanetInteriorFloorTileGratingBurst;
		wallTile = robotPlanetInteriorWallTile;
		alcoveWallTile = robotPlanetInteriorAlCoveWallTile;
		alcoveBackWallTile = robotPlanetInteriorAlcoveBackWallTile;
		terminalBlueScrolling = robotPlanetInteriorTerminalBlueScrolling;
		wallFloorTile = robotPlanetInteriorWallFloorTile;
		pillarTile = robotPlanetInteriorPillarTile;
		doorTile = robotPlanetInteriorDoorTile;
		doorFloorTile = robotPlanetInteriorDoorFloorTile;
		EndcapWallTile = robotPlanetInteriorEndcapWallTile;
		PortholeWallTile = robotPlanetInteriorPortholeWallTile;
		corner1WallTile = robotPlanetInteriorCorner1WallTile;
		corner2WallTile = robotPlanetInteriorCorner2WallTile;
		pillarWallTile = robotPlanetInteriorPillarWallTile;
		environmentClutterPrefabs = robotPlanetInteriorEnvironmentClutterPrefabs;
	}

	/// <summary>
	/// Same copy, sourced from the fire planet prefabs.
	/// </summary>
	public void SetLevelToFirePlanetInterior()
	{
		floorTile1 = firePlanetInteriorFloorTile1;
		floorTile2 = firePlanetInteriorFloorTile2;
		floorTile3 = firePlanetInteriorFloorTile3;
		floorTileGrating = firePlanetInteriorFloorTileGrating;
		floorTileGratingBurst = firePlanetInteriorFloorTileGratingBurst;
		wallTile = firePlanetInteriorWallTile;
		alcoveWallTile = firePlanetInteriorAlCoveWallTile;
		alcoveBackWallTile = firePlanetInteriorAlcoveBackWallTile;
		terminalBlueScrolling = firePlanetInteriorTerminalBlueScrolling;
		wallFloorTile = firePlanetInteriorWallFloorTile;
		pillarTile = firePlanetInteriorPillarTile;
		doorTile = firePlanetInteriorDoorTile;
		doorFloorTile = firePlanetInteriorDoorFloorTile;
		EndcapWallTile = firePlanetInteriorEndcapWallTile;
		PortholeWallTile = firePlanetInteriorPortholeWallTile;
		corner1WallTile = firePlanetInteriorCorner1WallTile;
		corner2WallTile = firePlanetInteriorCorner2WallTile;
		pillarWallTile = firePlanetInteriorPillarWallTile;
		environmentClutterPrefabs = firePlanetInteriorEnvironmentClutterPrefabs;
	}

	/// <summary>
	/// Same copy, sourced from the ice planet prefabs.
	/// </summary>
	public void SetLevelToIcePlanetInterior()
	{
		floorTile1 = icePlanetInteriorFloorTile1;
		floorTile2 = icePlanetInteriorFloorTile2;
		floorTile3 = icePlanetInteriorFloorTile3;
		floorTileGrating = icePlanetInteriorFloorTileGrating;
		floorTileGratingBurst = icePlanetInteriorFloorTileGratingBurst;
		wallTile = icePlanetInteriorWallTile;
		alcoveWallTile = icePlanetInteriorAlCoveWallTile;
		alcoveBackWallTile = icePlanetInteriorAlcoveBackWallTile;
		terminalBlueScrolling = icePlanetInteriorTerminalBlueScrolling;
		wallFloorTile = icePlanetInteriorWallFloorTile;
		pillarTile = icePlanetInteriorPillarTile;
		doorTile = icePlanetInteriorDoorTile;
		doorFloorTile = icePlanetInteriorDoorFloorTile;
		EndcapWallTile = icePlanetInteriorEndcapWallTile;
		PortholeWallTile = icePlanetInteriorPortholeWallTile;
		corner1WallTile = icePlanetInteriorCorner1WallTile;
		corner2WallTile = icePlanetInteriorCorner2WallTile;
		pillarWallTile = icePlanetInteriorPillarWallTile;
		environmentClutterPrefabs = icePlanetInteriorEnvironmentClutterPrefabs;
	}

	void Start() {
		// saveManagerObject must carry a SaveManager; every later save and load call goes through
		// this reference.
		saveManager = saveManagerObject.GetComponent<SaveManager>();

		// With generateNewLevel true, GenerateLevel does not read the seed argument; it fetches
		// the seed from GetFileSeed itself, and the null grid argument is not read either.
		seed = GenerateLevel(saveManager.GetFileLevelType(), true, saveManager.GetFileSeed(), null);
	}

	void ClearMazeRoom() {
		// Writes space (0) into every cell up to mazeDimension, so mazeRoom must already be
		// allocated at that size.
		for (int i = 0; i < mazeDimension; i++) {
			for (int j = 0; j < mazeDimension; j++) {
				mazeRoom[i, j] = (int)NodeType.space;
			}
		}
	}
	
	public void PrintMazeRoom() {
		for (int i = 0; i < mazeDimension; i++) {
			for (int j = 0; j < mazeDimension; j++) {
			}
		}
	}

	/// <summary>
	/// Stores the type and swaps in that theme's prefabs. A value outside 0 to 6 (other than -1)
	/// matches no case and leaves the previously active prefabs in place.
	/// </summary>
	public void SetLevelLayoutType(int levelType)
	{
		currentLevelType = levelType;
		
		
		if(currentLevelType == -1)
		{
			currentLevelType = (int) LevelType.humanShipInterior;
		}
		
		switch ((LevelType)currentLevelType) {
			case LevelType.humanShipInterior:
			{
				SetLevelToHumanShipInterior();
				break;
			}
			case LevelType.alienTempleRuins:
			{
				SetLevelToAlienTempleRuins();
				break;
			}
			case LevelType.alienShipInterior:
			{
				SetLevelToAlienShipInterior();
				break;
			}
			case LevelType.robotShipInterior:
			{
				SetLevelToRobotShipInterior();
				break;
			}
			case LevelType.robotPlanet:
			{
				SetLevelToRobotPlanetInterior();
				break;
			}
			case LevelType.firePlanet:
			{
				SetLevelToFirePlanetInterior();
				break;
			}
			case LevelType.icePlanet:
			{
				SetLevelToIcePlanetInterior();
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the seed used, or -1 when it hands off to saveManager.LoadCurrentGame instead of
	/// building. When generateNewLevel is false, the caller supplies both the seed and a grid of at
	/// least 64 by 64.
	/// </summary>
	public int GenerateLevel(int levelType, bool generateNewLevel, int newLevelSeed, int[,] oldMazeRoom) {
		// A "_ShipCombatType" scene object overrides the requested level type with the ship
		// encountered. It is destroyed here so the override applies once, and the result is
		// written back to the save manager.
		GameObject t = GameObject.Find("_ShipCombatType");
		if(t)
		{
			GAME_MAIN.ShipType shipEncounter = t.GetComponent<ShipCombatTypeParam>().shipType;
			Destroy(t, 0.0f);
		
			// Ship types not listed keep the incoming levelType; Null and HumanGunboat both map to
			// humanShipInterior.
			switch(shipEncounter)
			{
				case GAME_MAIN.ShipType.Null:
				{
					levelType = (int) LevelType.humanShipInterior;
					break;
				}
				case GAME_MAIN.ShipType.HumanGunboat:
				{
					levelType = (int) LevelType.humanShipInterior;
					break;
				}
				case GAME_MAIN.ShipType.AlienShrimp:
				{
					levelType = (int) LevelType.alienShipInterior;
					break;
				}
				case GAME_MAIN.ShipType.RobotGrinder:
				{
					levelType = (int) LevelType.robotShipInterior;
					break;
				}
			}
			
			saveManager.SetSaveFileLevelDataType(levelType);
			saveManager.levelType = levelType;
		}
		
		// Must precede all instantiation, because the tile loop reads the active prefab fields
		// that this call sets.
		SetLevelLayoutType(levelType);
		
		// Two scene marker objects decide between loading and building. With both markers present,
		// or with only the load marker on a new-level call, it loads the save and returns -1. With
		// only "_PersistFromInteriorFlag", it builds normally and then loads at the end.
		GameObject d = GameObject.Find("_PersistFromInteriorFlag");
		if(d)
		{
			GameObject d2 = GameObject.Find("_PersistLoadFlag");
			if(d2)
			{
				// Destroy with zero delay still takes effect only at the end of the frame.
				// Renaming and deactivating the marker first keep any GameObject.Find for
				// "_PersistLoadFlag" in the same frame from finding it again.
				d2.name = "_PersistLoadFlag_MarkedForDeletion";
				d2.SetActive(false);
				Destroy(d2, 0.0f);
				saveManager.LoadCurrentGame();
				return -1;
			}
		}
		else
		{
			GameObject d2 = GameObject.Find("_PersistLoadFlag");
			if(generateNewLevel == true && d2)
			{
				d2.name = "_PersistLoadFlag_MarkedForDeletion";
				d2.SetActive(false);
				Destroy(d2, 0.0f);
				saveManager.LoadCurrentGame();
				return -1;
			}	
		}
		
		// The size is fixed here regardless of the incoming grid. Both branches below replace the
		// cleared array, on the new-level path with the generator's own array.
		mazeDimension = 64;
		mazeRoom = new int[64, 64];
        ClearMazeRoom();

        dungeonGeneratorObject = GameObject.Find("_DungeonGeneratorObject");
        // AddComponent runs on every call, so repeated generation stacks DungeonGenerator
        // components on the same object.
        var dgenerator = dungeonGeneratorObject.AddComponent<DungeonGenerator>();
        
        int levelSeed;
        
        if(generateNewLevel)
        {
	        levelSeed = saveManager.GetFileSeed();
	        
	        // A stored seed of -1 means none is saved, so a fresh one is drawn from 0 up to 63999.
	        if(levelSeed == -1)
	        {
		        levelSeed = UnityEngine.Random.Range(0, 64000);
	        }
	        
	        mazeRoom = dgenerator.GenerateSpaceshipInterior(mazeDimension);
	        
	        // Hands the new grid and seed to the save manager so a later call with
	        // generateNewLevel false can rebuild the same layout.
	        saveManager.SetMazeRoom(mazeRoom, mazeDimension, levelSeed);
        }
        else
        {
	        levelSeed = newLevelSeed;
	        
	        mazeRoom = oldMazeRoom;
        }
        
        // Seeding happens after the grid is obtained. The draws made after this point in the
        // method (floor variants, clutter positions and clutter prefabs) therefore repeat for the
        // same seed and grid.
        UnityEngine.Random.InitState(levelSeed);
        
        mazeRoomCreated = true;

        // Counts cells in row-major order, so cell (i, j) gets index i * 64 + j; for example (2,
        // 5) gives 133. StripTileNodeFromMap recomputes the same index to find a node in the map.
        int count = 0;
        
        if(levelType == -1)
        {
	        levelType = (int) LevelType.humanShipInterior;
        }

		// These group objects are looked up by name and used without null checks, so the scene
		// must contain each of them.
		GameObject environmentObjects = GameObject.Find("_EnvironmentObjects"); //Level Geometry
		GameObject doorObjects = GameObject.Find("_DoorObjects");
		GameObject floorObjects = GameObject.Find("_FloorObjects");
		
        GameObject clutterObjectsGroup = GameObject.Find("_ClutterObjects"); //Clutter

        for (int i = 0; i < mazeDimension; i++) {
            for (int j = 0; j < mazeDimension; j++) {

                // Every cell except empty space gets a nav node, including walls and black space.
                if (mazeRoom[i, j] != (int)NodeType.space) {
                    CreateTileNodeInLevelMapNav(mazeRoom[i, j], i, j, count);
                }

				

				// Wall cells also get a floor tile beneath them, so a wall later flattened into a
				// destroyed tile still has floor under it.
				if (mazeRoom[i, j] == (int)NodeType.floor || mazeRoom[i, j] == (int)NodeType.wall) {
					GameObject floorTileToInstantiate = GetRandomFloorTile();
					
					GameObject tile = Instantiate(floorTileToInstantiate, CalculateTilePositionFromIndices(i, j), Quaternion.identity);
					tile.isStatic = true;
					
					// Floor rotation depends on the theme: human ship floors are tipped 90 degrees
					// about X, alien ship floors are reset to identity, and the others keep the
					// prefab's own rotation.
					if(levelType == (int) LevelType.humanShipInterior)
					{
						tile.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
					}
					else if(levelType == (int) LevelType.alienShipInterior)
					{
						tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					}
				
					tile.transform.parent = floorObjects.transform;
				}
				
				// Chooses the wall piece by neighbour tests, in priority order. A pillar is chosen
				// when all four orthogonal neighbours are walkable. An endcap is chosen when
				// exactly one neighbour is wall or space. A corner is chosen when two
				// perpendicular neighbours are walkable. Anything else gets a straight wall.
				if (mazeRoom[i, j] == (int)NodeType.wall) {
					
					GameObject tile;
					bool isEndcap = false;
					bool isCorner1 = false;
					bool isCorner2 = false;
					GameObject wall1 = null;
					GameObject wall2 = null;
					
					if(TileShouldBePillar(i, j))
					{
						tile = Instantiate(pillarTile, CalculateTilePositionFromIndices(i, j), Quaternion.identity);
					}
					else if(GetNumberOfAdjacentBlockedTiles(i, j) == 1)
					{
						// An endcap is reached only if the pillar test failed, so exactly one
						// orthogonal side is wall or space and the other three are floor, door,
						// destroyed or black space.
						isEndcap = true;
						tile = Instantiate(EndcapWallTile, CalculateTilePositionFromIndices(i, j), Quaternion.identity);
					}
					else if((BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i - 1, j])) ||
					(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i + 1, j])) ||
					(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i - 1, j])) ||
					(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i + 1, j])))
					{
						// Any one of the four perpendicular walkable pairs qualifies; the rotation
						// blocks below sort out which pair it was.
						isCorner1 = true;
						tile = Instantiate(corner1WallTile, CalculateTilePositionFromIndices(i, j), Quaternion.identity);
					}
					else
					{
						tile = Instantiate(wallTile, CalculateTilePositionFromIndices(i, j), Quaternion.identity);
					}
					
					tile.isStatic = true;
					
					// Normalises the theme before the rotation tables below, which compare it only
					// against humanShipInterior.
					if(currentLevelType == -1)
					{
						currentLevelType = (int)LevelType.humanShipInterior;
					}
					
					if(isEndcap)
					{
						// The checks run in sequence and each match overwrites the rotation, so
						// the last true test wins. Example: with (i-1, j), (i+1, j) and (i, j+1)
						// walkable, the tests at 635 and 639 match first, then the three-sided
						// test at 651 leaves the result at 180 degrees.
						if(currentLevelType == (int) LevelType.humanShipInterior)
						{
							if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i - 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i - 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
						}
						else
						{
							// The other themes use the same tests with their own angle table,
							// again with the last match winning.
							if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i - 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i - 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
						}
					}
					else if(isCorner1)
					{
						// Human corner table: the two-sided tests set a base angle, and any
						// three-sided match then overrides it.
						if(currentLevelType == (int) LevelType.humanShipInterior)
						{
							if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i - 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i - 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
						}
						else
						{
							// Corner table for the other themes, following the same
							// last-match-wins order.
							if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i - 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i - 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i - 1, j]) && BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
						}
					}
					else if(isCorner2)
					{
						if(currentLevelType == (int) LevelType.humanShipInterior)
						{
							if(BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j + 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
							if(wall1 != null)
							{
								if(BaseTileWalkable(mazeRoom[i + 1, j]))
								{
									wall1.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
								}
								if(BaseTileWalkable(mazeRoom[i, j + 1]))
								{
									wall1.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
								}
								if(BaseTileWalkable(mazeRoom[i, j - 1]))
								{
									wall1.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
								}
							}
							if(wall2 != null)
							{
								if(BaseTileWalkable(mazeRoom[i + 1, j]))
								{
									wall2.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
								}
								if(BaseTileWalkable(mazeRoom[i, j + 1]))
								{
									wall2.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
								}
								if(BaseTileWalkable(mazeRoom[i, j - 1]))
								{
									wall2.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
								}
							}
						}
						else
						{
							if(BaseTileWalkable(mazeRoom[i + 1, j]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j + 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
							}
							if(BaseTileWalkable(mazeRoom[i, j - 1]))
							{
								tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
							}
							if(wall1 != null)
							{
								if(BaseTileWalkable(mazeRoom[i + 1, j]))
								{
									wall1.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
								}
								if(BaseTileWalkable(mazeRoom[i, j + 1]))
								{
									wall1.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
								}
								if(BaseTileWalkable(mazeRoom[i, j - 1]))
								{
									wall1.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
								}
							}
							if(wall2 != null)
							{
								if(BaseTileWalkable(mazeRoom[i + 1, j]))
								{
									wall2.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
								}
								if(BaseTileWalkable(mazeRoom[i, j + 1]))
								{
									wall2.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
								}
								if(BaseTileWalkable(mazeRoom[i, j - 1]))
								{
									wall2.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
								}
							}
						}
					}
					else if(BaseTileWalkable(mazeRoom[i, j + 1]) || BaseTileWalkable(mazeRoom[i, j - 1]))
					{
						// A straight wall keeps the prefab orientation when its open sides are
						// along i, and turns 90 degrees when a j-side neighbour is walkable.
						tile.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
					}
					
					
					// Name encodes the grid cell, giving scene objects a stable per-cell name.
					tile.name = "WallTile_" + i + "_" + j;
					tile.transform.parent = environmentObjects.transform;
				}

				// Open and closed doors share the same prefabs; the only difference is the later
				// OpenDoorWithoutSFX call for opened ones.
				if (mazeRoom[i, j] == (int)NodeType.closedDoor || mazeRoom[i, j] == (int)NodeType.openedDoor) {
					

					GameObject door = Instantiate(doorTile, CalculateTilePositionFromIndices(i, j), Quaternion.identity);
					door.transform.parent = doorObjects.transform;

					GameObject doorFloor = Instantiate(doorFloorTile, CalculateTilePositionFromIndices(i, j), Quaternion.identity);
					doorFloor.transform.parent = floorObjects.transform;

					// Orientation is read only from the (i-1, j) neighbour. A wall there means the
					// door spans along i, and each theme rotates the door, its floor or both to
					// match its models.
					if(levelType == (int) LevelType.humanShipInterior)
					{
						if(mazeRoom[i - 1, j] == (int)NodeType.wall)
						{
							door.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
						}
						else
						{
							doorFloor.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
						}
					}
					else if(levelType == (int) LevelType.alienShipInterior)
					{
						if(mazeRoom[i - 1, j] != (int)NodeType.wall)
						{
							door.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
						}
						
						doorFloor.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
						
						if(mazeRoom[i - 1, j] != (int)NodeType.wall)
						{
							doorFloor.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
						}
					}
					else if(levelType == (int) LevelType.robotShipInterior)
					{
						if(mazeRoom[i - 1, j] == (int)NodeType.wall)
						{
							door.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
						}
					}
					else
					{
						if(i == 0 || mazeRoom[i - 1, j] != (int)NodeType.wall)
						{
							door.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
							doorFloor.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
						}
					}
					
					door.name = "door_" + i + "_" + j;
					
					if(mazeRoom[i, j] == (int)NodeType.openedDoor)
					{
						// Puts the door in its open state as it spawns, without the sound effect.
						// FlagOpenDoors later reads door state from the door's BoxCollider.
						door.GetComponent<DoorHandler>().OpenDoorWithoutSFX();
					}
				}
				
				if (mazeRoom[i, j] == (int)NodeType.blackSpace) {
					
					// Raised one unit so the cube sits above floor level at that cell.
					GameObject blackTile = Instantiate(blackCube, CalculateTilePositionFromIndices(i, j) + new Vector3(0f, 1f, 0f), Quaternion.identity);
					blackTile.transform.parent = environmentObjects.transform;
					blackTile.name = "blackCube_" + i + "_" + j;
					blackTile.isStatic = true;
				}
				
				// A destroyed cell is built as a full wall tile that is then flattened. Its
				// collider is disabled so it no longer blocks, and CombineChildren squashes it and
				// adds blockers around its position.
				if(mazeRoom[i, j] == (int)NodeType.destroyed)
				{
					GameObject wallTileInstance = Instantiate(wallTile, CalculateTilePositionFromIndices(i, j), Quaternion.identity);
					wallTileInstance.isStatic = true;
					
					wallTileInstance.transform.parent = floorObjects.transform;
				
					BoxCollider bc = wallTileInstance.GetComponent<BoxCollider>();
					bc.enabled = false;
					
					Vector3 position = wallTileInstance.transform.position;
					CombineChildren environmentCT = environmentObjects.GetComponent<CombineChildren>();
					
					environmentCT.SquashWallTile(wallTileInstance);
					environmentCT.CreateAdjacentTileBlockersAtPosition(position);
					
					// The node was created earlier in this same iteration under the name
					// "node_i_j". Because CreateTileNodeInLevelMapNav's switch has no destroyed
					// case, the walkable mask is set here instead.
					GameObject node = GameObject.Find("node_" + ((int)position.x) + "_" + ((int)position.z));
					if(node != null)
					{
						node.GetComponent<TileNode>().tileTypeMask = TileNode.TileType.Normal;
					}
					// position comes from CalculateTilePositionFromIndices(i, j), so this writes
					// back to cell (i, j) itself.
					mazeRoom[(int)position.x, (int)position.z] = (int) NodeType.destroyed;
				}
				
                count++;
            }
		}
		
		if(environmentClutterPrefabs != null)
		{
			if(environmentClutterPrefabs.Length > 0)
			{
				// Runs 32 placement passes. Within each pass, up to 16 draws look for a floor
				// cell, and the safety counter is reset per pass. Setting z to 16 ends the pass
				// once an object is placed.
				int numOfSpawnIter = 32;
				
				GameObject tile;
				
				int tile_x = 0;
				int tile_y = 0;
				int safetyNet = 0;
				
				for(int j = 0; j < numOfSpawnIter; j++)
				{
					safetyNet = 0;
					for(int z = 0; z < 16; z++)
					{
						do
						{
							safetyNet += 1;
							
							// GetValidClutterPosition only searches while both coordinates are
							// zero, so they must be reset before every call.
							tile_x = 0;
							tile_y = 0;
							GetValidClutterPosition(ref tile_x, ref tile_y);
						}
						while(TileIsFloor(mazeRoom[tile_x, tile_y]) == false && safetyNet < 16);
						
						if(safetyNet <= 16)
						{
							tile = Instantiate(environmentClutterPrefabs[UnityEngine.Random.Range(0, environmentClutterPrefabs.Length)], Vector3.zero, Quaternion.identity);
							
							// Removes the nav node under the clutter so pathing treats that cell
							// as blocked; DeleteAllUnlinkedNodes then prunes what was unlinked.
							StripTileNodeFromMap(tile_x, tile_y);
							tile.transform.position = CalculateTilePositionFromIndices(tile_x, tile_y);
							tile.transform.parent = clutterObjectsGroup.transform;
							clutterObjects.Add(tile);
							
							z = 16;
						}
					}
				}
				
				map.DeleteAllUnlinkedNodes();
			}
		}
		// Floor children are merged, the environment mesh deform is scheduled, and floors are
		// merged again. Nav linking waits until after this, once clutter cells have lost their
		// nodes.
		floorObjects.GetComponent<CombineChildren>().CombineChildrenIntoOne();
		
		bool deformWallMesh = true;
		
		if(deformWallMesh == true) { environmentObjects.GetComponent<CombineChildren>().DelayedDeformEnvironmentMesh(); }
		floorObjects.GetComponent<CombineChildren>().CombineChildrenIntoOne();
		
		map.LinkNodes();
		
		FOWSystem fow = null;
		if(myFOWSystem != null)
		{
			fow = myFOWSystem.GetComponent<FOWSystem>();
		}
		
		// Must run after the doors above exist, because it scans objects tagged "Door" for their
		// collider state.
		bool[,] _openDoors = FlagOpenDoors(mazeDimension);
		
		if(fow != null)
		{
			fow.GenerateStart(_openDoors);
		}
		
		// Stored on both paths, so a level rebuilt from oldMazeRoom records the seed it was given.
		saveManager.SetSeed(levelSeed);
		
		// When only the interior marker was found earlier, the saved game is loaded on top of the
		// freshly built level rather than instead of it.
		if(d)
		{
			saveManager.LoadCurrentGame();
		}
		
		levelGenerationComplete = true;
		return levelSeed;
	}
	
	/// <summary>
	/// Delegates to the CombineChildren component on "_EnvironmentObjects", the group that holds
	/// the wall tiles built during generation.
	/// </summary>
	public void DestroyWallTile(GameObject wallTile)
	{
		GameObject environmentObjects = GameObject.Find("_EnvironmentObjects");
		CombineChildren environmentCT = environmentObjects.GetComponent<CombineChildren>();
		
		environmentCT.DestroyWallTile(wallTile);
	}
	
	/// <summary>
	/// Compares rounded world X and Z against the cell indices. Setting i to Count ends the loop at
	/// the first match.
	/// </summary>
	public bool TileIsClearOfClutter(int x, int z)
	{
		bool result = true;
		
		for(int i = 0; i < clutterObjects.Count; i++)
		{
			if(Mathf.RoundToInt(clutterObjects[i].transform.position.x) == x)
			{
				if(Mathf.RoundToInt(clutterObjects[i].transform.position.z) == z)
				{
					result = false;
					i = clutterObjects.Count;
				}
			}
		}
		
		return result;
	}
	
	private void StripTileNodeFromMap(int x, int y)
	{
		// Same row-major index as the count built in GenerateLevel: cell (3, 10) gives 3 * 64 + 10
		// = 202.
		int count = x * mazeDimension + y;
		
		// The cache lookup runs for every index in the grid. The Find-and-Destroy below then
		// removes the node's GameObject by name.
		if(count >= 0 && count < mazeDimension * mazeDimension)
		{
			// Unlinking first detaches the node from its neighbours in the map before its
			// GameObject is destroyed below.
			TileNode node = map[count];
		
			if(node != null)
			{
				node.Unlink();
			}
		}
		
		GameObject tileNodeGameObject = GameObject.Find("node_" + x + "_" + y);
		if(tileNodeGameObject != null)
		{
			Destroy(tileNodeGameObject);
		}
	}
	
	/// <summary>
	/// Rejection-samples until a cell passes every test. Random.Range with ints excludes the
	/// upper bound, so with 64 the candidates are 1 to 61 and all eight neighbours stay in bounds.
	/// If no cell qualifies within the bounded tries, (0, 0) comes back: the "not found" sentinel.
	/// </summary>
	private void GetValidClutterPosition(ref int x, ref int y)
	{
		// The loop condition doubles as the success test. A candidate that survives every check
		// leaves x and y at 1 or more, which ends the loop; a rejected one is reset to (0, 0) and
		// drawn again.
		for(int tries = 0; x == 0 && y == 0 && tries < 1024; tries++)
		{
			x = UnityEngine.Random.Range(1, mazeDimension - 2);
			y = UnityEngine.Random.Range(1, mazeDimension - 2);
			
			// Rejects a cell if fewer than two of the eight neighbour reads are floor, if it
			// touches a closed door, if it is within 2 units of existing clutter, if it would
			// narrow a passage, or if it falls inside the fixed central square tested by
			// TileTooNearMarines.
			if(GetNumberOfTouchingFloorTiles(x, y) < 2
			|| TileIsNextToDoor(x, y) == true
			|| TileNearClutterObjects(x, y) == true
			|| TileBlocksPath(x, y) == true
			|| TileTooNearMarines(x, y) == true)
			{
				x = 0;
				y = 0;
			}
		}
	}
	
	/// <summary>
	/// Each of the eight neighbours counts as blocked if it is a wall or closed door; the local
	/// names do not limit the check to doors. A clutter object would narrow a passage if two
	/// opposite sides, or two diagonals sharing a side, are blocked.
	/// </summary>
	private bool TileBlocksPath(int x, int y)
	{
		bool result = false;
		
		bool isDoorNorth = mazeRoom[x, y + 1] == (int)NodeType.closedDoor || mazeRoom[x, y + 1] == (int)NodeType.wall;
		bool isDoorSouth = mazeRoom[x, y - 1] == (int)NodeType.closedDoor || mazeRoom[x, y - 1] == (int)NodeType.wall;
		bool isDoorEast = mazeRoom[x + 1, y] == (int)NodeType.closedDoor || mazeRoom[x + 1, y] == (int)NodeType.wall;
		bool isDoorWest = mazeRoom[x - 1, y] == (int)NodeType.closedDoor || mazeRoom[x - 1, y] == (int)NodeType.wall;
		
		bool isNorthWest = mazeRoom[x - 1, y + 1] == (int)NodeType.closedDoor || mazeRoom[x - 1, y + 1] == (int)NodeType.wall;
		bool isNorthEast = mazeRoom[x + 1, y + 1] == (int)NodeType.closedDoor || mazeRoom[x + 1, y + 1] == (int)NodeType.wall;
		bool isSouthWest = mazeRoom[x - 1, y - 1] == (int)NodeType.closedDoor || mazeRoom[x - 1, y - 1] == (int)NodeType.wall;
		bool isSouthEast = mazeRoom[x + 1, y - 1] == (int)NodeType.closedDoor || mazeRoom[x + 1, y - 1] == (int)NodeType.wall;
		
		if( (isDoorNorth && isDoorSouth)
		|| (isDoorWest && isDoorEast)
		|| (isNorthWest && isNorthEast)
		|| (isNorthWest && isSouthWest)
		|| (isSouthEast && isNorthEast)
		|| (isSouthEast && isSouthWest))
		{
			// Example: inside a one-cell-wide corridor running along y, (x-1, y) and (x+1, y) are
			// walls, so the west and east pair matches and the cell is refused.
			result = true;
		}
		
		return result;
	}
	
	private bool TileNearClutterObjects(int x, int y)
	{
		for(int i = 0; i < clutterObjects.Count; i++)
		{
			// Uses straight-line distance in the XZ plane. Clutter at (10, 10) rejects (11, 11) at
			// about 1.41, but allows (12, 10) at exactly 2.
			if(Vector2.Distance(new Vector2(x, y), new Vector2(clutterObjects[i].transform.position.x, clutterObjects[i].transform.position.z)) < 2f)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private bool TileIsNextToDoor(int x, int y)
	{
		bool result = false;
		
		// Only closedDoor is tested, so a cell beside an opened door still passes this check.
		bool isDoorNorth = mazeRoom[x, y - 1] == (int)NodeType.closedDoor;
		bool isDoorSouth = mazeRoom[x, y + 1] == (int)NodeType.closedDoor;
		bool isDoorEast = mazeRoom[x - 1, y] == (int)NodeType.closedDoor;
		bool isDoorWest = mazeRoom[x + 1, y] == (int)NodeType.closedDoor;
		
		if(isDoorNorth || isDoorSouth || isDoorEast || isDoorWest)
		{
			result = true;
		}
		
		return result;
	}
	
	private bool TileTooNearMarines(int x, int y)
	{
		bool result = false;
		
		if(x <= 38 && x >= 26
		&& y <= 38 && y >= 26)
		{
			// The range is inclusive on both axes, covering 13 by 13 = 169 cells.
			result = true;
		}
		
		return result;
	}
	
	private bool[,] FlagOpenDoors(int mazeDimension)
	{
		// Door positions are truncated to ints and matched against every cell, so the cost is
		// cells times doors. A door counts as open when it has a BoxCollider that is disabled.
		GameObject[] list = GameObject.FindGameObjectsWithTag("Door");
		bool[,] _openDoors = new bool[mazeDimension, mazeDimension];
		
		for(int i = 0; i < mazeDimension; i++)
		{
			for(int j = 0; j < mazeDimension; j++)
			{
				_openDoors[i, j] = false;
				
				for(int z = 0; z < list.Length; z++)
				{
					if((int) list[z].transform.position.x == i)
					{
						if((int) list[z].transform.position.z == j)
						{
							BoxCollider bc = list[z].GetComponent<BoxCollider>();
							
							if(bc != null)
							{
								if(list[z].GetComponent<BoxCollider>().enabled == false)
								{
									_openDoors[i, j] = true;
								}
							}
						}
					}
				}
			}
		}
		
		return _openDoors;
	}

    public GameObject GetRandomFloorTile()
    {
        // The int overload of Range excludes 4, so one of the four cases is picked with equal
        // chance and the default case is never reached. Calls made after the InitState in
        // GenerateLevel draw from the seeded sequence.
        int randomFloorTile = UnityEngine.Random.Range(0, 4);
        GameObject t;
        switch(randomFloorTile)
        {
            case 0:
            {
                t = floorTile1;
                break;
            }
            case 1:
            {
                t = floorTile2;
                break;
            }
            case 2:
            {
                t = floorTile3;
                break;
            }
            case 3:
            {
                t = floorTileGrating;
                break;
            }
            default:
            {
                t = null;
                break;
            }
        }
        
        return t;
        
    }
	
	public void DelayUpdateDoorsStatus(float delay)
	{
		// Invoke resolves the method by its string name, so renaming UpdateDoorsStatus would stop
		// the call without any compile error.
		Invoke("UpdateDoorsStatus", delay);
	}
	
	protected void UpdateDoorsStatus()
	{
		// Rebuilds the open-door grid the same way FlagOpenDoors does, then pushes it to the
		// fog-of-war system, setting the doors before asking it to refresh its grid.
		FOWSystem fow = myFOWSystem.GetComponent<FOWSystem>();
		
		GameObject[] list = GameObject.FindGameObjectsWithTag("Door");
		bool[,] _openDoors = new bool[mazeDimension, mazeDimension];
		
		for(int i = 0; i < mazeDimension; i++)
		{
			for(int j = 0; j < mazeDimension; j++)
			{
				_openDoors[i, j] = false;
				
				for(int z = 0; z < list.Length; z++)
				{
					if((int) list[z].transform.position.x == i)
					{
						if((int) list[z].transform.position.z == j)
						{
							BoxCollider bc = list[z].GetComponent<BoxCollider>();
							
							if(bc != null)
							{
								if(list[z].GetComponent<BoxCollider>().enabled == false)
								{
									_openDoors[i, j] = true;
								}
							}
						}
					}
				}
			}
		}
		
		// Order matters here: the open-door array is handed over first, then UpdateGridWithDoors
		// applies it.
		fow.UpdateOpenDoors(_openDoors);
		
		fow.UpdateGridWithDoors();
	}
	
	public void DelayedUpdateDestroyedTilesForFoW(float delay)
	{
		// Also resolved by string name at call time, like DelayUpdateDoorsStatus.
		Invoke("UpdateDestroyedTilesForFoW", delay);
	}
	
	public void UpdateDestroyedTilesForFoW()
	{
		FOWSystem fow = myFOWSystem.GetComponent<FOWSystem>();
		
		// Passes the live grid along with the int value of destroyed (6), so the fog-of-war grid
		// reflects any cells marked destroyed since generation.
		fow.UpdateGridWithDestroyedTiles(this.mazeRoom, (int) NodeType.destroyed);
	}
	
	public bool BaseTileWalkable(int tileType)
	{
		// Floor, destroyed, and both open and closed doors count as walkable; wall, space and
		// blackSpace do not. Wall shaping therefore treats a closed door as an open side.
		if(tileType == (int)NodeType.floor || tileType == (int)NodeType.openedDoor || tileType == (int)NodeType.destroyed || tileType == (int)NodeType.closedDoor)
		{
			return true;
		}
		return false;
	}
	
	public bool TileIsFloor(int tileType)
	{
		// Narrower than BaseTileWalkable: door cells are excluded, so clutter is never placed on a
		// doorway.
		if(tileType == (int)NodeType.floor || tileType == (int)NodeType.destroyed)
		{
			return true;
		}
		return false;
	}

    public Vector3 CalculateTilePositionFromIndices(int xIndex, int yIndex)
    {
        // Grid x maps to world X and grid y to world Z on the ground plane. Because positions are
        // whole numbers, the truncating casts elsewhere map them back to the same cell.
        return new Vector3(xIndex, 0f, yIndex);
    }

    void CreateTileNodeInLevelMapNav(int tileType, int x, int y, int count) {

		// The instantiate position is replaced below by a local position under the map. That
		// position is scaled by map.tileSpacing, so world placement matches grid indices only when
		// that spacing is 1 and the map sits at the origin.
		GameObject node = Instantiate(nodePrefab, CalculateTilePositionFromIndices(x, y), Quaternion.identity);

		// The "node_x_y" name is how GenerateLevel and StripTileNodeFromMap find this node later
		// with GameObject.Find.
		node.name = "node_" + x + "_" + y;
        node.layer = map.tilesLayer;
        node.tag = "Node";

        float x_space = map.tileSpacing;
        float y_space = map.tileSpacing;
		node.transform.parent = map.transform;
		node.transform.localPosition = new Vector3(x * x_space, 0, y * y_space);
		node.transform.localScale = new Vector3(map.tileSize, map.tileSize, map.tileSize);

		TileNode nodeTile = node.GetComponent <TileNode>();
		nodeTile.idx = count;
		nodeTile.mapnav = map;

		// Only floor and wall set a mask here, and space never reaches this method. Door, black
		// space and destroyed nodes keep the prefab's default mask until other code changes it.
		switch ((NodeType)tileType) {
			case NodeType.space: {
				nodeTile.tileTypeMask = TileNode.TileType.Water;
			}
			break;
			case NodeType.floor: {
				nodeTile.tileTypeMask = TileNode.TileType.Normal;
			}
			break;
			case NodeType.wall: {
				nodeTile.tileTypeMask = TileNode.TileType.Wall;
			}
			break;
		}

		node.GetComponent<Collider>().enabled = false;
		
        // Stored at the row-major index, the same slot StripTileNodeFromMap reads back through the
        // map's indexer.
        map.nodesCache[count] = node;
    }
	
	int GetNumberOfTouchingFloorTiles(int i, int j)
	{
		// Counts the listed neighbour reads whose value is exactly floor; destroyed cells are not
		// counted. GetValidClutterPosition rejects any cell where this total is below 2.
		int count = 0;
		if(mazeRoom[i, j - 1] == (int)NodeType.floor) { count += 1; }
		if(mazeRoom[i, j + 1] == (int)NodeType.floor) { count += 1; }
		if(mazeRoom[i - 1, j] == (int)NodeType.floor) { count += 1; }
		if(mazeRoom[i + 1, j] == (int)NodeType.floor) { count += 1; }
		
		if(mazeRoom[i + 1, j - 1] == (int)NodeType.floor) { count += 1; }
		if(mazeRoom[i + 1, j + 1] == (int)NodeType.floor) { count += 1; }
		if(mazeRoom[i + 1, j - 1] == (int)NodeType.floor) { count += 1; }
		if(mazeRoom[i - 1, j + 1] == (int)NodeType.floor) { count += 1; }

		return count;
	}
	
	int GetNumberOfAdjacentBlockedTiles(int i, int j)
	{
		// Counts orthogonal neighbours that are wall or space, giving 0 to 4. Doors, black space
		// and destroyed cells are not blocked. Example: a wall with walls at (i-1, j) and (i+1, j)
		// and floor on both j sides returns 2, so it is neither an endcap nor a pillar.
		int count = 0;
		
		if(mazeRoom[i, j - 1] == (int)NodeType.wall || mazeRoom[i, j - 1] == (int)NodeType.space) { count += 1; }
		if(mazeRoom[i, j + 1] == (int)NodeType.wall || mazeRoom[i, j + 1] == (int)NodeType.space) { count += 1; }
		if(mazeRoom[i - 1, j] == (int)NodeType.wall || mazeRoom[i - 1, j] == (int)NodeType.space) { count += 1; }
		if(mazeRoom[i + 1, j] == (int)NodeType.wall || mazeRoom[i + 1, j] == (int)NodeType.space) { count += 1; }
		
		return count;
	}
	
	public List<Vector2> GetAdjacentBlockedTiles(int i, int j)
	{
		// Same test as GetNumberOfAdjacentBlockedTiles, but returns coordinates in the order (i,
		// j-1), (i, j+1), (i-1, j), (i+1, j).
		List<Vector2> retList = new List<Vector2>();
		
		if(mazeRoom[i, j - 1] == (int)NodeType.wall || mazeRoom[i, j - 1] == (int)NodeType.space) { retList.Add(new Vector2(i, j - 1)); }
		if(mazeRoom[i, j + 1] == (int)NodeType.wall || mazeRoom[i, j + 1] == (int)NodeType.space) { retList.Add(new Vector2(i, j + 1)); }
		if(mazeRoom[i - 1, j] == (int)NodeType.wall || mazeRoom[i - 1, j] == (int)NodeType.space) { retList.Add(new Vector2(i - 1, j)); }
		if(mazeRoom[i + 1, j] == (int)NodeType.wall || mazeRoom[i + 1, j] == (int)NodeType.space) { retList.Add(new Vector2(i + 1, j)); }
		
		return retList;
	}
	
	bool TileShouldBePillar(int i, int j)
	{
		// GenerateLevel checks this before the endcap test, so a wall with all four sides walkable
		// always becomes a pillar rather than an endcap.
		if(BaseTileWalkable(mazeRoom[i, j + 1]) && BaseTileWalkable(mazeRoom[i, j - 1]) && BaseTileWalkable(mazeRoom[i + 1, j]) && BaseTileWalkable(mazeRoom[i - 1, j]))
		{
			return true;
		}
		
		return false;
		
	}
}
