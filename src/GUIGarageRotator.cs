/*
 * Lets the player drag the garage view in one of two modes. Outside preview, a horizontal drag
 * slides the snap's screen container, with momentum after release. In preview, a drag spins the
 * current car about the world up axis and tilts the camera. Drag events are passed on to the snap
 * and set velocity; LateUpdate turns velocity into movement, then places the camera on an arc
 * around the car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GUIGarageRotator : MonoBehaviour, IBeginDragHandler,
											   IEndDragHandler,
											   IDragHandler,
											   IPointerClickHandler,
											   IPointerDownHandler
{
	[SerializeField]
	private HorizontalScrollSnap snap;
	[SerializeField]
	private GUIGarageCarSelect carSelect;
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject closeGo;

	[SerializeField]
	private float maxVel = 20;
	[SerializeField]
	private float sensitivity = 0.1f;
	[SerializeField]
	private float sensitivityRotation = 0.2f;

	Vector2 prevPoint;
	Vector2 velocity;
	Vector2 startDrag;
	bool _previewMode;
	float _distance;
	bool _stabilizing;

	IEnumerator stabilizeRoutine;
	IEnumerator carRoutine;
	Vector3 velCamRotation;

	void Awake()
	{

	}

	void Start()
	{
		// The current car's yaw now becomes the rest angle it eases back to, and the camera's
		// height now is the base of the arc.
		var t = snap.Icos[snap.CurrentScreen()].transform;

		_distance = Vector3.Distance(t.position, cam.transform.position);
		startRotation = t.localEulerAngles.y;
		camPosition = cam.GetComponent<PositionComponent>();
		beginY = camPosition.Position.y;
	}

	void LateUpdate()
	{
		if (PreviewMode)
			RotateObjects();
		else
			DragObjects();

		UpdateCameraRotation();
	}

	float beginY;
	PositionComponent camPosition;

	float startRotation;

	void UpdateCameraRotation()
	{
		var z = snap.Icos[snap.CurrentScreen()].transform.position.z;
		var t = snap.Icos[snap.CurrentScreen()].transform;

		if (_previewMode)
			_distance = Vector3.Distance(t.position, cam.transform.position);

		// The camera sits on a circle of radius dist around the car. At angleCam 0 the angle is
		// 180 degrees, so cos is -1 and sin is 0, putting it dist back along z at beginY. At
		// angleCam -40 the angle is 140 degrees, which lifts it by about 0.64 dist and pitches it
		// 40 degrees down.
		var angleRad = (angleCam + 180)* Mathf.Deg2Rad;

		var dist = (z - carSelect.CurrentPosition);

		var toZ = t.position.z + Mathf.Cos(angleRad) * dist;
		var toY = beginY + Mathf.Sin(angleRad) * dist;

		cam.transform.eulerAngles = Vector3.right * -angleCam;
		camPosition.Position = new Vector3(cam.transform.position.x,toY,toZ);
	}

	bool drags;

	void DragObjects()
	{
		// Momentum with x beyond 0.05 either way carries on after release, and it halves every
		// frame until it falls below that.
		if (!drags && Mathf.Abs(velocity.x) > 0.05f)
		{
			snap.ScreenContainer.transform.position += Vector3.right * velocity.x;
			velocity *= 0.5f;
		}
	}

	void RotateObjects()
	{
		// Turns the car by -velocity.x degrees about world Y, and keeps spinning after release as
		// velocity shrinks by 0.95 each frame.
		snap.Icos[snap.CurrentScreen()].transform.Rotate(new Vector3(0, Mathf.Abs(velocity.x), 0).normalized, -velocity.x, Space.World);

		// Half the vertical velocity feeds the tilt, which stays within -40 to 2 degrees.
		angleCam = Mathf.Clamp(angleCam + velocity.y / 2f, -40, 2);
		velocity *= 0.95f;
	}

	float angleCam;

	public void OnBeginDrag(PointerEventData eventData)
	{
		snap.OnBeginDrag(eventData);
		prevPoint = eventData.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Velocity is the pointer move since the last event times the mode's sensitivity, so 30
		// pixels gives 3 units of slide, or 6 degrees of spin in preview.
		if (snap.blockChange)
			return;

		snap.OnDrag(eventData);

		// Holds off momentum in DragObjects while a browse drag is in progress.
		drags = !PreviewMode;

		var s = !PreviewMode ? sensitivity : sensitivityRotation;
		velocity = ((eventData.position - prevPoint) * s);
		prevPoint = eventData.position;

		if (!PreviewMode)
			snap.ScreenContainer.transform.position += Vector3.right * velocity.x;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		drags = false;
		snap.OnEndDrag(eventData);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// A press that moved more than 15 pixels counts as a drag, not a click.
		if ((eventData.position - startDrag).magnitude > 15)
			return;

		if (closeGo.activeSelf)
			closeGo.SetActive(false);

		if (ProgressCokies.shop.cars[GUIGarageModel.currentCar].bought)
			MusicManager.MetalClickToCar();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		startDrag = eventData.position;

		Debug.Log("start down");
	}

	IEnumerator SetToDefault()
	{
		_stabilizing = true;

		// Lerps at deltaTime * 5 until within 0.005 degrees, then snaps to exactly 0.
		while(Mathf.Abs(angleCam) > 0.005f)
		{
			angleCam = Mathf.Lerp(angleCam, 0, Time.deltaTime * 5);

			yield return new WaitForEndOfFrame();
		}

		angleCam = 0;
		_stabilizing = false;
	}

	IEnumerator SetToDefaultCar(int index)
	{
		var t = snap.Icos[snap.CurrentScreen()];

		var currentAngle = t.localEulerAngles.y;
		// DeltaAngle takes the short way round, so a car at 350 degrees with rest angle 10 turns
		// 20 degrees forward. The loop ends within 0.005 degrees, with no final snap.
		var deltaAngle = Mathf.DeltaAngle(currentAngle, startRotation); 

		while(Mathf.Abs(deltaAngle) > 0.005f)
		{
			currentAngle = Mathf.Lerp(currentAngle,currentAngle + deltaAngle, Time.deltaTime * 5);
			t.localEulerAngles = new Vector3(0, currentAngle, 0);

			deltaAngle = Mathf.DeltaAngle(currentAngle, startRotation);

			yield return new WaitForEndOfFrame();
		}


	}

	public bool PreviewMode
	{
		get
		{
			return _previewMode;
		}

		set
		{
			// Leaving preview eases the tilt and the car's yaw back, each at a lerp rate of 5 per
			// second; entering preview stops both routines.
			_previewMode = value;

			if (!_previewMode)
			{
				stabilizeRoutine = SetToDefault();
				StartCoroutine(stabilizeRoutine);
				carRoutine = SetToDefaultCar(snap.CurrentScreen());
				StartCoroutine(carRoutine);
			}
			else
			{
				if (_stabilizing)
				{
					StopCoroutine(stabilizeRoutine);
					_stabilizing = false;
				}
				// Null until preview has been left once.
				if (carRoutine != null)
				{
					StopCoroutine(carRoutine);
				}
			}
		}
	}
}
