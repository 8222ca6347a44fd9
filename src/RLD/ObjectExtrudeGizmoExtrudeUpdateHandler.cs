using System.Collections.Generic;
using UnityEngine;

namespace RLD
{
//---------------------

public delegate void ObjectExtrudeGizmoExtrudeUpdateHandler(List<GameObject> clones);

//---------------------

} // end namespace
