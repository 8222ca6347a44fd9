/*
 * Shows exactly one of two arrow objects: the on arrow when the flag is true and the off arrow
 * otherwise.
 */
using UnityEngine;

public class ComponentArrow : MonoBehaviour
{
    public GameObject onArrowObject;
    public GameObject offArrowObject;
    public void SetOnOffArrowObject(bool _On)
    {
        onArrowObject.SetActive(_On);
        offArrowObject.SetActive(!_On);

    }
}
