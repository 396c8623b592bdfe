/*
 * Builds a square grid of tile codes for a ship interior and returns it. GenerateSpaceshipInterior
 * puts a small room at the centre and tries sixteen more random rooms through GenerateRoom, which
 * refuses any spot CanPlaceRoom rejects. JoinRooms then links each room to the next in list order.
 * Four passes follow in a fixed order over the shared grid: diagonal corner walls, doors, walls
 * beside open floor, and a rim of code 5 outside every wall. Codes written here are 0 empty, 1
 * floor, 2 wall, 4 door and 5 outer rim.
 */
using UnityEngine;

public class DungeonGenerator : MonoBehaviour {
	public enum Direction {North, South, East, West};


	public int[,] GenerateSpaceshipInterior(int mazeDimension) {
		// C# fills a new int array with zeros, so the loop below only restates that every cell
		// starts empty.
		int[,] mazeRoom = new int[mazeDimension,mazeDimension];

		// Initialize the random dungeon. 0 is an empty block. 1 is a floor block.
		for (int i = 0; i < mazeDimension; ++i) {
			for (int j = 0; j < mazeDimension; ++j) {
				mazeRoom [i, j] = 0;
			}
		}



		// Unity's integer Random.Range leaves out its upper bound, so the first room is 2 to 4
		// tiles on each side and later rooms are 3 to 7.
		int width = Random.Range (2, 5);
		int length = Random.Range (2, 5);
		// GenerateRoom never writes inside this 16-tile border; with mazeDimension 64 the usable
		// band is indices 16 to 47.
		int xPadding = 16;
		int yPadding = 16;
		int xIndex = mazeDimension / 2;
		int yIndex = mazeDimension / 2;


		// The result is not checked. The centre room fits on the empty grid when its wall ring
		// lies in the band; for dimension 64 and width 4, floor covers 32 to 35 and the walls sit
		// at 31 and 36.
		GenerateRoom (mazeRoom, mazeDimension, xIndex, yIndex, width, length, xPadding, yPadding);


		int maxRooms = 16;
		Room roomOne = new Room ();
		// Slot 0 holds the centre room and the loop below fills slots 1 to 16, so the array of
		// maxRooms + 1 is filled exactly and numRooms ends at 17.
		Room[] roomList = new Room[maxRooms + 1];
		for (int k = 0; k < maxRooms + 1; ++k) {
			roomList[k] = new Room();
		}
		roomOne.xIndex = xIndex;
		roomOne.yIndex = yIndex;
		roomOne.width = width;
		roomOne.length = length;
		roomList [0] = roomOne;



		bool roomSuccess;
		int retries;
		int numRooms = 1;
		for (int i = 0; i < maxRooms; ++i) {
			roomSuccess = false;
			retries = 0;
			// Up to 10 random sizes and positions are tried, and the loop stops at the first one
			// GenerateRoom accepts.
			while (!roomSuccess && retries < 10) {
				width = Random.Range (3, 8);
				length = Random.Range (3, 8);

				// CanPlaceRoom also needs the wall ring inside the band. With dimension 64,
				// padding 16 and width 3, this range yields 16 to 45, but only 17 to 44 can
				// succeed.
				xIndex = Random.Range (xPadding, mazeDimension - xPadding + 1 - width);
				yIndex = Random.Range (yPadding, mazeDimension - yPadding + 1 - length);

				roomSuccess = GenerateRoom (mazeRoom, mazeDimension, xIndex, yIndex, width, length, xPadding, yPadding);
				++retries;
			}

			Room tmpRoom = new Room ();
			tmpRoom.xIndex = xIndex;
			tmpRoom.yIndex = yIndex;
			tmpRoom.width = width;
			tmpRoom.length = length;
			roomList [numRooms] = tmpRoom;
			++numRooms;
		}

		// Corridors chain the rooms in list order (0 to 1, 1 to 2, up to 15 to 16), which gives 16
		// corridors.
		for (int i = 0; i < numRooms - 1; ++i) {
			JoinRooms (mazeRoom, roomList, i, i + 1);
		}



		// Order matters here. Doors look for walls beside floor, so the corner walls must exist
		// first, and SealWithBlackSpace rims the walls that SealLevel adds.
		FixMissingCornerWallTiles (mazeRoom, mazeDimension);
		PlaceDoors (mazeRoom, mazeDimension);
		SealLevel (mazeRoom, mazeDimension);
		SealWithBlackSpace (mazeRoom, mazeDimension);

		return mazeRoom;
	}


