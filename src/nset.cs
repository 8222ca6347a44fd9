/*
 * Copies the nickname and avatar text from two TMP labels into the mynickname component on the
 * object tagged "nickname".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class nset : MonoBehaviour
{
    public TextMeshProUGUI nickbox;
    public TextMeshProUGUI avatarbox;
    public void setnickname()
    {

        // Each line looks up the tagged object again; if no object has that tag, the call on null
        // throws.
        GameObject.FindGameObjectWithTag("nickname").GetComponent<mynickname>().nick=nickbox.text;
        GameObject.FindGameObjectWithTag("nickname").GetComponent<mynickname>().ava = avatarbox.text;
    }
}
