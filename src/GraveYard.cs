/*
 * Runs a client-side Halloween quest whose progress is kept in PlayerPrefs flags. HalloweenStarter
 * sets HolloweenGameStarted and calls ActivateObjects, which enters the first unfinished stage
 * (skull hunt, soup making or ghost hunt) and switches HolloweenUI to the matching page.
 * CheckFoundAllSkulles moves from skulls to soup, HalloweenSoupCreator calls ActiveGhost to reach
 * the ghost stage, and ActiveGhost also sends a reward-count request to the game endpoint.
 * SetTimeObjects toggles the day and night object sets, and a server instance removes the
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class GraveYard : MonoBehaviour
{
    public static GraveYard Instance;
    public HalloweenStarter halloweenStarter;
    public List<AudioClip> sounds = new List<AudioClip>();
    public List<SkullHolloween> skullsObjects = new List<SkullHolloween>();



    public HalloweenSoupCreator SoupCreator;
    public HolloweenUI holloweenUI;
    public List<MatarsakCode> matarsakCode = new List<MatarsakCode>();
    public List<Animator> animorsKadoo = new List<Animator>();

    public List<GameObject> dayObjects = new List<GameObject>();
    public List<GameObject> nightObjects = new List<GameObject>();


    // Start is called before the first frame update
    IEnumerator  Start()
    {
        // Assigned before the server check; the Destroy below triggers OnDestroy, which clears it
        // again.
        Instance = this;

        if (GameConfig.Get().IsServer())
        {
            Destroy(this);
            yield break;
        }

        // Waits one frame before looking up HolloweenUI, which is searched including inactive
        // objects.
        yield return null;

        holloweenUI = FindObjectOfType<HolloweenUI>(true);

        SetTimeObjects();

        // Missing keys read as 0. Because IsDay returns true, this branch is not taken from Start,
        // and the quest resumes only through HalloweenStarter.
        if(PlayerPrefs.GetInt("HolloweenGameStarted") == 1 && !IsDay())
        {
            ActivateObjects();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
        {
            return;
        }

        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }
    }
    public void PlayAudio(int num) 
    {
        // num indexes sounds directly, so an out-of-range value throws.
        GetComponent<AudioSource>().PlayOneShot(sounds[num]);
    }

    private void OnDestroy()
    {
        Instance = null;
        // Returns the camera to the normal post-process whenever this object is disabled or
        // destroyed.
        CameraManager.Instance.ActivatePostProcess(CameraPostProcessType.Normal);
    }

    private void OnDisable()
    {
        CameraManager.Instance.ActivatePostProcess(CameraPostProcessType.Normal);
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so on a server the component removes itself here as well.
        if (GameConfig.Get().IsServer())
        {
            Destroy(this);
            return;
        }

        SetTimeObjects();
    }

    public void SetTimeObjects()
    {
        // IsDay returns true unconditionally, so the day set is shown and the night branch, which
        // enables the MatarsakCode and Animator lists, is not reached.
        if(IsDay())
        {
            for (int i = 0; i < dayObjects.Count; i++)
            {
                dayObjects[i].SetActive(true);
            }
            for (int i = 0; i < nightObjects.Count; i++)
            {
                nightObjects[i].SetActive(false);
            }
            CameraManager.Instance.ActivatePostProcess(CameraPostProcessType.Normal);
        }
        else
        {
            for (int i = 0; i < dayObjects.Count; i++)
            {
                dayObjects[i].SetActive(false);
            }
            for (int i = 0; i < nightObjects.Count; i++)
            {
                nightObjects[i].SetActive(true);
            }

            for (int i = 0; i < matarsakCode.Count; i++)
            {
                matarsakCode[i].enabled = true;
            }
            for (int i = 0; i < animorsKadoo.Count; i++)
            {
                animorsKadoo[i].enabled = true;
            }

        }
    }

    public bool IsDay()
    {
        return true;
    }

    public void CheckFoundAllSkulles()
    {
        // Ten or more collected skulls finish the stage. For example, a total of 9 only shows the
        // skull text, while 10 sets holloweenallskullsFound, enables the soup creator and shows UI
        // page 1.
        if (PlayerPrefs.GetInt("TotalSkullHolloweend") >= 10)
        {
            PlayerPrefs.SetInt("holloweenallskullsFound", 1);
            SoupCreator.enabled = true;
            holloweenUI.ActiveUI(1);
        }
        else
        {
            holloweenUI.ShowSkullText();
        }
    }

    /// <summary>
    /// Checks the stage flags in order and enters only the first unfinished stage; when all three
    /// are 1, nothing is activated. The starter is disabled first because the quest has begun.
    /// </summary>
    public void ActivateObjects()
    {

        halloweenStarter.enabled = false;

        if (PlayerPrefs.GetInt("holloweenallskullsFound") == 0)
        {
            for (int i = 0; i < skullsObjects.Count; i++)
            {
                // Null entries in skullsObjects are skipped.
                if (skullsObjects[i] == null)
                {
                    continue;
                }
                skullsObjects[i].ActivateSkull();

            }

            holloweenUI.ActiveUI(0);
        }
        else if (PlayerPrefs.GetInt("holloweenallSoupCreated") == 0)
        {
            SoupCreator.enabled = true;
            holloweenUI.ActiveUI(1);
        }
        else if (PlayerPrefs.GetInt("holloweenallGhostHunted") == 0)
        {
            holloweenUI.ActiveUI(2);
            // Resuming at the ghost stage restores the soup's smoke, which HalloweenSoupCreator
            // turns on when the soup is first made.
            SoupCreator.smokeObject.SetActive(true);
            ActiveGhost();
        }

    }

    public void Itchi()
    {
        holloweenUI.ActiveUI(3);
    }

    public void ActiveGhost()
    {
        // The reward request runs alongside the ghost activation; UI page 2 is also set here, so
        // direct callers get it too.
        StartCoroutine(SoupActivated());
        ghostObject.SetActive(true);
        holloweenUI.ActiveUI(2);
    }
    
    public GameObject ghostObject;

    public IEnumerator SoupActivated()
    {
        // Queries the reward count for source 11, with the player's access key sent as a bearer
        // token; the using block disposes the request.
        string uri = GameConfig.Get().endPointBaseURL + "index.aspx?action=getrewardcount&rewardfrom=11";

        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);

            yield return webRequest.SendWebRequest();

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    break;
                case UnityWebRequest.Result.DataProcessingError:
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    break;
                case UnityWebRequest.Result.Success:
                    string str = webRequest.downloadHandler.text;
                    break;
            }
        }
    }
}
