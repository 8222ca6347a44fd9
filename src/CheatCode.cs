/*
 * Watches keyboard or gamepad input for a fixed ten-key sequence and, once it is entered in time,
 * plays a sound and runs the action chosen by taskNumber. Update advances two timers each frame,
 * resets progress when either runs out, reads at most one key from the joystick or the keyboard,
 * and passes it to TestNextKey. A correct key advances index, a wrong key resets it, and no input
 * leaves it unchanged. On mobile the component removes itself in Start.
 */
using StarterAssets;
using UnityEngine;

public class CheatCode : MonoBehaviour
{
    /// <summary>
    /// Maximum gap in seconds between two correct keys before progress resets.
    /// </summary>
    public float timeBetweenKeyPress = 1f;

    /// <summary>
    /// Maximum time in seconds from the first correct key to the last.
    /// </summary>
    public float timeForCode = 5f;

    public KeyCode[] code = new KeyCode[] { 
        KeyCode.UpArrow, 
        KeyCode.UpArrow,
        KeyCode.DownArrow,
        KeyCode.DownArrow,
        KeyCode.LeftArrow,
        KeyCode.RightArrow,
        KeyCode.LeftArrow, 
        KeyCode.RightArrow, 
        KeyCode.B, 
        KeyCode.A 
    };

    /// <summary>
    /// Selects the completion action in TestNextKey; values with no branch only play the sound.
    /// </summary>
    public int taskNumber;

    private float timeSinceStartCode;
    private float timeSinceLastKey;
    private int index;
    private Vector2 previousPadInput;

    void Start()
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            Destroy(this);
        }
    }

    void Update()
    {
        timeSinceLastKey += Time.deltaTime;
        timeSinceStartCode += Time.deltaTime;

        // With the defaults, each key must follow the previous one within 1 s, and the whole
        // sequence must finish within 5 s of its first key.
        if (timeSinceStartCode >= timeForCode || timeSinceLastKey >= timeBetweenKeyPress)
        {
            index = 0;
        }

        KeyCode? currentKey = null;

        // When any joystick is reported, the keyboard is not read at all.
        if (Input.GetJoystickNames().Length > 0)
        {
            currentKey = HandleJoystick();
        }
        else
        {
            currentKey = HandleKeyboard();
        }

        TestNextKey(currentKey);

    }

    KeyCode? HandleJoystick()
    {
        KeyCode? result = null;

        bool xPressed = false;
        bool yPressed = false;

        // Checking for buttons first
        xPressed = Input.GetKeyDown(KeyCode.Joystick1Button16);
        // Buttons 16 and 17 stand in for the A and B keys, and are checked before the stick.
        yPressed = Input.GetKeyDown(KeyCode.Joystick1Button17);

        if (xPressed)
        {
            return KeyCode.A;
        }
        if (yPressed)
        {
            return KeyCode.B;
        }

        // Now should be in the PAD

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        // Both axes under 0.15 count as centred and are zeroed, which is what lets the edge check
        // below see an exact 0.
        if (Mathf.Abs(horizontal) < 0.15f && Mathf.Abs(vertical) < 0.15f)
        {
            horizontal = 0f;
            vertical = 0f;
        }

        // A direction counts only when one axis is clearly pushed and the other is not, and only
        // if that axis was exactly zero the frame before. Holding the stick therefore yields one
        // key, and a new one needs the stick to rest in the dead zone first.
        if (Mathf.Abs(horizontal) > 0.15f && Mathf.Abs(vertical) < 0.15f)
        {
            if (previousPadInput.x == 0)
            {
                result = (horizontal > 0) ? KeyCode.RightArrow : KeyCode.LeftArrow;
            }
        }
        else if (Mathf.Abs(vertical) > 0.15f && Mathf.Abs(horizontal) < 0.15f)
        {
            if (previousPadInput.y == 0)
            {
                result = (vertical > 0) ? KeyCode.UpArrow : KeyCode.DownArrow;
            }
        }

        previousPadInput.x = horizontal;
        previousPadInput.y = vertical;

        return result;
    }

    KeyCode? HandleKeyboard()
    {
        // Any other key pressed counts as a wrong key (None), which resets progress.
        if (Input.anyKeyDown)
        {
            return Input.GetKeyDown(code[index]) ? code[index] : KeyCode.None;
        }
        return null;
    }

    void TestNextKey(KeyCode? currentKey)
    {
        // Timing starts from the first correct key, so the overall timer is reset only at index 0.
        if (currentKey.HasValue && (currentKey.Value == code[index]))
        {
            if (index == 0)
            {
                timeSinceStartCode = 0;
            }

            timeSinceLastKey = 0;
            index++;

            if (index >= code.Length)
            {
                GetComponent<AudioSource>().Play();
                // -1 shows the first child and removes this component after 3 s. 0 toggles the
                // object two parents above the hip transform. 1 flips the engineer flag, and the
                // remaining values trigger their listed actions.
                if (this.taskNumber == -1)
                {
                    this.transform.GetChild(0).gameObject.SetActive(true);
                    Destroy(this, 3f);
                }
                else if (this.taskNumber == 0)
                {
                    GameObject tester = ReferenceManager.Instance.playerMovments.hipTransform.parent.parent.gameObject;
                    tester.SetActive(!tester.activeInHierarchy);

                }
                else if (this.taskNumber == 1)
                {
                    SceneContent.Get().isEngineer = !SceneContent.Get().isEngineer;
                }
                else if (this.taskNumber == 2)
                {
                    HomeBuilder.Instance.HideAllLandsExceptMine();
                }
                else if (this.taskNumber == 3)
                {
                    ReferenceManager.Instance.debugConsole.SetActive(!ReferenceManager.Instance.debugConsole.activeInHierarchy);
                }
                else if (this.taskNumber == 4)
                {
                    PlayerPrefs.DeleteAll();
                    Application.Quit();
                }
                else if (this.taskNumber == 5)
                {
                    InGamePermissionManager.Instance.showAllBuilderPackages = true;
                }
                else if(this.taskNumber == 6)
                {
                    ReferenceManager.Instance.testerUiObject.SetActive(true);
                    ReferenceManager.Instance.extraInfoObject.SetActive(true);
                }
                // Progress restarts after completion, so the sequence can be entered again unless
                // the component has been removed.
                index = 0;
            }
        }
        else if (currentKey.HasValue)
        {
            index = 0;
        }
    }
}
