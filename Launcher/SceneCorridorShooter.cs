// The corridorShooter scene: the marine on "Player" walking a corridor towards a door, with an
// NPC at its side, the shoulder and mouse cameras, the E prompts and the dialogue box.
using UnityEngine;

namespace Launcher
{
    public static partial class Scenes
    {
        static void CorridorShooter()
        {
            EventSystemObject();
            Common();
            // The canvas is kept only as a GameObject, because Label needs a parent object; it
            // holds the three prompt labels made below.
            var canvas = Obj<Canvas>("Canvas").gameObject;
            Obj<GAME_MAIN>("GAME_MAIN");

            // The player stands at height 1, the same as the door and the NPC, so all three lie on
            // one level plane. The door is 1.5 ahead along z, and the NPC is 1.5 to the side and 1
            // ahead.
            var player = Obj<Player>("Player");
            player.transform.position = new Vector3(0f, 1f, 0f);
            player.gameObject.AddComponent<Rigidbody>();
            Obj<Animation>("SM2_Marine_Skeleton", player.gameObject);
            // Weapon is a child of the player at a local offset, so it moves with the player. The
            // muzzle flash, the case ejector and the flashlight hang under it.
            var weapon = Obj("Weapon", player.gameObject);
            weapon.transform.localPosition = new Vector3(0.2f, 0.3f, 0.3f);
            Obj<MuzzleFlash>("muzzleflash_04", weapon);
            Obj<ParticleSystem>("case ejector", weapon);
            Obj<FlashlightControl>("Flashlight", weapon).gameObject.AddComponent<Light>();

            // One camera object carries both the mouse camera and the shoulder camera. Camera()
            // tags it MainCamera, so Camera.main (used by Driver.Click to place the mouse) finds
            // it.
            var cam = Camera();
            cam.transform.position = new Vector3(0f, 2.8f, -1.5f);
            cam.AddComponent<MouseCamera>().target = player.gameObject;
            var shoulder = cam.AddComponent<ShoulderCamera>();
            shoulder.cameraTransform = cam.transform;
            shoulder.target = player.transform;

            // The interaction script sits on the player itself and is handed the player, the
            // weapon, the camera and the three canvas labels.
            var talk = player.gameObject.AddComponent<InteractionBehavior>();
            talk.player = player.gameObject;
            talk.weapon = weapon;
            talk.cameraObject = cam;
            talk.npcDialogueStatus = Label("NpcDialogueStatus", canvas, "Talk (E)").gameObject;
            talk.npcDialogueBox = Label("NpcDialogueBox", canvas, "Marine: The hatch ahead leads to the reactor.").gameObject;
            talk.doorStatusObject = Label("DoorStatus", canvas, "Open door (E)").gameObject;

            // The door's BoxCollider takes its size from the scale of 2 by 2 by 0.2. It is centred
            // at z 1.5, so its near face is at z 1.4, which is 1.4 ahead of the player.
            var door = Obj<DoorActivator>("Door");
            door.tag = "Door";
            door.transform.position = new Vector3(0f, 1f, 1.5f);
            door.transform.localScale = new Vector3(2f, 2f, 0.2f);
            door.gameObject.AddComponent<BoxCollider>();
            door.gameObject.AddComponent<DoorHandler>().doorHeight = 1f;

            // The NPC has only a tag and a collider, with no script. Its distance from the player
            // is √(1.5² + 1²) ≈ 1.8.
            var npc = Obj("NPC");
            npc.tag = "NPC";
            npc.transform.position = new Vector3(1.5f, 1f, 1f);
            npc.AddComponent<BoxCollider>();
        }
    }
}