	// Ex) xIndex == 2 and width == 2. xIndex and xIndex + 1 must both be within maze bounds. (xPadding, xDimension - xPadding - 1)
	// Ex) yIndex == 2 and length == 2. yIndex and yIndex + 1 must both be within maze bounds. (yPadding,  yDimension - yPadding - 1)
	public bool GenerateRoom(int[,] mazeRoom, int mazeDimension, int xIndex, int yIndex, int width, int length, int xPadding, int yPadding) {
		// Fails without touching the grid if any tile of the room or of its one-tile wall ring is
		// outside the band or already in use.
		if (!CanPlaceRoom (mazeRoom, mazeDimension, xIndex, yIndex, width, length, xPadding, yPadding)) {
			return false;
		}

		// Generate the walk-able floor tiles.
		for (int i = xIndex; i < xIndex + width; ++i) {
			for (int j = yIndex; j < yIndex + length; ++j) {
				if ((i >= xPadding && i < mazeDimension - xPadding) && (j >= yPadding && j < mazeDimension - yPadding)) {
					mazeRoom [i, j] = 1;
				}
			}
		}

		// The wall ring sits one tile outside the floor, and each side runs one tile past both
		// ends, so corners are written twice. For example, xIndex 20 and width 3 give floor at 20
		// to 22 and walls at 19 and 23.
		int tmpX = xIndex - 1;
		int tmpY = yIndex - 1;

		// Generate the left wall tiles.
		for (int j = tmpY; j < yIndex + length + 1; ++j) {
			if ((tmpX >= xPadding && tmpX < mazeDimension - xPadding) && (j >= yPadding && j < mazeDimension - yPadding)) {
				mazeRoom [tmpX, j] = 2;
			}
		}
		tmpX = xIndex + width;
		tmpY = yIndex - 1;

		// Generate the right wall tiles.
		for (int j = tmpY; j < yIndex + length + 1; ++j) {
			if ((tmpX >= xPadding && tmpX < mazeDimension - xPadding) && (j >= yPadding && j < mazeDimension - yPadding)) {
				mazeRoom [tmpX, j] = 2;
			}
		}
		tmpY = yIndex + length;
		tmpX = xIndex - 1;

		// Generate the top wall tiles.
		for (int i = tmpX; i < xIndex + width + 1; ++i) {
			if ((i >= xPadding && i < mazeDimension - xPadding) && (tmpY >= yPadding && tmpY < mazeDimension - yPadding)) {
				mazeRoom [i, tmpY] = 2;
			}
		}
		tmpY = yIndex - 1;
		tmpX = xIndex - 1;

		// Generate the bottom wall tiles.
		for (int i = tmpX; i < xIndex + width + 1; ++i) {
			if ((i >= xPadding && i < mazeDimension - xPadding) && (tmpY >= yPadding && tmpY < mazeDimension - yPadding)) {
				mazeRoom [i, tmpY] = 2;
			}
		}



		return true;
	}


	public bool CanPlaceRoom(int[,] mazeRoom, int mazeDimension, int xIndex, int yIndex, int width, int length, int xPadding, int yPadding) {
		// Scans the room plus its ring, from xIndex - 1 to xIndex + width and from yIndex - 1 to
		// yIndex + length, so two rooms never share or touch a wall. Any tile that is not empty
		// rejects the spot, including another room's wall.
		for (int i = xIndex - 1; i < xIndex + width + 1; ++i) {
			for (int j = yIndex - 1; j < yIndex + length + 1; ++j) {
				// The bounds test runs before the read, so the array read below stays inside the
				// grid.
				if(i < xPadding || i > mazeDimension - xPadding - 1 || j < yPadding || j > mazeDimension - yPadding - 1) {
					return false;
				}
				if(mazeRoom [i, j] != 0) {
					return false;
				}
			}
		}
		return true;
	}


