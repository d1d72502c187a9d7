/*
 * Builds a showroom of inert car copies inside a horizontal snap scroller and keeps a per-car
 * camera zoom in step with the selected entry. Init must run with the prefabs before any selection
 * event, and it subscribes the camera handlers only when a camera is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class GUIGarageCarSelect : MonoBehaviour
{
    public HorizontalScrollSnap scrollSnap;
    public List<CONSkinnerController> carSkinners;
    /// <summary>
    /// Optional display scale per index; indices beyond its length use 1.
    /// </summary>
    [SerializeField] private float[] customScales;
    [SerializeField] private Camera cam;

    /// <summary>
    /// Multiplier of the starting camera z for each car index; Init pads it with 1 so every car has
    /// an entry.
    /// </summary>
    [SerializeField] public List<float> camZoom;

    [SerializeField] private bool enableZoom;
    private float originalZoom, currentZoom, currentPosition;
    private float velOfCam;
    [SerializeField] private float timeDampingZoom = 0.3f;

    /// <summary>
    /// Each call appends to carSkinners and the scroller, so the order of the copies follows gos
    /// and matches the indices passed to the zoom handlers.
    /// </summary>
    public void Init(GameObject[] gos)
    {
        if (cam != null)
        {
            originalZoom = currentPosition = currentZoom = cam.transform.position.z;
        }

        for (int i = 0; i < gos.Length; i++)
        {
            // Copies are made display-only: control and stabilising are turned off, velocity is
            // cleared, yaw is set to -45 degrees, and particle systems, including inactive ones,
            // are stopped.
            var carCopy = Object.Instantiate(gos[i]);
            carCopy.GetComponent<IControllsVehicle>().Enable = false;
            carCopy.transform.rotation = Quaternion.Euler(0f, -45f, 0f);
            carCopy.GetComponent<Rigidbody>().velocity = Vector3.zero;
            carCopy.GetComponent<CONVehicleController>().useStabiliing = false;
            carSkinners.Add(carCopy.GetComponent<CONSkinnerController>());
            var particles = carCopy.GetComponentsInChildren<ParticleSystem>(true);
            if (particles != null)
            {
                for (int j = 0; j < particles.Length; j++)
                {
                    particles[j].Stop();
                }
            }

            var scale = 1f;
            if (customScales.Length > i)
            {
                scale = customScales[i];
            }

            var icon = scrollSnap.AddIco(carCopy, scale);
            Helpers.SetOnGround(carCopy.transform, carCopy.transform.position);
            Debug.Log(icon.name);
            if (camZoom.Count <= i)
            {
                camZoom.Add(1f);
            }
        }

        scrollSnap.Init();

        if (cam != null)
        {
            scrollSnap.OnChangeImmediate += SetCamImmediate;
            scrollSnap.OnChange += CamChange;
        }
    }

    private void SetCamImmediate(int obj)
    {
        var vz = cam.transform.position;
        // Jumps the camera at once: originalZoom -10 with multiplier 1.2 puts z at -12.
        // currentZoom is updated too, so smoothing aims at the same target.
        vz.z = currentZoom = originalZoom * camZoom[obj];
        cam.GetComponent<PositionComponent>().Position = vz;
    }

    private void Update()
    {
        if (enableZoom)
        {
            // currentPosition eases toward currentZoom over roughly timeDampingZoom seconds, and
            // velOfCam carries SmoothDamp's velocity between frames.
            currentPosition = Mathf.SmoothDamp(currentPosition, currentZoom, ref velOfCam, timeDampingZoom);
        }
        else if (cam != null)
        {
            // Without zoom, the current camera z is mirrored when a camera is set.
            currentPosition = cam.transform.position.z;
        }
    }

    private void CamChange(int obj)
    {
        // Only sets the target; Update eases currentPosition toward it when zoom is enabled.
        currentZoom = originalZoom * camZoom[obj];
    }


    /// <summary>
    /// Exposed read-only. Apart from SetCamImmediate, this class never moves the camera itself, so
    /// CurrentPosition takes effect only where it is read.
    /// </summary>
    public float OriginalZoom => originalZoom;
    public float CurrentZoom => currentZoom;
    public float CurrentPosition => currentPosition;
}
