/*
 * Links cubes into chains where each cube has at most one parent cube and one child cube, by
 * reparenting transforms. SetParent remembers the cube's original parent as its hub, moves it
 * under another cube and registers it as that cube's child. ResetParent undoes both sides of the
 * link. DeleteCube detaches from its parent and sends any child back to its hub so it falls again.
 */
using UnityEngine;

[System.Serializable]
public class GameCubeConnector : MonoBehaviour {

	private Transform itsTransform;
	private GameCubeAction itsCubeAction;
	private Transform itsChild;
	private Transform itsHub;
	private GameCubeConnector itsParentConnector;

	/// <summary>
	/// Awake must run before the other methods, since they use the cached transform and
	/// GameCubeAction.
	/// </summary>
	public virtual void Awake () {
		itsTransform = gameObject.transform;
		itsCubeAction = (GameCubeAction)GetComponent(typeof(GameCubeAction));
		itsChild = null;
		itsHub = null;
		itsParentConnector = null;
	}

	public virtual void SetParent ( Transform theParent ) {
		// A cube that is already attached ignores further SetParent calls, so the saved hub is not
		// overwritten by another cube.
		if( !itsParentConnector ) {
			itsHub = itsTransform.parent;
			itsTransform.parent = theParent;
			itsParentConnector = (GameCubeConnector)theParent.GetComponent(typeof(GameCubeConnector));
			itsParentConnector.ChildIn(itsTransform);
		}
	}

	public virtual void ResetParent () {
		if( itsParentConnector ) {
			itsTransform.parent = itsHub;
			itsParentConnector.ChildOut();
			itsParentConnector = null;
		}
	}

	public virtual void DeleteCube () {
		ResetParent();
		if( itsChild ) {
			((GameCubeConnector)itsChild.GetComponent(typeof(GameCubeConnector))).ParentOut();
			itsChild = null;
		}
	}

	public virtual Transform RefChild () { return itsChild; }

	/// <summary>
	/// There is one child slot, so a new child replaces the previous reference.
	/// </summary>
	public virtual void ChildIn ( Transform theChild ) { itsChild = theChild; }

	public virtual void ChildOut () { itsChild = null; }

	public virtual void ParentOut () {
		itsTransform.parent = itsHub;
		itsParentConnector = null;
		itsCubeAction.RestartFall();
	}
}
