/*
 * Persistent loading screen kept as a singleton: a newer instance destroys the older one on Start,
 * the object survives scene loads, and it starts hidden unless autoActivate is set. Activate shows
 * it, waits a random 0.1 to 1 s plus 0.5 s, loads "1-Game", and calls EndLoadinger 20 s later
 * unless the screen was ended sooner. Ending swaps to the third image, waits 2.5 s, fades the
 * CanvasGroup alpha at one unit per second, then destroys the object; a forced destroy after 5 s
 * backs this up. OnDestroy notifies gamemanager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class Loadinger : MonoBehaviour
{
    public static Loadinger Instance;
    public TMP_Text loadingText;
    public bool autoActivate;
    public Image backImage;
    public Sprite Image2;
    public Sprite Image3;
    public bool loadingEnded;
    bool Disabling;


    private void Start()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }

        Instance = this;

        DontDestroyOnLoad(this.gameObject);
        if (!autoActivate)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void SwitchToImage2()
    {
        backImage.sprite = Image2;
    }

    public void SwitchToImage3()
    {
        backImage.sprite = Image3;
    }

    public void Activate()
    {
        this.gameObject.SetActive(true);
        StartCoroutine(ActivateIE());
    }

    public IEnumerator ActivateIE()
    {
        yield return new WaitForSeconds(Random.Range(.1f, 1f));
        SetText("Loading World ...");
        yield return new WaitForSeconds(.5f);
        // This object persists across the scene load because of DontDestroyOnLoad in Start.
        SceneManager.LoadScene("1-Game");
        yield return new WaitForSeconds(20f);
        EndLoadinger();
    }

    public void SetText(string text)
    {
        loadingText.text = text;
    }

    public void EndLoadinger()
    {
        loadingEnded = true;
        // Stops ActivateIE, so ending early does not trigger a second EndLoadinger after the 20 s
        // wait.
        StopAllCoroutines();
        StartCoroutine(DisableMe());
        // Backstop that destroys the object after 5 s even if the fade has not finished; from full
        // alpha, the fade takes about 2.5 s plus 1 s.
        Invoke("ForceDisable", 5f);
    }

    void ForceDisable()
    {
        if (Instance == this) Instance = null;
        GetComponent<CanvasGroup>().alpha = 0;
        Destroy(this.gameObject);
    }

    IEnumerator DisableMe()
    {
        // Repeated EndLoadinger calls start only one fade.
        if (Disabling) yield break;
        Disabling = true;
        SwitchToImage3();
        yield return new WaitForSeconds(2.5f);
        while (GetComponent<CanvasGroup>().alpha > 0)
        {
            GetComponent<CanvasGroup>().alpha -= Time.deltaTime;
            yield return null;
        }
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
        GetComponent<CanvasGroup>().alpha = 0;
        if (gamemanager.Instance)
            gamemanager.Instance.OnLoadingerEnd();
    }
}
