/*
 * Shows or hides this object through its Animator's Show and Hide states, switching the object off
 * 0.1 seconds after Hide starts.
 */
using UnityEngine;

public class WaveIndicator : MonoBehaviour
{
    private Animator animator; // Объект с компонентом Animator

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void ChangeState(bool value)
    {
        if (value)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show()
    {
        // The object is activated first, since an inactive object's Animator does not play.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        animator.Play("Show");
    }

    public void Hide()
    {
        animator.Play("Hide");

        GlobalCoroutine.CallAction(()=> { gameObject.SetActive(false); }, 0.1f, true);
    }
}
