/*
 * Builds and maintains a floating info panel for a unit, with health, armor and attack pips, a
 * move counter and a portrait. Start instantiates the panel prefab under a canvas found by name
 * and points the panel's UnitInfoPanelUITargetFollow, which holds the pip objects, at this unit.
 * Each refresh reads the unit's Unit and UnitClass components through that follower's target and
 * redraws only values that changed since the last call, cached in the last* fields. Enemy panels
 * poll themselves and hide while the unit's model is not rendered.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UnitInfoPanelUI : MonoBehaviour
{
    const string EMPTY_STRING = "";

    public bool isEnemyUnit = false;
    public  Canvas                  canvas;
    public  GameObject              unitInfoPanelPrefab;
    public  UnitInfoPanelUITargetFollow  targetFollow;

    public GameObject unitInfoPanel;

    private Color playerPanelDefaultColor   = new Color32(   44,   126,   238,     255);
    private Color playerPanelSelectedColor  = new Color32(   0,  255,   213,     255);
    private Color enemyPanelDefaultColor    = new Color32(   235,   44,   238,     255);
    private Color enemyPanelSelectedColor   = new Color32(   223,  97,    0,       255);
    private Image image;

    private EnemyController ec;
    private MeshRenderer[] meshRenderer;
    private SkinnedMeshRenderer[] skinnedMeshRenderer;
    private UnitClass uc;
    private ResourceLoader rl;
    private int lastHealth;
    private int lastAction;
    private Text actionCounterText;
    private int lastAttack;

    private string targetClassName = EMPTY_STRING;
    /// <summary>
    /// Starts at an impossible armor value so the first UpdateArmorPips call always redraws, even
    /// for armor 0.
    /// </summary>
    private int lastArmor = -9999;

    void Start() {
        // The panel is created only in this scene and only when no canvas was assigned in the
        // inspector; otherwise targetFollow and unitInfoPanel keep whatever was set beforehand.
        if (SceneManager.GetActiveScene().name == "squareTileShipInterior") {
            if (canvas == null) {
                canvas = GameObject.Find("TertiaryCanvas").GetComponent<Canvas>();
                unitInfoPanel = Instantiate(unitInfoPanelPrefab);
                unitInfoPanel.transform.SetParent(canvas.transform);
                image = unitInfoPanel.GetComponent<Image>();
                targetFollow = unitInfoPanel.GetComponent<UnitInfoPanelUITargetFollow>();
                targetFollow.canvas = canvas;
                targetFollow.target = gameObject;
                UpdatePanel();
            }
        }
    }

    public void UpdatePanel()
    {
        UpdateInfoPanel();
        UpdatePortrait();
    }

    public void UpdateInfoPanelColor(bool selected, bool isPlayerUnit) {
        // Returns quietly if called before Start has created the panel; the Image is then fetched
        // lazily on first use.
        if (unitInfoPanel == null) {
            return;
        }
        if (image == null) {
            image = unitInfoPanel.GetComponent<Image>();
        }
        if(isPlayerUnit) {
            if(selected) {
                image.color = playerPanelSelectedColor;
            }
            else {
                image.color = playerPanelDefaultColor;
            }
        }
        else {
            if(selected) {
                image.color = enemyPanelSelectedColor;
            }
            else {
                image.color = enemyPanelDefaultColor;
            }
        }
    }

    public void UpdateInfoPanel() {  
        if(targetFollow != null){   
            if (!isEnemyUnit) {
                // The follower is pointed back at this unit unless the panel lives on the canvas
                // named QuinaryCanvas, where the existing target is kept.
                if (canvas.gameObject.name != "QuinaryCanvas") {
                    targetFollow.target = gameObject;
                }
                UpdateHealthPips();
                UpdateArmorPips();
                UpdateActionCounter();
                UpdateAttackPips();
            } else if (isEnemyUnit) {
                // The enemy controller and class name are looked up once and cached; an empty name
                // means the name has not been fetched yet.
                if (ec == null) {
                    ec = targetFollow.target.gameObject.GetComponent<EnemyController>();
                }
                if (targetClassName.Length == 0) {
                    targetClassName = ec.gameObject.GetComponent<UnitClass>().GetClassName();
                }
                // Visibility follows the enabled flag of the first renderer under the controller's
                // unitObject: Ripsaw models use skinned mesh renderers, every other class plain
                // mesh renderers.
                if (targetClassName == "Ripsaw") {
                    if (meshRenderer == null) {
                        skinnedMeshRenderer = ec.unitObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                    }
                    if (skinnedMeshRenderer != null && skinnedMeshRenderer.Length > 0 && skinnedMeshRenderer[0].enabled) {
                        unitInfoPanel.SetActive(true);
                        targetFollow.target = gameObject;
                        UpdateHealthPips();
                        UpdateArmorPips();
                        UpdateActionCounter();
                        UpdateAttackPips();
                    }
                    else {
                        unitInfoPanel.SetActive(false);
                    }
                }
                else {
                    if (meshRenderer == null) {
                        meshRenderer = ec.unitObject.GetComponentsInChildren<MeshRenderer>();
                    }
                    if (meshRenderer != null && meshRenderer.Length > 0 && meshRenderer[0].enabled) {
                        unitInfoPanel.SetActive(true);
                        targetFollow.target = gameObject;
                        UpdateHealthPips();
                        UpdateArmorPips();
                        UpdateActionCounter();
                        UpdateAttackPips();
                    }
                    else {
                        unitInfoPanel.SetActive(false);
                    }
                }
                // Reschedules itself every 0.1 s so an enemy panel keeps tracking stats and
                // visibility without a per-frame Update.
                Invoke("UpdateInfoPanel", 0.1f);
            }
        }
    }

    void UpdatePortrait() {
        if (!isEnemyUnit) {
            // The portrait sprite is looked up by the name stored in the target's UnitClass
            // through the ResourceLoader object; enemy panels skip this.
            uc = targetFollow.target.GetComponent<UnitClass>();
            rl = GameObject.Find("_ResourceLoader").GetComponent<ResourceLoader>();
            targetFollow.portrait.sprite = rl.GetPortraitSpriteByName(uc.portrait);
        }
    }

    void UpdateHealthPips() {
        int newHealth = targetFollow.target.GetComponent<Unit>().health;
        if (newHealth == lastHealth) {
            return;
        }
        lastHealth = newHealth;
        // Clears all eleven pips, then lights one per health point; the break after index 10 caps
        // the display at eleven, e.g. health 14 shows pips 0 through 10.
        for (int p = 0; p < 11; p++) {
            targetFollow.healthPips[p].SetActive(false);
        }
        for (int p = 0; p < newHealth; p++) {
            targetFollow.healthPips[p].SetActive(true);
            if (p >= 10) {
                break;
            }
        }
    }

    void UpdateArmorPips() {
        int newArmor = targetFollow.target.GetComponent<UnitClass>().armorRating;
        if (newArmor == lastArmor) {
            return;
        }
        lastArmor = newArmor;
        // Same scheme as health: eleven armor pips, capped at index 10.
        for (int p = 0; p < 11; p++) {
            targetFollow.armorPips[p].SetActive(false);
        }
        for (int p = 0; p < newArmor; p++) {
            targetFollow.armorPips[p].SetActive(true);
            if (p >= 10) {
                break;
            }
        }
    }

    void UpdateActionCounter() {
        if (actionCounterText == null) {
            actionCounterText = targetFollow.actionCounter.GetComponent<Text>();
        }

        // The counter animates rather than jumps: each call moves lastAction one step toward
        // currMoves (clamped to 99) and reschedules itself after 0.5 s until they match, e.g.
        // going from 0 to 3 it shows 01, 02, 03 over about one second.
        int digits = 2;
        int newAction = targetFollow.target.GetComponent<Unit>().currMoves;
        if (newAction > 99) {
            newAction = 99;
        }
        float invokeFloat = 0.5f;

        if (lastAction == newAction) {
            return;
        }
        else if (lastAction < newAction) {
            lastAction++;
        }
        else {
            lastAction--;
        }

        actionCounterText.text = GetFormattedStringFromInt(lastAction, digits);
        Invoke("UpdateActionCounter", invokeFloat);
    }

    string GetFormattedStringFromInt(int action, int digits) {
        string str = "";
        // "D2" zero-pads to two digits, so 7 becomes "07".
        str = action.ToString("D" + digits);
        return str;
    }

    void UpdateAttackPips() {
        int newAttack = targetFollow.target.GetComponent<Unit>().currAttacks;
        if (newAttack == lastAttack) {
            return;
        }
        lastAttack = newAttack;
        // Every pip is hidden and reset to the stacked sprite, and pip 4 gets the top sprite by
        // default.
        for (int p = 0; p < 5; p++) {
            targetFollow.attackPips[p].SetActive(false);
            targetFollow.attackPips[p].GetComponent<Image>().sprite = targetFollow.stackedAttack;
        }
        targetFollow.attackPips[4].GetComponent<Image>().sprite = targetFollow.topAttack;
        // The last visible pip among the first five gets the top sprite, e.g. 3 attacks lights
        // pips 0 to 2 with pip 2 on top; 7 attacks lights pips 0 to 5, with pip 4 carrying the top
        // sprite.
        for (int p = 0; p < newAttack; p++) {
            targetFollow.attackPips[p].SetActive(true);
            if (newAttack <= 5) {
                if (p == newAttack - 1) {
                    targetFollow.attackPips[p].GetComponent<Image>().sprite = targetFollow.topAttack;
                }
            }
            else if (newAttack > 5) {
                if (p == 4) {
                    targetFollow.attackPips[p].GetComponent<Image>().sprite = targetFollow.topAttack;
                }
            }
            if (p >= 5) {
                break;
            }
        }
        // Pip 5 is shown only when attacks exceed five.
        if (newAttack > 5) {
            targetFollow.attackPips[5].SetActive(true);
        }
        else {
            targetFollow.attackPips[5].SetActive(false);
        }
    }
}