	public void JoinRooms(int[,] mazeRoom, Room[] roomList, int srcIndex, int dstIndex) {
		// Corridor ends are room centres rounded down; xIndex 20 with width 5 gives column 22.
		int srcX = roomList[srcIndex].xIndex + roomList[srcIndex].width / 2;
		int srcY = roomList[srcIndex].yIndex + roomList[srcIndex].length / 2;
		int dstX = roomList[dstIndex].xIndex + roomList[dstIndex].width / 2;
		int dstY = roomList[dstIndex].yIndex + roomList[dstIndex].length / 2;

		int i;
		int j;

		// The corridor is L-shaped. It runs along row srcY from srcX to dstX, then along column
		// dstX from srcY to dstY, so the two legs meet at (dstX, srcY). It writes floor over
		// anything, including room walls, and its open sides stay empty until later passes wall
		// them.
		j = srcY;
		if (srcX <= dstX) {
			for (i = srcX; i <= dstX; ++i) {
				mazeRoom [i, j] = 1;
			}
		}
		else {
			for (i = srcX; i >= dstX; --i) {
				mazeRoom [i, j] = 1;
			}
		}
		i = dstX;
		if (srcY <= dstY) {
			for (j = srcY; j <= dstY; ++j) {
				mazeRoom [i, j] = 1;
			}
		}
		else {
			for (j = srcY; j >= dstY; --j) {
				mazeRoom [i, j] = 1;
			}
		}
	}


	void FixMissingCornerWallTiles(int[,] mazeRoom, int mazeDimension) {
		// The loop starts at 1 and stops before the last index so the diagonal reads stay in the
		// array. Any empty tile with floor code 1 on at least one diagonal becomes a wall;
		// SealLevel handles the orthogonal neighbours later.
		for (int i = 1; i < mazeDimension - 1; ++i) {
			for (int j = 1; j < mazeDimension - 1; ++j) {
				if (mazeRoom [i, j] == 0) {
					if (mazeRoom [i + 1, j - 1] == 1 || mazeRoom [i - 1, j - 1] == 1 || mazeRoom [i + 1, j + 1] == 1 || mazeRoom [i - 1, j + 1] == 1) {
						mazeRoom [i, j] = 2;
					}
				}
			}
		}
	}


	// pillar exception -- to make sure doorways are properly formatted for ease of movement
	// if its a pillar, don't attempt to extend a doorway
	// if its not a pillar, then perform function as normal
	bool BaseTileWalkable(int tileType) {
		// Codes 1, 3 and 4 count as walkable, so doors already placed earlier in the PlaceDoors
		// scan count as well.
		if (tileType == 1 || tileType == 3 || tileType == 4) {
			return true;
		}
		return false;
	}
	bool TileShouldBePillar(int[,] mazeRoom, int i, int j) {
		// A tile counts as a pillar when all four of its orthogonal neighbours are walkable, such
		// as a single wall tile with floor on every side. Its own code is not checked.
		if (BaseTileWalkable (mazeRoom [i, j + 1]) &&
			BaseTileWalkable (mazeRoom [i, j - 1]) &&
			BaseTileWalkable (mazeRoom [i + 1, j]) &&
			BaseTileWalkable (mazeRoom [i - 1, j])) {
			return true;
		}
		return false;
	}


