/*
 * Shows a full-screen loading overlay with a random tip, fades its text in, then fades the whole
 * overlay out and switches itself off. Start picks the tip and schedules two timed callbacks by
 * name: after 0.5 s FadeInText sets one flag, and after 3 s DeactivateLoadingScreenOverlay
 * switches to fading out. Update does the actual work each frame, stepping alpha values while a
 * flag is set, so fade speed follows the frame rate rather than elapsed time. The two flags are
 * the only state shared between the callbacks and Update, and starting the fade-out clears the
 * fade-in flag so the two never run together.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenOverlay : MonoBehaviour {
	public Text loadingScreenText;
	public Text tipText;
	/// <summary>
	/// Set by the timed callbacks and cleared by Update when a fade finishes; Update checks the
	/// fade-out flag first each frame.
	/// </summary>
	bool startFadeOut = false;
	bool startFadeIn = false;
	bool enableScreenOverlay = true;

	/// <summary>
	/// Alpha change per frame, not per second: from full alpha 1.0, a 0.01 step takes 100 frames to
	/// reach 0, about 1.7 s at 60 frames per second, while 0.015 takes 67 frames to climb from 0 to
	/// 1.
	/// </summary>
	float transparencyFadeOutStep = 0.01f;
	float transparencyFadeInStep = 0.015f;
	/// <summary>
	/// Seconds after Start when fading out begins; the fade-in starts at 0.5 s, so at 60 fps its 67
	/// frames end near 1.6 s, before this.
	/// </summary>
	float loadingFadeOutDelay = 3.0f;
	float loadingFadeInDelay = 0.5f;



    // Use this for initialization
    void Start()
    {
        // When the overlay is disabled the object is switched off at once and no tip or callbacks
        // are set up.
        if (!enableScreenOverlay)
        {
            gameObject.SetActive(false);
        }
        else
        {
			tipText.text = GetRandomTip();
            // Invoke finds the method by its string name, so renaming
            // DeactivateLoadingScreenOverlay or FadeInText without updating these strings makes
            // the callbacks silently never fire.
            Invoke("DeactivateLoadingScreenOverlay", loadingFadeOutDelay);
            Invoke("FadeInText", loadingFadeInDelay);
        }
    }

    // Update is called once per frame
    void Update()
    {
		if (startFadeOut)
		{
			// The Image must sit on this same object; it is fetched every frame rather than
			// cached.
			Image imageComponent = this.gameObject.GetComponent<Image>();

			// Color does not clamp alpha, so values can overshoot below 0 or above 1 by part of a
			// step; only the end checks below stop the stepping.
			imageComponent.color  = new Color(imageComponent.color.r, imageComponent.color.g, imageComponent.color.b, imageComponent.color.a - transparencyFadeOutStep);
			loadingScreenText.color  = new Color(loadingScreenText.color.r, loadingScreenText.color.g, loadingScreenText.color.b, loadingScreenText.color.a - transparencyFadeOutStep);
			tipText.color  = new Color(tipText.color.r, tipText.color.g, tipText.color.b, tipText.color.a - transparencyFadeOutStep);

			// Only the tip text's alpha decides when the fade ends; the image and loading text
			// fall by the same step, so they reach 0 on the same frame only if they started at the
			// same alpha as the tip.
			if (tipText.color.a <= 0)
				{
					startFadeOut = false;
					gameObject.SetActive(false);
				}
		}

		// Only the two texts fade in here; the image keeps whatever alpha it already has.
		if (startFadeIn)
		{
			loadingScreenText.color  = new Color(loadingScreenText.color.r, loadingScreenText.color.g, loadingScreenText.color.b, loadingScreenText.color.a + transparencyFadeInStep);
			tipText.color  = new Color(tipText.color.r, tipText.color.g, tipText.color.b, tipText.color.a + transparencyFadeInStep);

			// Stops once the tip is fully opaque; starting from alpha 0 that takes 67 steps and
			// ends at 1.005, since 66 steps give only 0.99, and fading down from 1.005 then takes
			// 101 steps.
			if (tipText.color.a >= 1)
				{
					startFadeIn = false;
				}
		}

    }

    /// <summary>
    /// Called by name from Start after the fade-out delay. Clearing startFadeIn here cuts short a
    /// fade-in still under way, and the fade-out continues from its current alpha.
    /// </summary>
    void DeactivateLoadingScreenOverlay()
    {
        startFadeOut = true;
        startFadeIn = false;
    }

    void FadeInText()
    {
        startFadeIn = true;
    }

    string ComposeTipString(string tip)
    {
		// Thirteen line breaks go ahead of every tip, so the tip starts thirteen lines down inside
		// its Text area; padding adds nothing after it.
		string spacing = "\n\n\n\n\n\n\n\n\n\n\n\n\n";
		string padding = string.Empty;
        string composedTip = spacing + tip + padding;
        return composedTip;
    }

    string GetRandomTip()
    {
        // The integer overload of Random.Range excludes its upper bound, so the index runs from 0
        // through 63 and each value picks exactly one tip case below.
        int tipIndex = Random.Range(0, 64);
        string tipString = string.Empty;
        switch (tipIndex)
        {
            case 0:
                tipString = ComposeTipString("Lone marines are vulnerable, so stick together.");
                break;
            case 1:
                tipString = ComposeTipString("Marine classes determine usable weapons and armor.");
                break;
            case 2:
                tipString = ComposeTipString("Energy weapons are powerful and accurate, but burn through ammo.");
                break;
            case 3:
                tipString = ComposeTipString("Losing armor is not great, but losing health is worse.");
                break;
            case 4:
                tipString = ComposeTipString("Capsules aren't the most accurate personnel delivery vehicles.");
                break;
            case 5:
                tipString = ComposeTipString("Some marines grow skilled enough to attack multiple times per turn.");
                break;
            case 6:
                tipString = ComposeTipString("The I.S.S. Delhi is a light cruiser in the Steam Marines Corps.");
                break;
            case 7:
                tipString = ComposeTipString("Advancing to the rear is a valid tactic.");
                break;
            case 8:
                tipString = ComposeTipString("Battle is risky; be aware of your best marines.");
                break;
            case 9:
                tipString = ComposeTipString("Death: It's what's for breakfast.");
                break;
            case 10:
                tipString = ComposeTipString("Overwhelming firepower is best firepower.");
                break;
			case 11:
				tipString = ComposeTipString("Healing items are rare, but don't forget about them!");
                break;
            case 12:
                tipString = ComposeTipString("Mimic chests are not real.");
                break;
            case 13:
                tipString = ComposeTipString("Choke points can be deadly.");
                break;
            case 14:
                tipString = ComposeTipString("Kado Hel is a very inhospitable planet.");
                break;
            case 15:
                tipString = ComposeTipString("Blitzing rooms can be an effective tactic.");
                break;
            case 16:
                tipString = ComposeTipString("What doesn't kill you might come back to finish the job.");
                break;
            case 17:
                tipString = ComposeTipString("Marines should have backup. That's why there is an S.");
                break;
            case 18:
                tipString = ComposeTipString("Focus fire - injured units are still dangerous.");
                break;
            case 19:
                tipString = ComposeTipString("Credits are valuable, but so are the things credits can buy.");
                break;
            case 20:
                tipString = ComposeTipString("Opening doors can be a surprise.");
                break;
            case 21:
                tipString = ComposeTipString("Doors are two-way.");
                break;
            case 22:
                tipString = ComposeTipString("Corridors can be death traps.");
                break;
            case 23:
                tipString = ComposeTipString("At least there aren't any stairs.");
                break;
			case 24:
				tipString = ComposeTipString("You're not likely to hit what you can't see.");
                break;
            case 25:
                tipString = ComposeTipString("Marines may find themselves inclined toward certain roles.");
                break;
            case 26:
                tipString = ComposeTipString("The I.S.S. Delhi is a sturdy ship, but not built for direct combat.");
                break;
            case 27:
                tipString = ComposeTipString("Some units can attack multiple times per turn!");
                break;
			case 28:
				tipString = ComposeTipString("The Merope Convention was recently amended to expand marine squad size.");
                break;
            case 29:
                tipString = ComposeTipString("The Merope Convention restricts energy weapons for Corps small arms.");
                break;
            case 30:
                tipString = ComposeTipString("The 7th Exodus Fleet has not been in contact with Command for some time now.");
                break;
			case 31:
				tipString = ComposeTipString("Spacefaring insectoids have been theorized for centuries.");
                break;
			case 32:
				tipString = ComposeTipString("Will robotic life be carbon-based?");
                break;
			case 33:
				tipString = ComposeTipString("Most neuro-stims are banned throughout the known universe.");
                break;
			case 34:
				tipString = ComposeTipString("Space squids almost certainly do not exist.");
                break;
			case 35:
				tipString = ComposeTipString("Space stations require lots of time and material to construct.");
                break;
			case 36:
				// The embedded line breaks split the quote and its attribution over several lines,
				// all placed after the spacing added by ComposeTipString.
				tipString = ComposeTipString("\"We haven't had a land war in over two hundred years.\nNot a wet or dry navy war in one hundred.\"\n - 78th Chairman of the Joint Congressional Oversight Committee");
                break;
			case 37:
				tipString = ComposeTipString("\"War is and will ever be in our past. We have won.\"\n - Commandant of the 7th Exodus Fleet");
                break;
			case 38:
				tipString = ComposeTipString("\"Nevertheless we request our continued presence in-fleet.\nIn cryosleep if necessary.\"\n - Colonel of the Steam Marines Corps, 89th Regiment, 7th Exodus Fleet");
                break;
			case 39:
				tipString = ComposeTipString("\"There's more firepower in a modern medical lab and\nthat's where the technology and credits should stay.\"\n - 61st Surgeon General");
                break;
			case 40:
				tipString = ComposeTipString("\"Sempter Fortis, Always Brave.\"\n - Steam Marines Corps Motto, XXth Century");
                break;
			case 41:
				tipString = ComposeTipString("Items are automatically picked up when a marine stops on the tile.");
                break;
			case 42:
				tipString = ComposeTipString("Marines generally target a hostile's center of mass.");
                break;
			case 43:
				tipString = ComposeTipString("Marines can attempt head shots for greater damage.");
                break;
			case 44:
				tipString = ComposeTipString("Head shots confer an accuracy penalty on the shooter.");
                break;
			case 45:
				tipString = ComposeTipString("Chests can contain many objects, from the common to the rare.");
                break;
			case 46:
				tipString = ComposeTipString("Exotic and illegal modifications are said to exist on rim worlds.");
                break;
			case 47:
				tipString = ComposeTipString("A marine's personality can confer bonuses, but are hard to adjust.");
                break;
			case 48:
				tipString = ComposeTipString("Flamethrowers can be used as area denial weapons.");
                break;
			case 49:
				tipString = ComposeTipString("Spaceship bulwarks are thrice armored - you think you can just punch your way through?");
                break;
			case 50:
				tipString = ComposeTipString("Pneumatic power fists are crude engineering tools.");
                break;
			case 51:
				tipString = ComposeTipString("Some units can see further than others.");
                break;
			case 52:
				tipString = ComposeTipString("The Delhi's weapons are relatively weak against battle-ready spaceships.");
                break;
			case 53:
				tipString = ComposeTipString("Marines all share from the same squad ammo pool.");
                break;
			case 54:
				tipString = ComposeTipString("The Delhi draws upon the same squad ammo pool as its marines.");
                break;
			case 55:
				tipString = ComposeTipString("Leader class marines knock back enemies with their shotguns.");
                break;
			case 56:
				tipString = ComposeTipString("Scout class marines have high accuracy and gain Action when they do miss.");
                break;
			case 57:
				tipString = ComposeTipString("Grenadier class marines deal splash damage, but that damage cannout outright kill.");
                break;
			case 58:
				tipString = ComposeTipString("Support class marines effectively suppress targets, reducing their Action.");
                break;
			case 59:
				tipString = ComposeTipString("Leader class marines use submachine guns that strip target Armor.");
                break;
			case 60:
				tipString = ComposeTipString("Your Commander can direct the I.S.S. Delhi to strafe a tile and its surroundings.");
                break;
			case 61:
				tipString = ComposeTipString("Marines work as a team.");
                break;
			case 62:
				tipString = ComposeTipString("Head shots deal more damage, but are harder to score.");
                break;
			case 63:
				tipString = ComposeTipString("Rogue? What's a rogue? Work as a TEAM.");
                break;
            case 64:
                tipString = ComposeTipString(" ");
                break;
        }
        // Every index the range above can produce is matched by a case, so the string returned
        // here always holds a tip.
        return tipString;
    }
}
