/*
 * Mutable float pair used by the house-plan models. It converts implicitly to and from Unity's
 * Vector2, so Vector2 math such as Distance applies directly, and ExIVector2 maps it onto the
 * ground plane as a Vector3.
 */
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
	public class IVector2 : System.IEquatable<IVector2>
	{
		private float x;
		private float y;

		public IVector2()
		{
		}

		public IVector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public IVector2(Vector2 vector)
		{
			this.x = vector.x;
			this.y = vector.y;
		}

		public static implicit operator IVector2(Vector2 vector)
		{
			return new IVector2(vector);
		}

		public static implicit operator Vector2(IVector2 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static float Distance(IVector2 a, IVector2 b)
		{
			// Both arguments go through the implicit Vector2 conversion before the distance is
			// computed.
			return Vector2.Distance(a, b);
		}

		public bool Equals(IVector2 other)
		{
			// Compares exact float values, so two points that differ only by rounding are unequal.
			return this.x == other.X && this.y == other.Y;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return "(" + this.x + "," + this.y + ")";
		}

		public float X {
			get { return this.x; }
			set { this.x = value; }
		}

		public float Y {
			get { return this.y; }
			set { this.y = value; }
		}
	}

	public static class ExIVector2
	{
		//转换为Vector3
		public static Vector3 ToV3(this IVector2 v2)
		{
			// Y becomes the Z axis and the height is 0.
			return new Vector3(v2.X, 0, v2.Y);
		}
	}
}
