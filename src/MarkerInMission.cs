using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map marker picture of each task type.
/// </summary>
public class MarkerInMission : ScriptableObject
{
    [Serializable]
    public class Marker
    {
        public MANTaskManager.eTypeTask task;
        public Texture2D marker;
    }

    public List<Marker> markers = new List<Marker>();

    /// <summary>
    /// Null when the task type has no marker.
    /// </summary>
    public Texture2D FindMarker(MANTaskManager.eTypeTask task)
    {
        Marker item = markers.Find(w => w.task == task);
        return item != null ? item.marker : null;
    }
}
