/*
 * Finds a route between two map positions on a staggered six-neighbour grid using A* search. Node
 * carries a position, the cost of the route found so far (gCost), an estimate of the remaining
 * cost (hCost) and a parent link. findPath and forceFindPath run the same loop: take the open node
 * with the lowest fCost, close it, stop if it is the destination, otherwise score its neighbours
 * and open or update them. The two differ only in where neighbours come from and in their
 * iteration caps. getNeighbours applies the selected unit's movement rules, while getAllNeighbours
 * ignores them. retracePath then follows parent links to build the list written into the caller's
 * path.
 */
using UnityEngine;
using System.Collections.Generic;

/// ==== NODE FOR A-STAR ALGORITHM ====

public class Node{

    /// <summary>
    /// Cost of the route from the start to this node. findPath and forceFindPath overwrite the
    /// value given to the constructor whenever a node is first opened or is reached more cheaply.
    /// </summary>
    public float gCost;
    /// <summary>
    /// Straight-line distance to the destination. It is the heuristic part of fCost and breaks ties
    /// between open nodes with equal fCost.
    /// </summary>
    public float hCost;
    /// <summary>
    /// Tile coordinates. Nodes are matched by this value rather than by reference, because each
    /// neighbour lookup creates new Node objects for tiles already seen.
    /// </summary>
    public Vector2 mapPos;
    /// <summary>
    /// The node this one was reached from. retracePath follows these links back to the start node,
    /// whose parent stays null.
    /// </summary>
    public Node parent;

    /// ==== CONSTRUCTOR ====
    public Node(Vector2 mapPos, float gCost, float hCost)
    {
        this.mapPos = mapPos;
        this.gCost = gCost;
        this.hCost = hCost;
    }

    /// ==== F VALUE RETURN METHOD ====
    public float fCost()
    {
        // Priority used to choose the next node to expand; for example, gCost 2 and hCost 3 give
        // 5.
        return gCost + hCost;
    }

}

/// ==== A-STAR PATHFINDER STATIC CLASS ====
public static class AStarPathFinder
{
    /// <summary>
    /// Expansion cap for findPath. It is checked after each expansion with a strict greater-than,
    /// so up to 101 nodes are expanded before the search gives up.
    /// </summary>
    private static int pathFindThreshold = 100;
    /// <summary>
    /// Expansion cap for forceFindPath, checked the same way, so it allows up to 301 expansions.
    /// </summary>
    private static int pathForceFindThreshold = 300;

    /// ==== CONTAINS NODE METHOD ====
    public static bool contains(ref HashSet<Node> closedSet, Node node)
    {
        // Matches by mapPos instead of using the set's own lookup. Node does not override
        // equality, so a HashSet lookup would only find the very same object, not another node for
        // the same tile.
        foreach(Node n in closedSet)
        {
            if (n.mapPos == node.mapPos)
                return true;
        }
        // Also reached at once for an empty set, so nothing counts as closed before the first
        // expansion.
        return false;
    }

