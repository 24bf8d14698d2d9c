/*
 * Rotates a set of door transforms between their starting rotation and a per-door target angle
 * whenever a collider with one of the listed tags enters or leaves this object's trigger. Start
 * builds an empty child per door whose local rotation is the open target. The trigger callbacks
 * only set flags, and FixedUpdate drives OpenDoor or CloseDoor, which step flagged doors each
 * physics tick and clear the flag once the chosen axis matches.
 */
using System;
using UnityEngine;

public class AutomaticDoorSystem : MonoBehaviour
{
	public enum Rotation
	{
		X,
		Y,
		Z
	}

	[Serializable]
	public class Door
	{
		public string Name;

		[HideInInspector]
		public Transform EmptyObject;

		public Rotation rotation;

		public float rotationValue = 90f;

		public float speed = 1f;

		public Transform door;

		[HideInInspector]
		public float time;

		[HideInInspector]
		public Quaternion StartRotation;

		public bool isOpen;

		public bool isClose;
	}

	public Door[] doors;

	public string[] tags;

	private void Start()
	{
		for (int i = 0; i < doors.Length; i++)
		{
			GameObject gameObject = new GameObject(doors[i].Name);
			gameObject.transform.parent = base.transform;
			doors[i].EmptyObject = gameObject.transform;
		}
		for (int j = 0; j < doors.Length; j++)
		{
			doors[j].StartRotation = doors[j].door.localRotation;
			if (doors[j].rotation.Equals(Rotation.X))
			{
				// Only the chosen axis is overwritten with rotationValue; the other two keep the
				// empty's current angles.
				doors[j].EmptyObject.localEulerAngles = new Vector3(doors[j].rotationValue, doors[j].EmptyObject.localEulerAngles.y, doors[j].EmptyObject.localEulerAngles.z);
			}
			else if (doors[j].rotation.Equals(Rotation.Y))
			{
				doors[j].EmptyObject.localEulerAngles = new Vector3(doors[j].EmptyObject.localEulerAngles.x, doors[j].rotationValue, doors[j].EmptyObject.localEulerAngles.z);
			}
			else if (doors[j].rotation.Equals(Rotation.Z))
			{
				doors[j].EmptyObject.localEulerAngles = new Vector3(doors[j].EmptyObject.localEulerAngles.x, doors[j].EmptyObject.localEulerAngles.y, doors[j].rotationValue);
			}
		}
	}

	private void FixedUpdate()
	{
		// OpenDoor and CloseDoor step every moving door, and the triggers send all doors the same
		// way, so one call per physics step is enough.
		for (int i = 0; i < doors.Length; i++)
		{
			if (doors[i].isOpen)
			{
				OpenDoor();
				return;
			}
			else if (doors[i].isClose)
			{
				CloseDoor();
				return;
			}
		}
	}

	private void OpenDoor()
	{
		for (int i = 0; i < doors.Length; i++)
		{
			if (!doors[i].isOpen)
			{
				continue;
			}
			// With speed 1 and a 0.02 s fixed step, time reaches 1 after 50 steps, where Lerp
			// returns the target exactly, so the checks below are eventually met.
			doors[i].time += Time.fixedDeltaTime * doors[i].speed;
			doors[i].door.localRotation = Quaternion.Lerp(doors[i].door.transform.localRotation, doors[i].EmptyObject.localRotation, doors[i].time);
			// Only the quaternion component matching the chosen axis is compared, using exact
			// float equality.
			if (doors[i].rotation.Equals(Rotation.Y) && doors[i].door.localRotation.y.Equals(doors[i].EmptyObject.localRotation.y))
			{
				doors[i].isOpen = false;
				doors[i].time = 0f;
				continue;
			}
			if (doors[i].rotation.Equals(Rotation.X) && doors[i].door.localRotation.x.Equals(doors[i].EmptyObject.localRotation.x))
			{
				doors[i].isOpen = false;
				doors[i].time = 0f;
				continue;
			}
			if (doors[i].rotation.Equals(Rotation.Z) && doors[i].door.localRotation.z.Equals(doors[i].EmptyObject.localRotation.z))
			{
				doors[i].isOpen = false;
				doors[i].time = 0f;
			}
		}
	}

	private void CloseDoor()
	{
		for (int i = 0; i < doors.Length; i++)
		{
			if (doors[i].isClose)
			{
				doors[i].time += Time.fixedDeltaTime * doors[i].speed;
				// Same stepping as OpenDoor, but toward the rotation saved in Start.
				doors[i].door.localRotation = Quaternion.Lerp(doors[i].door.localRotation, doors[i].StartRotation, doors[i].time);
				if (doors[i].rotation.Equals(Rotation.Y) && doors[i].door.localRotation.y.Equals(doors[i].StartRotation.y))
				{
					doors[i].isClose = false;
					doors[i].time = 0f;
				}
				else if (doors[i].rotation.Equals(Rotation.X) && doors[i].door.localRotation.x.Equals(doors[i].StartRotation.x))
				{
					doors[i].isClose = false;
					doors[i].time = 0f;
				}
				else if (doors[i].rotation.Equals(Rotation.Z) && doors[i].door.localRotation.z.Equals(doors[i].StartRotation.z))
				{
					doors[i].isClose = false;
					doors[i].time = 0f;
				}
			}
		}
	}

	/// <summary>
	/// A matching tag opens every door at once; doors already opening are left as they are.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		string[] array = tags;
		foreach (string text in array)
		{
			if (col.gameObject.tag.Equals(text))
			{
				Door[] array2 = doors;
				foreach (Door door in array2)
				{
					if (!door.isOpen)
					{
						door.isOpen = true;
						door.isClose = false;
					}
				}
			}
		}
	}

	private void OnTriggerExit(Collider col)
	{
		string[] array = tags;
		foreach (string text in array)
		{
			if (col.gameObject.tag.Equals(text))
			{
				Door[] array2 = doors;
				foreach (Door door in array2)
				{
					// A door reversed mid-move keeps its accumulated time, since neither trigger
					// callback resets it.
					if (!door.isClose)
					{
						door.isOpen = false;
						door.isClose = true;
					}
				}
			}
		}
	}
}
