//Stand-in for the Unity engine, not the engine: the frame, physics, input, GUI and levels
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

//Runs the frames for the host
public static class Engine {

	//Objects of the scene; prefabs are not in it
	public static readonly List<GameObject> Scene = new List<GameObject>();
	//Builders of the levels, by index
	public static readonly List<Action> Levels = new List<Action>();
	//Object under the pointer, and the one the button went down on
	static GameObject pointed, pressed;

	//Replaces the whole scene with a level
	public static void Load (int level) {
		Scene.Clear();
		Physics.touching.Clear();
		pointed = pressed = null;
		Application.loadedLevel = level;
		Application.requested = -1;
		Levels[level]();
	}

	//Takes a built object and its children out of the scene, for Instantiate to copy
	public static GameObject Prefab (GameObject prefab) {
		Scene.Remove(prefab);
		foreach (Transform child in prefab.transform.children) {
			Prefab(child.gameObject);
		}
		return prefab;
	}

	//One frame of 0.02 seconds
	public static void Step () {
		Time.time += Time.deltaTime;
		Input.Read();
		foreach (MonoBehaviour behaviour in Live<MonoBehaviour>()) {
			if (!behaviour.started) {
				behaviour.started = true;
				Call(behaviour, "Start", null);
			}
		}
		Each("FixedUpdate");
		Physics.Step();
		Pointer();
		Each("Update");
		GUI.Drawn.Clear();
		Each("OnGUI");
		Scene.RemoveAll(g => g.Dead);
		if (Application.requested >= 0) {
			Load(Application.requested);
		}
	}

	//Sends the pointer's messages to what Camera.main sees under it
	static void Pointer () {
		GameObject now = null;
		if (Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 1000)) {
			now = hit.transform.gameObject;
		}
		if (pointed != now) {
			Send(pointed, "OnMouseExit");
		}
		pointed = now;
		Send(now, "OnMouseOver");
		if (Input.down) {
			pressed = now;
			Send(now, "OnMouseDown");
		}
		if (Input.up) {
			Send(pressed, "OnMouseUp");
			pressed = null;
		}
	}

	//Calls a method on each started behaviour of the active objects
	static void Each (string method) {
		foreach (MonoBehaviour behaviour in Live<MonoBehaviour>()) {
			if (behaviour.started && behaviour.gameObject.activeInHierarchy) {
				Call(behaviour, method, null);
			}
		}
	}

	//Calls a method on each behaviour of an active object
	internal static void Send (GameObject target, string method, object value = null) {
		if (target != null && target.activeInHierarchy) {
			foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray()) {
				Call(behaviour, method, value);
			}
		}
	}

	//Calls a method by name, public or not, passing the value when it takes one parameter
	static void Call (MonoBehaviour behaviour, string method, object value) {
		MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		found?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, found.GetParameters().Length == 1 ? new[] { value } : null, null);
	}

	//Components of a type on the scene's active objects
	internal static T[] Live<T> () => Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

//Rays and the physics step
public static class Physics {

	//Pairs of rigidbody and collider that overlapped in the last step
	internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

