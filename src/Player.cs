/*
 * Drives a marine character. A string holding the current clip name serves as the state, and
 * Update advances it from movement and Fire1 input, with timed Invoke calls finishing each
 * transition clip. Each state method stores the clip name and plays that clip on the child
 * skeleton's Animation component. Movement goes through the Rigidbody and is blocked while
 * IsFiring reports the attack loop or a combat transition. Setup waits for Initialize, invoked one
 * second after Start, which finds the player, muzzle flash and casing ejector by name.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    private float movementSpeed;
    private float strafeSpeed;
    private string currentAnimationState;
    /// <summary>
    /// Seconds between starting a transition clip and the Invoke that enters the following state.
    /// </summary>
    private float idleWalkDelay;
    private float walkIdleDelay;
    private float idleToCombatDelay;
    private float combatToIdleDelay;
    private GameObject skeleton;
    private GameObject muzzleFlash;
    private GameObject casingEjector;
    private GameObject player;

	void Start () {

        // Until Initialize runs, both speeds are 0 and currentAnimationState is null, so Update's
        // state switches match nothing and movement offsets are zero.
        Invoke("Initialize", 1.0f);

	}

    void Initialize() {

        player = GameObject.Find("Player");
        // Units per second: the walking pace that 100 gave when frame time was applied twice, at
        // 60 frames a second.
        movementSpeed = 100f / 60f;
        strafeSpeed = 100f / 60f;
        idleWalkDelay = 0.4f;
        walkIdleDelay = 0.4f;
        idleToCombatDelay = 0.4f;
        combatToIdleDelay = 0.4f;
        currentAnimationState = "Marine_A_Idle_01";
        muzzleFlash = GameObject.Find("muzzleflash_04");
        casingEjector = GameObject.Find("case ejector");

        if (muzzleFlash) {
            muzzleFlash.SetActive(false);
        }
            
        if(casingEjector) {
            casingEjector.SetActive(false);
        }

        // transform.Find searches this object's children by name; every clip-playing method
        // depends on the Animation held here.
        skeleton = gameObject.transform.Find("SM2_Marine_Skeleton").gameObject;

    }
	
	// Update is called once per frame
	void Update () {

        // for testing purposes
        if (Input.GetMouseButtonDown(1)) {

            // Moves the object named Player found in Initialize, which need not be this
            // GameObject.
            player.transform.position = new Vector3(32f, 3f, 32f);

        }
        

        if (!IsFiring()) {

            // vertical movement - z axis
            if (Input.GetAxis("Vertical") != 0) {

                // The transition state is entered at once, so later frames hit the empty
                // IdletoWalk case and Walk is invoked only once per start.
                switch (currentAnimationState) {

                    case "Marine_A_Idle_01":
                        IdleToWalk();
                        Invoke("Walk", idleWalkDelay);
                        break;
                    case "Marine_A_Walk_01":
                        break;
                    case "Marine_A_IdletoWalk":
                        break;
                    case "WalkToIdle":
                        IdleToWalk();
                        Invoke("Walk", idleWalkDelay);
                        break;

                }

            }
            // horizontal movement - x axis
            else if(Input.GetAxis("Horizontal") != 0) {

                switch (currentAnimationState) {

                    case "Marine_A_Idle_01":
                        IdleToWalk();
                        Invoke("Walk", idleWalkDelay);
                        break;
                    case "Marine_A_Walk_01":
                        break;
                    case "Marine_A_IdletoWalk":
                        break;
                    case "WalkToIdle":
                        IdleToWalk();
                        Invoke("Walk", idleWalkDelay);
                        break;

                }

            }
            // not moving - idle
            else {

                // Releasing movement while walking plays the walk-to-idle clip, and Idle follows
                // after walkIdleDelay.
                switch (currentAnimationState) {

                    case "Marine_A_Idle_01":
                        break;
                    case "Marine_A_Walk_01":
                        WalkToIdle();
                        Invoke("Idle", walkIdleDelay);
                        break;
                    case "Marine_A_IdletoWalk":
                        break;
                    case "WalkToIdle":
                        break;

                }

            }

        }

        // firing logic - combat idle <=> firing
        if (Input.GetButton("Fire1")) {

            // Firing can start only from Idle; the inner test then rules out the attack loop,
            // which is already firing.
            if (currentAnimationState == "Marine_A_Idle_01" || currentAnimationState == "Marine_A_Attack_machinegunloop") {

                if (currentAnimationState != "Marine_A_Attack_machinegunloop") {

                    // IdleToCombat sets a state that IsFiring counts, so movement stops at once;
                    // after 0.4 s Attack enters the loop and the flash and ejector switch on
                    // together.
                    IdleToCombat();
                    Invoke("Attack", idleToCombatDelay);
                    Invoke("StartFireCycle", idleToCombatDelay);

                }

            }

        }
        else {

            // Releasing Fire1 during the IdletoCombat clip does nothing here; the pending Attack
            // still runs, and the next frame without Fire1 sees the loop and ends it.
            if (currentAnimationState == "Marine_A_Attack_machinegunloop") {

                CombatToIdle();
                Invoke("Idle", combatToIdleDelay);

                // The flash and ejector stop at once, while the state returns to Idle only after
                // combatToIdleDelay.
                StopFireCycle();

            }

        }


        // IsFiring is checked again because the firing block above may have changed the state this
        // frame.
        if (!IsFiring()) {

            // vertical movement - z axis (with optional x-axis rotation)
            if (Input.GetAxis("Vertical") != 0) {

                // Example: full forward input at 60 frames a second moves 1 × 100/60 × 1/60, about
                // 0.028 units a frame, or 1.67 units a second.
                float translation = Input.GetAxis("Vertical") * movementSpeed * Time.deltaTime;
                // Time.deltaTime is applied once, in translation, so speed does not depend on
                // frame rate.
                gameObject.GetComponent<Rigidbody>().MovePosition(transform.position + (transform.forward * translation));

                if (Input.GetAxis("Horizontal") != 0)
                {

                    float strafe = Input.GetAxis("Horizontal") * strafeSpeed * Time.deltaTime;
                    // With both axes held, this call passes the combined forward and sideways
                    // offset.
                    gameObject.GetComponent<Rigidbody>().MovePosition(transform.position + (transform.right * strafe) + (transform.forward * translation));

                }

                
            }

            // horizontal movement - x axis (with optional z-axis rotation)
            else if (Input.GetAxis("Horizontal") != 0) {

                // Sideways movement along the character's right vector.
                float strafe = Input.GetAxis("Horizontal") * strafeSpeed * Time.deltaTime;
                gameObject.GetComponent<Rigidbody>().MovePosition(transform.position + (transform.right * strafe));

                if (Input.GetAxis("Vertical") != 0)
                {

                    float translation = Input.GetAxis("Vertical") * movementSpeed * Time.deltaTime;
                    gameObject.GetComponent<Rigidbody>().MovePosition(transform.position + (transform.forward * translation) + (transform.right * strafe));

                }

            }

        }

    }

    private void StartFireCycle() {

        // Requires both objects found in Initialize; if either is missing, SetActive is called on
        // null here.
        muzzleFlash.SetActive(true);
        casingEjector.SetActive(true);

    }

    private void StopFireCycle() {

        muzzleFlash.SetActive(false);
        casingEjector.SetActive(false);

    }


    // machinegun, sniper
    // = firing anims
    private void Idle() {

        currentAnimationState = "Marine_A_Idle_01";
        // PlayMode.StopAll stops every other clip on the skeleton; the state string must name a
        // clip present on that Animation.
        skeleton.GetComponent<Animation>().Play(currentAnimationState, PlayMode.StopAll);

    }

    // machinegun, sniper, rifle, axe, blaster, CIWS (ship)
    // = walking
    private void Walk() {

        currentAnimationState = "Marine_A_Walk_01";
        skeleton.GetComponent<Animation>().Play(currentAnimationState, PlayMode.StopAll);

    }

    // machinegun, sniper, rifle, axe, blaster, CIWS (ship)
    // = walk up
    private void IdleToWalk() {

        currentAnimationState = "Marine_A_IdletoWalk";
        skeleton.GetComponent<Animation>().Play(currentAnimationState, PlayMode.StopAll);

    }

    // machinegun, sniper, rifle, axe, blaster, CIWS (ship)
    // = walk down
    private void WalkToIdle() {

        currentAnimationState = "Marine_A_WalktoIdle";
        skeleton.GetComponent<Animation>().Play(currentAnimationState, PlayMode.StopAll);

    }

    // machinegun = firing
    private void Attack() {

        currentAnimationState = "Marine_A_Attack_machinegunloop";
        skeleton.GetComponent<Animation>().Play(currentAnimationState, PlayMode.StopAll);

    }

    // machinegun, sniper
    // = idle up
    private void IdleToCombat() {

        currentAnimationState = "Marine_A_IdletoCombat";
        skeleton.GetComponent<Animation>().Play(currentAnimationState, PlayMode.StopAll);

    }

    // machinegun, sniper
    // = idle down
    private void CombatToIdle() {

        currentAnimationState = "Marine_A_CombattoIdle";
        skeleton.GetComponent<Animation>().Play(currentAnimationState, PlayMode.StopAll);

    }

    /// <summary>
    /// True for the attack loop and both combat transitions, so these states block walking and the
    /// walk transitions.
    /// </summary>
    public bool IsFiring() {

        if (currentAnimationState == "Marine_A_Attack_machinegunloop" ||
            currentAnimationState == "Marine_A_IdletoCombat" ||
            currentAnimationState == "Marine_A_CombattoIdle") {

            return true;

        }

        return false;

    }

}