    /// ==== FIND PATH METHOD ====
    public static void findPath(Vector2 src, Vector2 dest, ref List<Vector2> path, int movementRange)
    {
        // ==== INITILIZE START AND END NODES ====
        Node startNode = new Node(src, 0, getDistance(src, dest));
        // Only its mapPos is used, both to test for arrival and as the target for hCost. The route
        // itself is rebuilt from the expanded node that matches this position.
        Node destNode = new Node(dest, getDistance(src, dest), 0);

        // ==== INITIALIZE CLOSED AND OPEN SET ====
        List<Node> openSet = new List<Node>();
        // Holds expanded nodes and also tiles that getNeighbours found blocked. Membership is
        // always tested through contains, by position.
        HashSet<Node> closedSet = new HashSet<Node>();

        // ==== ADD START NODE TO OPEN SET ====
        openSet.Add(startNode);
        // Number of expansions so far, compared with pathFindThreshold at the end of each pass.
        int count = 0;
        // ==== START 'WHILE' UNTIL WE FIND THE GOAL ====
        while (openSet.Count > 0)
        {
            // ==== CREATE TEMP NODE TO HOLD THE CURRENT HIGHEST PRIOR NODE ====
            Node curNode = openSet[0];

            // ==== FIND NODES IN THE OPEN SET WITH THE HIGHEST PRIORITY  ====
            for (int j = 1; j < openSet.Count; j++)
            {
                // IF THE CURRENT OPEN SET NODE'S F COST IS < TEMP NODE'S F COST OR THEY ARE THE SAME
                // AND ITS H COST ARE < CURRENT TEMP NODE'S H
                if (openSet[j].fCost() < curNode.fCost() || openSet[j].fCost() == curNode.fCost()
                    && openSet[j].hCost < curNode.hCost)
                {
                    // Taken when this entry's fCost is lower, or equal with a lower hCost, because
                    // && binds tighter than ||. On a full tie the earlier list entry is kept.
                    // Example: f 6/h 2 beats f 6/h 4, and f 5/h 5 beats both.
                    curNode = openSet[j];
                }
            }

            // ==== REMOVE CURENT NODE FROM OPEN SET AND ADD IT TO CLOSED SET ====
            openSet.Remove(curNode);
            // The node is closed before its neighbours are generated, so getNeighbours, which
            // filters against the closed set, never returns the current tile.
            closedSet.Add(curNode);

            // ==== IF DESTNODE ADD THE PATH FROM THIS NODE ====
            if (curNode.mapPos == destNode.mapPos)
            {
                destNode.parent = curNode;
                // curNode is used rather than destNode because only nodes reached through the
                // search carry a parent chain back to startNode. If src equals dest, startNode
                // matches on the first pass and the path comes back empty.
                path = retracePath(startNode, curNode);
                // This is the only place path is assigned. If the open set empties or the cap is
                // reached first, the caller's list is left as it was passed in.
                break;
            }

            // ==== GET NEIGHBOURS FROM CURNODE AND IF THERE IS NO NEIGHBOUR======//
            // =============THEN CURRENT PATH IS IMPOSSIBLE===================
            List<Node> neighbours = getNeighbours(curNode, ref closedSet, startNode, destNode);

            // Each neighbour arrives with a gCost measured in a straight line from the start. That
            // value is replaced below by the cost along the actual route through curNode.
            foreach(Node neighbour in neighbours)
            {
                // IF THE NODE IS IN CLOSED SET SKIP THIS ITERATION
                if (contains(ref closedSet, neighbour))
                    continue;

                // Tentative cost of reaching the neighbour through curNode, adding the length of
                // the step. For example, curNode gCost 2 plus a diagonal step of about 1.41 gives
                // about 3.41.
                float cost = curNode.gCost + getDistance(curNode, neighbour);

                // Each neighbour is a new Node object, so a tile already in the open set is worked
                // on through its entry there, found by position: openSet.Contains compares
                // references.
                Node n = openSet.Find(o => o.mapPos == neighbour.mapPos) ?? neighbour;
                // A tile already open is updated only when this route is cheaper. A tile not yet
                // open always takes the new cost.
                if(cost < n.gCost || !openSet.Contains(n))
                {
                    n.gCost = cost;
                    n.hCost = getDistance(n, destNode);
                    // Re-pointing the parent of an already open node makes retracePath follow the
                    // cheaper route later.
                    n.parent = curNode;

                    // Stops an existing open entry from being added a second time when only its
                    // cost was lowered.
                    if (!openSet.Contains(n))
                        openSet.Add(n);
                }
            }
            count++;
            // Reaching the cap ends the search with no path. This limits the work done when the
            // destination is unreachable or far away.
            if (count > pathFindThreshold)
                break;
        }
    }

