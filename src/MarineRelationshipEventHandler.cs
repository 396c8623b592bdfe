/*
 * Turns battlefield events between two marines into relationship changes and announces them on a
 * banner. TriggerRelationshipEvent converts the event into like or dislike amounts, applies them
 * through the shared MarineRelationshipHandler, then calls RelationshipEventMessage, which reads
 * the new totals, fills the banner texts and schedules the banner to appear after a short delay
 * and fade out later. The handler reference comes from GAME_MAIN, and Start keeps retrying until
 * it exists. All timing runs through Invoke by method name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarineRelationshipEventHandler : MonoBehaviour {
    public enum RelationshipEvent
    {
        Null,
        SavedLife,
        Attacked,
    }

    public GameObject relationshipBanner;
    public GameObject relationshipBannerText;
    Text relationshipBannerMessage;
    public GameObject relationChangeText;
    Text relationshipChangeMessage;
    GAME_MAIN gameMain;
    GameController gc;

    /// <summary>
    /// Timeline for one message: the banner shows at 1.25 s, its fade-out begins at 4.25 s, and it
    /// is hidden at 7.25 s once the 3 s fade ends.
    /// </summary>
    float relationshipBannerMesageFadeTime = 3.0f;
    float messageDelay = 1.25f;

    public MarineRelationshipHandler marineRelationshipHandler;

    AudioClip goodFanfareSFX;
    AudioClip badFanfareSFX;
    AudioClip relationshipStatusChangeSFX;

    void Start()
    {
        // Both components are looked up on one scene object named GAME_MAIN; if no object has that
        // name, Find returns null and this line throws.
        gameMain = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();

        // The two Text components are fetched only when a banner is assigned, each from its own
        // separate text object.
        if (relationshipBanner != null)
        {
            relationshipBannerMessage = relationshipBannerText.GetComponent<Text>();
            relationshipChangeMessage = relationChangeText.GetComponent<Text>();
        }
        goodFanfareSFX = Resources.Load("Audio/SFX/FANFARE POSITIVE") as AudioClip;
        badFanfareSFX = Resources.Load("Audio/SFX/FANFARE NEGATIVE") as AudioClip;
        relationshipStatusChangeSFX = Resources.Load("Audio/SFX/relationshipStatusChange") as AudioClip;
        InitializeHandler();
    }

    /// <summary>
    /// Polls every 0.1 s until GAME_MAIN exposes a handler and stops once one is found; there is no
    /// limit on attempts.
    /// </summary>
    void InitializeHandler()
    {
        if (marineRelationshipHandler == null)
        {
            marineRelationshipHandler = gameMain.marineRelationshipHandler;
        }
        if (marineRelationshipHandler == null)
        {
            Invoke("InitializeHandler", 0.1f);
        }
    }

    public int GetSMSNFromMarineObject(GameObject marineObject)
    {
        int smsn = marineObject.GetComponent<UnitClass>().serialNumber;
        return smsn;
    }

    /// <summary>
    /// A saved life raises how much the two marines like each other, a hit on a squad mate raises
    /// how much they dislike each other; either way the banner tells of it.
    /// </summary>
    public void TriggerRelationshipEvent(MarineRelationshipEventHandler.RelationshipEvent relationshipEvent,
                                         GameObject marineObjectFrom, GameObject marineObjectTo)
    {
        int serialFrom = GetSMSNFromMarineObject(marineObjectFrom);
        int serialTo = GetSMSNFromMarineObject(marineObjectTo);
        // Only SavedLife and Attacked produce a change; Null yields 0 and 0, so the early return
        // below leaves ratings and banner untouched. Romance is never changed by these events.
        int likeMod = relationshipEvent == RelationshipEvent.SavedLife ? 1 : 0;
        int dislikeMod = relationshipEvent == RelationshipEvent.Attacked ? 1 : 0;
        if (likeMod + dislikeMod == 0)
        {
            return;
        }

        // The pair is stored in one order only, so both orders are tried.
        RelationshipEventMod(serialFrom, serialTo, 0, likeMod, dislikeMod);
        // For a pair stored once, the call in the other order finds index -1 and changes nothing.
        // Ratings are changed before the message is built, so the totals it shows include this
        // change.
        RelationshipEventMod(serialTo, serialFrom, 0, likeMod, dislikeMod);
        // Example: SavedLife gives like +1 and dislike 0, so the banner reads "<from> saved <to>
        // from certain death!" with "Like change: 1" beneath.
        if (likeMod > 0)
        {
            RelationshipEventMessage(marineObjectFrom, "saved", marineObjectTo, "from certain death", 0, likeMod, dislikeMod, serialFrom, serialTo);
        }
        else
        {
            RelationshipEventMessage(marineObjectFrom, "hit", marineObjectTo, "with friendly fire", 0, likeMod, dislikeMod, serialFrom, serialTo);
        }
    }

    public void RelationshipEventMod(int marineSerialNumberFrom, int marineSerialNumberTo, int romanceMod,
                                    int likeMod, int dislikeMod)
    {
        if (marineRelationshipHandler == null)
        {
            marineRelationshipHandler = gameMain.marineRelationshipHandler;
        }

        // The lookup is order-sensitive; -1 means no entry is stored as From to To. All three mods
        // are applied, even when zero.
        int relationshipIndex = marineRelationshipHandler.GetRelationshipIndexBySerialNumbers(marineSerialNumberFrom, marineSerialNumberTo);
        if (relationshipIndex != -1)
        {
            marineRelationshipHandler.ModRomanceIndex(relationshipIndex, romanceMod);
            marineRelationshipHandler.ModLikeIndex(relationshipIndex, likeMod);
            marineRelationshipHandler.ModDislikeIndex(relationshipIndex, dislikeMod);
        }
    }


    public void RelationshipEventMessage(GameObject marineFrom, string messageFrom, GameObject marineTo, string messageTo, 
                                         int romanceMod, int likeMod, int dislikeMod, int marineSerialNumberFrom, 
                                         int marineSerialNumberTo)
    {
        // Both marines get the same floating message through the controller's dm before the banner
        // text is set.
        gc.dm.SendRelationshipEventMessage(marineFrom, "Relationship status updated!");
        gc.dm.SendRelationshipEventMessage(marineTo, "Relationship status updated!");

        relationshipBannerMessage.text = marineFrom.GetComponent<UnitClass>().GetFullRankAndName() + " " + messageFrom + " " + 
                                         marineTo.GetComponent<UnitClass>().GetFullRankAndName() + " " + messageTo + "!";


        // Tries From to To and then the reverse, so the totals come from whichever order the pair
        // is stored in.
        int relationshipIndex = marineRelationshipHandler.GetRelationshipIndexBySerialNumbers(marineSerialNumberFrom, marineSerialNumberTo);
        if (relationshipIndex == -1)
        {
            relationshipIndex = marineRelationshipHandler.GetRelationshipIndexBySerialNumbers(marineSerialNumberTo, marineSerialNumberFrom);
        }

        if (relationshipIndex == -1)
        {
            // something when wrong and we can't find this marine in our relationship map, abort this message make
            return;
        }

        // The leading line break leaves the first line of the change text blank above the two
        // totals.
        relationshipChangeMessage.text = System.Environment.NewLine +
                                          "Like change:\t\t"    + likeMod.ToString() + " (Total: " + marineRelationshipHandler.GetLikeIndex(relationshipIndex).ToString() + ")" + System.Environment.NewLine +
                                          "Dislike change:\t" + dislikeMod.ToString() + " (Total: " + marineRelationshipHandler.GetDislikeIndex(relationshipIndex).ToString() + ")";

        // Calling this again before earlier calls fire adds more pending calls rather than
        // replacing them.
        Invoke("FadeInRelationshipBanner", messageDelay);
        Invoke("FadeOutRelationshipBanner", relationshipBannerMesageFadeTime + messageDelay);
    }


    void PlayGoodRelationshipSFX(GameObject marineObjectFrom)
    {
        // Needs an AudioSource on the marine object; volume comes from GAME_MAIN's SFX setting,
        // looked up by name on each play.
        marineObjectFrom.GetComponent<AudioSource>().PlayOneShot(goodFanfareSFX, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
    }

    void PlayBadRelationshipSFX(GameObject marineObjectFrom)
    {
        marineObjectFrom.GetComponent<AudioSource>().PlayOneShot(badFanfareSFX, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
    }

    void PlayRelationshipSFX()
    {
        relationshipBanner.GetComponent<AudioSource>().PlayOneShot(relationshipStatusChangeSFX, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
    }

    void ShowRelationshipBanner()
    {
        relationshipBanner.SetActive(true);
    }

    void HideRelationshipBanner()
    {
        relationshipBanner.SetActive(false);
    }

    void FadeInRelationshipBanner()
    {
        ShowRelationshipBanner();
        PlayRelationshipSFX();
    }

    void FadeOutRelationshipBanner()
    {
        // CrossFadeAlpha fades the banner Image over the fade time, and the object is deactivated
        // once that same time has passed.
        relationshipBanner.GetComponent<Image>().CrossFadeAlpha(0.0f, relationshipBannerMesageFadeTime, false);
        Invoke("HideRelationshipBanner", relationshipBannerMesageFadeTime);
    }

    void SetRelationshipBannerMessage(string message)
    {
        relationshipBannerMessage.text = message;
    }

}
