/*
 * Drives the player's boat: it reads steering from the keyboard, the accelerometer or screen taps,
 * tilts and slides the boat sideways, and sets the scroll controller's speed each frame. Before
 * the game starts and after a crash, the graphic only bobs on the wave. Trigger contacts either
 * start a power-up, use up an active shield, or end the run. Ending a run sends the score and
 * stops the speed manager. Shield, gas boost and magnet run as named coroutines, and each restart
 * stops the previous one first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames.BoatRider
{
    public class BRBoatControllers : MonoBehaviour
    {
        /// <summary>
        /// Selects which branch of the input switch in Update fills horizontalInput; StartTheGame
        /// forces TapControls on mobile platforms.
        /// </summary>
        public enum ControlTypes { Keyboard, Accelerometer, TapControls };

        public ControlTypes controlType;
        public Transform graphic;
        /// <summary>
        /// World position of the graphic captured in Start; its y is the baseline the sine bobbing
        /// oscillates around.
        /// </summary>
        Vector3 graphicsPosition;
        public Transform[] rotors;
        public float rotorSpeed;
        public float waveHeight = 5f;
        public float waveFrequency = 2f;
        public float turnSpeed = 5f;
        public float maxTurnAngle = 30f;
        public BRScrollController speedManager;
        public BRGameController gameController;
        public ParticleSystem speedParticle;
        public ParticleSystem[] floatparticles;
        public ParticleSystem startRipple;
        public float shieldDuration = 2.5f, gasDuration = 2.5f, magnetRange = 5f, magnetDuration = 10f;
        float horizontalInput;
        Animator myAnimator;
        bool isOver, isStarted;
        public GameObject shieldGraphic, magnetGraphic;
        bool isProtected;
        int coins;
        float lastMagnetTime;
        /// <summary>
        /// The boat's y captured in Start; Update writes it back every frame so sideways motion
        /// never changes height.
        /// </summary>
        float defaultPosition;
        AudioSource audioPlayer;
        public AudioClip coinSFX, shieldSFX, magnetSFX, gasSFX, crashedSFX, reviveSFX, shieldOffSFX, gemSFX;
        public Text coinText, babaText;
        /// <summary>
        /// Divisor for turning coins into the second counter with integer division, e.g. 250 coins
        /// / 100 gives 2.
        /// </summary>
        public int XCoinToOneBaba = 100;
        /// <summary>
        /// Speed bonus per 100 coins; Update adds it pro rata, so 0.2 per 100 coins is 0.002 per
        /// coin.
        /// </summary>
        public float increaseSpeedEach100Coins = 0.2f;

        void Start()
        {
            // Resets the time scale in case a gas boost left it at 1.5 when the scene was
            // reloaded.
            Time.timeScale = 1;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            audioPlayer = transform.GetComponent<AudioSource>();
            if (coinText)
            {
                coinText.text = "X " + coins.ToString();
            }
            // At most 10 is shown here, while AddCoin shows the plain quotient without this cap.
            int babaCoin = (coins / XCoinToOneBaba);
            if (babaCoin > 10)
            {
                babaCoin = 10;
            }
            if (babaText)
            {
                babaText.text = "X " + babaCoin.ToString();
            }
            if (speedManager)
            {
                // Scrolling stays off until StartTheGame enables it, so the world does not move
                // before the run begins.
                speedManager.enabled = false;
            }
            if (graphic)
            {
                graphicsPosition = graphic.position;
            }
            if (gameController)
            {
                gameController.currentBoat = this;
            }
            foreach (ParticleSystem pt in floatparticles)
            {
                if (pt)
                {
                    pt.Stop();
                }
            }
            if (speedParticle)
            {
                speedParticle.Stop();
            }
            defaultPosition = transform.position.y;
        }

        /// <summary>
        /// Called to begin a run: it switches from the idle ripple to the float particles, hides
        /// the shield, sets isStarted so Update takes input, and enables the speed manager last.
        /// </summary>
        public void StartTheGame()
        {
            CursorManager.LockCursor();
            CursorManager.InvisibleCursor();
            if (startRipple)
            {
                startRipple.Stop();
            }
            foreach (ParticleSystem pt in floatparticles)
            {
                if (pt)
                {
                    pt.Play();
                }
            }
            if (Application.isMobilePlatform)
                controlType = ControlTypes.TapControls;
            myAnimator = transform.GetComponent<Animator>();
            if (shieldGraphic)
            {
                shieldGraphic.SetActive(false);
            }
            if (speedParticle)
            {
                speedParticle.Stop();
            }
            isStarted = true;
            if (speedManager)
            {
                speedManager.enabled = true;
            }
        }

        void Update()
        {

            // Idle branch: only vertical bobbing runs, so there is no steering, speed change or
            // rotor spin before the start or after a crash.
            if (isOver || !isStarted)
            {
                if (graphic)
                {
                    graphic.position = new Vector3(graphic.position.x, graphicsPosition.y + Mathf.Sin(Time.time * waveFrequency) * waveHeight, graphic.position.z);
                }
            }
            else
            {

                //Get data from controllers
                switch (controlType)
                {
                    case ControlTypes.Accelerometer:
                        // Tilt is scaled by 3 and clamped to the -1..1 range, e.g. x = 0.2 gives
                        // 0.6 and x = 0.5 gives 1.
                        horizontalInput = Mathf.Clamp(Input.acceleration.x * 3, -1, 1);
                        break;
                    case ControlTypes.TapControls:
                        // The previous value is passed in so the tap result can be eased toward
                        // the new target rather than jumping to it.
                        horizontalInput = TapControlValue(horizontalInput);
                        break;
                    case ControlTypes.Keyboard:
                        horizontalInput = Input.GetAxis("Horizontal");
                        break;
                }
                //Do motions with boat
                if (graphic)
                {
                    //Boat is waving
                    graphic.position = new Vector3(graphic.position.x, graphicsPosition.y + Mathf.Sin(Time.time * waveFrequency * Time.timeScale) * waveHeight, graphic.position.z);
                    //boat look left or right while moving
                    transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(transform.eulerAngles.y, maxTurnAngle * horizontalInput, turnSpeed * Time.deltaTime), -20 * horizontalInput);
                }

                foreach (Transform r in rotors)
                {
                    if (r)
                    {
                        r.Rotate(Vector3.forward * rotorSpeed);
                    }
                }

                // Sideways speed reuses turnSpeed, so an input of 1 with turnSpeed 5 moves the
                // boat 5 units per second along x.
                transform.position += Vector3.right * turnSpeed * horizontalInput * Time.deltaTime;
                transform.position = new Vector3(transform.position.x, defaultPosition, transform.position.z);
                // Without a speed manager the boat still steers, but the speed code below is
                // skipped and a warning is logged every frame.
                if (!speedManager)
                {
                    Debug.LogWarning("Speed Manager not assigned");
                    return;
                }
                // Base speed grows by 0.16 per second while it is at or below maxSpeed, so it can
                // end up slightly above maxSpeed.
                if (speedManager.holdUpSpeed <= speedManager.maxSpeed)
                {
                    speedManager.holdUpSpeed += Time.deltaTime * 0.16f;
                }
                // Speed is base plus the coin bonus minus a steering penalty, e.g. base 10, 200
                // coins, bonus 0.2 and input 0.5 give 10 + 0.4 - 2.5 = 7.9.
                speedManager.speed = speedManager.holdUpSpeed + (increaseSpeedEach100Coins / 100) * coins - Mathf.Abs(horizontalInput) * 5;

                // A large steering penalty can push speed below zero, so it is clamped at zero.
                if (speedManager.speed < 0)
                {
                    speedManager.speed = 0;
                }
            }
        }

        /// <summary>
        /// Returns -1 for a touch in the left half of the screen, 1 for the right half and 0 with
        /// no touch, eased from oldInput at a rate of deltaTime * 5. At 60 fps one frame from 0
        /// toward -1 gives about -0.083.
        /// </summary>
        float TapControlValue(float oldInput)
        {
            float result = 0;
            Rect leftRect, rightRect;
            leftRect = new Rect(0, 0, Screen.width / 2f, Screen.height);
            rightRect = new Rect(Screen.width / 2f, 0, Screen.width / 2f, Screen.height);

            // The loop stops at the first touch that falls in either half, so with two fingers
            // down the earlier touch in the list decides.
            foreach (Touch touch in Input.touches)
            {
                if (leftRect.Contains(touch.position))
                {
                    result = -1;
                    break;
                }
                else if (rightRect.Contains(touch.position))
                {
                    result = 1;
                    break;
                }
            }
            //Smooth left right movement
            return Mathf.Lerp(oldInput, result, Time.deltaTime * 5);
        }

        /// <summary>
        /// Any trigger contact goes through here: a power-up always takes priority, then an active
        /// shield absorbs the hit, and otherwise the run ends.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (isOver)
            {
                return;
            }
            if (other.GetComponent<BRPowerUps>())
            {
                other.GetComponent<BRPowerUps>().InitializePowerUp(transform);
            }
            else if (isProtected)
            {
                // The shield is spent on this one hit, and the obstacle's collider is disabled so
                // it cannot trigger again.
                isProtected = false;
                other.enabled = false;
                if (shieldGraphic)
                {
                    shieldGraphic.SetActive(false);
                }
                if ((audioPlayer) && (shieldOffSFX))
                {
                    audioPlayer.PlayOneShot(shieldOffSFX);
                }
                // Stops the pending timer so it does not later hide a shield that a new pickup has
                // turned on.
                StopCoroutine("ShieldTimer");
            }
            else
            {
                if ((crashedSFX) && (audioPlayer))
                {
                    audioPlayer.PlayOneShot(crashedSFX);
                    if (speedManager)
                    {
                        speedManager.Crashed();
                    }
                }
                // isOver is set right away so later contacts and Update stop at once; the end
                // panel appears after a one second delay.
                Invoke("Over", 1.0f);
                isOver = true;
                BRAPIManager.Instance.SendScore(coins);
                // Same integer division as the display, e.g. 250 coins sends 2; nothing is sent
                // when the result is 0.
                int babaCoin = (coins / XCoinToOneBaba);
                if (babaCoin > 0)
                {
                    BRAPIManager.Instance.SendBaba(babaCoin);
                }
                foreach (ParticleSystem pt in floatparticles)
                {
                    if (pt)
                    {
                        pt.Stop();
                    }
                }
                if (myAnimator)
                {
                    myAnimator.enabled = true;
                }
                Time.timeScale = 1;
                if (magnetGraphic)
                {
                    magnetGraphic.SetActive(false);
                }
                StopCoroutine("Magnet");
                if (myAnimator)
                {
                    myAnimator.SetTrigger("Over");
                }
                if (speedManager)
                {
                    speedManager.enabled = false;
                }
            }
        }

        /// <summary>
        /// Runs through Invoke after a crash, frees and shows the cursor, and hands the coin total
        /// and its quotient to the game controller's end panel.
        /// </summary>
        void Over()
        {
            if (!gameController)
            {
                return;
            }
            CursorManager.UnLockCursor();
            CursorManager.VisibleCursor();
            gameController.EnableDisableEndPanel("Over", coins,(coins/ XCoinToOneBaba));
        }

        public void EnableShield()
        {
            if ((shieldSFX) && (audioPlayer))
            {
                audioPlayer.PlayOneShot(shieldSFX);
            }
            // Restarting the named coroutine resets the full shieldDuration countdown when shields
            // are picked up back to back.
            StopCoroutine("ShieldTimer");
            isProtected = true;
            if (shieldGraphic)
            {
                shieldGraphic.SetActive(true);
            }
            StartCoroutine("ShieldTimer");
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so during a 1.5x gas boost the shield ends sooner in
        /// real seconds.
        /// </summary>
        IEnumerator ShieldTimer()
        {
            yield return new WaitForSeconds(shieldDuration);
            isProtected = false;
            if (shieldGraphic)
            {
                shieldGraphic.SetActive(false);
            }
            yield return null;
        }

        public void FillUpGas()
        {
            // Stopping SpeedUp mid-boost would leave time at 1.5, so it is reset first; the new
            // run sets it again.
            Time.timeScale = 1;
            StopCoroutine("SpeedUp");
            StartCoroutine("SpeedUp");
        }

        /// <summary>
        /// The gas boost also grants a shield and speeds up the whole game through Time.timeScale.
        /// With no speed particle, only the sound plays.
        /// </summary>
        IEnumerator SpeedUp()
        {
            if ((gasSFX) && (audioPlayer))
            {
                audioPlayer.PlayOneShot(gasSFX);
            }
            if (!speedParticle)
            {
                yield break;
            }
            EnableShield();
            Time.timeScale = 1.5f;
            speedParticle.Play();
            // Scaled wait: 2.5 game seconds at 1.5x lasts about 1.67 real seconds.
            yield return new WaitForSeconds(gasDuration);
            speedParticle.Stop();
            Time.timeScale = 1;
            yield return null;
        }

        public void AddCoin()
        {
            if ((audioPlayer) && (coinSFX))
            {
                audioPlayer.PlayOneShot(coinSFX, 0.25f);
            }
            coins++;
            if (coinText)
            {
                coinText.text = "X " + coins.ToString();
            }
            if (babaText)
            {
                babaText.text = "X " + (coins / XCoinToOneBaba).ToString();
            }
        }

        /// <summary>
        /// Picking up another magnet restarts the coroutine, and therefore the full magnetDuration
        /// countdown.
        /// </summary>
        public void EnableMagnet()
        {
            StopCoroutine("Magnet");
            StartCoroutine("Magnet");
        }



        /// <summary>
        /// Every 0.1 seconds for magnetDuration seconds, it sends SetCoinMagnet with the boat's
        /// transform to each trigger collider within magnetRange, then hides the magnet graphic.
        /// </summary>
        IEnumerator Magnet()
        {
            if ((magnetSFX) && (audioPlayer))
            {
                audioPlayer.PlayOneShot(magnetSFX);
            }
            if (magnetGraphic)
            {
                magnetGraphic.SetActive(true);
            }
            lastMagnetTime = Time.time;
            while (Time.time - lastMagnetTime < magnetDuration)
            {
                // This local array of colliders hides the coins field inside the loop.
                Collider[] coins = Physics.OverlapSphere(transform.position, magnetRange);
                foreach (Collider cn in coins)
                {
                    if (cn.isTrigger)
                    {
                        // DontRequireReceiver lets triggers without a SetCoinMagnet handler ignore
                        // the message without an error.
                        cn.SendMessage("SetCoinMagnet", transform, SendMessageOptions.DontRequireReceiver);
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
            if (magnetGraphic)
            {
                magnetGraphic.SetActive(false);
            }
            yield return null;
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, magnetRange);
        }

        /// <summary>
        /// Needs the Animator, which is only fetched in StartTheGame; without it nothing happens.
        /// It plays the revive trigger and resumes the run after a delay.
        /// </summary>
        public void Revive()
        {
            if (!myAnimator)
            {
                return;
            }

            if ((audioPlayer) && (reviveSFX))
            {
                audioPlayer.PlayOneShot(reviveSFX);
            }
            myAnimator.SetTrigger("Revive");
            StartCoroutine(ReviveRoutine());
        }

        IEnumerator ReviveRoutine()
        {
            // Waits two scaled seconds, then grants a shield so the boat is protected when it
            // starts moving again.
            yield return new WaitForSeconds(2f);
            EnableShield();
            if (speedManager)
            {
                speedManager.enabled = true;
            }
            foreach (ParticleSystem pt in floatparticles)
            {
                if (pt)
                {
                    pt.Play();
                }
            }
            // Clearing isOver last means Update takes input again only after the speed manager and
            // particles are back on.
            isOver = false;
            yield return null;
        }
    }
}
