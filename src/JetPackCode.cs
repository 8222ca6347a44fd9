/*
 * Runs one jetpack attached to a PlayerMovments. Init loads fuel and config only for the local
 * player, and it must run before UsingJetPack, which reads _gameConfig. Each UsingJetPack call
 * first updates fuel through UpdateFuelHaveFuelLeft, then applies thrust, gravity or damping to
 * the player's vertical velocity, and asks for open or close changes through
 * CmdSetupJetPackFlyingChange. ApplyChangeFlyingChange plays the sounds, animation and particles
 * for a real state change. Update fades the loop sound for any player, but caps height and drives
 * the HUD sliders only for the local one.
 */
using UnityEngine;
using StarterAssets;

public class JetPackCode : MonoBehaviour
{
    public string jetCloseAnim;
    public string jetOpenAnim;
    public JetpackConfigs jetPackConfig;
    public PlayerMovments playerMove;
    /// <summary>
    /// Remaining fuel in seconds of flight; it refills no higher than jetPackConfig.flyTime and can
    /// dip just below zero on the frame it runs out.
    /// </summary>
    public float tempFlyTime;
    /// <summary>
    /// True while the player is airborne under jetpack control; it makes landing or running dry ask
    /// for a close exactly once.
    /// </summary>
    public bool slefFlying;
    GameConfig _gameConfig;
    public ParticleSystem[] jetPackParticles;
    public bool currentlyAddingUpVectorForce;
    public AudioClip jetPackEnableSound;
    public AudioClip jetPackDisableSound;
    public AudioSource jetPackSfxPlayer;
    public AudioSource jetPackFlyingLoopSound;

