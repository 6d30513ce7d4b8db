//Stand-in for the Unity engine, not the engine: objects, their components and copies
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

//Base of what a scene holds
public class Object {

	//Name of the object
	public string name;

	//Copies a GameObject with its children and their components into the scene;
	//a copied field that pointed at one of the original's children points at that child's copy
	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
		List<(Component, Component)> pairs = new List<(Component, Component)>();
		Dictionary<object, object> copies = new Dictionary<object, object>();
		GameObject copy = Copy((GameObject)original, null, pairs, copies);
		foreach ((Component from, Component to) in pairs) {
			for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!field.IsDefined(typeof(NonSerializedAttribute), false)) {
						object value = field.GetValue(from);
						field.SetValue(to, value != null && copies.TryGetValue(value, out object child) ? child : value);
					}
				}
			}
		}
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}

	//Copies one object and its children in place; only the children are noted in copies
	static GameObject Copy (GameObject original, Transform parent, List<(Component, Component)> pairs, Dictionary<object, object> copies) {
		GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
		copy.transform.position = original.transform.position;
		copy.transform.rotation = original.transform.rotation;
		copy.transform.localScale = original.transform.localScale;
		copy.transform.parent = parent;
		if (parent != null) {
			copies[original] = copy;
			copies[original.transform] = copy.transform;
		}
		foreach (Component component in original.components.Skip(1)) {
			Component made = copy.Add(component.GetType());
			pairs.Add((component, made));
			if (parent != null) {
				copies[component] = made;
			}
		}
		foreach (Transform child in original.transform.children) {
			Copy(child.gameObject, copy.transform, pairs, copies);
		}
		return copy;
	}

	//Marks a GameObject; it leaves the scene, with its children, at the end of the frame
	public static void Destroy (Object obj) {
		((GameObject)obj).destroyed = true;
	}
}

//An object of the scene, holding components
public class GameObject : Object {

	//Tag the scripts look for
	public string tag = "Untagged";
	//Layer, for layer masks
	public int layer;
	//Place, turn and size
	public Transform transform;
	//Own active flag
	internal bool active = true;
	//Set by Destroy
	internal bool destroyed;
	//Components, the transform first
	internal List<Component> components = new List<Component>();

	//Makes an object in the scene
	public GameObject (string name) {
		this.name = name;
		transform = (Transform)Add(typeof(Transform));
		Engine.Scene.Add(this);
	}

	//Active, and its parents too
	public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	//Destroyed, or a parent is
	internal bool Dead => destroyed || transform.parent != null && transform.parent.gameObject.Dead;

	//Turns the object on or off
	public void SetActive (bool value) {
		active = value;
	}

	//First component of a type
	public T GetComponent<T> () where T : Component => components.OfType<T>().FirstOrDefault();

	//Adds a component
	public T AddComponent<T> () where T : Component => (T)Add(typeof(T));

	//Adds a component of a type
	internal Component Add (Type type) {
		Component component = (Component)Activator.CreateInstance(type);
		component.gameObject = this;
		components.Add(component);
		return component;
	}

	//Calls the method of that name on each behaviour of the object
	public void SendMessage (string methodName, object value) {
		Engine.Send(this, methodName, value);
	}

	//Active object by name, or by tag
	public static GameObject Find (string name) => Engine.Scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
	public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
	public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.Scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
}

//Part of a GameObject
public class Component : Object {

	//Object it belongs to
	public GameObject gameObject;

	//The object's transform, and the old shortcuts to its other parts
	public Transform transform => gameObject.transform;
	public Renderer renderer => GetComponent<Renderer>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public AudioSource audio => GetComponent<AudioSource>();

	//First component of a type on the same object
	public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
}

//Base of the scripts; the frame calls their methods by name
public class MonoBehaviour : Component {

	//Start was called
	[NonSerialized] internal bool started;

	//Writes a line
	public static void print (object message) {
		Console.WriteLine(message);
	}
}

//World place and turn, size and hierarchy; children move and turn with their parent
public class Transform : Component {

