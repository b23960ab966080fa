/*
 * Holds the puzzle board as parallel row-by-column arrays: cube objects, their type numbers, and a
 * lock code with its image. GameConfig supplies the shared board size and cell size. init
 * allocates and clears the board, and initLock allocates the lock arrays. checkCube maps a
 * local-space point to the cube under it. ClearVisitedList and GetNeighbours together support a
 * search over connected cells: each GetNeighbours call returns only adjacent, occupied, unlocked
 * cells not yet marked, and marks them, so the marks persist until the next ClearVisitedList.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Static settings read by every board routine; cells are 73 units square, and arrays are sized
/// from rows and cols at allocation time, so changing these later leaves existing arrays at their
/// old size.
/// </summary>
public class GameConfig
{
    public static float CellWidth = 73;
    public static float CellHeight = 73;
    public static int rows = 10;
    public static int cols = 10;
    public static int minMatch = 2;
    public static int maxColor = 4;
}

public class Grid : MonoBehaviour {

    /// <summary>
    /// Indexed [row, col]; GetNeighbours and checkVisit treat a cube's x as the row and y as the
    /// column.
    /// </summary>
    public CubeScript[,] grid;
    public int[,] nums;
    /// <summary>
    /// Lock codes per cell: 0 none, 1 from setLock, 2 from setNull, 3 from setEmpty; any nonzero
    /// code keeps the cell out of GetNeighbours.
    /// </summary>
    public int[,] locks;
    public GameObject[,] lockImg;
    private List<CubeScript> neighbours = new List<CubeScript>();

    public bool ready;
    public bool[,] _visited;

    /// <summary>
    /// Must run before Set, checkCube or GetNeighbours, since those index grid and nums.
    /// </summary>
    public void init()
    {
        ready = true;
        grid = new CubeScript[GameConfig.rows, GameConfig.cols];
        nums = new int[GameConfig.rows, GameConfig.cols];
        reset();
    }

    /// <summary>
    /// Must run before GetNeighbours, because checkVisit reads locks, and before lockReset, which
    /// reads lockImg.
    /// </summary>
    public void initLock()
    {
        Debug.Log("initLock");
        locks = new int[GameConfig.rows, GameConfig.cols];
        lockImg = new GameObject[GameConfig.rows, GameConfig.cols];
        for (int i = 0; i < GameConfig.rows; i++)
        {
            for (int j = 0; j < GameConfig.cols; j++)
            {
                lockImg[i, j] = null;
                locks[i, j] = 0;
            }
        }
    }

    /// <summary>
    /// Destroys every stored lock image before clearing its slot, so the board can be reused
    /// without reallocating.
    /// </summary>
    public void lockReset()
    {
        Debug.Log("lockReset");
        for (int i = 0; i < GameConfig.rows; i++)
        {
            for (int j = 0; j < GameConfig.cols; j++)
            {
                if (lockImg[i, j] != null)
                {
                    Debug.Log("remove lock");
                    Destroy(lockImg[i, j]);
                }
                lockImg[i, j] = null;
                locks[i, j] = 0;
            }
        }
    }

    /// <summary>
    /// Keeps grid and nums in step and passes the type on to the cube itself.
    /// </summary>
    public void Set(int row, int col, CubeScript block, int type)
    {
        grid[row, col] = block;
        nums[row, col] = type;
        block.set(type);
    }



    public void setLock(int row, int col, GameObject img)
    {
        locks[row, col] = 1;
        lockImg[row, col] = img;
        img.animation.Play("LockAnim");
    }

    public void setNull(int row, int col, GameObject img)
    {
        locks[row, col] = 2;
        lockImg[row, col] = img;
    }

    public void setEmpty(int row, int col, GameObject img)
    {
        locks[row, col] = 3;
        lockImg[row, col] = img;
    }

    public void reset()
    {
        for (int i = 0; i < GameConfig.rows; i++)
        {
            for (int j = 0; j < GameConfig.cols; j++)
            {
                grid[i, j] = null;
                nums[i, j] = 0;
            }
        }
    }

    public void Get()
    {
    }

    public void resetNum(int x, int y)
    {
        nums[x, y] = 0;
    }


    /// <summary>
    /// Unlike resetNum, this also calls reset on the cube, so that cell must hold a cube.
    /// </summary>
    public void resetGrid(int x, int y)
    {
        nums[x, y] = 0;
        grid[x, y].reset();
    }

    // 블록을 찾은 리턴하는 함수
    public CubeScript checkCube(Vector2 p)
    {
        for (int i = 0; i < GameConfig.cols; i++)
        {
            for (int j = 0; j < GameConfig.rows; j++)
            {
                if (grid[j, i] != null)
                {
                    if (p.x > grid[j, i].transform.localPosition.x - GameConfig.CellWidth / 2)
                    {
                        if (p.x < grid[j, i].transform.localPosition.x + GameConfig.CellWidth / 2)
                        {
                            if (p.y > grid[j, i].transform.localPosition.y - GameConfig.CellWidth / 2)
                            {
                                if (p.y < grid[j, i].transform.localPosition.y + GameConfig.CellWidth / 2)
                                {
                                    return grid[j, i];
                                }
                            }
                        }
                    }
                }
            }
        }

        return null;
    }



    /// <summary>
    /// Allocates a fresh all-false array; checkVisit never clears a mark, so this must run before
    /// each new search.
    /// </summary>
    public void ClearVisitedList()
    {
        _visited = new bool[GameConfig.rows, GameConfig.cols];
        for (int row = 0; row < GameConfig.rows; ++row)
            for (int col = 0; col < GameConfig.cols ; ++col)
                _visited[row, col] = false;
    }

    #region GetCubeNeighbors
    //Treatment of the corner farther

    public CubeScript[] GetNeighbours(CubeScript current)
    {
        int x = current.x;
        int y = current.y;

        // A new list each call, because the array handed back is copied from it.
        neighbours = new List<CubeScript>();

        if (x == 0)
        {
            if (y == 0)
            {
                checkVisit(x + 1, y);
                checkVisit(x, y + 1);
            }
            else if (y == GameConfig.cols - 1)
            {
                checkVisit(x + 1, y);
                checkVisit(x, y - 1);
            }
            else
            {
                checkVisit(x + 1, y);
                checkVisit(x, y + 1);
                checkVisit(x, y - 1);
            }
        }
        else if (x == GameConfig.rows - 1)
        {
            if (y == 0)
            {
                checkVisit(x - 1, y);
                checkVisit(x, y + 1);
            }
            else if (y == GameConfig.cols - 1)
            {
                checkVisit(x - 1, y);
                checkVisit(x, y - 1);
            }
            else
            {
                checkVisit(x - 1, y);
                checkVisit(x, y + 1);
                checkVisit(x, y - 1);
            }
        }
        else if (y == 0)
        {
            if (x == 0)
            {
                checkVisit(x + 1, y);
                checkVisit(x, y + 1);
            }
            else if (x == GameConfig.rows - 1)
            {
                checkVisit(x - 1, y);
                checkVisit(x, y + 1);
            }
            else
            {
                checkVisit(x + 1, y);
                checkVisit(x - 1, y);
                checkVisit(x, y + 1);
            }
        }
        else if (y == GameConfig.cols - 1)
        {
            if (x == 0)
            {
                checkVisit(x + 1, y);
                checkVisit(x, y - 1);
            }
            else if (x == GameConfig.rows - 1)
            {
                checkVisit(x - 1, y);
                checkVisit(x, y - 1);
            }
            else
            {
                checkVisit(x + 1, y);
                checkVisit(x - 1, y);
                checkVisit(x, y - 1);
            }
        }
        else
        {
            checkVisit(x + 1, y);
            checkVisit(x - 1, y);
            checkVisit(x, y + 1);
            checkVisit(x, y - 1);
        }

        CubeScript[] nei = new CubeScript[neighbours.Count];
        for (int j = 0; j < neighbours.Count; j++)
        {
            nei[j] = neighbours[j];
        }

        return nei;
    }

    /// <summary>
    /// Marks the cell when it is added, so within one search a cell is returned by at most one
    /// GetNeighbours call, and repeated calls spread outward without revisiting cells.
    /// </summary>
    private void checkVisit(int x, int y)
    {
        if (!_visited[x, y] && grid[x, y] != null && locks[x,y] == 0)
        {
            _visited[x, y] = true;
            neighbours.Add(grid[x, y]);
        }
    }
    #endregion
}
