/*
 * Scrolls a menu camera along the x axis by pointer drags, keeps x between -42.5 and -11, and lets
 * it drift after a drag ends. Start asks PlayerData for the last camera x, passing the current x,
 * and hooks the drag handlers into this object's EventTrigger. The handlers and Update share
 * isDragging and velocity, and Update writes the camera x back to PlayerData each frame while no
 * drag is running.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapScroll : MonoBehaviour
{
	public GameObject camera;

	private bool isDragging = false;
	private float velocity = 0f;

	void Start ()
	{
		// opens the map where the camera was the last time the menu was run
		Vector3 lastPosition = camera.transform.position;
		lastPosition.x = GameObject.Find("PlayerData").GetComponent<PlayerData>().GetLastCameraX(lastPosition.x);
		camera.transform.position = lastPosition;

		EventTrigger trigger = GetComponent<EventTrigger>();

		EventTrigger.Entry entryDrag = new EventTrigger.Entry();
		entryDrag.eventID = EventTriggerType.Drag;
		entryDrag.callback.AddListener( (data) => { OnDrag((PointerEventData)data); } );
		trigger.triggers.Add(entryDrag);

		EventTrigger.Entry entryBeginDrag = new EventTrigger.Entry();
		entryBeginDrag.eventID = EventTriggerType.BeginDrag;
		entryBeginDrag.callback.AddListener( (data) => { OnBeginDrag((PointerEventData)data); } );
		trigger.triggers.Add(entryBeginDrag);

		EventTrigger.Entry entryEndDrag = new EventTrigger.Entry();
		entryEndDrag.eventID = EventTriggerType.EndDrag;
		entryEndDrag.callback.AddListener( (data) => { OnEndDrag((PointerEventData)data); } );
		trigger.triggers.Add(entryEndDrag);
	}

	public void OnBeginDrag(PointerEventData data)
	{
		isDragging = true;
		velocity = 0f;
	}

	public void OnDrag(PointerEventData data)
	{
		// makes sure the camera doesn't exit the viewbox
		Vector3 cameraPosition = camera.transform.position;
		// Velocity is this event's horizontal pointer movement times frame time; OnDrag applies it
		// at once and leaves it, reduced, for Update to keep drifting with after the drag ends.
		velocity = data.delta.x * Time.deltaTime;
		cameraPosition.x = Mathf.Min(-11f, Mathf.Max(-42.5f, cameraPosition.x + velocity));
		camera.transform.position = cameraPosition;
		velocity *= 0.95f;
	}

	public void OnEndDrag(PointerEventData data)
	{
		isDragging = false;
	}

	void Update ()
	{
		if(!isDragging)
		{
			// Each frame cuts the leftover velocity by 5%, e.g. 0.2 becomes 0.19, then 0.1805, so
			// the drift fades toward zero while the clamp holds x in range.
			velocity *= 0.95f;

			Vector3 cameraPosition = camera.transform.position;
			cameraPosition.x = Mathf.Min(-11f, Mathf.Max(-42.5f, cameraPosition.x + velocity));
			camera.transform.position = cameraPosition;

			// remembers where the camera was the last time the menu was run
			PlayerData playerData = GameObject.Find("PlayerData").GetComponent<PlayerData>();
			playerData.updateLastCameraX(camera.transform.position.x);
		}
	}
}
