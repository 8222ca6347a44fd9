using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// The local player's input state, read by PlayerMovments and the player's features. The keyboard and
    /// mouse feed it each frame (WASD or arrows to move, mouse to look, Space to jump and to fly a jetpack,
    /// Left Shift to sprint, right mouse button to aim), except while the player types in the chat; the
    /// mobile buttons set the rest.
    /// </summary>
    public class StarterAssetsInputs : MonoBehaviour
    {
        [Header("Character Input Values")]
        public Vector2 move;
        public Vector2 look;
        public bool jump;
        public bool sprint;
        public bool aim;
        public bool Action;
        public bool Dance;
        public bool skateMode;
        public bool JetPackJump;
        public bool greeting;

        [Header("Mouse Cursor Settings")]
        public bool cursorLocked = true;
        public bool cursorInputForLook = true;

        private void Update()
        {
            if (GameConfig.Get().IsMobilePlatform())
            {
                return;
            }

            if (InGamePermissionManager.Instance != null && InGamePermissionManager.Instance.Chatting)
            {
                move = look = Vector2.zero;
                sprint = JetPackJump = false;
                return;
            }

            Vector2 keys = new Vector2(
                (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) ? 1 : 0) - (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) ? 1 : 0),
                (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) ? 1 : 0) - (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) ? 1 : 0));
            Vector2 axes = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            move = axes != Vector2.zero ? axes : keys;
            if (cursorInputForLook)
            {
                look = new Vector2(Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"));
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                jump = true;
            }
            JetPackJump = Input.GetKey(KeyCode.Space);
            sprint = Input.GetKey(KeyCode.LeftShift);
            aim = Input.GetMouseButton(1);
        }
    }
}
