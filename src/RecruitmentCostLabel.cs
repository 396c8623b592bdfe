/*
 * Every frame, writes GAME_MAIN's recruitMarineCost into this object's Text as a ₹-prefixed cost
 * line. Until the GAME_MAIN object is found, it searches for it again on each frame.
 */
using UnityEngine;

public class RecruitmentCostLabel : MonoBehaviour
{
    private GameObject gameMainObject;
    private GAME_MAIN gameMain;
    private UnityEngine.UI.Text text;
    // Use this for initialization
    void Start()
    {
        InitializeGameMain();
        text = gameObject.GetComponent<UnityEngine.UI.Text>();    
    }

    // Update is called once per frame
    void Update()
    {
        // Retries the lookup so the label still works if GAME_MAIN appears after Start.
        if (!gameMain)
        {
            InitializeGameMain();
        }

        if (gameMain)
        {
            UpdateRecruitmentCostLabel();
        }
    }

    void InitializeGameMain()
    {
        gameMainObject = GameObject.Find("GAME_MAIN");

        if (gameMainObject)
        {
            gameMain = gameMainObject.GetComponent<GAME_MAIN>();
        }
    }

    void UpdateRecruitmentCostLabel()
    {            
        // Adds thousands separators and at most one decimal, so a cost of 12500 shows as ₹12,500
        // Recruit Cost.
        string recruitmentCostStr = string.Format("{0:#,###0.#}",
            gameMain.recruitMarineCost);

        text.text = "₹" + recruitmentCostStr + " Recruit Cost";
    }
}
