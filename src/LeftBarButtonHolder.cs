/*
 * Shows optionObj once a press has been held for 0.25 seconds; OnHold starts the timer and an
 * earlier OnRelease cancels it.
 */
using UnityEngine;

public class LeftBarButtonHolder : MonoBehaviour
{
    public GameObject optionObj;

    bool holded;
    float timer;

    void Update()
    {
        if (!holded) return;
        timer += Time.deltaTime;
        if (timer >= 0.25f)
        {
            optionObj.SetActive(true);
            holded = false;
        }
    }

    public void OnHold()
    {
        timer = 0f;
        holded = true;
    }

    public void OnRelease()
    {
        holded = false;
    }
}
