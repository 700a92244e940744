/*
 * Runs one draggable piece on a 10×10 board of slots 0.68 units apart. Start reads which of the
 * 4×5 child cells are shown into matrix, counts them into Count and picks anchorCell. While the
 * piece is dragged, each frame snaps anchorCell to the nearest slot, counts how many shown cells
 * land on empty in-range slots, and reports a preview position through IBlockListener. On release
 * the piece either hands its board points to the listener and destroys itself, or returns to its
 * tray spot at half scale. checkAddBlockIntoMatrix runs the same fit test for any slot without
 * moving the piece.
 */
using System.Collections.Generic;
using UnityEngine;
using BaPK;

public class Block : MonoBehaviour
{
    /// <summary>
    /// 4×5 grid of 0/1 values where 1 marks a shown cell; getMatrix hands it to the preview piece
    /// so it copies this shape.
    /// </summary>
    private int[,] matrix;
    /// <summary>
    /// Number of shown cells, counted in Start; a drop is accepted only when exactly this many
    /// cells find empty board slots.
    /// </summary>
    public int Count { get; set; }
    /// <summary>
    /// Tray slot number set by the spawner and passed back through Block_Removed so the owner can
    /// clear that slot.
    /// </summary>
    public int blockIndex { get; set; }
    public const int rows = 4;
    public const int cols = 5;

    /// <summary>
    /// Resting tray position captured in Start and restored after a rejected drop.
    /// </summary>
    private Vector3 position;
    /// <summary>
    /// Horizontal offset of the collider, read on touch so the drag can keep the collider centre
    /// under the pointer.
    /// </summary>
    private float boxCenterX;

    private Vector3 touchDown;
    private Transform anchorCell = null;
    /// <summary>
    /// B_TOP and B_LEFT are the world coordinates of board slot (0,0); rows grow downward and
    /// columns rightward, 0.68 units apart.
    /// </summary>
    public const float B_TOP = 3.7f;
    public const float B_LEFT = -3.06f;

    private IBlockListener blockListener = null;
    public void setBlockListener(IBlockListener blockListener)
    {
        this.blockListener = blockListener;
    }

