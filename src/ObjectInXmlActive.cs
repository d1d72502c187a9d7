/*
 * Data-only Unity component holding a serialized list of per-level entries, each with a level
 * number, two positions and scene objects, plus an enum setting and a level index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectInXmlActive : MonoBehaviour
{

    public lType slkdfaskjfdg;

    [HideInInspector]
    public int showLevel = -1;

    public List<LevelsActiveObject> listObj = new List<LevelsActiveObject>();

    [Serializable]
    public class LevelsActiveObject
    {
        public int level;
        public Vector3 startPos;

        public Vector3 stolenPos;

        public List<GameObject> listObj = new List<GameObject>();

    }

    public enum lType
    {
        NoEnemies,
        Cup1,
        Cup2,
        Cup3
    }
}
