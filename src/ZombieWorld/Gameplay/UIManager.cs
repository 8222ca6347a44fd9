/*
 * Shows ammo and player health by setting two sliders from values that callers pass in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombieWorld.Gameplay
{
    public class UIManager : MonoBehaviour
    {
        [SerializeField] Button previousGunBtn,
            nextGunBtn, fireGunBtn;

        [SerializeField] Image currentGun;

        [SerializeField] Slider clipSizeSlider;
        [SerializeField] Slider playerHealthSlider;

        void Start()
        {

        }

        public void ChangeGunSpr(int gunIndex)
        {

        }

        public void OnFire(float bulletRemain)
        {
            // Slider clamps the value to its min and max range, so the slider range has to match
            // the clip size.
            clipSizeSlider.value = bulletRemain;
        }

        public void UpdateHealth(float value)
        {
            // Also clamped to the slider range, so the caller must pass health in that same scale.
            playerHealthSlider.value = value;
        }
    }
}