	//The three forms of the ray test
	public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
	public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) => Cast(ray.origin, ray.direction, out hitInfo, maxDistance, -1);
	public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Cast(origin, direction, out hitInfo, maxDistance, -1);

	//Nearest active collider on the ray within the distance, triggers included, on a layer of the mask;
	//a collider that holds the origin is not hit
	static bool Cast (Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int mask) {
		hit = new RaycastHit();
		foreach (Collider collider in Engine.Live<Collider>()) {
			Vector3 middle = collider.transform.position, half = collider.transform.localScale * 0.5f;
			float near = 0, far = distance;
			bool inside = true;
			for (int axis = 0; axis < 3; axis++) {
				float from = middle[axis] - half[axis] - origin[axis], to = middle[axis] + half[axis] - origin[axis];
				inside &= from < 0 && to > 0;
				if (direction[axis] == 0) {
					far = from < 0 && to > 0 ? far : -1;
				} else {
					near = Math.Max(near, Math.Min(from / direction[axis], to / direction[axis]));
					far = Math.Min(far, Math.Max(from / direction[axis], to / direction[axis]));
				}
			}
			if (!inside && near <= far && (mask & 1 << collider.gameObject.layer) != 0) {
				distance = near;
				hit.point = origin + direction * near;
				hit.transform = collider.transform;
			}
		}
		return hit.transform != null;
	}

	//Moves each rigidbody by gravity and velocity, pushes it out of solid colliders the short way,
	//and sends OnCollisionEnter, OnTriggerStay and OnTriggerExit to both objects
	internal static void Step () {
		HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
		Collider[] colliders = Engine.Live<Collider>();
		foreach (Rigidbody body in Engine.Live<Rigidbody>()) {
			Collider own = body.GetComponent<Collider>();
			Transform moved = body.transform;
			body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
			moved.position += body.velocity * Time.deltaTime;
			foreach (Collider other in colliders) {
				Vector3 apart = moved.position - other.transform.position;
				Vector3 overlap = (moved.localScale + other.transform.localScale) * 0.5f;
				for (int axis = 0; axis < 3; axis++) {
					overlap[axis] -= Math.Abs(apart[axis]);
				}
				if (other == own || overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0) {
					continue;
				}
				now.Add((own, other));
				if (!other.isTrigger) {
					int least = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
					Vector3 place = moved.position, velocity = body.velocity;
					place[least] += apart[least] > 0 ? overlap[least] : -overlap[least];
					velocity[least] = 0;
					moved.position = place;
					body.velocity = velocity;
				}
			}
		}
		foreach ((Collider own, Collider other) in now) {
			if (other.isTrigger) {
				Engine.Send(own.gameObject, "OnTriggerStay", other);
				Engine.Send(other.gameObject, "OnTriggerStay", own);
			} else if (!touching.Contains((own, other))) {
				Engine.Send(own.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
				Engine.Send(other.gameObject, "OnCollisionEnter", new Collision { gameObject = own.gameObject });
			}
		}
		foreach ((Collider own, Collider other) in touching) {
			if (other.isTrigger && !now.Contains((own, other))) {
				Engine.Send(own.gameObject, "OnTriggerExit", other);
				Engine.Send(other.gameObject, "OnTriggerExit", own);
			}
		}
		touching = now;
	}
}

//Pointer and axes, from state the host sets
public static class Input {

	//Pointer in pixels, y counting up from the bottom
	public static Vector3 mousePosition;
	//The host holds the button down
	public static bool mouseHeld;
	//Axis values by name
	public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	//The button went down or up this frame, and was held in the last
	internal static bool down, up, held;

	//Reads the button at the start of a frame
	internal static void Read () {
		down = mouseHeld && !held;
		up = held && !mouseHeld;
		held = mouseHeld;
	}

	//The button went down this frame
	public static bool GetMouseButtonDown (int button) => down;

	//Value of an axis
	public static float GetAxis (string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
}

//Immediate GUI; what is drawn in a frame is kept for the host to show
public static class GUI {

	//Design of the controls
	public static GUISkin skin;
	//Labels and buttons drawn in the frame
	public static readonly List<(Rect rect, string text, bool button)> Drawn = new List<(Rect, string, bool)>();

	//Draws a text
	public static void Label (Rect position, string text) {
		Drawn.Add((position, text, false));
	}

	//Draws a button; true in the frame the mouse button comes up inside it
	public static bool Button (Rect position, string text) {
		Drawn.Add((position, text, true));
		return Input.up && position.Contains(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
	}
}

//Levels
public static class Application {

	//Level shown
	public static int loadedLevel { get; internal set; }
	//Level asked for, loaded at the end of the frame
	internal static int requested = -1;

	//Asks for a level
	public static void LoadLevel (int index) {
		requested = index;
	}
}
