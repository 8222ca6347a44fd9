/*
 * A building spot that sends clicks to one static handler shared by all spots and ignores them
 * while building. Build shows the building animation for buildTime seconds of scaled time, then
 * runs the given callback.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TowerPlacement : MonoBehaviour
{
    [SerializeField] private GameObject buildingAnimation;
    private static Action<TowerPlacement> clickAction;
    private Action buildAction;
    
    public static void SetAction(Action<TowerPlacement> action)
    {
        clickAction = action;
    }

    private void OnMouseDown()
    {
        if (buildingAnimation.activeSelf)
        {
            return;
        }
        clickAction?.Invoke(this);
    }

    public void Build(float buildTime, Action action)
    {
        buildingAnimation.SetActive(true);
        buildAction = action;

        GlobalCoroutine.CallAction(BuildDone, buildTime);
    }

    private void BuildDone()
    {
        buildingAnimation.SetActive(false);
        buildAction?.Invoke();
    }
}
