/*
 * Drives one cube through its phases. In ENTER it sinks slowly for itsWait1. In HOLD the player
 * can turn it for itsWait2. Its direction is then handed to GameCubeRule.FixRotation and it enters
 * FALL, dropping faster until a downward raycast finds something just below. It then snaps onto
 * the grid, parents to what it hit, and asks GameSequence whether the stop ends play (OVER) or not
 * (STOP). DeleteCube and Withdraw send it back to IDLE at its spawn position so it can be reused.
 * Timing and speed statics are shared by every cube and set by the first Awake.
 */
using System;
using System.Collections;
using UnityEngine;

public enum enumCubePhase {IDLE, ENTER, HOLD, FALL, STOP, OVER, MARK, EXIT}

[Serializable]
public class GameCubeAction : MonoBehaviour
{
	public GameObject itsDeleteEffect;
	private static GameSequence itsGameSequence;
	private static float itsWait1;
	private static float itsWait2;
	private static float itsStopMargin;
	private static Vector3 itsSpeed1 = Vector3.zero;
	private static Vector3 itsSpeed2 = Vector3.zero;
	private Transform itsTransform;
	private GameCubeConnector itsConnector;
	private GameCubeRule itsRule;
	private StandbyQueue itsStandbyQueue;
	private enumCubePhase itsPhase;
	private Transform itsHub;
	private Vector3 itsBasePosition;
	private int itsDirection;
	private int itsTurningStatus;
	private float itsTurningTime;

	public virtual void Awake()
	{
		if (!itsGameSequence)
		{
			itsGameSequence = GameObject.Find("GameWorldController").GetComponent<GameSequence>();
			itsWait1 = 0.42857143f;
			itsWait2 = itsWait1 * 2;
			// ENTER lasts itsWait1 seconds, so the cube sinks exactly 2 units. FALL is three times
			// as fast, and the stop margin is that per-second speed plus 10%.
			itsSpeed1 = Vector3.up * (-2f / itsWait1);
			itsSpeed2 = itsSpeed1 * 3;
			itsStopMargin = itsSpeed2.y * 1.1f;
		}
		itsTransform = transform;
		itsConnector = GetComponent<GameCubeConnector>();
		itsRule = GetComponent<GameCubeRule>();
		itsStandbyQueue = GetComponent<StandbyQueue>();
		itsPhase = enumCubePhase.IDLE;
		itsBasePosition = itsTransform.position;
		itsDirection = 0;
		itsTurningStatus = 0;
	}

