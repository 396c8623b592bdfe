/*
 * Holds a fixed three-slot array of ship records for the player's hangar. InitializeHangar puts
 * one named drop ship in slot zero and an empty record with Null type and duty in every other
 * slot; before it runs, every slot is a default struct with a null name.
 */
using UnityEngine;

public class ShipHangar {
	public const int shipHangarSizeLimit = 3;
	public ShipData[] shipsControlled = new ShipData[shipHangarSizeLimit];

	public ShipHangar(){}

	public void InitializeHangar(){
		shipsControlled[0] = CreateNewShip ("I.S.S. Delhi", ShipType.Delhi, ShipDuty.DropShip);
		// The loop bound is the size constant, so raising the limit adds more empty slots without
		// other changes.
		for (int i = 1; i < shipHangarSizeLimit; i++) {
			shipsControlled [i] = CreateNewShip (string.Empty, ShipType.Null, ShipDuty.Null);
		}
	}

	private ShipData CreateNewShip(string name, ShipType type, ShipDuty duty){
		ShipData ship = new ShipData {
			name = name,
			type = type,
			duty = duty
		};
		return ship;
	}

	public struct ShipData {
		public string name;
		public ShipType type;
		public ShipDuty duty;
	}

	[System.Serializable]
	public enum ShipDuty { Null, DropShip, Patrol };

	[System.Serializable]
	public enum ShipType { Null, Delhi, AlienShrimp, RoboCrab };
}
