/*
 * Grid path finding over whole-number cells, using a shared map of blocked cells.
 * MyAStarAddCollider marks every cell covered by the rounded bounds of each BoxCollider2D on its
 * object at Start. On destroy it removes the same cells, using bounds cached at Start.
 * getPathToTarget runs an eight-way A* search from the rounded start cell to the rounded target
 * cell, avoiding blocked cells. It returns the cells to walk through, or null when no path is
 * found within 50 expansions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
/// <summary>
/// 自用AStar寻路算法，为配合地图系统编写
/// </summary>
public class MyAStarPathFind
{
    /// <summary>
    /// Created on first use by getSingleton and shared by every caller, so the blocked-cell map is
    /// global until ClearCollider empties it.
    /// </summary>
    private static MyAStarPathFind instance;

    /// <summary>
    /// Keys are "x_y" for a blocked cell, e.g. "3_-1". Only key presence is ever checked.
    /// </summary>
    private Dictionary<string, bool> collider_map;

    private MyAStarPathFind()
    {
        collider_map = new Dictionary<string, bool>();
    }

    public static MyAStarPathFind getSingleton()
    {
        if (instance == null)
        {
            instance = new MyAStarPathFind();
        }
        return instance;
    }

    public void ClearCollider()
    {
        collider_map.Clear();
    }

    /// <summary>
    /// Marks each cell from the rounded min corner to the rounded max corner, inclusive. Example:
    /// min (0.4, 1.6) and max (2.6, 3.2) round to x 0..3 and y 2..3, which is 8 cells. Cells
    /// already present are left alone.
    /// </summary>
    public void addMoveCollide(BoxCollider2D collider)
    {
        Vector3 max = collider.bounds.max;
        Vector3 min = collider.bounds.min;
        int max_round_x = Mathf.RoundToInt(max.x);
        int max_round_y = Mathf.RoundToInt(max.y);
        int min_round_x = Mathf.RoundToInt(min.x);
        int min_round_y = Mathf.RoundToInt(min.y);
        for (int i = min_round_x; i <= max_round_x; i++)
        {
            for (int j = min_round_y; j <= max_round_y; j++)
            {
                if (!collider_map.ContainsKey("" + i + "_" + j))
                {
                    collider_map.Add("" + i + "_" + j, true);
                }
            }
        }
    }

    public void removeMoveCollider(BoxCollider2D collider)
    {
        Vector3 max = collider.bounds.max;
        Vector3 min = collider.bounds.min;
        // The Vector3 bounds convert implicitly to Vector2, dropping z.
        removeMoveCollider(min,max);
    }

    /// <summary>
    /// Removes the same inclusive rounded range. Each cell has one flag and no count, so a cell
    /// also covered by another collider is cleared as well.
    /// </summary>
    public void removeMoveCollider(Vector2 min, Vector2 max)
    {
        int max_round_x = Mathf.RoundToInt(max.x);
        int max_round_y = Mathf.RoundToInt(max.y);
        int min_round_x = Mathf.RoundToInt(min.x);
        int min_round_y = Mathf.RoundToInt(min.y);
        for (int i = min_round_x; i <= max_round_x; i++)
        {
            for (int j = min_round_y; j <= max_round_y; j++)
            {
                if (collider_map.ContainsKey("" + i + "_" + j))
                {
                    collider_map.Remove("" + i + "_" + j);
                }
            }
        }
    }

    public List<Vector2> getPathToTarget(Vector3 self_pos,Vector3 target_pos)
    {
        AStarVertex self_vertex = new AStarVertex();
        self_vertex.x = Mathf.RoundToInt(self_pos.x);
        self_vertex.y = Mathf.RoundToInt(self_pos.y);
        self_vertex.G = 0;
        Vector2 target_vertex = Vector2.zero;
        target_vertex.x = Mathf.RoundToInt(target_pos.x);
        target_vertex.y = Mathf.RoundToInt(target_pos.y);

        // Open holds discovered cells waiting to be expanded, and Close holds expanded ones. Both
        // are searched linearly by coordinates.
        List<AStarVertex> Open = new List<AStarVertex>();
        List<AStarVertex> Close = new List<AStarVertex>();
        Open.Add(self_vertex);
        int loop = 0;
        while (true)
        {
            loop++;
            // Gives up after 50 expansions and returns null.
            if (loop > 50)
            {
                UnityEngine.Debug.Log("A* findpath step num is large then 200!!!!!!!!!!!!!!!!");
                return null;
            }
            if (Open.Count == 0)
            {
                return null;
            }
            // Chooses the open cell with the lowest G + H. On a tie, the earlier one in Open wins.
            AStarVertex lowS_val_vertex = null;
            for (int i = 0; i < Open.Count; i++)
            {
                if (lowS_val_vertex == null)
                {
                    lowS_val_vertex = Open[i];
                }
                else
                {
                    if (lowS_val_vertex.G + lowS_val_vertex.H > Open[i].G + Open[i].H)
                    {
                        lowS_val_vertex = Open[i];
                    }
                }
            }
            Open.Remove(lowS_val_vertex);
            Close.Add(lowS_val_vertex);
            // Builds the path by following parent links from the target back to the start, which
            // is left out, then reversing. The result runs from the first step to the target. It
            // is empty when start and target round to the same cell.
            if (lowS_val_vertex.x == target_vertex.x && lowS_val_vertex.y == target_vertex.y)
            {
                List<Vector2> temp_result = new List<Vector2>();
                AStarVertex current_vertex = lowS_val_vertex;
                while (current_vertex != self_vertex)
                {
                    Vector2 path_vertex = Vector2.zero;
                    path_vertex.x = current_vertex.x;
                    path_vertex.y = current_vertex.y;
                    // Only the final point takes the exact target y. Its x and every other
                    // coordinate stay rounded.
                    if(path_vertex.x == target_vertex.x && path_vertex.y == target_vertex.y){
                        path_vertex.y = target_pos.y;
                    }
                    temp_result.Add(path_vertex);
                    current_vertex = current_vertex.parent;
                }
                
                List<Vector2> result = new List<Vector2>();
                if(temp_result.Count > 0){
                    for(int i=temp_result.Count-1;i>=0;i--){
                        result.Add(temp_result[i]);
                    }
                }
                return result;
            }
            // Neighbours are tried right, up, left, down, then the four diagonals. A diagonal
            // checks only its own cell, so it can pass between two blocked orthogonal cells.
            for (int i = 0; i < 8; i++)
            {
                Vector2 vertex = Vector2.zero;
                if (i == 0)
                {
                    vertex.x = (int)(lowS_val_vertex.x + 1);
                    vertex.y = (int)(lowS_val_vertex.y);
                }
                else if (i == 1)
                {
                    vertex.x = (int)(lowS_val_vertex.x);
                    vertex.y = (int)(lowS_val_vertex.y + 1);
                }
                else if (i == 2)
                {
                    vertex.x = (int)(lowS_val_vertex.x - 1);
                    vertex.y = (int)(lowS_val_vertex.y);
                }
                else if (i == 3)
                {
                    vertex.x = (int)(lowS_val_vertex.x);
                    vertex.y = (int)(lowS_val_vertex.y - 1);
                }
                else if (i == 4)
                {
                    vertex.x = (int)(lowS_val_vertex.x + 1);
                    vertex.y = (int)(lowS_val_vertex.y + 1);
                }
                else if (i == 5)
                {
                    vertex.x = (int)(lowS_val_vertex.x - 1);
                    vertex.y = (int)(lowS_val_vertex.y + 1);
                }
                else if (i == 6)
                {
                    vertex.x = (int)(lowS_val_vertex.x - 1);
                    vertex.y = (int)(lowS_val_vertex.y - 1);
                }
                else if (i == 7)
                {
                    vertex.x = (int)(lowS_val_vertex.x + 1);
                    vertex.y = (int)(lowS_val_vertex.y - 1);
                }
                // vertex holds whole-number floats, which format as plain integers, so the key
                // matches the int-built keys. A blocked target is never reached, so that search
                // ends with null.
                if (collider_map.ContainsKey("" + vertex.x + "_" + vertex.y))
                {
                    continue;
                }

                bool has_close = false;
                for (int j = 0; j < Close.Count; j++)
                {
                    if (Close[j].x == vertex.x && Close[j].y == vertex.y)
                    {
                        has_close = true;
                        break;
                    }
                }
                if (has_close)
                {
                    continue;
                }
                AStarVertex find_open = null;
                for (int j = 0; j < Open.Count; j++)
                {
                    if (Open[j].x == vertex.x && Open[j].y == vertex.y)
                    {
                        find_open = Open[j];
                        break;
                    }
                }
                if (find_open == null)
                {
                    find_open = new AStarVertex();
                    find_open.x = (int)vertex.x;
                    find_open.y = (int)vertex.y;
                    // A step costs 14 when both x and y change and 10 otherwise. H is the
                    // Manhattan distance times 10. Example from (0,0) toward (3,1): (1,1) gets G
                    // 14 and H 20, total 34; (1,0) gets G 10 and H 30, total 40, so the diagonal
                    // is expanded first.
                    if (find_open.x != lowS_val_vertex.x && find_open.y != lowS_val_vertex.y)
                    {
                        find_open.G = 14 + lowS_val_vertex.G;
                    }
                    else
                    {
                        find_open.G = lowS_val_vertex.G + 10;
                    }
                    find_open.H = (int)(Mathf.Abs(target_vertex.x - find_open.x) * 10 + Mathf.Abs(target_vertex.y - find_open.y) * 10);
                    find_open.parent = lowS_val_vertex;
                    Open.Add(find_open);
                }
                else
                {
                    // The cell is already open: re-parent it through the current cell if that
                    // gives a lower G. H stays the same.
                    int temp_g = 0;
                    if (find_open.x != lowS_val_vertex.x && find_open.y != lowS_val_vertex.y)
                    {
                        temp_g = 14 + lowS_val_vertex.G;
                    }
                    else
                    {
                        temp_g = lowS_val_vertex.G + 10;
                    }
                    if (temp_g < find_open.G)
                    {
                        find_open.parent = lowS_val_vertex;
                        find_open.G = temp_g;
                    }
                }
            }
        }
    }

    private class AStarVertex
    {
        public int x;
        public int y;
        public int G;
        public int H;
        public AStarVertex parent;
    }
}

/// <summary>
/// 根据BoxCollider，自动注册地图碰撞体
/// </summary>
public class MyAStarAddCollider : MonoBehaviour {
    /// <summary>
    /// Bounds are cached at Start, so OnDestroy removes exactly the cells that were added, even if
    /// the colliders have moved or gone since.
    /// </summary>
    private Vector2[] max;
    private Vector2[] min;

    void Start()
    {   
        BoxCollider2D[] collider = GetComponents<BoxCollider2D>();
        if(collider != null && collider.Length > 0){
            max = new Vector2[collider.Length];
            min = new Vector2[collider.Length];
            for (int i = 0; i < collider.Length; i++)
            {
                max[i] = collider[i].bounds.max;
                min[i] = collider[i].bounds.min;
                MyAStarPathFind.getSingleton().addMoveCollide(collider[i]);
            }
        }
    }

    void OnDestroy()
    {
        if (max != null && max.Length > 0)
        {
            for (int i = 0; i < max.Length; i++)
            {
                MyAStarPathFind.getSingleton().removeMoveCollider(min[i], max[i]);
            }
        }
    }
}
}