	public virtual void Update()
	{
		RaycastHit raycastHit;
		switch (itsPhase)
		{
		case enumCubePhase.ENTER:
			itsTransform.Translate(itsSpeed1 * Time.deltaTime);
			break;
		case enumCubePhase.HOLD:
			if (itsTurningStatus == 0 && !Input.GetButtonDown("Void"))
			{
				if (Input.GetButtonDown("TurnL"))
				{
					if (!Input.GetButtonDown("TurnR"))
					{
						itsTurningStatus = 1;
						// TurnL steps the direction 0→1→2→3→0 and TurnR steps it the other way.
						// Pressing both in one frame, pressing Void, or a turn still in progress
						// blocks a new turn.
						itsDirection = itsDirection >= 3 ? 0 : itsDirection + 1;
						itsTurningTime = Time.time + 0.158f;
					}
				}
				else if (Input.GetButtonDown("TurnR"))
				{
					itsTurningStatus = -1;
					itsDirection = 0 >= itsDirection ? 3 : itsDirection - 1;
					itsTurningTime = Time.time + 0.158f;
				}
			}
			break;
		case enumCubePhase.FALL:
			if (Physics.Raycast(itsTransform.position, -Vector3.up, out raycastHit, 1.5f))
			{
				// The cube stops once its predicted position one frame ahead, with the margin
				// added, would reach one unit above the hit object's centre.
				if (!(itsTransform.position.y + itsStopMargin * Time.deltaTime >= raycastHit.transform.position.y + 1))
				{
					Vector3 thePosition = itsTransform.position;
					// The cube snaps to the half-unit grid one row above the hit. For example, a
					// hit at y -4.5 gives round(-3.0) - 0.5 = -3.5.
					thePosition.y = Mathf.Round(raycastHit.transform.position.y + 1.5f) - 0.5f;
					itsTransform.position = thePosition;
					itsConnector.SetParent(raycastHit.transform);
					if (itsGameSequence.CubeStop(itsTransform.position.y))
					{
						itsPhase = enumCubePhase.OVER;
						itsRule.OverMove();
					}
					else
					{
						itsPhase = enumCubePhase.STOP;
						itsRule.StopMove();
					}
				}
				else
				{
					itsTransform.Translate(itsSpeed2 * Time.deltaTime, Space.World);
				}
			}
			else
			{
				itsTransform.Translate(itsSpeed2 * Time.deltaTime, Space.World);
			}
			break;
		}
		if (itsTurningStatus != 0)
		{
			if (Time.time < itsTurningTime)
			{
				itsTransform.Rotate(Vector3.forward * 540 * itsTurningStatus * Time.deltaTime);
				return;
			}
			// At 540°/s for 0.158 s the spin covers about 85°, so the angle is snapped to exactly
			// 90° per direction step. The return above skips this snap while the spin is still
			// running.
			itsTransform.eulerAngles = Vector3.forward * 90 * itsDirection;
			itsTurningStatus = 0;
		}
	}

	public virtual IEnumerator EnterCube()
	{
		if (itsPhase == enumCubePhase.IDLE)
		{
			itsPhase = enumCubePhase.ENTER;
			yield return new WaitForSeconds(itsWait1);
			itsPhase = enumCubePhase.HOLD;
			yield return new WaitForSeconds(itsWait2);
			itsRule.FixRotation(itsDirection);
			itsPhase = enumCubePhase.FALL;
		}
	}

	public virtual void RestartFall()
	{
		if (itsPhase == enumCubePhase.STOP)
		{
			itsPhase = enumCubePhase.FALL;
			itsRule.StartMove();
		}
	}

	public virtual void DeleteCube()
	{
		if (itsPhase == enumCubePhase.STOP)
		{
			itsPhase = enumCubePhase.MARK;
			// MARK is replaced by EXIT at once inside DeleteSequence. This lets Withdraw skip a
			// cube that is already being removed.
			StartCoroutine(DeleteSequence());
		}
	}

	private IEnumerator DeleteSequence()
	{
		itsPhase = enumCubePhase.EXIT;
		yield return new WaitForSeconds(0.1f);
		Instantiate(itsDeleteEffect, itsTransform.position, Quaternion.identity);
		itsConnector.DeleteCube();
		itsRule.DeleteCube();
		itsStandbyQueue.DeleteCube();
		itsPhase = enumCubePhase.IDLE;
		itsTransform.position = itsBasePosition;
		itsTransform.rotation = Quaternion.identity;
		itsDirection = 0;
		itsTurningStatus = 0;
	}

	public virtual IEnumerator Withdraw()
	{
		// Withdraw clears a cube in any active phase after waiting one frame, which is shorter
		// than the 0.1 s delete delay.
		if (itsPhase != enumCubePhase.IDLE && itsPhase != enumCubePhase.EXIT)
		{
			itsPhase = enumCubePhase.EXIT;
			yield return null;
			Instantiate(itsDeleteEffect, itsTransform.position, Quaternion.identity);
			itsConnector.DeleteCube();
			itsRule.DeleteCube();
			itsStandbyQueue.DeleteCube();
			itsPhase = enumCubePhase.IDLE;
			itsTransform.position = itsBasePosition;
			itsTransform.rotation = Quaternion.identity;
			itsDirection = 0;
			itsTurningStatus = 0;
		}
	}
}
