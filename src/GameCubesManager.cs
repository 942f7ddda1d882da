/*
 * Supplies cubes to the board and recycles them through a first-in, first-out standby list.
 * StandbyCube appends a cube to the tail. PlaceCube takes the head if there is one, or otherwise
 * instantiates a new cube under this object. It then sets up the cube's rules, puts it in its
 * column and starts its entry coroutine.
 */
using UnityEngine;

[System.Serializable]
public class GameCubesManager : MonoBehaviour {

	public GameObject itsGameCube;

	private int itsCubeCounter;
	private StandbyQueue itsStandbyQueueTop;
	private StandbyQueue itsStandbyQueueEnd;

	public virtual void Awake () {
		itsCubeCounter = 0;
		itsStandbyQueueTop = null;
		itsStandbyQueueEnd = null;
	}
	
	public virtual void PlaceCube ( int theCubeCount ) {

		GameObject aCube = null;
		Transform aTransform = null;
		StandbyQueue aQueue = null;

		if( itsStandbyQueueTop ) {
			aTransform = itsStandbyQueueTop.transform;
			aQueue = itsStandbyQueueTop.RefQueueNext();
			if( aQueue ) {
				// The reused cube's next link is cleared so it carries no stale link when it is
				// queued again.
				itsStandbyQueueTop.SetQueueNext(null);
				itsStandbyQueueTop = aQueue;
			}
			else {
				itsStandbyQueueTop = null;
				itsStandbyQueueEnd = null;
			}
		}
		else {
			aCube = (GameObject)Instantiate( itsGameCube, new Vector3( itsCubeCounter, 10, 0), Quaternion.identity);
			// The counter is padded to three digits, so the eighth new cube is named GameCube007.
			aCube.name = "GameCube"+itsCubeCounter.ToString("D3");
			aCube.GetComponent<StandbyQueue>().SetHost(this);
			aTransform = aCube.transform;
			aTransform.parent = transform;
			itsCubeCounter += 1;
		}

		aTransform.GetComponent<GameCubeRule>().Setup(theCubeCount);

		// The column comes from the count modulo 8: count 1 gives x -3.5, count 8 gives 3.5 and
		// count 9 wraps back to -3.5.
		aTransform.position = new Vector3( (((theCubeCount-1)%8)-3.5f), 6.5f, 0);

		aTransform.GetComponent<GameCubeAction>().StartCoroutine(aTransform.GetComponent<GameCubeAction>().EnterCube());

	}

	public virtual void WithdrawCubes() {
		// The message reaches this object and all its children, and objects without a Withdraw
		// method are skipped.
		BroadcastMessage("Withdraw", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void StandbyCube( StandbyQueue theCube ) {
		// An empty list is marked by a null tail, so the first cube becomes both head and tail.
		if( itsStandbyQueueEnd ) {
			itsStandbyQueueEnd.SetQueueNext(theCube);
		}
		else {
			itsStandbyQueueTop = theCube;
		}
		itsStandbyQueueEnd = theCube;
	}
}
