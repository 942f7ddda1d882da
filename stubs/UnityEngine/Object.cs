// Stand-in for the Unity engine, which can't be had here: objects, components and the scene that
// holds them, with only the members that the game's scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {

		public string name;
		internal bool itsDestroyed;

		// False for null and for a destroyed object, as in Unity.
		public static implicit operator bool ( Object theObject ) {
			return theObject != null && !theObject.itsDestroyed;
		}

		// Copies a GameObject with its components and children; the copy wakes at its new pose.
		public static Object Instantiate ( Object theOriginal, Vector3 thePosition, Quaternion theRotation ) {
			GameObject aCopy = ((GameObject)theOriginal).Copy();
			aCopy.transform.position = thePosition;
			aCopy.transform.rotation = theRotation;
			aCopy.SetActive( true );
			return aCopy;
		}

		// The object leaves at the end of the frame.
		public static void Destroy ( Object theObject ) {
			Engine.itsDoomed.Add( theObject );
		}
	}


	public class Component : Object {

		public GameObject gameObject { get; internal set; }
		internal bool itsAwoken;
		internal bool itsStarted;

		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent ( Type theType ) { return gameObject.GetComponent( theType ); }

		// Calls the method on every component of this object and its children; an IEnumerator
		// that comes back runs as a coroutine.
		public void BroadcastMessage ( string theName, SendMessageOptions theOptions ) {
			foreach ( GameObject aObject in gameObject.Tree() ) {
				foreach ( Component aComponent in aObject.itsComponents.ToArray() ) {
					if ( aComponent is MonoBehaviour aBehaviour && Engine.Call( aBehaviour, theName ) is IEnumerator aRoutine ) {
						aBehaviour.StartCoroutine( aRoutine );
					}
				}
			}
		}

		internal Component CopyTo ( GameObject theOwner ) {
			Component aCopy = (Component)MemberwiseClone();
			aCopy.gameObject = theOwner;
			aCopy.itsAwoken = false;
			aCopy.itsStarted = false;
			return aCopy;
		}

		internal void Wake () {
			if ( !itsAwoken ) {
				itsAwoken = true;
				if ( this is MonoBehaviour ) {
					Engine.Call( this, "Awake" );
				}
			}
		}
	}


	public class MonoBehaviour : Component {

		public bool useGUILayout = true;

		public void StartCoroutine ( IEnumerator theRoutine ) {
			Engine.Start( this, theRoutine );
		}

		public void StartCoroutine_Auto ( IEnumerator theRoutine ) {
			Engine.Start( this, theRoutine );
		}
	}


	public class GameObject : Object {

		internal static List<GameObject> itsScene = new List<GameObject>();
		internal List<Component> itsComponents = new List<Component>();
		private bool itsActive;

		public Transform transform { get; private set; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public GameObject ( string theName ) {
			name = theName;
			transform = AddComponent<Transform>();
			itsActive = true;
			itsScene.Add( this );
		}

		internal bool activeInHierarchy {
			get { return itsActive && !itsDestroyed && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}

		public T AddComponent<T> () where T : Component, new() {
			T aComponent = new T();
			aComponent.gameObject = this;
			itsComponents.Add( aComponent );
			if ( activeInHierarchy ) {
				aComponent.Wake();
			}
			return aComponent;
		}

		public T GetComponent<T> () where T : Component {
			return (T)GetComponent( typeof( T ) );
		}

		public Component GetComponent ( Type theType ) {
			return itsComponents.Find( theType.IsInstanceOfType );
		}

		// Setting an object active wakes the components of it and its children that never woke.
		public void SetActive ( bool theValue ) {
			itsActive = theValue;
			foreach ( GameObject aObject in Tree() ) {
				aObject.itsComponents.ForEach( theComponent => theComponent.Wake() );
			}
		}

		public static GameObject Find ( string theName ) {
			return itsScene.Find( theObject => theObject.name == theName && theObject.activeInHierarchy );
		}

		// This object and its descendants that are active in the hierarchy.
		internal IEnumerable<GameObject> Tree () {
			if ( activeInHierarchy ) {
				yield return this;
				foreach ( Transform aChild in transform.itsChildren.ToArray() ) {
					foreach ( GameObject aObject in aChild.gameObject.Tree() ) {
						yield return aObject;
					}
				}
			}
		}

		internal GameObject Copy () {
			GameObject aCopy = new GameObject( name );
			aCopy.itsActive = false;
			aCopy.transform.itsLocalPosition = transform.itsLocalPosition;
			aCopy.transform.itsLocalRotation = transform.itsLocalRotation;
			foreach ( Component aComponent in itsComponents ) {
				if ( aComponent != transform ) {
					aCopy.itsComponents.Add( aComponent.CopyTo( aCopy ) );
				}
			}
			foreach ( Transform aChild in transform.itsChildren ) {
				GameObject aChildCopy = aChild.gameObject.Copy();
				aChildCopy.itsActive = aChild.gameObject.itsActive;
				aChildCopy.transform.itsParent = aCopy.transform;
				aCopy.transform.itsChildren.Add( aChildCopy.transform );
			}
			return aCopy;
		}

		internal void Remove () {
			transform.itsParent?.itsChildren.Remove( transform );
			foreach ( Transform aChild in transform.itsChildren.ToArray() ) {
				aChild.gameObject.Remove();
			}
			itsDestroyed = true;
			itsComponents.ForEach( theComponent => theComponent.itsDestroyed = true );
			itsScene.Remove( this );
		}
	}


	// The renderer, the sound device and their assets: they keep their values and give no output.
	public class Renderer : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Component {
	}

	public class AudioSource : Component {
		public float volume = 1;
		public void PlayOneShot ( AudioClip theClip, float theVolumeScale ) { }
	}

	public class AudioClip : Object {
	}

	public class TextAsset : Object {
		public string text { get; private set; }
		public TextAsset ( string theText ) { text = theText; }
	}
}