    void Start()
    {
        // The loop starts silent, and Update fades it in or out according to jetPackIsOpen.
        jetPackFlyingLoopSound.volume = 0F;
    }
    public void Init()
    {
        // Only the local player's jetpack receives fuel and config; for other players _gameConfig
        // stays null.
        if (playerMove != ReferenceManager.Instance.playerMovments) return;
        tempFlyTime = jetPackConfig.flyTime;
        _gameConfig = GameConfig.Get();
        jetPackFlyingLoopSound.Play();
    }
    private void Update()
    {
        if (playerMove == null) return;
        // Volume rises by 0.5 per second, capped at the soundVolume setting, so from 0 it reaches
        // 0.5 after one second; it falls at the same rate while closed.
        if (jetPackIsOpen && jetPackFlyingLoopSound.volume < 1f)
        {
            jetPackFlyingLoopSound.volume += Time.deltaTime / 2f;
            if (jetPackFlyingLoopSound.volume > Settings.Get().soundVolume) jetPackFlyingLoopSound.volume = Settings.Get().soundVolume;
        }
        if (!jetPackIsOpen && jetPackFlyingLoopSound.volume > 0f)
        {
            jetPackFlyingLoopSound.volume -= Time.deltaTime / 2f;
        }
        if (playerMove != ReferenceManager.Instance.playerMovments) return;
        playerPosY = ReferenceManager.Instance.playerMovments.transform.position.y;
        ReferenceManager.Instance.heightSlider.value = playerPosY / 200f;
        // Hard ceiling: the position is snapped to jetPackConfig.height and vertical velocity is
        // zeroed, so the player cannot climb past it.
        if (playerPosY > jetPackConfig.height)
        {
            var pos = ReferenceManager.Instance.playerMovments.transform.position;
            pos.y = jetPackConfig.height;
            ReferenceManager.Instance.playerMovments.transform.position = pos;
            playerMove._verticalVelocity = 0f;
        }
    }
    public float moveForward2Timer;
    public float playerPosY;
    /// <summary>
    /// Set when fuel runs out; until the player is grounded, fuel neither drains nor refills and
    /// thrust stays blocked.
    /// </summary>
    public bool waitingforGroundImapct;
    public void UsingJetPack()
    {
        if (playerMove == null) return;
        if (!UpdateFuelHaveFuelLeft() || waitingforGroundImapct)
        {
            waitingforGroundImapct = true;
            if (!playerMove.Grounded)
            {
                ReferenceManager.Instance.energyDepleteObject.SetActive(true);
                // move.y is forced to -1, the value the descend branch below checks for, and
                // gravity is added at twice the normal rate.
                playerMove._input.move.y = -1f;
                playerMove._verticalVelocity += playerMove.Gravity * Time.deltaTime * 2;
                if (slefFlying)
                {
                    slefFlying = false;
                    playerMove.CmdSetupJetPackFlyingChange(false);
                }
            }
            else
            {
                waitingforGroundImapct = false;
            }
            return;
        }
        if (ReferenceManager.Instance.energyDepleteObject.activeInHierarchy)
        {
            ReferenceManager.Instance.energyDepleteObject.SetActive(false);
        }
        if (!playerMove.Grounded)
        {
            slefFlying = true;
        }

        //jetpack on
        if (playerMove._input.JetPackJump)
        {
            // Taking off from the ground resets vertical velocity, so thrust starts from rest.
            if (!slefFlying && playerMove.Grounded)
            {
                playerMove._verticalVelocity = 0f;
                slefFlying = true;
            }
            if (!jetPackIsOpen)
            {
                playerMove.CmdSetupJetPackFlyingChange(true);
            }
            currentlyAddingUpVectorForce = true;

            // With acceleration 10, a controller factor of 1 and 60 fps, this adds about 0.167 to
            // vertical velocity per frame.
            playerMove._verticalVelocity += jetPackConfig.acceleration * _gameConfig.accelerationJetPackController * Time.deltaTime;
        }
        else if (!playerMove.Grounded && playerMove._input.move.y < 0f)
        {
            currentlyAddingUpVectorForce = false;
            playerMove._verticalVelocity += playerMove.Gravity * Time.deltaTime;
        }
        else if (playerMove.Grounded && slefFlying)
        {
            currentlyAddingUpVectorForce = false;
            slefFlying = false;
            playerMove.CmdSetupJetPackFlyingChange(false);
        }
        else
        {
            currentlyAddingUpVectorForce = false;
            playerMove._verticalVelocity = Mathf.Lerp(playerMove._verticalVelocity, 0f, Time.deltaTime * jetPackConfig.acceleration / 5f);
        }
    }
    //enableJetPack
    public bool jetPackIsOpen;
    public void ApplyChangeFlyingChange(bool setJetPackOpening)
    {
        // A request for the current state is ignored, so the sound, animation and particles fire
        // only on a real change.
        if (jetPackIsOpen == setJetPackOpening) return;
        jetPackIsOpen = setJetPackOpening;
        if (setJetPackOpening)
        {
            if (jetPackEnableSound)
                jetPackSfxPlayer.PlayOneShot(jetPackEnableSound);

            // Needs an Animation component that holds clips named by jetOpenAnim and jetCloseAnim.
            GetComponent<Animation>().Play(jetOpenAnim);
            for (int i = 0; i < jetPackParticles.Length; i++)
            {
                jetPackParticles[i].Play();
            }
        }
        else
        {
            //disableJetPack
            if (jetPackDisableSound)
                jetPackSfxPlayer.PlayOneShot(jetPackDisableSound);

            GetComponent<Animation>().Play(jetCloseAnim);
            for (int i = 0; i < jetPackParticles.Length; i++)
            {
                jetPackParticles[i].Stop();
            }
        }
    }
    public bool UpdateFuelHaveFuelLeft()
    {
        if (waitingforGroundImapct) return false;
        // Fuel burns while airborne unless the player is descending without thrust. Otherwise it
        // refills at 1x in the air and at coolDownTime x on the ground, capped at flyTime. With
        // flyTime 10 and coolDownTime 3, one grounded second takes fuel from 4 to 7.
        if (!playerMove.Grounded && (playerMove._input.move.y >= 0f || currentlyAddingUpVectorForce))
        {
            tempFlyTime -= Time.deltaTime;
        }
        else
        {
            if (tempFlyTime <= jetPackConfig.flyTime)
            {
                if (!playerMove.Grounded)
                {
                    tempFlyTime += Time.deltaTime;
                }
                else
                {
                    tempFlyTime += Time.deltaTime * jetPackConfig.coolDownTime;
                }
                if (tempFlyTime > jetPackConfig.flyTime) tempFlyTime = jetPackConfig.flyTime;
            }
        }
        ReferenceManager.Instance.fuelSlider.value = tempFlyTime / 40;
        // True while any fuel remains.
        return tempFlyTime > 0f;
    }
}