	//World position and rotation
	Vector3 place;
	Quaternion turn = Quaternion.identity;
	//Parent and children
	Transform above;
	internal List<Transform> children = new List<Transform>();
	//Size; a collider is a box of it
	public Vector3 localScale = new Vector3(1, 1, 1);

	//World position
	public Vector3 position {
		get { return place; }
		set {
			Vector3 shift = value - place;
			place = value;
			foreach (Transform child in children) {
				child.position += shift;
			}
		}
	}

	//World rotation
	public Quaternion rotation {
		get { return turn; }
		set {
			Quaternion unit = value.Unit();
			Turn(unit * turn.Inverse(), place);
			turn = unit;
		}
	}

	//Parent; the world place is kept, null detaches
	public Transform parent {
		get { return above; }
		set {
			above?.children.Remove(this);
			above = value;
			above?.children.Add(this);
		}
	}

	//Direction it faces
	public Vector3 forward => turn * Vector3.forward;

	//Moves along its own axes
	public void Translate (Vector3 translation) {
		position += turn * translation;
	}

	//Turns by Euler degrees about its own axes
	public void Rotate (Vector3 eulers) {
		rotation = turn * Quaternion.Euler(eulers);
	}

	//Turns this and its children by a rotation about a point
	void Turn (Quaternion by, Vector3 pivot) {
		turn = by * turn;
		place = pivot + by * (place - pivot);
		foreach (Transform child in children) {
			child.Turn(by, pivot);
		}
	}
}

//A camera looking straight down
public class Camera : Component {

	//Screen pixels a world unit
	public const float PixelsPerUnit = 40;

	//The camera on the active object tagged MainCamera
	public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

	//Ray straight down from the camera's height, the screen's middle at the camera's x and z
	public Ray ScreenPointToRay (Vector3 position) {
		Vector3 offset = new Vector3((position.x - Screen.width / 2) / PixelsPerUnit, 0, (position.y - Screen.height / 2) / PixelsPerUnit);
		return new Ray(transform.position + offset, new Vector3(0, -1, 0));
	}
}

//Draws its object
public class Renderer : Component {

	//Drawn or not
	public bool enabled = true;
	//Material, shared with the original until first used
	Material shared = new Material();
	//The material is this renderer's own
	[NonSerialized] bool own;

	//This renderer's own material
	public Material material {
		get {
			if (!own) {
				shared = new Material(shared);
				own = true;
			}
			return shared;
		}
	}
}

//Colour and textures of a surface
public class Material : Object {

	//Main colour
	public Color color = new Color(1, 1, 1);
	//Textures by property name
	readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

	//A blank material
	public Material () {
	}

	//A copy of another material
	public Material (Material source) {
		color = source.color;
		textures = new Dictionary<string, Texture>(source.textures);
	}

	//Texture of a property
	public Texture GetTexture (string propertyName) => textures.TryGetValue(propertyName, out Texture texture) ? texture : null;

	//Sets the texture of a property
	public void SetTexture (string propertyName, Texture texture) {
		textures[propertyName] = texture;
	}
}

//An image, here only a name
public class Texture : Object {
}

//A sound, here only a name
public class AudioClip : Object {
}

//Design of the GUI controls
public class GUISkin : Object {
}

//Plays a clip; the speaker is a written line
public class AudioSource : Component {

	//Clip to play
	public AudioClip clip;

	//Plays the clip
	public void Play () {
		Console.WriteLine("sound: " + clip?.name);
	}
}

//Text shown in the scene
public class TextMesh : Component {

	//The text
	public string text = "";
}

//A box of its object's world position and localScale
public class Collider : Component {

	//Only reports overlaps, stops nothing
	public bool isTrigger;
}

//A contact that began
public class Collision {

	//The other object
	public GameObject gameObject;
}

//Moved by the physics step
public class Rigidbody : Component {

	//Units a second
	public Vector3 velocity;

	//Force along the body's own axes, applied over one physics step (mass 1)
	public void AddRelativeForce (Vector3 force) {
		velocity += transform.rotation * force * Time.deltaTime;
	}
}
