// Stand-in for the first-person character controller and its mouse look, written for this project
// from the calls of FirearmRecoil, FirstPersonShooterController and InteractionBehavior. Moving
// the camera is the engine's part, so these only hold the state those scripts read and set.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    /// <summary>The first-person controller: its mouse look and the recoil lock of its camera.</summary>
    public class FirstPersonController : MonoBehaviour
    {
        public MouseLook m_MouseLook = new MouseLook();
        /// <summary>Cleared each frame by FirearmRecoil.</summary>
        public bool flaggedForRecovery;
        /// <summary>True from UnlockCamera until RecoilRecoveryUnlock: the weapon's recoil owns the camera.</summary>
        public bool isRecoiling;

        private float unlockDuration;

        /// <summary>Hands the camera to the recoil for a shot (duration in seconds, kept).</summary>
        public void UnlockCamera(float duration)
        {
            unlockDuration = duration;
            isRecoiling = true;
        }

        /// <summary>The recoil has come back to the mouse look: the mouse has the camera again.</summary>
        public void RecoilRecoveryUnlock()
        {
            isRecoiling = false;
            flaggedForRecovery = false;
        }

    }

    /// <summary>The mouse look: the rotation the camera is turned towards.</summary>
    [System.Serializable]
    public class MouseLook
    {
        public Quaternion m_CameraTargetRot = Quaternion.identity;
    }
}