    /// ==== FORCE FIND PATH METHOD ====
    public static void forceFindPath(Vector2 src, Vector2 dest, ref List<Vector2> path)
    {
        // ==== INITILIZE START AND END NODES ====
        Node startNode = new Node(src, 0, getDistance(src, dest));
        Node destNode = new Node(dest, getDistance(src, dest), 0);

        // ==== INITIALIZE CLOSED AND OPEN SET ====
        List<Node> openSet = new List<Node>();
        HashSet<Node> closedSet = new HashSet<Node>();

        // ==== ADD START NODE TO OPEN SET ====
        openSet.Add(startNode);
        // This counter is compared with pathForceFindThreshold, not pathFindThreshold.
        int count = 0;
        // ==== START 'WHILE' UNTIL WE FIND THE GOAL ====
        while (openSet.Count > 0)
        {
            // ==== CREATE TEMP NODE TO HOLD THE CURRENT HIGHEST PRIOR NODE ====
            Node curNode = openSet[0];

            // ==== FIND NODES IN THE OPEN SET WITH THE HIGHEST PRIORITY  ====
            for (int j = 1; j < openSet.Count; j++)
            {
                // IF THE CURRENT OPEN SET NODE'S F COST IS < TEMP NODE'S F COST OR THEY ARE THE SAME
                // AND ITS H COST ARE < CURRENT TEMP NODE'S H
                if (openSet[j].fCost() < curNode.fCost() || openSet[j].fCost() == curNode.fCost()
                    && openSet[j].hCost < curNode.hCost)
                {
                    curNode = openSet[j];
                }
            }

            // ==== REMOVE CURENT NODE FROM OPEN SET AND ADD IT TO CLOSED SET ====
            openSet.Remove(curNode);
            // As in findPath, the node is closed before neighbour generation so it is excluded
            // from its own neighbours.
            closedSet.Add(curNode);

            // ==== IF DESTNODE ADD THE PATH FROM THIS NODE ====
            if (curNode.mapPos == destNode.mapPos)
            {
                destNode.parent = curNode;
                // The parent chain from this expanded node leads back to startNode, so retracePath
                // stops there.
                path = retracePath(startNode, curNode);
                break;
            }

            // ==== GET NEIGHBOURS FROM CURNODE AND IF THERE IS NO NEIGHBOUR======//
            // =============THEN CURRENT PATH IS IMPOSSIBLE===================
            List<Node> neighbours = getAllNeighbours(curNode, ref closedSet, startNode, destNode);

            // Neighbours come from getAllNeighbours, so the route may cross tiles the selected
            // unit could not enter, and no tile is closed for being blocked. Apart from this and
            // the cap, the loop matches findPath.
            foreach (Node neighbour in neighbours)
            {
                // IF THE NODE IS IN CLOSED SET SKIP THIS ITERATION
                if (contains(ref closedSet, neighbour))
                    continue;

                float cost = curNode.gCost + getDistance(curNode, neighbour);

                // Same lookup by position as in findPath, so a tile already queued reuses its open
                // entry.
                Node n = openSet.Find(o => o.mapPos == neighbour.mapPos) ?? neighbour;
                if (cost < n.gCost || !openSet.Contains(n))
                {
                    n.gCost = cost;
                    n.hCost = getDistance(n, destNode);
                    n.parent = curNode;

                    if (!openSet.Contains(n))
                        openSet.Add(n);
                }
            }
            count++;
            // The cap here is pathForceFindThreshold. On reaching it, the search ends with path
            // untouched.
            if (count > pathForceFindThreshold)
                break;
        }
    }

    /// <summary>
    /// Walks parent links from dest back to src, comparing by reference and collecting each
    /// position, then reverses the list so it runs from start to finish. The start position is left
    /// out and the destination included: for a chain start→A→B the result is [A, B]. src must be
    /// the exact object at the root of the chain. Otherwise the walk reaches a null parent and
    /// throws a NullReferenceException.
    /// </summary>
    public static List<Vector2> retracePath(Node src, Node dest)
    {
        List<Vector2> path = new List<Vector2>();
        Node currentNode = dest;

        // Reference comparison, so this stops only at the very start node object, not at another
        // node on the same tile.
        while(currentNode != src)
        {
            path.Add(currentNode.mapPos);
            currentNode = currentNode.parent;
        }
        // Positions were gathered from the destination backwards, so one reverse puts them in
        // walking order.
        path.Reverse();

        return path;
    }

