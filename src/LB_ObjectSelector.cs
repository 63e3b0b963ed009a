/// <summary>
/// Turns mouse and keyboard input into level-editing actions: moving a grid-snapped cursor, picking
/// and dragging placed objects and path waypoints, and spawning new ones. Each frame, Update reads
/// the shared editor state on the LevelBuilderLogic component found in Start. It then either edits
/// the current selection or previews and places the item in GameLogic.myNewItem. CanSpawn and
/// checkIntersecting test a spot against nearby colliders and against the waypoint path, and toggle
/// the good, bad and temporary-waypoint markers as a side effect. Waypoint edits rewrite
/// GameLogic.wayPoints and then rebuild the path with killWP followed by drawWP; element edits
/// write back to GameLogic.mapElements.
/// </summary>
[System.Serializable]
public class LB_ObjectSelector : UnityEngine.MonoBehaviour
{
    public LevelBuilderLogic GameLogic;
    public UnityEngine.Transform selectionGood;
    public UnityEngine.Transform selectionBad;
    public UnityEngine.Transform newradius;
    public UnityEngine.Transform tempWP;
    /// <summary>
    /// Physics layers tested by the path linecasts in checkIntersecting; -1 selects every layer.
    /// </summary>
    public UnityEngine.LayerMask intersectMark = -1;
    
    /// <summary>
    /// Cleared for the rest of a frame while the pointer is over editor GUI (guiHover non-empty),
    /// so GUI clicks don't also edit the level; reset at the end of Update.
    /// </summary>
    private bool canClick = true;
    
    /// <summary>
    /// Screen-pixel offsets added to the mouse position before it is snapped to the grid.
    /// </summary>
    private float mOffX = 5f;
    
    private float mOffY = 26f;
    /// <summary>
    /// Snap step, used both for screen pixels and for world x/z.
    /// </summary>
    public float grid = 5f;
    
    public void Start()
    {
        // Requires a scene object named "_LevelBuilderLogic"; every other method reads GameLogic,
        // so this lookup must succeed first.
        GameLogic = ((LevelBuilderLogic) UnityEngine.GameObject.Find("_LevelBuilderLogic").GetComponent("LevelBuilderLogic"));
        selectionGood.gameObject.active = false;
        selectionBad.gameObject.active = false;
        newradius.gameObject.active = false;
        tempWP.gameObject.active = false;
    }
    
