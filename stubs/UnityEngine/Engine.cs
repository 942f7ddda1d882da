// Stand-in for the Unity engine, which can't be had here: the frame loop that the host calls,
// coroutines, time, input, physics, saved settings and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	// Not in Unity: the host's hold on the engine. Step runs one frame; Clear empties the scene.
	public static class Engine {

		private class Routine {
			public MonoBehaviour itsOwner;
			public IEnumerator itsBody;
			public float itsUntil;
			public int itsFrame;
		}

		private static List<Routine> itsRoutines = new List<Routine>();
		private static Dictionary<(Type, string), MethodInfo> itsMethods = new Dictionary<(Type, string), MethodInfo>();
		internal static List<Object> itsDoomed = new List<Object>();
		private static int itsFrame;

		public static void Step ( float theDeltaTime ) {
			itsFrame += 1;
			Time.deltaTime = theDeltaTime;
			Time.time += theDeltaTime;
			foreach ( MonoBehaviour aBehaviour in Behaviours() ) {
				if ( !aBehaviour.itsStarted ) {
					aBehaviour.itsStarted = true;
					if ( Call( aBehaviour, "Start" ) is IEnumerator aRoutine ) {
						aBehaviour.StartCoroutine( aRoutine );
					}
				}
			}
			Send( "Update" );
			foreach ( Routine aRoutine in itsRoutines.ToArray() ) {
				if ( aRoutine.itsFrame < itsFrame && Time.time >= aRoutine.itsUntil ) {
					Advance( aRoutine );
				}
			}
			Send( "LateUpdate" );
			GUI.itsDrawn.Clear();
			Send( "OnGUI" );
			foreach ( Object aObject in itsDoomed ) {
				if ( aObject is GameObject aGameObject ) {
					aGameObject.Remove();
				}
				aObject.itsDestroyed = true;
			}
			itsDoomed.Clear();
			Input.itsPressed.Clear();
		}

		public static void Clear () {
			GameObject.itsScene.ToList().ForEach( theObject => theObject.Remove() );
			itsRoutines.Clear();
			itsDoomed.Clear();
			itsFrame = 0;
			Time.time = 0;
			Input.itsPressed.Clear();
			GUI.itsDrawn.Clear();
			PlayerPrefs.itsValues = null;
			Application.hasQuit = false;
		}

		private static List<MonoBehaviour> Behaviours () {
			return GameObject.itsScene.Where( theObject => theObject.activeInHierarchy ).SelectMany( theObject => theObject.itsComponents ).OfType<MonoBehaviour>().ToList();
		}

		private static void Send ( string theName ) {
			foreach ( MonoBehaviour aBehaviour in Behaviours() ) {
				if ( aBehaviour.itsStarted && aBehaviour ) {
					Call( aBehaviour, theName );
				}
			}
		}

		// Calls a method that takes no arguments, if the component has one. An exception is written
		// to standard error and ends only this call.
		internal static object Call ( Component theTarget, string theName ) {
			(Type, string) aKey = ( theTarget.GetType(), theName );
			if ( !itsMethods.TryGetValue( aKey, out MethodInfo aMethod ) ) {
				aMethod = itsMethods[aKey] = aKey.Item1.GetMethod( theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes );
			}
			try {
				return aMethod?.Invoke( theTarget, null );
			}
			catch ( TargetInvocationException theError ) {
				Console.Error.WriteLine( theError.InnerException );
				return null;
			}
		}

		internal static void Start ( MonoBehaviour theOwner, IEnumerator theBody ) {
			Routine aRoutine = new Routine { itsOwner = theOwner, itsBody = theBody };
			itsRoutines.Add( aRoutine );
			Advance( aRoutine );
		}

		// Runs to the next yield: null resumes next frame, WaitForSeconds once the time is reached.
		private static void Advance ( Routine theRoutine ) {
			bool aMore = false;
			theRoutine.itsFrame = itsFrame;
			if ( theRoutine.itsOwner ) {
				try {
					aMore = theRoutine.itsBody.MoveNext();
				}
				catch ( Exception theError ) {
					Console.Error.WriteLine( theError );
				}
			}
			if ( aMore ) {
				theRoutine.itsUntil = theRoutine.itsBody.Current is WaitForSeconds aWait ? Time.time + aWait.itsSeconds : 0;
			}
			else {
				itsRoutines.Remove( theRoutine );
			}
		}
	}


	public class WaitForSeconds {
		internal float itsSeconds;
		public WaitForSeconds ( float theSeconds ) { itsSeconds = theSeconds; }
	}


	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}


	public static class Input {

		internal static HashSet<string> itsPressed = new HashSet<string>();

		public static bool GetButtonDown ( string theName ) { return itsPressed.Contains( theName ); }

		// Not in Unity: the host presses a button for the coming frame.
		public static void PressButton ( string theName ) { itsPressed.Add( theName ); }
	}


	public struct RaycastHit {
		public Transform transform;
	}


	public static class Physics {

		// The nearest active unit BoxCollider that the ray meets within the distance, leaving out
		// one that holds the ray's origin.
		public static bool Raycast ( Vector3 theOrigin, Vector3 theDirection, out RaycastHit theHit, float theDistance ) {
			Vector3 aDirection = Vector3.From( System.Numerics.Vector3.Normalize( theDirection.ToNumerics() ) );
			float aNearest = theDistance;
			theHit = new RaycastHit();
			foreach ( GameObject aObject in GameObject.itsScene ) {
				if ( !aObject.activeInHierarchy || !aObject.GetComponent<BoxCollider>() ) {
					continue;
				}
				Vector3 aCentre = aObject.transform.position;
				float aEnter = 0;
				float aLeave = aNearest;
				bool aInside = true;
				for ( int i = 0; i < 3; i++ ) {
					float aLow = aCentre[i] - 0.5f - theOrigin[i];
					float aHigh = aCentre[i] + 0.5f - theOrigin[i];
					aInside &= aLow < 0 && 0 < aHigh;
					if ( aDirection[i] == 0 ) {
						aLeave = aLow <= 0 && 0 <= aHigh ? aLeave : -1;
					}
					else {
						aEnter = Math.Max( aEnter, Math.Min( aLow / aDirection[i], aHigh / aDirection[i] ) );
						aLeave = Math.Min( aLeave, Math.Max( aLow / aDirection[i], aHigh / aDirection[i] ) );
					}
				}
				if ( !aInside && aEnter <= aLeave ) {
					aNearest = aEnter;
					theHit.transform = aObject.transform;
				}
			}
			return theHit.transform != null;
		}
	}


	// Keeps ints in a file named by PLAYERPREFS_FILE, or PlayerPrefs.txt in the working directory.
	public static class PlayerPrefs {

		internal static Dictionary<string, int> itsValues;

		private static string itsPath { get { return Environment.GetEnvironmentVariable( "PLAYERPREFS_FILE" ) ?? "PlayerPrefs.txt"; } }

		private static Dictionary<string, int> Values () {
			if ( itsValues == null ) {
				itsValues = new Dictionary<string, int>();
				if ( File.Exists( itsPath ) ) {
					foreach ( string aLine in File.ReadAllLines( itsPath ) ) {
						string[] aPair = aLine.Split( '=' );
						itsValues[aPair[0]] = int.Parse( aPair[1] );
					}
				}
			}
			return itsValues;
		}

		public static int GetInt ( string theKey, int theDefault ) {
			return Values().TryGetValue( theKey, out int aValue ) ? aValue : theDefault;
		}

		public static void SetInt ( string theKey, int theValue ) { Values()[theKey] = theValue; }

		public static void Save () {
			File.WriteAllLines( itsPath, Values().Select( thePair => thePair.Key + "=" + thePair.Value ) );
		}
	}


	public static class Application {
		public static bool isWebPlayer { get { return false; } }
		public static bool isEditor { get { return false; } }

		// Not in Unity: tells the host's frame loop to end.
		public static bool hasQuit { get; internal set; }

		public static void Quit () { hasQuit = true; }
	}


	public static class Debug {
		public static void Log ( object theMessage ) { Console.Error.WriteLine( theMessage ); }
	}


	// Stands for the renderer: there is nothing to warm up.
	public static class Shader {
		public static void WarmupAllShaders () { }
	}
}
