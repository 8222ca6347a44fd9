/*
 * Serializable enum naming the four border sides Bottom, Left, Right and Top.
 */
using System;
using UnityEngine;

namespace LivelyChatBubbles {
    [Serializable]
    public enum ExtenderBorderEnum {
       Bottom, Left, Right, Top
    }
}