    /// <summary>
    /// Builds up to six neighbours of a staggered grid cell, where the offsets depend on whether
    /// the row is even or odd. Tiles the selected unit cannot enter from any tile are pushed into
    /// the closed set so they are never expanded.
    /// </summary>
    public static List<Node> getNeighbours(Node curNode, ref HashSet<Node> closedSet, Node srcNode, Node destNode)
    {
        // Each candidate tile ends up in one of three states. It is returned if the selected unit
        // may move to it, closed if it is blocked while the current tile has no cover, and
        // otherwise left alone. A tile already closed is never returned.
        Vector2 mapPos = curNode.mapPos;

        // Coordinates are truncated to int for the map lookup. A null current tile counts as
        // having no cover.
        Tile curTile = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y);
        
        bool curTileHasCover = false;
        if (curTile != null)
            curTileHasCover = curTile.hasCover();

        List<Node> neighbours = new List<Node>();

        // Row parity picks the offsets. From even row (3,4) the candidates are (3,5), (2,4),
        // (3,3), (4,3), (4,4), (4,5). From odd row (3,5) they are (2,6), (2,5), (2,4), (3,4),
        // (4,5), (3,6). For a negative odd y the float remainder is -1, so such rows also take the
        // odd branch.
        if (mapPos.y % 2 == 0)
        {
            Tile top = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y + 1);
            // A null tile from GetTileAt is skipped entirely; it is neither returned nor closed.
            if (top != null)
            {
                // getSelectedUnit is read for every candidate, so the result depends on which unit
                // is selected when the search runs.
                if (TileMap.canUnitMoveTo(top, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    // The gCost given here is the straight-line distance from the start, not a
                    // path cost. The search replaces it before the node is opened.
                    Node topNode = new Node(top.getMapPos(), getDistance(srcNode.mapPos, top.getMapPos()), getDistance(top.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topNode))
                        neighbours.Add(topNode);
                }
                else if (!curTileHasCover)
                {
                    // A tile blocked when left from a tile without cover is blocked from any tile,
                    // so it goes into the closed set. One blocked only because the tile left has
                    // cover (cover after cover) may still be entered from another tile.
                    Node topNode = new Node(top.getMapPos(), getDistance(srcNode.mapPos, top.getMapPos()), getDistance(top.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topNode))
                        closedSet.Add(topNode);
                }
            }

            Tile left = TileMap.GetTileAt((int)mapPos.x - 1, (int)mapPos.y);
            if (left != null)
            {
                if (TileMap.canUnitMoveTo(left, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node leftNode = new Node(left.getMapPos(), getDistance(srcNode.mapPos, left.getMapPos()), getDistance(left.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, leftNode))
                        neighbours.Add(leftNode);
                }
                else if (!curTileHasCover)
                {
                    Node leftNode = new Node(left.getMapPos(), getDistance(srcNode.mapPos, left.getMapPos()), getDistance(left.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, leftNode))
                        closedSet.Add(leftNode);
                }
            }

            Tile bottom = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y - 1);
            if (bottom != null)
            {
                if (TileMap.canUnitMoveTo(bottom, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node bottomNode = new Node(bottom.getMapPos(), getDistance(srcNode.mapPos, bottom.getMapPos()), getDistance(bottom.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, bottomNode))
                        neighbours.Add(bottomNode);
                }
                else if (!curTileHasCover)
                {
                    Node bottomNode = new Node(bottom.getMapPos(), getDistance(srcNode.mapPos, bottom.getMapPos()), getDistance(bottom.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, bottomNode))
                        closedSet.Add(bottomNode);
                }
            }

            Tile topRight = TileMap.GetTileAt((int)mapPos.x + 1, (int)mapPos.y - 1);
            if (topRight != null)
            {
                if (TileMap.canUnitMoveTo(topRight, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node topRightNode = new Node(topRight.getMapPos(), getDistance(srcNode.mapPos, topRight.getMapPos()), getDistance(topRight.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topRightNode))
                        neighbours.Add(topRightNode);
                }
                else if (!curTileHasCover)
                {
                    Node topRightNode = new Node(topRight.getMapPos(), getDistance(srcNode.mapPos, topRight.getMapPos()), getDistance(topRight.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topRightNode))
                        closedSet.Add(topRightNode);
                }
            }

            Tile right = TileMap.GetTileAt((int)mapPos.x + 1, (int)mapPos.y);
            if (right != null)
            {
                if (TileMap.canUnitMoveTo(right, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node rightNode = new Node(right.getMapPos(), getDistance(srcNode.mapPos, right.getMapPos()), getDistance(right.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, rightNode))
                        neighbours.Add(rightNode);
                }
                else if (!curTileHasCover)
                {
                    Node rightNode = new Node(right.getMapPos(), getDistance(srcNode.mapPos, right.getMapPos()), getDistance(right.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, rightNode))
                        closedSet.Add(rightNode);
                }
            }

            Tile topLeft = TileMap.GetTileAt((int)mapPos.x + 1, (int)mapPos.y + 1);
            if (topLeft != null)
            {
                if (TileMap.canUnitMoveTo(topLeft, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node topLeftNode = new Node(topLeft.getMapPos(), getDistance(srcNode.mapPos, topLeft.getMapPos()), getDistance(topLeft.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topLeftNode))
                        neighbours.Add(topLeftNode);
                }
                else if (!curTileHasCover)
                {
                    Node topLeftNode = new Node(topLeft.getMapPos(), getDistance(srcNode.mapPos, topLeft.getMapPos()), getDistance(topLeft.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topLeftNode))
                        closedSet.Add(topLeftNode);
                }
            }
        }
        else
        {
            // Odd rows take their three diagonal candidates from column x-1 instead of x+1.
            // Straight up and down stay at column x.
            Tile topRight = TileMap.GetTileAt((int)mapPos.x - 1, (int)mapPos.y + 1);
            if (topRight != null)
            {
                if (TileMap.canUnitMoveTo(topRight, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node topRightNode = new Node(topRight.getMapPos(), getDistance(srcNode.mapPos, topRight.getMapPos()), getDistance(topRight.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topRightNode))
                        neighbours.Add(topRightNode);
                }
                else if (!curTileHasCover)
                {
                    Node topRightNode = new Node(topRight.getMapPos(), getDistance(srcNode.mapPos, topRight.getMapPos()), getDistance(topRight.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topRightNode))
                        closedSet.Add(topRightNode);
                }
            }

            Tile left = TileMap.GetTileAt((int)mapPos.x - 1, (int)mapPos.y);
            if (left != null)
            {
                if (TileMap.canUnitMoveTo(left, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node leftNode = new Node(left.getMapPos(), getDistance(srcNode.mapPos, left.getMapPos()), getDistance(left.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, leftNode))
                        neighbours.Add(leftNode);
                }
                else if (!curTileHasCover)
                {
                    Node leftNode = new Node(left.getMapPos(), getDistance(srcNode.mapPos, left.getMapPos()), getDistance(left.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, leftNode))
                        closedSet.Add(leftNode);
                }
            }

            Tile bottomLeft = TileMap.GetTileAt((int)mapPos.x - 1, (int)mapPos.y - 1);
            if (bottomLeft != null)
            {
                if (TileMap.canUnitMoveTo(bottomLeft, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node bottomLeftNode = new Node(bottomLeft.getMapPos(), getDistance(srcNode.mapPos, bottomLeft.getMapPos()), getDistance(bottomLeft.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, bottomLeftNode))
                        neighbours.Add(bottomLeftNode);
                }
                else if (!curTileHasCover)
                {
                    Node bottomLeftNode = new Node(bottomLeft.getMapPos(), getDistance(srcNode.mapPos, bottomLeft.getMapPos()), getDistance(bottomLeft.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, bottomLeftNode))
                        closedSet.Add(bottomLeftNode);
                }
            }

            Tile bottom = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y - 1);
            if (bottom != null)
            {
                if (TileMap.canUnitMoveTo(bottom, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node bottomNode = new Node(bottom.getMapPos(), getDistance(srcNode.mapPos, bottom.getMapPos()), getDistance(bottom.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, bottomNode))
                        neighbours.Add(bottomNode);
                }
                else if (!curTileHasCover)
                {
                    Node bottomNode = new Node(bottom.getMapPos(), getDistance(srcNode.mapPos, bottom.getMapPos()), getDistance(bottom.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, bottomNode))
                        closedSet.Add(bottomNode);
                }
            }

            Tile right = TileMap.GetTileAt((int)mapPos.x + 1, (int)mapPos.y);
            if (right != null)
            {
                if (TileMap.canUnitMoveTo(right, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node rightNode = new Node(right.getMapPos(), getDistance(srcNode.mapPos, right.getMapPos()), getDistance(right.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, rightNode))
                        neighbours.Add(rightNode);
                }
                else if (!curTileHasCover)
                {
                    Node rightNode = new Node(right.getMapPos(), getDistance(srcNode.mapPos, right.getMapPos()), getDistance(right.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, rightNode))
                        closedSet.Add(rightNode);
                }
            }

            Tile top = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y + 1);
            if (top != null)
            {
                if (TileMap.canUnitMoveTo(top, GameLogic.getSelectedUnit(), curTileHasCover))
                {
                    Node topNode = new Node(top.getMapPos(), getDistance(srcNode.mapPos, top.getMapPos()), getDistance(top.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topNode))
                        neighbours.Add(topNode);
                }
                else if (!curTileHasCover)
                {
                    Node topNode = new Node(top.getMapPos(), getDistance(srcNode.mapPos, top.getMapPos()), getDistance(top.getMapPos(), destNode.mapPos));
                    if (!contains(ref closedSet, topNode))
                        closedSet.Add(topNode);
                }
            }
        }

        // Can be empty when every candidate is missing, blocked or closed. The search then adds
        // nothing to the open set from this node.
        return neighbours;
    }

    public static List<Node> getAllNeighbours(Node curNode, ref HashSet<Node> closedSet, Node srcNode, Node destNode)
    {
        // Produces the same six staggered candidates as getNeighbours but skips the movement
        // check, so no tile is refused or closed here. Only missing tiles and tiles already closed
        // are left out.
        Vector2 mapPos = curNode.mapPos;

        Tile curTile = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y);

        bool curTileHasCover = false;
        if (curTile != null)
            curTileHasCover = curTile.hasCover();

        List<Node> neighbours = new List<Node>();

        if (mapPos.y % 2 == 0)
        {
            Tile top = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y + 1);
            if (top != null)
            {
                // As in getNeighbours, this start-distance gCost is provisional; forceFindPath
                // overwrites it.
                Node topNode = new Node(top.getMapPos(), getDistance(srcNode.mapPos, top.getMapPos()), getDistance(top.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, topNode))
                    neighbours.Add(topNode);
            }

            Tile left = TileMap.GetTileAt((int)mapPos.x - 1, (int)mapPos.y);
            if (left != null)
            {
                Node leftNode = new Node(left.getMapPos(), getDistance(srcNode.mapPos, left.getMapPos()), getDistance(left.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, leftNode))
                    neighbours.Add(leftNode);
            }

            Tile bottom = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y - 1);
            if (bottom != null)
            {
                Node bottomNode = new Node(bottom.getMapPos(), getDistance(srcNode.mapPos, bottom.getMapPos()), getDistance(bottom.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, bottomNode))
                    neighbours.Add(bottomNode);
            }

            Tile topRight = TileMap.GetTileAt((int)mapPos.x + 1, (int)mapPos.y - 1);
            if (topRight != null)
            {
                Node topRightNode = new Node(topRight.getMapPos(), getDistance(srcNode.mapPos, topRight.getMapPos()), getDistance(topRight.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, topRightNode))
                    neighbours.Add(topRightNode);
            }

            Tile right = TileMap.GetTileAt((int)mapPos.x + 1, (int)mapPos.y);
            if (right != null)
            {
                Node rightNode = new Node(right.getMapPos(), getDistance(srcNode.mapPos, right.getMapPos()), getDistance(right.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, rightNode))
                    neighbours.Add(rightNode);
            }

            Tile topLeft = TileMap.GetTileAt((int)mapPos.x + 1, (int)mapPos.y + 1);
            if (topLeft != null)
            {
                Node topLeftNode = new Node(topLeft.getMapPos(), getDistance(srcNode.mapPos, topLeft.getMapPos()), getDistance(topLeft.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, topLeftNode))
                    neighbours.Add(topLeftNode);
            }

        }
        else
        {
            Tile topRight = TileMap.GetTileAt((int)mapPos.x - 1, (int)mapPos.y + 1);
            if (topRight != null)
            {
                Node topRightNode = new Node(topRight.getMapPos(), getDistance(srcNode.mapPos, topRight.getMapPos()), getDistance(topRight.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, topRightNode))
                    neighbours.Add(topRightNode);
               
            }

            Tile left = TileMap.GetTileAt((int)mapPos.x - 1, (int)mapPos.y);
            if (left != null)
            {
                Node leftNode = new Node(left.getMapPos(), getDistance(srcNode.mapPos, left.getMapPos()), getDistance(left.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, leftNode))
                    neighbours.Add(leftNode);
            }

            Tile bottomLeft = TileMap.GetTileAt((int)mapPos.x - 1, (int)mapPos.y - 1);
            if (bottomLeft != null)
            {
                Node bottomLeftNode = new Node(bottomLeft.getMapPos(), getDistance(srcNode.mapPos, bottomLeft.getMapPos()), getDistance(bottomLeft.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, bottomLeftNode))
                    neighbours.Add(bottomLeftNode);
            }

            Tile bottom = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y - 1);
            if (bottom != null)
            {
                Node bottomNode = new Node(bottom.getMapPos(), getDistance(srcNode.mapPos, bottom.getMapPos()), getDistance(bottom.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, bottomNode))
                    neighbours.Add(bottomNode);
            }

            Tile right = TileMap.GetTileAt((int)mapPos.x + 1, (int)mapPos.y);
            if (right != null)
            {
                Node rightNode = new Node(right.getMapPos(), getDistance(srcNode.mapPos, right.getMapPos()), getDistance(right.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, rightNode))
                    neighbours.Add(rightNode);
            }

            Tile top = TileMap.GetTileAt((int)mapPos.x, (int)mapPos.y + 1);
            if (top != null)
            {
                Node topNode = new Node(top.getMapPos(), getDistance(srcNode.mapPos, top.getMapPos()), getDistance(top.getMapPos(), destNode.mapPos));
                if (!contains(ref closedSet, topNode))
                    neighbours.Add(topNode);
            }
        }

        // Candidates are listed in the same order as in getNeighbours. That order decides which of
        // two equally scored open nodes is expanded first, since the earlier entry wins ties.
        return neighbours;
    }

    /// <summary>
    /// Euclidean distance between node positions, used for both step costs and the heuristic.
    /// Straight neighbours are 1 apart and diagonal ones, such as (3,4) and (4,5), about 1.41.
    /// </summary>
    public static float getDistance(Node a, Node b)
    {
        return Mathf.Abs(Vector2.Distance(a.mapPos, b.mapPos));
    }
    /// <summary>
    /// Overload for bare positions, used when building the start, destination and neighbour nodes.
    /// For example, (0,0) to (3,4) gives 5.
    /// </summary>
    public static float getDistance(Vector2 a, Vector2 b)
    {
        return Mathf.Abs(Vector2.Distance(a, b));
    }
}
