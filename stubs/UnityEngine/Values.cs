// Stand-in for Unity's value types and maths helpers: Vector2, Vector3, Color, Mathf and Random.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator *(Vector2 v, float f) { return new Vector2(v.x * f, v.y * f); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1.0f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }

		/// <summary>
		/// Gives a colour name or an #RRGGBB hex code with alpha left out, unlike Unity, whose
		/// Color.ToString prints the four components in an RGBA(...) form.
		/// </summary>
		public override string ToString()
		{
			if (Equals(red)) { return "red"; }
			if (Equals(yellow)) { return "yellow"; }
			if (Equals(green)) { return "green"; }
			if (Equals(white)) { return "white"; }
			return "#" + ((int)(r * 255)).ToString("X2") + ((int)(g * 255)).ToString("X2") + ((int)(b * 255)).ToString("X2");
		}
	}

	public static class Mathf
	{
		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		// The upper bound is excluded, as in Unity.
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		// The upper bound is included, as in Unity.
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}
}
