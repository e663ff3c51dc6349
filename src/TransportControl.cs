/*
 * Drives one run of the transport along a grid of road tiles named road_x_y, following the
 * commands placed in numbered command-bar slots. StartTransport sets the start state and calls
 * GoNextNode, which uses GetNextNode to find how far the transport can travel straight, tweens it
 * there, then reads the next slot's command, checks it with CommandIsSuccessed, turns with
 * TurnTransport and repeats. Collisions forwarded from a child trigger handle portals, switches,
 * closed organs and roadblocks, pausing or ending that chain. Reaching the chest grades the run in
 * CompleteGame; a failure goes through GameOver, which resets state after three seconds for
 * another try.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TransportControl : MonoBehaviour
{
	public GameObject transportDB;

	public GameObject mouseDB;

	private GameObject touchControl;

	private GameObject gameUI;

	private GameObject commandBar;

	private GameObject roads;

	private GameObject chest;

	private List<int> commandList;

	/// <summary>
	/// World units per second; move tweens last distance divided by this, so a 4-unit leg lasts 2
	/// seconds.
	/// </summary>
	private float transportSpeed = 2f;

	/// <summary>
	/// Accumulated z rotation in degrees, kept in step with transDirection by TurnTransport and
	/// restored after portal spins.
	/// </summary>
	private float transportEulerAngles;

	private bool isFinished;

	private bool isGameOver;

	private bool isInPortal;

	private bool isFromPortalIn;

	/// <summary>
	/// True until the first leg finishes, so a zero-length first leg is not treated as a dead end.
	/// </summary>
	private bool isStartGrid = true;

	/// <summary>
	/// Set by GetNextNode when the scan reaches the chest cell; the next leg completion then moves
	/// onto the chest.
	/// </summary>
	private bool isEndGrid;

	/// <summary>
	/// Unit step of travel in grid cells; for y the grid runs the other way, so Up is (0,1) but
	/// scans toward smaller y.
	/// </summary>
	private Vector2Int transDirection;

	/// <summary>
	/// Number of commands already executed; slot stepCount+1 is read after each leg.
	/// </summary>
	private int stepCount;

	/// <summary>
	/// Non-zero after HasShowTips, which limits the completion grade to one star.
	/// </summary>
	private int tipsCount;

	/// <summary>
	/// Grid cell the transport last stopped on; each scan starts from the cell after it.
	/// </summary>
	private Vector2Int preNode;

	private Vector2Int endNode;

	private Vector2Int startNode;

	private Vector3 originPos;

	/// <summary>
	/// Failed runs in this scene so far; any retry caps the grade at two stars.
	/// </summary>
	private int retryCount;

	private void Start()
	{
		// Objects are looked up by name, so the scene must contain TouchControl, GameUI, BarBg and
		// Roads; TouchControl stays inactive until a run starts.
		touchControl = GameObject.Find("TouchControl");
		touchControl.SetActive(false);
		gameUI = GameObject.Find("GameUI");
		commandBar = GameObject.Find("BarBg");
		roads = GameObject.Find("Roads");
		// The chest is the first sibling of Roads whose name contains Chest; its name must carry
		// _x_y grid coordinates for StartTransport to parse.
		foreach (Transform item in roads.transform.parent.transform)
		{
			if (item.name.Contains("Chest"))
			{
				chest = item.gameObject;
				break;
			}
		}
	}

	private void Update()
	{
	}

	public void StartTransport()
	{
		// A completed level cannot be restarted here.
		if (isFinished)
		{
			return;
		}
		if (ProgramGameManager.GetInstance().curMap.Equals("m1_1"))
		{
			IAPHelper.youmengTongji("guide_4");
		}
		touchControl.SetActive(true);
		transportDB.GetComponent<AudioSource>().Play();
		gameUI.SendMessage("StartRunCommand");
		// Every run begins heading along positive x.
		transDirection = new Vector2Int(1, 0);
		transportDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("go", -1, true);
		mouseDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("go", -1, false);
		originPos = transform.position;
		// The transport's own name encodes its grid cell as prefix_x_y.
		Vector2Int transportNode = new Vector2Int(int.Parse(name.Split('_')[1]), int.Parse(name.Split('_')[2]));
		// preNode starts one cell ahead in the travel direction, so the first scan begins two
		// cells past the start tile.
		preNode = new Vector2Int(transportNode.x + 1, transportNode.y);
		startNode = transportNode;
		endNode = new Vector2Int(int.Parse(chest.name.Split('_')[1]), int.Parse(chest.name.Split('_')[2]));
		GoNextNode();
	}

	private void GoNextNode()
	{
		// Pauses the chain while a portal animation runs and stops it after a crash or the finish;
		// the portal code calls this again when its animation ends.
		if (isInPortal || isGameOver || isFinished)
		{
			return;
		}
		Vector2Int nextNode = GetNextNode();
		Debug.Log("Next Node : " + nextNode);
		GameObject nextRoad = GameObject.Find("road_" + nextNode.x + "_" + nextNode.y);
		// A leg ending where it began means the scan found no way forward; that is allowed only on
		// the first leg or when stopping just before the chest.
		if (nextNode.Equals(preNode) && !isEndGrid && !isStartGrid)
		{
			GameOver();
			return;
		}
		// Linear tween at constant speed, e.g. 3 units at speed 2 takes 1.5 seconds.
		transform.DOMove(nextRoad.transform.position, Vector3.Distance(transform.position, nextRoad.transform.position) / transportSpeed).SetEase(Ease.Linear).OnComplete(delegate
		{
			isStartGrid = false;
			preNode = nextNode;
			// Command slots are named Bar1, Bar2 and so on, read in order.
			GameObject bar = GameObject.Find("Bar" + (stepCount + 1));
			if (isEndGrid)
			{
				// The scan stopped one cell short of the chest, so this final tween carries the
				// transport onto it.
				transform.DOMove(chest.transform.position, 1.3f).OnComplete(delegate
				{
					isFinished = true;
					transportDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait", -1, true);
					CompleteGame();
				});
			}
			else if (bar != null && bar.transform.childCount > 0)
			{
				// The command is the part of the slot child's name before the first underscore:
				// Right, Left, Up or Down.
				string command = bar.transform.GetChild(0).name.Split('_')[0];
				if (CommandIsSuccessed(command, nextNode))
				{
					gameUI.SendMessage("RunCommand", stepCount + 1);
					stepCount++;
					TurnTransport(command);
					// Recursion through tween callbacks, so each leg starts only after the
					// previous one has finished.
					GoNextNode();
				}
				else
				{
					GameOver();
				}
			}
			else
			{
				// Reaching a stop with no command left ends the run.
				GameOver();
			}
		});
	}

	/// <summary>
	/// Sets transDirection to the command's direction and rotates 90 degrees for a quarter turn; a
	/// command along the current axis leaves the angle unchanged.
	/// </summary>
	private void TurnTransport(string command)
	{
		switch (command)
		{
		case "Right":
			if (transDirection.y == 1)
			{
				transportEulerAngles -= 90f;
			}
			if (transDirection.y == -1)
			{
				transportEulerAngles += 90f;
			}
			transDirection = new Vector2Int(1, 0);
			break;
		case "Left":
			if (transDirection.y == 1)
			{
				transportEulerAngles += 90f;
			}
			if (transDirection.y == -1)
			{
				transportEulerAngles -= 90f;
			}
			transDirection = new Vector2Int(-1, 0);
			break;
		case "Up":
			if (transDirection.x == 1)
			{
				transportEulerAngles += 90f;
			}
			if (transDirection.x == -1)
			{
				transportEulerAngles -= 90f;
			}
			transDirection = new Vector2Int(0, 1);
			break;
		case "Down":
			if (transDirection.x == 1)
			{
				transportEulerAngles -= 90f;
			}
			if (transDirection.x == -1)
			{
				transportEulerAngles += 90f;
			}
			transDirection = new Vector2Int(0, -1);
			break;
		}
		// Wraps at a full turn: the counterclockwise turns Up, Left, Down, Right from heading +x
		// give 90, 180, 270 and 360, which is reset to 0.
		if (transportEulerAngles >= 360f || transportEulerAngles <= -360f)
		{
			transportEulerAngles = 0f;
		}
		transform.DORotate(new Vector3(0f, 0f, transportEulerAngles), 0.3f).SetEase(Ease.Linear);
	}

	/// <summary>
	/// Scans from preNode along transDirection for at most as many cells as Roads has children and
	/// returns where the leg stops: the cell before the chest (setting isEndGrid), the last cell
	/// before a missing tile, or the first tile whose sprite name lacks road1. With no stop found
	/// the default (0,0) is returned. For example, heading +x from (2,3) over road1 tiles at (3,3)
	/// and (4,3) and a different tile at (5,3), the result is (5,3).
	/// </summary>
	private Vector2Int GetNextNode()
	{
		Vector2Int result = default(Vector2Int);
		Debug.Log("PreNode : " + preNode);
		if (transDirection.x == 1)
		{
			for (int i = 1; i <= roads.transform.childCount; i++)
			{
				GameObject road = GameObject.Find("road_" + (preNode.x + i) + "_" + preNode.y);
				// The chest check runs before the road lookup so the chest cell is found even when
				// it has no road tile.
				if (preNode.x + i == endNode.x && preNode.y == endNode.y)
				{
					isEndGrid = true;
					result = new Vector2Int(endNode.x - 1, endNode.y);
					break;
				}
				if (road == null)
				{
					result = new Vector2Int(preNode.x + i - 1, preNode.y);
					break;
				}
				if (!road.GetComponent<SpriteRenderer>().sprite.name.Contains("road1"))
				{
					result = new Vector2Int(preNode.x + i, preNode.y);
					break;
				}
			}
		}
		else if (transDirection.x == -1)
		{
			for (int i = 1; i <= roads.transform.childCount; i++)
			{
				GameObject road = GameObject.Find("road_" + (preNode.x - i) + "_" + preNode.y);
				if (preNode.x - i == endNode.x && preNode.y == endNode.y)
				{
					isEndGrid = true;
					result = new Vector2Int(endNode.x + 1, endNode.y);
					break;
				}
				if (road == null)
				{
					result = new Vector2Int(preNode.x - i + 1, preNode.y);
					break;
				}
				if (!road.GetComponent<SpriteRenderer>().sprite.name.Contains("road1"))
				{
					result = new Vector2Int(preNode.x - i, preNode.y);
					break;
				}
			}
		}
		else if (transDirection.y == 1)
		{
			// Up moves toward smaller y in grid names, matching CommandIsSuccessed.
			for (int i = 1; i <= roads.transform.childCount; i++)
			{
				GameObject road = GameObject.Find("road_" + preNode.x + "_" + (preNode.y - i));
				if (preNode.x == endNode.x && preNode.y - i == endNode.y)
				{
					isEndGrid = true;
					result = new Vector2Int(endNode.x, endNode.y + 1);
					break;
				}
				if (road == null)
				{
					result = new Vector2Int(preNode.x, preNode.y - i + 1);
					break;
				}
				if (!road.GetComponent<SpriteRenderer>().sprite.name.Contains("road1"))
				{
					result = new Vector2Int(preNode.x, preNode.y - i);
					break;
				}
			}
		}
		else if (transDirection.y == -1)
		{
			for (int i = 1; i <= roads.transform.childCount; i++)
			{
				GameObject road = GameObject.Find("road_" + preNode.x + "_" + (preNode.y + i));
				if (preNode.x == endNode.x && preNode.y + i == endNode.y)
				{
					isEndGrid = true;
					result = new Vector2Int(endNode.x, endNode.y - 1);
					break;
				}
				if (road == null)
				{
					result = new Vector2Int(preNode.x, preNode.y + i - 1);
					break;
				}
				if (!road.GetComponent<SpriteRenderer>().sprite.name.Contains("road1"))
				{
					result = new Vector2Int(preNode.x, preNode.y + i);
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Accepts a command when the neighbouring cell in its direction has a road tile, or that
	/// neighbour's coordinate on the command's axis equals the chest's, and rejects a reversal of
	/// the current direction. Only one axis of endNode is compared: Right from (4,2) passes when
	/// endNode.x is 5, whatever endNode.y is.
	/// </summary>
	private bool CommandIsSuccessed(string command, Vector2Int roadNode)
	{
		bool result = false;
		switch (command)
		{
		case "Right":
			if (GameObject.Find("road_" + (roadNode.x + 1) + "_" + roadNode.y) != null || roadNode.x + 1 == endNode.x)
			{
				result = true;
				if (transDirection.x == -1)
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			break;
		case "Left":
			if (GameObject.Find("road_" + (roadNode.x - 1) + "_" + roadNode.y) != null || roadNode.x - 1 == endNode.x)
			{
				result = true;
				if (transDirection.x == 1)
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			break;
		case "Up":
			if (GameObject.Find("road_" + roadNode.x + "_" + (roadNode.y - 1)) != null || roadNode.y - 1 == endNode.y)
			{
				result = true;
				if (transDirection.y == -1)
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			break;
		case "Down":
			if (GameObject.Find("road_" + roadNode.x + "_" + (roadNode.y + 1)) != null || roadNode.y + 1 == endNode.y)
			{
				result = true;
				if (transDirection.y == 1)
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Called by SendMessage from the child TransportTrigger with the object entered; the first
	/// matching name test decides the effect.
	/// </summary>
	private void TransportTrigger(GameObject collision)
	{
		if (collision.name.Contains("portal_in"))
		{
			collision.GetComponent<AudioSource>().Play();
			isInPortal = true;
			isFromPortalIn = true;
			// The third name segment pairs portal_in_N with portal_out_N.
			string portalIdx = collision.name.Split('_')[2];
			GameObject portalOut = GameObject.Find("portal_out_" + portalIdx);
			// Killing the current leg tween also drops its OnComplete, so the chain resumes only
			// through the GoNextNode call at the end of this sequence.
			transform.DOKill();
			transform.DOMove(collision.transform.parent.position, Vector3.Distance(transform.position, collision.transform.parent.position) / transportSpeed).SetEase(Ease.Linear).OnComplete(delegate
			{
				// Spins four turns while shrinking to nothing over 1.2 s, then jumps to the exit
				// portal's parent.
				transform.DORotate(new Vector3(0f, 0f, 360f), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(4);
				transform.DOScale(0f, 1.2f).OnComplete(delegate
				{
					transform.position = portalOut.transform.parent.position;
					portalOut.SendMessage("OpenDoor");
					portalOut.GetComponent<AudioSource>().Play();
					// Scaling from 0 to 0 acts as a 0.3 s pause before reappearing.
					transform.DOScale(0f, 0.3f).OnComplete(delegate
					{
						transform.DORotate(new Vector3(0f, 0f, 360f), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(3)
							.OnComplete(delegate
							{
								transform.DORotate(new Vector3(0f, 0f, transportEulerAngles), 0.3f).SetEase(Ease.Linear);
							});
						transform.DOScale(1f, 1.2f).OnComplete(delegate
						{
							isInPortal = false;
							string[] portalOutName = portalOut.transform.parent.name.Split('_');
							// Travel resumes from the exit portal's cell, parsed from its parent's
							// name, in the unchanged direction.
							preNode = new Vector2Int(int.Parse(portalOutName[1]), int.Parse(portalOutName[2]));
							GoNextNode();
						});
					});
				});
			});
		}
		else if (collision.name.Contains("portal_out"))
		{
			// Touching an exit portal without having come through an entrance ends the run;
			// isFromPortalIn covers the arrival at the paired exit.
			if (!isFromPortalIn)
			{
				GameOver();
			}
		}
		else if (collision.name.Contains("switch"))
		{
			collision.GetComponent<AudioSource>().Play();
			collision.transform.GetChild(0).localScale = new Vector3(1f, 1f);
			// The switch's second name segment selects which organ_N to open.
			GameObject.Find("organ_" + collision.name.Split('_')[1]).GetComponent<OrganBehaviour>().OpenOrgan();
		}
		else if (collision.name.Contains("organ"))
		{
			// An organ that has not been opened blocks the road.
			if (!collision.GetComponent<OrganBehaviour>().isOrganOpen)
			{
				GameOver();
			}
		}
		else if (collision.name.Contains("roadblock"))
		{
			GameOver();
		}
	}

	private void TransportTriggerOut(GameObject collision)
	{
		// Leaving the exit after a teleport clears the flag and closes that portal's door.
		if (collision.name.Contains("portal_out") && isFromPortalIn)
		{
			isFromPortalIn = false;
			collision.transform.parent.gameObject.SendMessage("CloseDoor");
		}
	}

	/// <summary>
	/// True when any command-bar slot holds a child whose Image sprite name lacks disabled;
	/// CompleteGame then gives at most two stars.
	/// </summary>
	private bool CommandCountOverSize()
	{
		bool result = false;
		foreach (Transform item in commandBar.transform)
		{
			if (item.childCount > 0 && !item.GetChild(0).GetComponent<Image>().sprite.name.Contains("disabled"))
			{
				result = true;
				break;
			}
		}
		Debug.Log("Is Over : " + result);
		return result;
	}

	public void HasShowTips()
	{
		tipsCount = 1;
	}

	private void CompleteGame()
	{
		transportDB.GetComponent<AudioSource>().Stop();
		mouseDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("happy", -1, false);
		// A shown tip gives 1 star, otherwise a retry or a true CommandCountOverSize gives 2, else
		// 3.
		int star = 0;
		if (tipsCount > 0)
		{
			star = 1;
		}
		else if (retryCount > 0 || CommandCountOverSize())
		{
			star = 2;
		}
		else
		{
			star = 3;
		}
		ProgramGameManager.GetInstance().SaveMapProgress(star);
		GameObject.Find("WinBoard").SendMessage("ShowWinBoard", star);
	}

	private void GameOver()
	{
		transportDB.GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().Play();
		isGameOver = true;
		// Stops the current leg without its completion callback; isGameOver also blocks further
		// GoNextNode calls.
		transform.DOKill();
		transportDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("crash", 1, true);
		mouseDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("crash", 1, false);
		// Scaling to 1 over 3 s serves as the delay before the reset while the crash animation
		// plays.
		transform.DOScale(1f, 3f).OnComplete(delegate
		{
			touchControl.SetActive(false);
			transform.position = originPos;
			transform.eulerAngles = Vector3.zero;
			transportEulerAngles = 0f;
			transportDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait", -1, true);
			mouseDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait", -1, false);
			gameUI.SendMessage("EndRunCommand");
			gameUI.SendMessage("ResetCommand");
			// StartTransport sets transDirection and preNode afresh, so they need no reset here.
			stepCount = 0;
			isGameOver = false;
			isStartGrid = true;
			isEndGrid = false;
			retryCount++;
			GameObject.Find("GameControl").SendMessage("ResetOrgan");
		});
	}
}
