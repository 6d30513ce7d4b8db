//Stand-in for the Unity engine, not the engine: the plain values the scripts use
using System;

namespace UnityEngine;

//A point or direction; y points up
public struct Vector3 {

	//Coordinates
	public float x, y, z;
	//Unit vectors
	public static readonly Vector3 forward = new Vector3(0, 0, 1), up = new Vector3(0, 1, 0);

	//Makes a vector
	public Vector3 (float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	//Coordinate by axis (0 x, 1 y, 2 z)
	internal float this[int axis] {
		get { return axis == 0 ? x : axis == 1 ? y : z; }
		set { if (axis == 0) x = value; else if (axis == 1) y = value; else z = value; }
	}

	//Sum, difference and scaling
	public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator * (Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

	//Distance between two points
	public static float Distance (Vector3 a, Vector3 b) {
		Vector3 d = a - b;
		return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
	}
}

//A rotation; a positive turn about y is clockwise seen from above
public struct Quaternion {

	//Components
	public float x, y, z, w;
	//No rotation
	public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

	//Makes a quaternion
	public Quaternion (float x, float y, float z, float w) {
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	//Rotation by Euler degrees: about z, then x, then y
	public static Quaternion Euler (Vector3 euler) => Axis(0, 1, 0, euler.y) * Axis(1, 0, 0, euler.x) * Axis(0, 0, 1, euler.z);

	//Rotation by degrees about a unit axis
	static Quaternion Axis (float ax, float ay, float az, float degrees) {
		double half = degrees * Math.PI / 360;
		float s = (float)Math.Sin(half);
		return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
	}

	//The rotation that undoes this one
	internal Quaternion Inverse () => new Quaternion(-x, -y, -z, w);

	//The same rotation, of length 1 again
	internal Quaternion Unit () {
		float size = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
		return new Quaternion(x / size, y / size, z / size, w / size);
	}

	//Rotation b, then a
	public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	//Turns a vector
	public static Vector3 operator * (Quaternion q, Vector3 v) {
		Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * q.Inverse();
		return new Vector3(r.x, r.y, r.z);
	}
}

//A colour
public struct Color {

	//Red, green, blue and alpha
	public float r, g, b, a;

	//Makes a colour
	public Color (float r, float g, float b, float a = 1) {
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}
}

//A screen rectangle; GUI y counts down from the top
public struct Rect {

	//Corner and size
	public float x, y, width, height;

	//Makes a rectangle
	public Rect (float x, float y, float width, float height) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	//The point lies inside
	internal bool Contains (float px, float py) => px >= x && px < x + width && py >= y && py < y + height;
}

//A ray from a point along a unit direction
public struct Ray {

	//Start and direction
	public Vector3 origin, direction;

	//Makes a ray
	public Ray (Vector3 origin, Vector3 direction) {
		this.origin = origin;
		this.direction = direction;
	}
}

//What a ray hit
public struct RaycastHit {

	//Where it hit
	public Vector3 point;
	//Transform of the object hit
	public Transform transform;
}

//A bit mask of layers
public struct LayerMask {

	//The bits
	public int value;

	//To and from the bit mask
	public static implicit operator int (LayerMask mask) => mask.value;
	public static implicit operator LayerMask (int value) => new LayerMask { value = value };
}

//Float helpers
public static class Mathf {

	//Value held between min and max
	public static float Clamp (float value, float min, float max) => Math.Max(min, Math.Min(max, value));
}

//Random numbers
public static class Random {

	//Source of the numbers
	static readonly System.Random source = new System.Random();

	//A whole number from min up to, not including, max
	public static int Range (int min, int max) => source.Next(min, max);
}

//Game time; a frame is one fixed step
public static class Time {

	//Seconds since the game started
	public static float time { get; internal set; }
	//Seconds a frame lasts
	public static readonly float deltaTime = 0.02f;
}

//The screen
public static class Screen {

	//Size in pixels
	public static readonly int width = 800, height = 600;
	//The mouse cursor is drawn
	public static bool showCursor = true;
}