    void Start()
    {
        position = transform.position;

        // GetComponentsInChildren includes the piece's own transform at index 0, so cell (i,j)
        // sits at i*cols+j+1; for example row 1, column 2 is index 8.
        Transform[] cells = gameObject.GetComponentsInChildren<Transform>(true);
        matrix = new int[rows, cols];
        bool hasAnchor = false;
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                if (cells[i * cols + j + 1].gameObject.activeSelf)
                {
                    // anchorCell is the first active cell in row-major order; every drop is snapped
                    // by aligning this cell to a board slot.
                    if (!hasAnchor)
                    {
                        hasAnchor = true;
                        anchorCell = cells[i * cols + j + 1];
                    }
                    matrix[i, j] = 1;
                    Count++;
                }
                else
                {
                    matrix[i, j] = 0;
                }
            }
        }       
    }

    /// <summary>
    /// Replaces the array only; shown cells, Count and anchorCell stay as they were.
    /// </summary>
    public void setMatrix(int[,] matrix)
    {
        this.matrix = matrix;
    }

    public int[,] getMatrix()
    {
        return matrix;
    }

    /// <summary>
    /// Shows or hides each child cell from the matrix. anchorCell ends up as the last active cell
    /// here, unlike Start, which picks the first.
    /// </summary>
    public void Init(int[,] matrix)
    {
        // A freshly created piece runs Init before its Start, so Start then rebuilds matrix from
        // the cells shown here and sets Count to match.
        this.matrix = matrix;
        Transform[] cells = gameObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                if (matrix[i, j] == 1)
                {
                    anchorCell = cells[i * cols + j + 1];
                    cells[i * cols + j + 1].gameObject.SetActive(true);
                }
                else
                {
                    cells[i * cols + j + 1].gameObject.SetActive(false);
                }
            }
        }
    }

    public void setDrawable(Sprite sprite)
    {
        // Starts at 1 to skip the piece's own transform; every child cell, hidden or not, gets the
        // sprite and must carry a SpriteRenderer.
        Transform[] cells = gameObject.GetComponentsInChildren<Transform>(true);
        for (int i = 1; i < cells.Length; i++)
        {
            cells[i].gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }

    void OnMouseDown()
    {
        // Scale goes to full size for dragging; pieces rest at half scale in the tray.
        boxCenterX = gameObject.GetComponent<BoxCollider2D>().offset.x;
        touchDown = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.localScale = new Vector3(1f, 1f, 1f);
        if (blockListener != null)
            blockListener.Block_TouchDown(this);
	}

	void OnMouseDrag()
    {
        Vector3 newTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 vel = newTouch - touchDown;
        touchDown = newTouch;
        transform.position += new Vector3(vel.x, vel.y, 0);
        // Places the piece with its collider centre under the pointer's x and 1.4 units above the
        // pointer.
        transform.position = new Vector3(newTouch.x - boxCenterX, newTouch.y + 1.4f, transform.position.z);
        // Snaps anchorCell to the nearest slot: an anchor at (-1.02, 2.34) gives i =
        // round(1.36/0.68) = 2 and j = round(2.04/0.68) = 3; any offset under half a slot (0.34)
        // rounds to the same slot.
        int i = Mathf.RoundToInt((B_TOP - anchorCell.position.y) / 0.68f);
        int j = Mathf.RoundToInt((anchorCell.position.x - B_LEFT) / 0.68f);

        // With the anchor off the board the preview is hidden by reporting Vector3.zero with
        // isFull false.
        if (i >= 0 && i <= 9 && j >= 0 && j <= 9)
        {
            int countBlock = 0;
            Transform[] cells = gameObject.GetComponentsInChildren<Transform>(true);
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    if (cells[y * cols + x + 1].gameObject.activeSelf)
                    {
                        Transform cell = cells[y * cols + x + 1];
                        int imatrix = Mathf.RoundToInt((B_TOP- cell.position.y) / 0.68f);
                        int jmatrix = Mathf.RoundToInt((cell.position.x - B_LEFT) / 0.68f);

                        // The range test runs first and short-circuits, so Block_CheckHasCell only
                        // ever receives indexes from 0 to 9.
                        if (imatrix >= 0 && imatrix <= 9 && jmatrix >= 0 && jmatrix <= 9 && (!blockListener.Block_CheckHasCell(imatrix, jmatrix)))
                        {
                            countBlock++;
                        }
                    }
                }
            }
            if(blockListener != null)
                blockListener.Block_Move(transform.position - anchorCell.position + MatrixToPosition(i, j), (countBlock == Count));
        }
        else
        {
            if(blockListener != null)
                blockListener.Block_Move(Vector3.zero, false);
        }
        
    }

    void OnMouseUp()
    {
        // Same snapping as during the drag, recomputed from the final drop position.
        int i = Mathf.RoundToInt((B_TOP - anchorCell.position.y) / 0.68f);
        int j = Mathf.RoundToInt((anchorCell.position.x - B_LEFT) / 0.68f);
       

        if (i >= 0 && i <= 9 && j >= 0 && j <= 9)
        {
            List<BPoint> points = new List<BPoint>();

            int countBlock = 0;
            Transform[] cells = gameObject.GetComponentsInChildren<Transform>(true);
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    if (cells[y * cols + x + 1].gameObject.activeSelf)
                    {
                        Transform cell = cells[y * cols + x + 1];
                        int imatrix = Mathf.RoundToInt((B_TOP - cell.position.y) / 0.68f);
                        int jmatrix = Mathf.RoundToInt((cell.position.x - B_LEFT) / 0.68f);

                        if (imatrix >= 0 && imatrix <= 9 && jmatrix >= 0 && jmatrix <= 9 && (!blockListener.Block_CheckHasCell(imatrix, jmatrix)))
                        {
                            countBlock++;
                            points.Add(new BPoint(imatrix, jmatrix));
                        }
                    }
                }
            }

            // Every shown cell must land on an empty in-range slot; points then holds the board
            // coordinates of each, and the sprite is read from the first child cell.
            if (countBlock == Count)
            {
                if(blockListener != null)
                    blockListener.Block_Up(transform.position - anchorCell.position + MatrixToPosition(i, j), true, points,
                        cells[1].gameObject.GetComponent<SpriteRenderer>().sprite);
                // Destroy takes effect after the current frame, so the Block_Removed call that
                // follows still runs on this object.
                Destroy(gameObject);
                if(blockListener != null)
                    blockListener.Block_Removed(blockIndex);
            }
            else
            {
                SoundManager.PlaySound("put2");
                // Rejected inside the board: back to the tray spot at half scale, with no listener
                // call on this path.
                transform.position = position;
                transform.localScale = new Vector3(.5f, .5f, 1f);                
            }
        }
        else
        {
            // Dropped off the board: the piece returns to the tray and Block_Up with isFull false
            // lets the listener hide the preview.
            SoundManager.PlaySound("put2");
            transform.position = position;
            transform.localScale = new Vector3(.5f, .5f, 1f);
            if(blockListener != null)
                blockListener.Block_Up(Vector3.zero, false, null, null);
        }
        
    }

    /// <summary>
    /// Places the first shown child, the same cell Start picks as anchor, on slot (imatrix,
    /// jmatrix) and offsets the others by their local positions; a local offset of (0.68, -0.68)
    /// lands one column right and one row down, at (imatrix+1, jmatrix+1). Returns true only when
    /// all Count cells fit.
    /// </summary>
    public bool checkAddBlockIntoMatrix(int imatrix, int jmatrix)
    {
        int countBlock = 0;
        Vector3 firstLocal = Vector3.zero;
        Transform[] cells = gameObject.GetComponentsInChildren<Transform>(true);
        for (int i = 1; i < cells.Length; i++)
        {
            if (cells[i].gameObject.activeSelf)
            {
                firstLocal = cells[i].localPosition;
                break;
            }
        }
        Vector3 matrixPosition = MatrixToPosition(imatrix, jmatrix);
        for (int i = 1; i < cells.Length; i++)
        {
            if (cells[i].gameObject.activeSelf)
            {
                Vector3 cellPosition = matrixPosition + (cells[i].localPosition - firstLocal);
                int i1 = Mathf.RoundToInt((B_TOP - cellPosition.y) / 0.68f);
                int j1 = Mathf.RoundToInt((cellPosition.x - B_LEFT) / 0.68f);
                if (i1 >= 0 && i1 <= 9 && j1 >= 0 && j1 <= 9 && (!blockListener.Block_CheckHasCell(i1, j1)))
                {
                    countBlock++;
                }
            }
        }
        if (countBlock == Count)
        {
            return true;
        }
        return false;
    }

    public void GameOverEffect()
    {
        // Removing the collider stops the mouse callbacks, so the piece can no longer be dragged.
        Destroy(gameObject.GetComponent<Collider2D>());
        Transform[] cells = gameObject.GetComponentsInChildren<Transform>(true);
        for (int i = 1; i < cells.Length; i++) 
        {
            if (cells[i].gameObject.activeSelf)
            {
                // Twelve 0.1 s steps alternate between two colour targets, taking 1.2 s and ending
                // on the second target.
                cells[i].gameObject.AddComponent<Actor>().addAction(
                    new ActionSequence(
                        new ActionColorTo(0, 0, 0, 1, 0.1f),
                        new ActionColorTo(1, 1, 1, 1, 0.1f),
                        new ActionColorTo(0, 0, 0, 1, 0.1f),
                        new ActionColorTo(1, 1, 1, 1, 0.1f),
                        new ActionColorTo(0, 0, 0, 1, 0.1f),
                        new ActionColorTo(1, 1, 1, 1, 0.1f),
                        new ActionColorTo(0, 0, 0, 1, 0.1f),
                        new ActionColorTo(1, 1, 1, 1, 0.1f),
                        new ActionColorTo(0, 0, 0, 1, 0.1f),
                        new ActionColorTo(1, 1, 1, 1, 0.1f),
                        new ActionColorTo(0, 0, 0, 1, 0.1f),
                        new ActionColorTo(1, 1, 1, 1, 0.1f)
                        ));
            }
        }

    }

    /// <summary>
    /// Callbacks a piece sends to its owner; Block_CheckHasCell is called without a null test, so a
    /// listener must be set before the piece is dragged.
    /// </summary>
    public interface IBlockListener
    {
        void Block_TouchDown(Block block);
        void Block_Move(Vector3 bPosition, bool isFull);
        void Block_Up(Vector3 bPosition, bool isFull, List<BPoint> points, Sprite blockSprite);
        bool Block_CheckHasCell(int imatrix, int jmatrix);
        void Block_Removed(int blockIndex);
    }

    /// <summary>
    /// Slot centre in world space: (0,0) gives (-3.06, 3.7) and (9,9) gives (3.06, -2.42).
    /// </summary>
    public static Vector3 MatrixToPosition(int i, int j)
    {
        return new Vector3(j * 0.68f + B_LEFT, B_TOP - 0.68f * i, 0);
    }
}
