/*
 * Tracks stopped cubes on a static 8-wide, 9-high grid (72 cells, index y*8+x) and finds groups of
 * cubes joined by link hands, indexed 0 up, 1 left, 2 down, 3 right. Setup rolls a link type and
 * rotation, and FixRotation applies the player's turn and the cube's column. StopMove, OverMove
 * and StartMove then register or clear the cell for this cube and, through the connector, its
 * child chain. In LateUpdate a cube in STOP searches its linked neighbours: a group of more than 3
 * is scored and deleted, and a smaller one is marked DONE. InitializeTable must run before any
 * cube is set up.
 */
using System;
using UnityEngine;

public enum enumTestStatus {IDLE, ENTER, STOP, OVER, FALL, MARK, DONE, OUT}

[Serializable]
public class GameCubeRule : MonoBehaviour
{
	public GameObject itsCubeLink;
	private static GameSequence itsGameSequence;
	private static ScoreManager itsScoreManager;
	private static GameCubeRule[] itsMapTable;
	private static bool[] itsLinkTableU;
	private static bool[] itsLinkTableL;
	private static bool[] itsLinkTableD;
	private static bool[] itsLinkTableR;
	private Transform itsTransform;
	private GameCubeAction itsCubeAction;
	private GameCubeConnector itsConnector;
	private int itsCubeCount;
	private int itsPosX;
	private int itsPosY;
	private int itsLinkType;
	private int itsLinkRotation;
	private GameObject[] itsCubeLinkInstance;
	private bool[] itsLinkHand;
	private bool[] itsActualHand;
	private GameCubeRule[] itsLinkedCube;
	private enumTestStatus itsTestStatus;

