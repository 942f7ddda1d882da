// Stand-in for the Unity engine, which can't be had here: the transform hierarchy. A child keeps
// its pose relative to its parent, and moves and turns with it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable {

		internal Vector3 itsLocalPosition;
		internal Quaternion itsLocalRotation = Quaternion.identity;
		internal Transform itsParent;
		internal List<Transform> itsChildren = new List<Transform>();

		public Vector3 position {
			get { return itsParent == null ? itsLocalPosition : itsParent.position + itsParent.rotation * itsLocalPosition; }
			set { itsLocalPosition = itsParent == null ? value : Quaternion.Inverse( itsParent.rotation ) * ( value - itsParent.position ); }
		}

		public Quaternion rotation {
			get { return itsParent == null ? itsLocalRotation : itsParent.rotation * itsLocalRotation; }
			set { itsLocalRotation = itsParent == null ? value : Quaternion.Inverse( itsParent.rotation ) * value; }
		}

		public Vector3 eulerAngles {
			set { rotation = Quaternion.Euler( value.x, value.y, value.z ); }
		}

		// The world pose stays when the parent changes.
		public Transform parent {
			get { return itsParent; }
			set {
				Vector3 aPosition = position;
				Quaternion aRotation = rotation;
				itsParent?.itsChildren.Remove( this );
				itsParent = value;
				itsParent?.itsChildren.Add( this );
				position = aPosition;
				rotation = aRotation;
			}
		}

		public void Translate ( Vector3 theTranslation, Space theSpace = Space.Self ) {
			position = position + ( theSpace == Space.World ? theTranslation : rotation * theTranslation );
		}

		// Turns about the object's own axes.
		public void Rotate ( Vector3 theEulers ) {
			rotation = rotation * Quaternion.Euler( theEulers.x, theEulers.y, theEulers.z );
		}

		public void RotateAround ( Vector3 thePoint, Vector3 theAxis, float theAngle ) {
			Quaternion aTurn = Quaternion.AngleAxis( theAngle, theAxis );
			position = thePoint + aTurn * ( position - thePoint );
			rotation = aTurn * rotation;
		}

		public IEnumerator GetEnumerator () {
			return itsChildren.ToArray().GetEnumerator();
		}
	}
}
