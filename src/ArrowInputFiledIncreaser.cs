/*
 * Turns a vertical mouse drag into steps on a numeric input field. OnClickedThis arms the drag,
 * and Update, while armed, changes the field's value by amountToAdd in each frame where the mouse
 * has moved vertically. The first armed frame only records the start position, and releasing the
 * left button disarms the drag and resets that first-frame flag.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ArrowInputFiledIncreaser : MonoBehaviour
{
    public TMP_InputField inputField;
    public float sensitivity = 1f;
    public float amountToAdd = 1;
    private bool clicked;
    private bool firstClick = true;
    public bool sendInt;

    void Update()
    {
        if (clicked)
        {
            if (Input.GetMouseButtonUp(0))
            {
                clicked = false;
                firstClick = true;

            }
            else
            {
                if (firstClick)
                {
                    firstClick = false;
                    lastMousePos = Input.mousePosition;
                    return;
                }

                // The field text must parse as an invariant-culture float, or Parse throws.
                float currValue = float.Parse(inputField.text,CultureInfo.InvariantCulture);
                


                Vector3 newMousePos = Input.mousePosition;
                if (newMousePos == lastMousePos)
                    return;

                // A positive difference means the mouse moved up on screen; an upward move steps
                // only when it exceeds sensitivity pixels.
                float difference = newMousePos.y - lastMousePos.y;
                if (difference > 0)
                {
                    if (Mathf.Abs(difference) > sensitivity)
                    {
                        currValue = currValue + amountToAdd;
                        float assignableVal = currValue;
                        if (sendInt)
                        {
                            // With sendInt, rounding goes the way of the step: 2.5 plus 1 gives
                            // 3.5, shown as 4, and 2.5 minus 1 gives 1.5, shown as 1.
                            assignableVal = Mathf.Ceil(assignableVal);
                        }

                        inputField.text = assignableVal.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (difference < 0)
                {
                    currValue = currValue - amountToAdd;
                    float assignableVal = currValue;
                    if (sendInt)
                    {
                        assignableVal = Mathf.Floor(assignableVal);
                    }

                    inputField.text = assignableVal.ToString(CultureInfo.InvariantCulture);
                }

                // Updated after every frame with movement, including upward moves at or below
                // sensitivity, so small moves do not add up.
                lastMousePos = newMousePos;
            }
        }
    }

    private Vector3 lastMousePos;



    public void OnClickedThis()
    {
        clicked = true;
    }

}
