/*
 * Adapts on-screen controls for mobile and drives weapon fire during the zombie game. On enable,
 * mobile builds hide the listed objects. Each frame on mobile, while the zombie game is entered,
 * the Action input is consumed as a single shot and the Dance input as a weapon change. Firing
 * also repeats every frame while FireZombieGame(true) is in effect.
 */
using UnityEngine;

public class MobileDisableAutoSwitchControls : MonoBehaviour
{
    public GameObject[] disableMobileObjects;
    public GameObject[] ZombieDisableObjects;
    public GameObject fireButton;
    bool inZombie;

    GameConfig _gameConfig;

    bool fireWeapon;
    private void OnEnable()
    {
        _gameConfig = GameConfig.Get();

        if (_gameConfig.IsMobilePlatform())
        {
            for (int i = 0; i < disableMobileObjects.Length; i++)
            {
                if (disableMobileObjects[i] != null)
                {
                    disableMobileObjects[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the zombie-mode objects and gives the fire button the opposite state.
    /// </summary>
    public void SetZombieDisabledUi(bool set)
    {
        for (int i = 0; i < ZombieDisableObjects.Length; i++)
        {
            ZombieDisableObjects[i].SetActive(set);
        }
        inZombie = set;
        fireButton.SetActive(!set);
    }
    /// <summary>
    /// Passing true starts continuous firing, one DoFire per Update, until it is called with false.
    /// </summary>
    public void FireZombieGame(bool set)
    {
        fireWeapon = set;
    }

    // Update is called once per frame
    void Update()
    {
        if (ReferenceManager.Instance._Inputs == null)
        {
            return;
        }

        if (_gameConfig == null)
        {
            _gameConfig = GameConfig.Get();
        }

        if (_gameConfig.IsMobilePlatform())
        {
            if (ReferenceManager.Instance._Inputs.Action && ZombieEvent.Instance && ZombieEvent.Instance.enteredZombieGame)
            {
                ReferenceManager.Instance._Inputs.Action = false;
                pressedByJoystick = true;
                fireWeapon = true;
            }
            if (ReferenceManager.Instance._Inputs.Dance && ZombieEvent.Instance && ZombieEvent.Instance.enteredZombieGame)
            {
                ReferenceManager.Instance._Inputs.Dance = false;
                ReferenceManager.Instance.playerMovments.GetComponent<PlayerGunManager>().ChangeWeaponsWithJoystick();

            }
        }

        // Example: a joystick Action sets both flags, so the next Update fires once and clears
        // them; FireZombieGame(true) sets only fireWeapon, so firing repeats.
        if (fireWeapon)
        {
            if (pressedByJoystick)
            {
                fireWeapon = false;
                pressedByJoystick = false;
            }
            ReferenceManager.Instance.playerMovments.GetComponent<PlayerGunManager>().DoFire();
        }
    }

    bool pressedByJoystick;
}