	void ShouldFloorBeDoor(int[,] mazeRoom, int mazeDimension, int i, int j) {
		// First case: floor on both x sides and walls on both y sides, which is a one-tile gap
		// through a wall. No door is placed if either flanking wall is a pillar. Otherwise the
		// tile becomes code 4 only when a diagonal floor tile sits beside the gap, checked first
		// on the i - 1 side and then on the i + 1 side.
		if (mazeRoom [i - 1, j] == 1 && mazeRoom [i + 1, j] == 1 && mazeRoom [i, j - 1] == 2 && mazeRoom [i, j + 1] == 2) {
			if (TileShouldBePillar (mazeRoom, i, j - 1) || TileShouldBePillar(mazeRoom, i, j + 1)) {
				// do nothing, this is not a doorway, it is a pillar
			} else {
				if (mazeRoom [i - 1, j] == 1) {
					if (mazeRoom [i - 1, j - 1] == 1 || mazeRoom [i - 1, j + 1] == 1) {
						mazeRoom [i, j] = 4;
					} else if (mazeRoom [i + 1, j] == 1) {
						if (mazeRoom [i + 1, j - 1] == 1 || mazeRoom [i + 1, j + 1] == 1) {
							mazeRoom [i, j] = 4;
						}
					}
				}
			}
		} else if (mazeRoom [i, j - 1] == 1 && mazeRoom [i, j + 1] == 1 && mazeRoom [i - 1, j] == 2 && mazeRoom [i + 1, j] == 2) {
			if (TileShouldBePillar (mazeRoom, i - 1, j) || TileShouldBePillar(mazeRoom, i + 1, j)) {
				// do nothing, this is not a doorway, it is a pillar
			} else {
				if (mazeRoom [i, j - 1] == 1) {
					if (mazeRoom [i - 1, j - 1] == 1 || mazeRoom [i + 1, j - 1] == 1) {
						mazeRoom [i, j] = 4;
					} else if (mazeRoom [i, j + 1] == 1) {
						if (mazeRoom [i - 1, j - 1] == 1 || mazeRoom [i + 1, j + 1] == 1) {
							mazeRoom [i, j] = 4;
						}
					}
				}
			}
		}
	}



	void PlaceDoors(int[,] mazeRoom, int mazeDimension) {
		// Only code 1 tiles are tested, by increasing i and then j, and a door set earlier in the
		// scan changes what later pillar checks see. Floor comes only from rooms and corridors
		// between room centres inside the padding, so the reads at i - 1 and j - 1 stay in the
		// array.
		for (int i = 0; i < mazeDimension - 1; ++i) {
			for (int j = 0; j < mazeDimension - 1; ++j) {
				if (mazeRoom[i, j] == 1) {
					ShouldFloorBeDoor(mazeRoom, mazeDimension, i, j);
				}
			}
		}
	}
	void SealLevel(int[,] mazeRoom, int mazeDimension) {
		for (int i = 0; i < mazeDimension - 1; ++i) {
			for (int j = 0; j < mazeDimension - 1; ++j) {
				// Every empty orthogonal neighbour of floor code 1 becomes a wall, which closes
				// the open sides of corridors. Door tiles do not trigger this.
				if (mazeRoom[i, j] == 1) {
					if (mazeRoom [i + 1, j] == 0) {
						mazeRoom [i + 1, j] = 2;
					}
					if (mazeRoom [i - 1, j] == 0) {
						mazeRoom [i - 1, j] = 2;
					}
					if (mazeRoom [i, j + 1] == 0) {
						mazeRoom [i, j + 1] = 2;
					}
					if (mazeRoom [i, j - 1] == 0) {
						mazeRoom [i, j - 1] = 2;
					}
				}
			}
		}
	}


	void SealWithBlackSpace(int[,] mazeRoom, int mazeDimension) {
		for (int i = 0; i < mazeDimension - 1; ++i) {
			for (int j = 0; j < mazeDimension - 1; ++j) {
				// Every empty orthogonal neighbour of a wall becomes code 5, giving a one-tile
				// rim. Tiles set to 5 are not rescanned as walls, so the rim stays one tile thick.
				if (mazeRoom[i, j] == 2) {
					if (mazeRoom [i + 1, j] == 0) {
						mazeRoom [i + 1, j] = 5;
					}
					if (mazeRoom [i - 1, j] == 0) {
						mazeRoom [i - 1, j] = 5;
					}
					if (mazeRoom [i, j + 1] == 0) {
						mazeRoom [i, j + 1] = 5;
					}
					if (mazeRoom [i, j - 1] == 0) {
						mazeRoom [i, j - 1] = 5;
					}
				}
			}
		}
	}
}