	public virtual void Awake()
	{
		itsTransform = transform;
		itsCubeAction = (GameCubeAction)GetComponent(typeof(GameCubeAction));
		itsConnector = (GameCubeConnector)GetComponent(typeof(GameCubeConnector));
		itsCubeLinkInstance = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Each link marker sits half a unit in front and is rotated i*90° about the cube's
			// z-axis, so marker i shows hand i.
			itsCubeLinkInstance[i] = (GameObject)Instantiate(itsCubeLink, itsTransform.position + new Vector3(0, 0.23f, -0.5f), Quaternion.identity);
			itsCubeLinkInstance[i].transform.parent = itsTransform;
			itsCubeLinkInstance[i].transform.RotateAround(itsTransform.position, Vector3.forward, i * 90);
		}
		itsCubeCount = 0;
		itsLinkType = 0;
		itsLinkRotation = 0;
		itsTestStatus = enumTestStatus.IDLE;
	}

	public virtual void LateUpdate()
	{
		if (itsTestStatus == enumTestStatus.STOP)
		{
			int theCount = SearchCubeMain();
			// The count includes this cube, so a group needs at least 4 cubes to score.
			if (3 < theCount)
			{
				itsScoreManager.AddScore(theCount, itsCubeCount);
				CleanCube(true);
			}
			else
			{
				CleanCube(false);
			}
		}
	}

	public virtual void Setup(int theCount)
	{
		itsCubeCount = theCount;
		float theRandom = UnityEngine.Random.value;
		if (theRandom >= 0.01f)
		{
			if (theRandom >= 0.1f)
			{
				// Types are 5 (1%), 4 (9%), otherwise 2 or 3 (70/30) below a threshold of 0.9 +
				// 9.6/count, else 1. Type 1 can only appear once the count passes 96. For example,
				// at 192 the threshold is 0.95, giving type 1 a 5% chance.
				if (theRandom >= 0.9f + 9.6f / itsCubeCount)
				{
					itsLinkType = 1;
				}
				else
				{
					itsLinkType = ((UnityEngine.Random.value >= 0.3f) ? 2 : 3);
				}
			}
			else
			{
				itsLinkType = 4;
			}
		}
		else
		{
			itsLinkType = 5;
		}
		itsLinkRotation = UnityEngine.Random.Range(0, 4);
		itsLinkHand = new bool[4];
		// The rotation shifts the table's up, left, down, right entries around the four hands. For
		// example, rotation 1 puts up into hand 1, left into hand 2, down into hand 3 and right
		// into hand 0.
		itsLinkHand[itsLinkRotation] = itsLinkTableU[itsLinkType];
		itsLinkHand[(itsLinkRotation + 1) % 4] = itsLinkTableL[itsLinkType];
		itsLinkHand[(itsLinkRotation + 2) % 4] = itsLinkTableD[itsLinkType];
		itsLinkHand[(itsLinkRotation + 3) % 4] = itsLinkTableR[itsLinkType];
		itsLinkedCube = new GameCubeRule[4];
		itsCubeLinkInstance[0].renderer.enabled = itsLinkHand[0];
		itsCubeLinkInstance[1].renderer.enabled = itsLinkHand[1];
		itsCubeLinkInstance[2].renderer.enabled = itsLinkHand[2];
		itsCubeLinkInstance[3].renderer.enabled = itsLinkHand[3];
		itsTestStatus = enumTestStatus.ENTER;
	}

	public virtual void FixRotation(int theRotation)
	{
		itsActualHand = new bool[4];
		itsActualHand[theRotation] = itsLinkHand[0];
		itsActualHand[(theRotation + 1) % 4] = itsLinkHand[1];
		itsActualHand[(theRotation + 2) % 4] = itsLinkHand[2];
		itsActualHand[(theRotation + 3) % 4] = itsLinkHand[3];
		// World x -3.5 maps to column 0. A row of 10 lies outside the 0–8 grid and marks a cube
		// that has not yet stopped.
		itsPosX = Mathf.FloorToInt(itsTransform.position.x + 4);
		itsPosY = 10;
	}

	public virtual void StopMove()
	{
		itsTestStatus = enumTestStatus.STOP;
		itsPosY = Mathf.FloorToInt(itsTransform.position.y + 5);
		itsMapTable[XyToIndex(itsPosX, itsPosY)] = this;
		Transform theChild = itsConnector.RefChild();
		if (theChild)
		{
			theChild.GetComponent<GameCubeRule>().StopMove();
		}
	}

	public virtual void OverMove()
	{
		itsTestStatus = enumTestStatus.OVER;
		itsPosY = Mathf.FloorToInt(itsTransform.position.y + 5);
		itsMapTable[XyToIndex(itsPosX, itsPosY)] = this;
		Transform theChild = itsConnector.RefChild();
		if (theChild)
		{
			Debug.Log("Over Child");
			theChild.GetComponent<GameCubeRule>().OverMove();
		}
	}

	public virtual void StartMove()
	{
		itsTestStatus = enumTestStatus.FALL;
		itsMapTable[XyToIndex(itsPosX, itsPosY)] = null;
		Transform theChild = itsConnector.RefChild();
		if (theChild)
		{
			theChild.GetComponent<GameCubeRule>().StartMove();
		}
	}

	public virtual void DeleteCube()
	{
		itsTestStatus = enumTestStatus.IDLE;
		// A cube still entering or falling holds no cell: its row is 10 or an old one.
		if (itsPosY < 9 && itsMapTable[XyToIndex(itsPosX, itsPosY)] == this)
		{
			itsMapTable[XyToIndex(itsPosX, itsPosY)] = null;
		}
	}

	public virtual int SearchCubeMain()
	{
		itsTestStatus = enumTestStatus.MARK;
		int theCount = 1;
		for (int i = 0; i < 4; i++)
		{
			itsLinkedCube[i] = null;
			if (itsActualHand[i])
			{
				GameCubeRule theNextCube = GetNextCube(i);
				if (theNextCube)
				{
					// A neighbour counts only if it has a hand pointing back along the opposite
					// direction ((i+2)%4). itsLinkedCube keeps just those edges, so CleanCube
					// walks the same tree.
					int theSubCount = theNextCube.SearchCubeSub((i + 2) % 4);
					if (0 < theSubCount)
					{
						itsLinkedCube[i] = theNextCube;
						theCount += theSubCount;
					}
				}
			}
		}
		return theCount;
	}

	public virtual int SearchCubeSub(int theDirection)
	{
		int theCount = 0;
		// Only STOP and DONE cubes can join, and joining turns them into MARK. This stops cycles
		// and double counting, and lets a STOP cube be absorbed before its own LateUpdate runs.
		if (itsTestStatus == enumTestStatus.DONE || itsTestStatus == enumTestStatus.STOP)
		{
			if (itsActualHand[theDirection])
			{
				itsTestStatus = enumTestStatus.MARK;
				theCount = 1;
				for (int i = 0; i < 4; i++)
				{
					itsLinkedCube[i] = null;
					if (i != theDirection && itsActualHand[i])
					{
						GameCubeRule theNextCube = GetNextCube(i);
						if (theNextCube)
						{
							int theSubCount = theNextCube.SearchCubeSub((i + 2) % 4);
							if (0 < theSubCount)
							{
								itsLinkedCube[i] = theNextCube;
								theCount += theSubCount;
							}
						}
					}
				}
			}
		}
		return theCount;
	}

	private GameCubeRule GetNextCube(int theDirection)
	{
		GameCubeRule result = null;
		switch (theDirection)
		{
		case 0:
			if (itsPosY < 8)
			{
				result = itsMapTable[XyToIndex(itsPosX, itsPosY + 1)];
			}
			break;
		case 1:
			if (0 < itsPosX)
			{
				result = itsMapTable[XyToIndex(itsPosX - 1, itsPosY)];
			}
			break;
		case 2:
			if (0 < itsPosY)
			{
				result = itsMapTable[XyToIndex(itsPosX, itsPosY - 1)];
			}
			break;
		case 3:
			if (itsPosX < 7)
			{
				result = itsMapTable[XyToIndex(itsPosX + 1, itsPosY)];
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Recursion follows only cubes still in MARK, so each cube is cleaned once. DONE cubes can be
	/// found by later searches but never start one, since LateUpdate acts only on STOP.
	/// </summary>
	public virtual void CleanCube(bool theDeleteFlag)
	{
		if (itsTestStatus == enumTestStatus.MARK)
		{
			for (int i = 0; i < 4; i++)
			{
				if (itsLinkedCube[i])
				{
					itsLinkedCube[i].CleanCube(theDeleteFlag);
				}
			}
			if (theDeleteFlag)
			{
				itsTestStatus = enumTestStatus.OUT;
				itsMapTable[XyToIndex(itsPosX, itsPosY)] = null;
				itsCubeAction.DeleteCube();
			}
			else
			{
				itsTestStatus = enumTestStatus.DONE;
			}
		}
	}

	public static int GetTopHeight()
	{
		int theIndex = 71;
		while (0 <= theIndex)
		{
			if (itsMapTable[theIndex])
			{
				break;
			}
			theIndex--;
		}
		// The scan finds the highest occupied index and returns its row plus 1. For example, index
		// 17 gives 25/8 = 3, and an empty grid gives (-1+8)/8 = 0.
		return (theIndex + 8) / 8;
	}

	public static void InitializeTable()
	{
		if (!itsGameSequence)
		{
			itsGameSequence = (GameSequence)GameObject.Find("GameWorldController").GetComponent(typeof(GameSequence));
			itsScoreManager = (ScoreManager)itsGameSequence.GetComponent(typeof(ScoreManager));
			itsMapTable = new GameCubeRule[72];
			itsLinkTableU = new bool[6];
			itsLinkTableU[0] = false;
			itsLinkTableU[1] = true;
			itsLinkTableU[2] = true;
			itsLinkTableU[3] = true;
			itsLinkTableU[4] = true;
			itsLinkTableU[5] = true;
			itsLinkTableL = new bool[6];
			itsLinkTableL[0] = false;
			itsLinkTableL[1] = false;
			itsLinkTableL[2] = true;
			itsLinkTableL[3] = false;
			itsLinkTableL[4] = true;
			itsLinkTableL[5] = true;
			itsLinkTableD = new bool[6];
			itsLinkTableD[0] = false;
			itsLinkTableD[1] = false;
			itsLinkTableD[2] = false;
			itsLinkTableD[3] = true;
			itsLinkTableD[4] = false;
			itsLinkTableD[5] = true;
			itsLinkTableR = new bool[6];
			itsLinkTableR[0] = false;
			itsLinkTableR[1] = false;
			itsLinkTableR[2] = false;
			itsLinkTableR[3] = false;
			itsLinkTableR[4] = true;
			itsLinkTableR[5] = true;
		}
		for (int i = 0; i < 72; i++)
		{
			itsMapTable[i] = null;
		}
	}

	/// <summary>
	/// Rows are 8 cells wide, so column x of row y sits at y*8+x.
	/// </summary>
	private static int XyToIndex(int theX, int theY)
	{
		return theY * 8 + theX;
	}
}