    public void Update()
    {
        // Nothing is edited while help is open or the GUI is hidden.
        if (!GameLogic.help && GameLogic.showGUI)
        {
            // Holding Space switches placement to the waypoint item; releasing it drops placement
            // mode and the selection.
            if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Space) && GameLogic.myNewItem != GameLogic.wpoint)
            {
                GameLogic.myNewItem = GameLogic.wpoint;
                GameLogic.helpTextMessage = "Left Click to place a new Way Point;";
            }
            else
            {
                if (!UnityEngine.Input.GetKey(UnityEngine.KeyCode.Space) && GameLogic.myNewItem == GameLogic.wpoint)
                {
                    GameLogic.myNewItem = null;
                    GameLogic.mySelectedItem = null;
                    canClick = true;
                    GameLogic.helpTextMessage = string.Empty;
                }
            }
            // Snaps the mouse to the pixel grid and puts the selector at that point on the near
            // clip plane, e.g. mouse x 103 becomes round(108/5)*5 = 110 and y 50 becomes
            // round(76/5)*5 = 75.
            this.transform.position = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Mathf.Round((UnityEngine.Input.mousePosition.x + mOffX) / grid) * grid, UnityEngine.Mathf.Round((UnityEngine.Input.mousePosition.y + mOffY) / grid) * grid, UnityEngine.Camera.main.nearClipPlane));
            if (GameLogic.guiHover != string.Empty)
            {
                canClick = false;
            }
            // Selection mode: no item is being placed, so the markers are hidden and clicks pick,
            // drag, rotate or delete existing objects.
            if (!GameLogic.myNewItem)
            {
                UnityEngine.Screen.showCursor = true;
                selectionGood.gameObject.active = false;
                selectionBad.gameObject.active = false;
                newradius.gameObject.active = false;
                tempWP.gameObject.active = false;
                if (UnityEngine.Input.GetMouseButtonDown(0) && canClick && !GameLogic.mySelectedItem)
                {
                    // Nothing was hit, so the click is tested against the path. If it lands on a
                    // segment, a waypoint is inserted between that segment's ends.
                    GameLogic.mySelectedItem = GetSelection(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y);
                    if (!GameLogic.mySelectedItem)
                    {
                        tempWP.gameObject.active = true;
                        UnityEngine.Vector3 tempPosition = tempWP.position;
                        tempPosition.y = 1f;
                        tempWP.position = tempPosition;
                        int segment = checkIntersecting();
                        if (segment > -1)
                        {
                            UnityEngine.Vector3 newPoint = this.transform.position;
                            newPoint.y = 1f;
                            // Segment index i joins wayPoints[i] and wayPoints[i+1], so inserting
                            // at i+1 splits it, e.g. segment 2 puts the new point at index 3.
                            GameLogic.wayPoints.Insert(segment + 1, newPoint);
                            GameLogic.killWP();
                            GameLogic.drawWP();
                        }
                    }
                }
                else
                {
                    if (UnityEngine.Input.GetMouseButton(0) && canClick && GameLogic.mySelectedItem)
                    {
                        // Waypoints and map elements are told apart only by whether the object
                        // name contains "WayPoint".
                        if (GameLogic.mySelectedItem.name.IndexOf("WayPoint") > -1)
                        {
                            GameLogic.helpTextMessage = "Drag this WayPoint around and release Button to place.";
                        }
                        else
                        {
                            GameLogic.helpTextMessage = "Move this object or press R to rotate, DEL to remove.";
                        }
                        if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.R) && GameLogic.mySelectedItem.name.IndexOf("WayPoint") == -1)
                        {
                            // mapElement.myNum is 1-based, so the matching record in mapElements
                            // sits at myNum - 1.
                            mapElement element = ((mapElement) GameLogic.mySelectedItem.GetComponent("mapElement"));
                            int elementNum = element.myNum;
                            UnityEngine.Vector3 angles = GameLogic.mySelectedItem.transform.localEulerAngles;
                            // Each R release turns the object 45 degrees about y, e.g. 90 becomes
                            // 135. The record is read, changed and written back so the list holds
                            // the new rotation.
                            angles.y = angles.y + 45;
                            GameLogic.mySelectedItem.transform.localEulerAngles = angles;
                            mapItem item = ((mapItem) GameLogic.mapElements[elementNum - 1]);
                            item.mRotation = (int) GameLogic.mySelectedItem.transform.localEulerAngles.y;
                            GameLogic.mapElements[elementNum - 1] = item;
                            // Returning skips the move step for this frame.
                            return;
                        }
                        if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Backspace) || UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Delete))
                        {
                            if (GameLogic.mySelectedItem.name.IndexOf("WayPoint") > -1)
                            {
                                Waypoint removedWaypoint = ((Waypoint) GameLogic.mySelectedItem.GetComponent("Waypoint"));
                                GameLogic.wayPoints.RemoveAt(removedWaypoint.myNum - 1);
                                GameLogic.killWP();
                                GameLogic.drawWP();
                                return;
                            }
                            // After removing the record, every element numbered above it is
                            // shifted down by one so myNum - 1 keeps matching its list index.
                            mapElement removedElement = ((mapElement) GameLogic.mySelectedItem.GetComponent("mapElement"));
                            int removedNum = removedElement.myNum;
                            GameLogic.mapElements.RemoveAt(removedNum - 1);
                            UnityEngine.Object.Destroy(GameLogic.mySelectedItem.gameObject);
                            UnityEngine.GameObject[] elementObjects = UnityEngine.GameObject.FindGameObjectsWithTag("map_element");
                            foreach (UnityEngine.GameObject elementObject in elementObjects)
                            {
                                mapElement other = ((mapElement) elementObject.GetComponent("mapElement"));
                                if (other.myNum > removedNum)
                                {
                                    other.myNum = other.myNum - 1;
                                }
                            }
                        }
                        // While dragging, the object follows the cursor only where CanSpawn
                        // accepts the spot. Otherwise it stays where it was and the bad marker
                        // shows.
                        if (CanSpawn(UnityEngine.Mathf.Round(UnityEngine.Input.mousePosition.x / grid) * grid, UnityEngine.Mathf.Round(UnityEngine.Input.mousePosition.y / grid) * grid))
                        {
                            UnityEngine.Vector3 snapped = this.transform.position;
                            snapped.x = UnityEngine.Mathf.Round(snapped.x / grid) * grid;
                            snapped.z = UnityEngine.Mathf.Round(snapped.z / grid) * grid;
                            UnityEngine.Vector3 itemPosition = GameLogic.mySelectedItem.position;
                            itemPosition.x = snapped.x;
                            itemPosition.z = snapped.z;
                            GameLogic.mySelectedItem.position = itemPosition;
                            if (GameLogic.mySelectedItem.name.IndexOf("WayPoint") > -1)
                            {
                                UnityEngine.Vector3 waypointPosition = GameLogic.mySelectedItem.position;
                                // Waypoints sit at height 1 and their stored path point is updated
                                // live, while other objects are kept on the ground at height 0.
                                waypointPosition.y = 1f;
                                GameLogic.mySelectedItem.position = waypointPosition;
                                Waypoint movedWaypoint = ((Waypoint) GameLogic.mySelectedItem.GetComponent("Waypoint"));
                                GameLogic.wayPoints[movedWaypoint.myNum - 1] = GameLogic.mySelectedItem.position;
                            }
                            else
                            {
                                UnityEngine.Vector3 groundPosition = GameLogic.mySelectedItem.position;
                                groundPosition.y = 0f;
                                GameLogic.mySelectedItem.position = groundPosition;
                            }
                        }
                    }
                }
                // On release the final position is committed. Waypoints rebuild the path; elements
                // store it in their record and are deselected.
                if (UnityEngine.Input.GetMouseButtonUp(0) && canClick && GameLogic.mySelectedItem)
                {
                    if (GameLogic.mySelectedItem.name.IndexOf("WayPoint") > -1)
                    {
                        Waypoint releasedWaypoint = ((Waypoint) GameLogic.mySelectedItem.GetComponent("Waypoint"));
                        int waypointNum = releasedWaypoint.myNum;
                        GameLogic.wayPoints[waypointNum - 1] = GameLogic.mySelectedItem.position;
                        GameLogic.killWP();
                        GameLogic.drawWP();
                    }
                    else
                    {
                        mapElement releasedElement = ((mapElement) GameLogic.mySelectedItem.GetComponent("mapElement"));
                        mapItem releasedItem = ((mapItem) GameLogic.mapElements[releasedElement.myNum - 1]);
                        releasedItem.mPosition = GameLogic.mySelectedItem.position;
                        GameLogic.mapElements[releasedElement.myNum - 1] = releasedItem;
                        releasedElement.mySelectionGood.gameObject.active = false;
                        GameLogic.mySelectedItem = null;
                    }
                    GameLogic.helpTextMessage = string.Empty;
                }
            }
            else
            {
                if (GameLogic.wpoint && canClick)
                {
                    // Screen y at or below 80 pixels is treated as off the build area: the cursor
                    // is shown again and every preview marker is hidden.
                    if (UnityEngine.Input.mousePosition.y > 80)
                    {
                        UnityEngine.Screen.showCursor = false;
                        UnityEngine.Vector3 snapped = this.transform.position;
                        snapped.x = UnityEngine.Mathf.Round(snapped.x / grid) * grid;
                        snapped.z = UnityEngine.Mathf.Round(snapped.z / grid) * grid;
                        this.transform.position = snapped;
                        if (CanSpawn(snapped.x, snapped.z))
                        {
                            // Waypoints are placed on button release and other items on button
                            // press.
                            if (GameLogic.myNewItem.name == "WayPoint")
                            {
                                if (UnityEngine.Input.GetMouseButtonUp(0))
                                {
                                    SpawnNewWP(snapped.x, snapped.z);
                                    GameLogic.drawWP();
                                }
                            }
                            else
                            {
                                if (UnityEngine.Input.GetMouseButtonDown(0))
                                {
                                    SpawnNewItem(snapped.x, snapped.z);
                                }
                            }
                        }
                    }
                    else
                    {
                        UnityEngine.Screen.showCursor = true;
                        selectionGood.gameObject.active = false;
                        selectionBad.gameObject.active = false;
                        newradius.gameObject.active = false;
                        tempWP.gameObject.active = false;
                    }
                }
            }
            if (GameLogic.guiHover == string.Empty)
            {
                canClick = true;
            }
        }
    }
    
    /// <summary>
    /// The x and y arguments are not read; the test uses the position of selectionGood. The spot
    /// passes only if the sphere touches something tagged "ground", holds no other collider except
    /// the current selection, and no path segment runs through it. The good or bad marker is shown
    /// to match the result.
    /// </summary>
    public bool CanSpawn(float x, float y)
    {
        bool isFree = true;
        bool onGround = false;
        int intersection = 0;
        UnityEngine.Vector3 markerPosition = selectionGood.position;
        markerPosition.y = 0.1f;
        selectionGood.position = markerPosition;
        // All markers are moved to the same spot so whichever one is shown lines up with the
        // tested position.
        selectionBad.position = newradius.position = tempWP.position = selectionGood.position;
        float radius = 1.9f;
        UnityEngine.Collider[] hits = UnityEngine.Physics.OverlapSphere(selectionGood.position, radius);
        if (hits.Length > 0)
        {
            foreach (UnityEngine.Collider hit in hits)
            {
                if (hit.transform.gameObject.tag == "ground")
                {
                    onGround = true;
                }
                if (hit.transform.gameObject.tag != "ground" && hit.transform != GameLogic.mySelectedItem)
                {
                    isFree = false;
                }
            }
        }
        if (isFree)
        {
            // The temporary waypoint is enlarged to 6 while the path is linecast so segments
            // passing near the spot are caught, then shrunk back to 2.
            tempWP.localScale = new UnityEngine.Vector3(6f, 6f, 6f);
            tempWP.gameObject.active = true;
            intersection = checkIntersecting();
            tempWP.gameObject.active = false;
            tempWP.localScale = new UnityEngine.Vector3(2f, 2f, 2f);
        }
        // intersection starts at 0, so a spot that is not free also fails here without the path
        // test running.
        if (isFree && onGround && intersection < 0)
        {
            selectionGood.gameObject.active = true;
            selectionBad.gameObject.active = false;
            return true;
        }
        else
        {
            selectionGood.gameObject.active = false;
            selectionBad.gameObject.active = true;
            return false;
        }
    }
    
    /// <summary>
    /// Places a waypoint only if the ray straight down from the selector hits an object whose name
    /// contains "Ground"; the hit point becomes the waypoint position.
    /// </summary>
    public void SpawnNewWP(float x, float y)
    {
        UnityEngine.RaycastHit hit;
        if (UnityEngine.Physics.Raycast(this.transform.position, UnityEngine.Vector3.down, out hit) && hit.transform.name.IndexOf("Ground") > -1)
        {
            GameLogic.SpawnWP(hit.point);
        }
    }
    
    /// <summary>
    /// Spawns a copy of the pending item where the downward ray meets a "Ground" object, and
    /// records it in mapElements with rotation 0.
    /// </summary>
    public void SpawnNewItem(float x, float y)
    {
        UnityEngine.RaycastHit hit;
        if (UnityEngine.Physics.Raycast(this.transform.position, UnityEngine.Vector3.down, out hit))
        {
            if (hit.transform.name.IndexOf("Ground") > -1)
            {
                mapItem item = new mapItem();
                item.mPosition = hit.point;
                item.mRotation = 0;
                item.mItemName = GameLogic.myNewItem.name;
                GameLogic.mapElements.Add(item);
                UnityEngine.Transform spawned = ((UnityEngine.Transform) UnityEngine.Object.Instantiate(GameLogic.myNewItem, hit.point, UnityEngine.Quaternion.identity));
                mapElement element = ((mapElement) spawned.gameObject.GetComponent("mapElement"));
                // The record is added before numbering, so myNum equals the new Count and myNum -
                // 1 indexes the record, e.g. a third element gets myNum 3 at index 2.
                element.myNum = GameLogic.mapElements.Count;
            }
        }
    }
    
    /// <summary>
    /// Casts a ray from the main camera through the given screen point. It returns the hit
    /// transform unless that is the current selection or an object whose name contains "Ground";
    /// otherwise it returns null.
    /// </summary>
    public UnityEngine.Transform GetSelection(float x, float y)
    {
        UnityEngine.Vector3 screenPoint = new UnityEngine.Vector3(x, y, 0f);
        UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(screenPoint);
        UnityEngine.RaycastHit hit;
        if (UnityEngine.Physics.Raycast(ray.origin, ray.direction, out hit) && (hit.transform != GameLogic.mySelectedItem && hit.transform.name.IndexOf("Ground") == -1))
        {
            return hit.transform;
        }
        else
        {
            return null;
        }
    }
    
    /// <summary>
    /// Returns the index of the first path segment, from wayPoints[i] to wayPoints[i+1], that the
    /// linecast finds blocked and that passes the distance rules below. A negative result means
    /// none; callers only test the sign.
    /// </summary>
    public int checkIntersecting()
    {
        int result = -1;
        UnityEngine.Vector3 markerPosition = selectionGood.position;
        markerPosition.y = 0.5f;
        selectionGood.position = markerPosition;
        // A path of fewer than two points has no segments, so the loop is skipped.
        for (int index = 0; index < GameLogic.wayPoints.Count - 1; index++)
        {
            if (result < 0)
            {
                UnityEngine.RaycastHit hit;
                UnityEngine.Debug.DrawLine(((UnityEngine.Vector3) GameLogic.wayPoints[index]), ((UnityEngine.Vector3) GameLogic.wayPoints[index + 1]), UnityEngine.Color.red);
                if (UnityEngine.Physics.Linecast(((UnityEngine.Vector3) GameLogic.wayPoints[index]), ((UnityEngine.Vector3) GameLogic.wayPoints[index + 1]), out hit, intersectMark))
                {
                    // When a waypoint is dragged, the two segments touching it are ignored.
                    // Waypoint myNum n is at index n-1, so those are segments n-2 and n-1, i.e.
                    // myNum equal to index+1 or index+2.
                    if (GameLogic.mySelectedItem && GameLogic.mySelectedItem.tag == "waypoint")
                    {
                        Waypoint selectedWaypoint = ((Waypoint) GameLogic.mySelectedItem.GetComponent("Waypoint"));
                        int selectedNum = selectedWaypoint.myNum;
                        if (selectedNum != index + 1 && selectedNum != index + 2)
                        {
                            return index;
                        }
                    }
                    else
                    {
                        // For the last segment, a spot within 10 units of the final waypoint does
                        // not count as crossing it.
                        if (index + 1 == GameLogic.wayPoints.Count - 1)
                        {
                            float distanceToLast = UnityEngine.Vector3.Distance(selectionGood.position, ((UnityEngine.Vector3) GameLogic.wayPoints[GameLogic.wayPoints.Count - 1]));
                            if (distanceToLast < 10)
                            {
                                return -1;
                            }
                            return index;
                        }
                        float distanceToStart = UnityEngine.Vector3.Distance(selectionGood.position, ((UnityEngine.Vector3) GameLogic.wayPoints[index]));
                        float distanceToEnd = UnityEngine.Vector3.Distance(selectionGood.position, ((UnityEngine.Vector3) GameLogic.wayPoints[index + 1]));
                        // Other segments count only when the spot is more than 5 units from both
                        // ends. Hitting near an existing waypoint returns -1 at once, without
                        // testing later segments.
                        if (distanceToStart > 5f && distanceToEnd > 5f)
                        {
                            return index;
                        }
                        return -1;
                    }
                }
            }
        }
        // Reached when no segment qualifies; result is still -1 here, so this returns -2.
        return result - 1;
    }
    
    /// <summary>
    /// Projects point onto the infinite line through lineStart and lineEnd, e.g. start (0,0,0), end
    /// (10,0,0), point (3,0,4) gives (3,0,0). direction is already unit length, so the divisor is
    /// 1.
    /// </summary>
    public UnityEngine.Vector3 NearestPoint(UnityEngine.Vector3 lineStart, UnityEngine.Vector3 lineEnd, UnityEngine.Vector3 point)
    {
        UnityEngine.Vector3 direction = UnityEngine.Vector3.Normalize((lineEnd - lineStart));
        float projection = UnityEngine.Vector3.Dot(point - lineStart, direction) / UnityEngine.Vector3.Dot(direction, direction);
        return (lineStart + (projection * direction));
    }
}
