/*
 * Handles mouse input for selecting, placing and retargeting towers on every frame, reading and
 * writing shared state on the GameLogic reference (held item, selected item, retargeting,
 * dragging, money) and static GameManager flags. In retargeting mode, Update moves this object
 * with the pointer and uses CanTarget and GetTarget to set the selected tower's target. Otherwise
 * it handles click selection through GetSelection and clearing, and eases the pointer offset. It
 * then places towers either by hovering and releasing (interfaceLevel 0) or by dragging from a
 * bottom tower bar. CanSpawn and CanTarget probe overlap spheres at marker transforms and switch
 * the good and bad markers, and SpawnNewTower instantiates and charges for the tower.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectSelector : MonoBehaviour
{
	public GameLogic GameLogic;
	public GameGUI GameGUI;
	public Transform placeHolder;
	public Transform selectionGood;
	public Transform selectionBad;
	public Transform newradius;
	public Transform target_bad;
	public Transform target_good;
	/// <summary>
	/// A LayerMask built from -1 has every bit set, so by default raycasts and overlap tests
	/// consider all layers.
	/// </summary>
	public LayerMask lMask = -1;
	public LayerMask canSpawnMask = -1;
	private TowerLogic newItemLogic;
	private TowerLogic itemLogic;
	/// <summary>
	/// Cleared while the pointer is over GUI and set again at the end of Update once guiHover is
	/// empty, so a GUI click does not also select in the world.
	/// </summary>
	private bool canClick = true;
	/// <summary>
	/// Pixel offsets added to the mouse position before projecting this object into the world;
	/// Update eases them between (5, 26) and (10, 64) depending on zoom.
	/// </summary>
	private float mOffX = 5f;
	private float mOffY = 26f;
	private Transform retargetTransform;
	/// <summary>
	/// Scratch values reused across calls instead of being declared locally; hitc is overwritten by
	/// every overlap test.
	/// </summary>
	private RaycastHit hit;
	private Transform myT;
	private TowerLogic tlogic;
	private Transform tw;
	private Vector3 gscreenPoint;
	private Ray gray;
	private RaycastHit ghit;
	private Collider[] hitc;

	// Use this for initialization
	public void Start()
	{
		this.retargetTransform = null;
		// Cached transform, used each frame to move this object under the pointer.
		this.myT = this.transform;
	}

	// Update is called once per frame
	public void Update()
	{
		// Nothing runs while the game is paused, and cursor and marker state stay as they were.
		if (!this.GameLogic.gamePause)
		{
			if (this.GameLogic.retargeting)
			{
				// The system cursor is hidden and this object stands in for it, projected onto the
				// camera's near clip plane at the offset pointer position.
				Screen.showCursor = false;
				this.myT.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x + this.mOffX, Input.mousePosition.y + this.mOffY, Camera.main.nearClipPlane));
				// CanTarget runs before the click test, so the good or bad target marker updates
				// every frame even without a click.
				if (this.CanTarget() == true && Input.GetMouseButtonDown(0))
				{
					this.tlogic = (TowerLogic) this.GameLogic.mySelectedItem.gameObject.GetComponent("TowerLogic");
					this.tlogic._myTarget = this.GetTarget();
					// If GetTarget finds nothing, retargeting stays on so the player can click
					// again.
					if (this.tlogic._myTarget)
					{
						this.GameLogic.retargeting = false;
						this.target_good.gameObject.active = false;
						this.target_bad.gameObject.active = false;
						global::GameLogic.instance.gameVO.playVO("retarget");
					}
				}
				// Cancelling only clears the flag; the target markers are hidden on the next frame
				// by the non-retargeting branch.
				if (Input.GetButtonDown("Clear Selection"))
				{
					this.GameLogic.retargeting = false;
				}
			}
			else if (!this.GameLogic.gamePause && GameManager.firstPlay == false)
			{
				// Hides target markers left active after retargeting has ended.
				if (this.target_good.gameObject.active || this.target_bad.gameObject.active)
				{
					this.target_good.gameObject.active = false;
					this.target_bad.gameObject.active = false;
				}
				if (this.GameLogic.guiHover != (String.Empty))
					this.canClick = false;
				// With no item held, the cursor is restored and placement markers hidden once, and
				// a left click selects whatever GetSelection returns, which may be null.
				if (!(bool) this.GameLogic.myNewItem)
				{
					if (!Screen.showCursor)
					{
						Screen.showCursor = true;
						this.selectionGood.gameObject.active = false;
						this.selectionBad.gameObject.active = false;
						this.newradius.gameObject.active = false;
					}
					if (Input.GetMouseButtonDown(0) && this.canClick == true && this.GameLogic.guiHover == (String.Empty))
					{
						this.GameLogic.mySelectedItem = this.GetSelection(Input.mousePosition.x, Input.mousePosition.y);
					}
				}
				if (Input.GetButtonDown("Clear Selection"))
				{
					// Clear Selection drops both the held item and the selection, and re-enables
					// clicking.
					if ((this.GameLogic.myNewItem != null) || ((bool) this.GameLogic.mySelectedItem))
					{
						this.GameLogic.myNewItem = null;
						this.GameLogic.mySelectedItem = null;
						this.newItemLogic = null;
						this.canClick = true;
					}
				}
				// The offsets are eased toward their targets; upScale rounds to hundredths, so
				// easing stops once within 0.005, e.g. mOffX 9.996 rounds to 10 and is left alone.
				if (this.GameLogic.amZooming)
				{
					if (this.upScale(this.mOffX) != 10)
						this.mOffX = Mathf.Lerp(this.mOffX, 10, Time.deltaTime * 10);
					if (this.upScale(this.mOffY) != 64)
						this.mOffY = Mathf.Lerp(this.mOffY, 64, Time.deltaTime * 3);
				}
				else
				{
					if (this.upScale(this.mOffX) != 5)
						this.mOffX = Mathf.Lerp(this.mOffX, 5, Time.deltaTime * 10);
					if (this.upScale(this.mOffY) != 26)
						this.mOffY = Mathf.Lerp(this.mOffY, 26, Time.deltaTime * 7);
				}
				// Mode 0: a chosen item follows the pointer until it is placed on mouse release;
				// any other level uses the drag bar below.
				if (GameManager.interfaceLevel == 0)
				{
					// newItemLogic is cached once per new item and re-read whenever it is not the
					// held item's, so a new purchase re-reads its TowerLogic.
					if ((bool) this.GameLogic.myNewItem && ((bool) this.newItemLogic == false || this.newItemLogic.transform != this.GameLogic.myNewItem))
					{
						this.newItemLogic = (TowerLogic) this.GameLogic.myNewItem.GetComponent("TowerLogic");
						if (this.newItemLogic._name != "Radar")
						{
							// The radius marker is scaled by the start radius divided by 5.9, e.g.
							// a radius of 11.8 gives scale 2; for Radar the previous scale is
							// kept.
							this.newradius.localScale = new Vector3(this.newItemLogic._startradius / 5.9f, this.newItemLogic._startradius / 5.9f, this.newItemLogic._startradius / 5.9f);
						}
					}
					// Placement runs only while the held item is affordable; otherwise the else
					// branch drops it.
					if ((bool) this.GameLogic.myNewItem && this.newItemLogic._cost <= this.GameLogic.money)
					{
						//--------------------------------------------------------
						// Check Don't Place bit!___________________________________________________________________________________________________________________________________________
						//--------------------------------------------------------
						if ((this.GameLogic.sel == true && Input.mousePosition.y < 128 && Input.mousePosition.x < 138 && Input.mousePosition.x > 10) || (this.GameLogic.sel == true && Input.mousePosition.y < 105 && Input.mousePosition.x < 405) || (this.GameLogic.sel == false && Input.mousePosition.y < 25 && Input.mousePosition.x < 25))
						{
							// The three region tests above cover bottom-left and bottom-right
							// screen areas whose size depends on sel and mini_options; these, a
							// fading sel panel, or any GUI hover all suppress placement by showing
							// the cursor and hiding the markers.
							Screen.showCursor = true;
							this.selectionGood.gameObject.active = false;
							this.selectionBad.gameObject.active = false;
							this.newradius.gameObject.active = false;
						}
						else if ((this.GameGUI.sel_fader > 0) && this.GameLogic.sel == false)
						{
							Screen.showCursor = true;
							this.selectionGood.gameObject.active = false;
							this.selectionBad.gameObject.active = false;
							this.newradius.gameObject.active = false;
						}
						else if ((this.GameLogic.mini_options == true && Input.mousePosition.y < 100 && Input.mousePosition.x > Screen.width - 150) || (this.GameLogic.mini_options == false && Input.mousePosition.y < 20 && Input.mousePosition.x > Screen.width - 20))
						{
							Screen.showCursor = true;
							this.selectionGood.gameObject.active = false;
							this.selectionBad.gameObject.active = false;
							this.newradius.gameObject.active = false;
						}
						//--------------------------------------------------------
						// Check Don't Place bit over >_________________________________________________________________________________________________________________________________________
						//--------------------------------------------------------
						else if (this.GameLogic.guiHover.Length > 0)
						{
							Screen.showCursor = true;
							this.selectionGood.gameObject.active = false;
							this.selectionBad.gameObject.active = false;
							this.newradius.gameObject.active = false;
						}

						else
						{
							var mp = Input.mousePosition;
							// Otherwise this object follows the offset pointer, and a valid
							// release spawns the tower; CanSpawn is evaluated every frame so the
							// markers track validity.
							this.myT.position = Camera.main.ScreenToWorldPoint(new Vector3(mp.x + this.mOffX, mp.y + this.mOffY, Camera.main.nearClipPlane));
							Screen.showCursor = false;
							if (this.CanSpawn() == true && Input.GetMouseButtonUp(0))
								this.SpawnNewTower();

						}
					}
					else if ((bool) this.GameLogic.myNewItem && this.newItemLogic._cost > this.GameLogic.money)
					{
						// A held item that can no longer be afforded is dropped.
						this.GameLogic.myNewItem = null;
						this.newItemLogic = null;
					}
				}
				else
				{
					// Unlike mode 0, the logic is read only while newItemLogic is null, so it is
					// not refreshed when the held item changes while one is still cached.
					if ((bool) this.GameLogic.myNewItem && (bool) this.newItemLogic == false)
					{
						this.newItemLogic = (TowerLogic) this.GameLogic.myNewItem.GetComponent("TowerLogic");
						if (this.newItemLogic._name != "Radar")
						{
							this.newradius.localScale = new Vector3(this.newItemLogic._startradius / 5.9f, this.newItemLogic._startradius / 5.9f, this.newItemLogic._startradius / 5.9f);
						}
					}

					if (this.GameLogic.sel)
					{
						// In game type 2, picking from the bar is blocked once more than five
						// towers exist, so at most six can be built there.
						if (GameManager.gameType == 2 && this.GameLogic.numTowers > 5)
						{
						}
						else if (!this.GameLogic.dragging)
						{
							// The bar is a strip 65 px high with 50 px per tower icon.
							if (Input.GetMouseButtonDown(0) && Input.mousePosition.y < 65 && Input.mousePosition.x < this.GameGUI.towerImages.Length * 50)
							{
								// Truncating toward zero maps the x position to an icon, e.g. x =
								// 130 gives (125 / 50) = 2, and x between 0 and 5 also gives 0.
								int _item = (int) ((Input.mousePosition.x - 5) / 50);
								// Only affordable towers can be picked up; picking one starts the
								// drag and hides the cursor.
								if (this.GameGUI.towerPrices[_item] <= this.GameLogic.money)
								{
									this.GameGUI.playSound("click");
									this.GameLogic.myNewItem = this.GameGUI.towerObjects[_item];
									this.GameLogic.dragging = true;
									Screen.showCursor = false;
								}
							}
						}
						else
						{
							this.myT.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x + this.mOffX, Input.mousePosition.y + this.mOffY, Camera.main.nearClipPlane));
							// Spawning needs a valid spot, the dragged flag on GameLogic and a
							// mouse release; a successful drop ends the drag and clears the held
							// item.
							if (this.CanSpawn() == true && this.GameLogic.dragged == true)
							{
								if (Input.GetMouseButtonUp(0))
								{
									this.SpawnNewTower();
									this.GameLogic.dragging = false;
									Screen.showCursor = true;
									this.selectionGood.gameObject.active = false;
									this.selectionBad.gameObject.active = false;
									this.newradius.gameObject.active = false;
									this.GameLogic.myNewItem = null;
									this.newItemLogic = null;
								}
							}
							else if (Input.GetMouseButtonUp(0))
							{
								// Releasing over an invalid spot cancels the drag without spawning
								// and clears the held item.
								this.GameLogic.dragging = false;
								Screen.showCursor = true;
								this.selectionGood.gameObject.active = false;
								this.selectionBad.gameObject.active = false;
								this.newradius.gameObject.active = false;
								this.GameLogic.myNewItem = null;
								this.newItemLogic = null;
							}
						}
					}
				}

				// Clicking is allowed again once the pointer has left the GUI.
				if (this.GameLogic.guiHover == string.Empty)
					this.canClick = true;
			}
		}
	}

	/// <summary>
	/// Returns whether the held tower may be placed at the marker, and shows the good or bad marker
	/// accordingly.
	/// </summary>
	public bool CanSpawn()
	{
		var spawnMousePosition = Input.mousePosition;
		// Within 5 px of any screen edge, placement is refused outright without a physics test.
		if (spawnMousePosition.x < 5 || spawnMousePosition.y < 5 || spawnMousePosition.x > Screen.width - 5 || spawnMousePosition.y > Screen.height - 5)
		{
			this.selectionGood.gameObject.active = false;
			this.selectionBad.gameObject.active = true;
			this.newradius.gameObject.active = false;
			return false;
		}
		var canPlace = true;
		var groundColliderFound = false;
		var goodPosition = this.selectionGood.position;
		goodPosition.y = 0.1f;
		this.selectionGood.position = goodPosition;
		// The bad marker and radius marker are moved to the good marker's position, flattened to
		// height 0.1.
		this.selectionBad.position = this.newradius.position = this.selectionGood.position;
		// Placement needs at least one collider tagged "ground" in the 1.7 radius sphere and no
		// other collider on canSpawnMask; an empty result leaves groundColliderFound false, so it
		// fails.
		this.hitc = Physics.OverlapSphere(this.selectionGood.position, 1.7f, this.canSpawnMask);
		if (this.hitc.Length > 0)
			for (int i = 0, cnt = this.hitc.Length; i < cnt; i++)
			{
				if (this.hitc[i].CompareTag("ground"))
				{
					groundColliderFound = true;
				}
				else
				{
					canPlace = false;
				}
			}
		if (canPlace && groundColliderFound)
		{
			this.selectionGood.gameObject.active = true;
			this.selectionBad.gameObject.active = false;
			this.newradius.gameObject.active = true;
			return true;
		}
		else
		{
			this.selectionGood.gameObject.active = false;
			this.selectionBad.gameObject.active = true;
			this.newradius.gameObject.active = false;
			return false;
		}
	}

	/// <summary>
	/// Returns false when nothing is selected. Otherwise it needs ground under the marker plus a
	/// valid target within the selected tower's _radius + 1, e.g. with radius 10, an enemy 10.8
	/// away counts and one 11.5 away does not.
	/// </summary>
	public bool CanTarget()
	{
		if ((bool) this.GameLogic.mySelectedItem)
		{
			var canTarget = false;
			var groundFound = false;
			TowerLogic tlo = null;
			var targetPosition = this.target_good.position;
			targetPosition.y = 0.1f;
			this.target_good.position = targetPosition;
			this.target_bad.position = this.target_good.position;
			this.hitc = Physics.OverlapSphere(this.target_good.position, 1.7f);
			if (this.hitc.Length > 0)
			{
				for (int i = 0, cnt = this.hitc.Length; i < cnt; i++)
				{
					if (this.hitc[i].CompareTag("ground"))
						groundFound = true;
					if (this.hitc[i].CompareTag("enemy") || this.hitc[i].CompareTag("powerup"))
					{
						// Towers whose name contains "Tower_Gunn" cannot target powerups.
						if ((this.hitc[i].CompareTag("powerup")) && (this.GameLogic.mySelectedItem.name.IndexOf("Tower_Gunn") > -1))
						{
							continue;
						}
						tlo = (TowerLogic) this.GameLogic.mySelectedItem.gameObject.GetComponent("TowerLogic");
						if (Vector3.Distance(this.hitc[i].transform.position, this.GameLogic.mySelectedItem.position) <= tlo._radius + 1)
							canTarget = true;
					}
				}
			}
			// Towers whose name contains "Tower_Miss" also probe at height 11 for colliders tagged
			// "bomber", using the same range rule.
			if (this.GameLogic.mySelectedItem.name.IndexOf("Tower_Miss") > -1)
			{
				targetPosition = this.target_good.position;
				targetPosition.y = 11;
				this.target_good.position = targetPosition;
				this.target_bad.position = this.target_good.position;
				this.hitc = Physics.OverlapSphere(this.target_good.position, 1.7f);
				if (this.hitc.Length > 0)
				{
					for (int i = 0, cnt = this.hitc.Length; i < cnt; i++)
					{
						if (this.hitc[i].CompareTag("ground"))
							groundFound = true;
						if (this.hitc[i].CompareTag("bomber"))
						{
							tlo = (TowerLogic) this.GameLogic.mySelectedItem.gameObject.GetComponent("TowerLogic");
							if (Vector3.Distance(this.hitc[i].transform.position, this.GameLogic.mySelectedItem.position) <= tlo._radius + 1)
								canTarget = true;
						}
					}
				}
			}
			// The markers are put back to height 0.1 after the high probe so they are drawn on the
			// ground.
			targetPosition = this.target_good.position;
			targetPosition.y = 0.1f;
			this.target_good.position = targetPosition;
			this.target_bad.position = this.target_good.position;
			if (canTarget && groundFound)
			{
				this.target_good.gameObject.active = true;
				this.target_bad.gameObject.active = false;
				return true;
			}
			else
			{
				this.target_good.gameObject.active = false;
				this.target_bad.gameObject.active = true;
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Requires no GUI hover and a downward ray from this object that hits something whose name
	/// contains "Ground"; the tower is created at the hit point.
	/// </summary>
	public void SpawnNewTower()
	{
		if (this.GameLogic.guiHover == string.Empty)
			if (Physics.Raycast(this.myT.position, Vector3.down, out this.hit))
				if (this.hit.transform.name.IndexOf("Ground") > -1)
				{
					this.GameGUI.playSound("place");
					this.tw = (Transform) Instantiate(this.GameLogic.myNewItem, this.hit.point, Quaternion.identity);
					this.tw.name = this.GameLogic.myNewItem.name;
					this.itemLogic = (TowerLogic) this.tw.gameObject.GetComponent("TowerLogic");
					// Money is not charged in game type 5, but spent and the tower counters still
					// grow.
					if (GameManager.gameType != 5)//unlimited!
						this.GameLogic.money -= this.itemLogic._cost;
					this.GameLogic.spent += this.itemLogic._cost;
					this.GameLogic.numTowers++;
					this.GameLogic.numTowersAll++;
					this.GameLogic.numTowersD += this.itemLogic._cost;
					// The new tower's value starts at its cost.
					this.itemLogic._value = this.itemLogic._cost;
					// If the remaining money cannot buy another of the same tower, the held item
					// is dropped.
					if (this.GameLogic.money < this.itemLogic._cost)
					{
						this.GameLogic.myNewItem = null;
						this.newItemLogic = null;
					}
					var towerItem = new tower();
					towerItem.tLogic = this.itemLogic;
					global::GameLogic.towerList.Add(towerItem);
					towerItem = null;
					this.itemLogic = null;
					this.tw = null;
					// Rebuilds the shared tws array from all objects tagged "tower" and
					// "map_element", so it includes the new tower.
					global::GameLogic.tws = (GameObject[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(GameObject), GameObject.FindGameObjectsWithTag("tower"), GameObject.FindGameObjectsWithTag("map_element"));
				}
	}

	public void SpawnNewTowerDropship(Transform tw)
	{

	}

	/// <summary>
	/// Raycasts from the screen point using lMask; a hit returns that transform, except a hit on
	/// the current selection or on anything named with "Ground", which returns null and so
	/// deselects in Update.
	/// </summary>
	public Transform GetSelection(float x, float y)
	{
		this.gscreenPoint = new Vector3(x, y, 0.0f);
		this.gray = Camera.main.ScreenPointToRay(this.gscreenPoint);
		if (Physics.Raycast(this.gray.origin, this.gray.direction, out this.ghit, Mathf.Infinity, this.lMask))
			if ((this.ghit.transform != this.GameLogic.mySelectedItem) && (this.ghit.transform.name.IndexOf("Ground") == -1))
			{
				if (this.ghit.transform.CompareTag("tower"))
					this.GameGUI.playSound("change");
				else
					this.GameGUI.playSound("click");
				return this.ghit.transform;
			}
			else
				return null;
		else
			if (this.GameLogic.guiHover == string.Empty)
			{
				this.GameGUI.playSound("click");
				return null;
			}
			else
			{
				this.GameGUI.playSound("click");
				return this.GameLogic.mySelectedItem;
			}
	}

	/// <summary>
	/// Returns the enemy or powerup nearest the target marker that passes the same filters as
	/// CanTarget; tdis starts at 999 so the first candidate always wins the first comparison.
	/// </summary>
	public Transform GetTarget()
	{
		float tdis = 999;
		Transform ntarg = null;
		float cdis = 0f;
		Vector3 loc = Vector3.zero;
		this.hitc = Physics.OverlapSphere(this.target_good.position, 1.7f);
		if (this.hitc.Length > 0)
		{
			for (int i = 0, cnt = this.hitc.Length; i < cnt; i++)
			{
				if (this.hitc[i].CompareTag("enemy") || this.hitc[i].CompareTag("powerup"))
				{
					// As in CanTarget: no powerup for Tower_Gunn, and only within the tower's radius plus 1.
					if ((this.hitc[i].CompareTag("powerup") && this.GameLogic.mySelectedItem.name.IndexOf("Tower_Gunn") > -1) || Vector3.Distance(this.hitc[i].transform.position, this.GameLogic.mySelectedItem.position) > ((TowerLogic) this.GameLogic.mySelectedItem.gameObject.GetComponent("TowerLogic"))._radius + 1)
						continue;
					cdis = Vector3.Distance(this.hitc[i].transform.position, this.target_good.position);
					if (cdis < tdis)
					{
						ntarg = this.hitc[i].transform;
						tdis = cdis;
					}
				}
			}
			if ((bool) ntarg)
				return ntarg;
			// With no ground-level candidate, a Tower_Miss tower falls back to the first collider
			// at height 11, and only if that one is tagged "bomber".
			if (this.GameLogic.mySelectedItem.name.IndexOf("Tower_Miss") > -1)
			{
				loc = this.target_good.position;
				loc.y = 11;
				this.hitc = Physics.OverlapSphere(loc, 1.7f);
				if (this.hitc.Length > 0)
					if (this.hitc[0].CompareTag("bomber"))
						return this.hitc[0].transform;
			}
		}
		return null;
	}

	public float upScale(float val)
	{
		// Rounds to two decimals, e.g. 25.996 becomes 26 and 25.994 becomes 25.99.
		return Mathf.Round(val * 100) / 100;
	}
}
