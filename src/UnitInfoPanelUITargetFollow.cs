/*
 * Keeps a unit info panel hovering above its target: each frame, while followTarget is set, it
 * projects the target's position plus a vertical offset into the canvas and eases the panel toward
 * that point. It also holds the pips, counter, portrait and attack sprites that UnitInfoPanelUI
 * fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitInfoPanelUITargetFollow : MonoBehaviour
{
    public bool followTarget;
    public Canvas canvas;
    public GameObject target;
    public CameraOrbit cameraOrbit;
    public Image portrait;
    public GameObject[] healthPips;
    public GameObject[] armorPips;
    public GameObject actionCounter;
    public GameObject[] attackPips;
    public Sprite stackedAttack;
    public Sprite topAttack;

    private Vector3 verticalBuffer = new Vector3(0f, 2f, 0f);

    void Update() {
        if (followTarget && target != null) {
            UpdateVerticalBuffer();
            // Slerp with Time.deltaTime * 9 closes part of the gap each frame, so the panel trails
            // the target smoothly instead of snapping.
            transform.position = Vector3.Slerp(transform.position, WorldToUISpace(canvas, target.transform.position + verticalBuffer), Time.deltaTime * 9f);
        }
    }

    void UpdateVerticalBuffer() {
        if(cameraOrbit == null) {
            GameObject ff = GameObject.Find("Main Camera");
            if (ff != null) {
                cameraOrbit = ff.GetComponent<CameraOrbit>();
            }
        }
        if (cameraOrbit != null) {
            float actualDist = cameraOrbit.GetTargetDistance();
            // Maps camera distance 2 to 16 onto an offset of 1 to 2 units, e.g. distance 9 gives
            // 0.5 + 1 = 1.5; values outside that range are not clamped.
            float percentValue = (actualDist - 2f) / (16f - 2f);
            float finalValue = percentValue + 1f;
            verticalBuffer = new Vector3(0f, finalValue, 0f);
        }
    }

    public Vector3 WorldToUISpace(Canvas parentCanvas, Vector3 worldPos) {
        //Convert the world for screen point so that it can be used with ScreenPointToLocalPointInRectangle function
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 movePos;

        //Convert the screenpoint to ui rectangle local point
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPos, parentCanvas.worldCamera, out movePos);
        //Convert the local point to world point
        return parentCanvas.transform.TransformPoint(movePos);
    }
}
