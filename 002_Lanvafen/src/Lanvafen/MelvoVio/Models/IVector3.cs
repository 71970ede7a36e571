/*
 * Mutable vector class used by the model types; as a reference type one instance can be shared by
 * several owners, while each implicit conversion from Vector3 creates a new instance.
 */
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
	/// <summary>
	/// Float 3D vector that converts both ways to Vector3 and tests equality by exact components.
	/// </summary>
	public class IVector3 : System.IEquatable<IVector3>
	{
		private float x;
		private float y;
		private float z;

		public IVector3()
		{
		}

		public IVector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public IVector3(Vector3 vector)
		{
			this.x = vector.x;
			this.y = vector.y;
			this.z = vector.z;
		}

		public static implicit operator IVector3(Vector3 vector)
		{
			return new IVector3(vector);
		}

		public static implicit operator Vector3(IVector3 v)
		{
			return new Vector3(v.x, v.y, v.z);
		}

		public bool Equals(IVector3 other)
		{
			// Exact float comparison: two vectors that differ by the smallest float step in one
			// component are unequal.
			return other != null && this.x == other.X && this.y == other.Y && this.z == other.Z;
		}

		public override int GetHashCode()
		{
			// Returns object's identity-based hash rather than one built from x, y and z.
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Prints e.g. (1,2.5,0); each float is formatted with the current culture.
			return "(" + this.x + "," + this.y + "," + this.z + ")";
		}

		public float X {
			get { return this.x; }
			set { this.x = value; }
		}

		public float Y {
			get { return this.y; }
			set { this.y = value; }
		}

		public float Z {
			get { return this.z; }
			set { this.z = value; }
		}
	}
}
