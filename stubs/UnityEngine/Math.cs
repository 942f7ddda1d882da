// Stand-in for the Unity engine, which can't be had here: its value types and math, with
// System.Numerics doing the quaternion and matrix work.
using System;
using Numerics = System.Numerics;

namespace UnityEngine {

	public struct Vector2 {
		public float x;
		public float y;
		public static Vector2 zero { get { return new Vector2(); } }
	}


	public struct Vector3 {

		public float x;
		public float y;
		public float z;

		public Vector3 ( float theX, float theY, float theZ ) { x = theX; y = theY; z = theZ; }

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }

		/// <summary>
		/// Any index other than 0 or 1 gives z here, whereas Unity throws for an index outside 0 to
		/// 2.
		/// </summary>
		internal float this[int theIndex] { get { return theIndex == 0 ? x : theIndex == 1 ? y : z; } }

		public static Vector3 operator + ( Vector3 theA, Vector3 theB ) { return new Vector3( theA.x + theB.x, theA.y + theB.y, theA.z + theB.z ); }
		public static Vector3 operator - ( Vector3 theA, Vector3 theB ) { return new Vector3( theA.x - theB.x, theA.y - theB.y, theA.z - theB.z ); }
		public static Vector3 operator - ( Vector3 theA ) { return new Vector3( -theA.x, -theA.y, -theA.z ); }
		public static Vector3 operator * ( Vector3 theA, float theScale ) { return new Vector3( theA.x * theScale, theA.y * theScale, theA.z * theScale ); }

		internal Numerics.Vector3 ToNumerics () { return new Numerics.Vector3( x, y, z ); }
		internal static Vector3 From ( Numerics.Vector3 theValue ) { return new Vector3( theValue.X, theValue.Y, theValue.Z ); }
	}


	public struct Quaternion {

		internal Numerics.Quaternion itsValue;
		private const float itsRadians = MathF.PI / 180;

		private Quaternion ( Numerics.Quaternion theValue ) { itsValue = theValue; }

		public static Quaternion identity { get { return new Quaternion( Numerics.Quaternion.Identity ); } }

		// Unity's order: about z, then x, then y.
		public static Quaternion Euler ( float theX, float theY, float theZ ) {
			return new Quaternion( Numerics.Quaternion.CreateFromYawPitchRoll( theY * itsRadians, theX * itsRadians, theZ * itsRadians ) );
		}

		public static Quaternion AngleAxis ( float theAngle, Vector3 theAxis ) {
			return new Quaternion( Numerics.Quaternion.CreateFromAxisAngle( Numerics.Vector3.Normalize( theAxis.ToNumerics() ), theAngle * itsRadians ) );
		}

		public static Quaternion Inverse ( Quaternion theValue ) {
			return new Quaternion( Numerics.Quaternion.Inverse( theValue.itsValue ) );
		}

		public static Quaternion operator * ( Quaternion theA, Quaternion theB ) {
			return new Quaternion( theA.itsValue * theB.itsValue );
		}

		public static Vector3 operator * ( Quaternion theRotation, Vector3 thePoint ) {
			return Vector3.From( Numerics.Vector3.Transform( thePoint.ToNumerics(), theRotation.itsValue ) );
		}
	}


	public struct Matrix4x4 {

		internal Numerics.Matrix4x4 itsValue;

		public static Matrix4x4 TRS ( Vector3 thePosition, Quaternion theRotation, Vector3 theScale ) {
			Matrix4x4 aMatrix;
			aMatrix.itsValue = Numerics.Matrix4x4.CreateScale( theScale.ToNumerics() ) * Numerics.Matrix4x4.CreateFromQuaternion( theRotation.itsValue ) * Numerics.Matrix4x4.CreateTranslation( thePosition.ToNumerics() );
			return aMatrix;
		}
	}


	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;
		public Color ( float theR, float theG, float theB, float theA ) { r = theR; g = theG; b = theB; a = theA; }
	}


	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;
		public Rect ( float theX, float theY, float theWidth, float theHeight ) { x = theX; y = theY; width = theWidth; height = theHeight; }
	}


	public static class Mathf {
		public static int Min ( int theA, int theB ) { return Math.Min( theA, theB ); }
		public static float Max ( float theA, float theB ) { return Math.Max( theA, theB ); }
		public static float Round ( float theValue ) { return MathF.Round( theValue ); }
		public static int RoundToInt ( float theValue ) { return (int)MathF.Round( theValue ); }
		public static int FloorToInt ( float theValue ) { return (int)MathF.Floor( theValue ); }
		public static float Clamp01 ( float theValue ) { return Math.Clamp( theValue, 0, 1 ); }
	}


	public static class Random {

		private static System.Random itsRandom = new System.Random();

		public static float value { get { return (float)itsRandom.NextDouble(); } }
		public static int Range ( int theMin, int theMax ) { return itsRandom.Next( theMin, theMax ); }
		/// <summary>
		/// The same seed repeats the same numbers here, but not the numbers Unity's generator gives
		/// for that seed.
		/// </summary>
		public static void InitState ( int theSeed ) { itsRandom = new System.Random( theSeed ); }
	}
}
