/*
 * Holds inspector-assigned references for the main menu screen: animator, buttons, TextMeshPro
 * texts and a first-play message. It exposes them as read-only properties and has no behaviour of
 * its own.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UIs;
using UnityEngine.UI;

namespace UIs.HUD
{
    public class MainMenuScreenView : MonoBehaviour
    {
        [field: SerializeField]
        public ScreenAnimation ScreenAnimator { get; private set; }

        [field: SerializeField]
        public Button PlayBtn { get; private set; }

        [field: SerializeField]
        public Button PracticeBtn { get; private set; }
        [field: SerializeField]
        public Button ExitBtn { get; private set; }

        [field: SerializeField]
        public TextMeshProUGUI ScoreTxt { get; private set; }

        [field: SerializeField]
        public TextMeshProUGUI EachCoinBabaTxt { get; private set; }

        [field: SerializeField]
        public TextMeshProUGUI TopPlayerTxt { get; private set; }

        /// <summary>
        /// TextArea makes the message editable as multi-line text in the inspector.
        /// </summary>
        [field: SerializeField][field: TextArea]
        public string MessageFirstPlay { get; private set; }

        /// <summary>
        /// Format string with a {0} slot for the score; being a public field, it can be changed at
        /// runtime, unlike the properties.
        /// </summary>
        [SerializeField] public string highScoreFormat = "HighScore: {0}";
    }
}
