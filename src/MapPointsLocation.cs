/*
 * Gives this component an editable, serialized list of scene objects used as location points.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapPointsLocation : MonoBehaviour 
{
    public List<GameObject> LocationPoints = new List<GameObject>();
}
