/*
 * Drives a game scene on a 10×10 board of Cell objects, where an active cell means an occupied
 * slot. Start builds the hidden grid, then spawns three pieces into the tray, and this class
 * listens to each of them. A drop fills the reported slots, adds one point per cell, marks full
 * rows and columns in CheckEat and clears them in EatCells with a squared bonus. After each piece
 * is used a delayed check tests whether any remaining piece fits anywhere; if none does, the best
 * score is saved and the game-over panel appears. It also routes settings, leaderboard and
 * name-entry button events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BaPK;

public class BlockLayer : MonoBehaviour, Block.IBlockListener, PKButton.IPKButtonListener, SettingLayer.ISettingLayerListener, 
    GameOver.IGameOverListener, BInputField.IBInputFieldListener, LeaderBoard.ILeaderBoardListener
{
    /// <summary>
    /// Preview piece shown where the dragged piece would land.
    /// </summary>
    public Block shadow;
    /// <summary>
    /// Moved to (0,0) when the game ends and to (7,0) when the panel appears.
    /// </summary>
    public Actor act;

    public GameObject cellPrefab;
    public Cell[,] cells;

    public GameObject[] blockPrefabs;
    public Sprite[] blockSprites;
    /// <summary>
    /// Pieces still in the tray; when it reaches 0 a new set of three is spawned.
    /// </summary>
    int Count;

    private Block[] blocks;

    public LabelGui scoreLabel;
    public LabelGui bestLabel;
    private int m_score;
    /// <summary>
    /// Full rows and columns found by CheckEat, consumed and reset by EatCells.
    /// </summary>
    private int m_lines;

    public GameOver gameOver;

    public SettingLayer settingLayer;
    public LeaderBoard leaderBoard;

    public PKButton settingButton;
    public BInputField bInputField;

    public AudioSource bgMusic;


    void Awake()
    {
        // Writes back the stored value, or the default, so both keys exist from here on.
        PlayerPrefs.SetInt("BEST", PlayerPrefs.GetInt("BEST", 0));
        PlayerPrefs.SetString("Name", PlayerPrefs.GetString("Name", string.Empty));
    }

    void Start()
    {
        if (SettingLayer.isAudio)
        {
            bgMusic.Play();
        }        
        settingLayer.setSettingLayerListener(this);
        settingButton.addPKButtonListener(this);
        gameOver.addGameOverListener(this);
        leaderBoard.addLeaderBoardListener(this);
        bInputField.addBInputFieldListener(this);

        scoreLabel.setText(0 + "");
        scoreLabel.Build();
        bestLabel.setText(string.Empty+PlayerPrefs.GetInt("BEST"));
        bestLabel.Build();


        blocks = new Block[3];

        // The grid must exist before any piece can be dropped; each cell sits at its slot centre
        // and starts hidden, meaning empty.
        cells = new Cell[10, 10];
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                GameObject cell = (GameObject)Instantiate(cellPrefab);
                cell.transform.parent = transform;
                cell.transform.position = Block.MatrixToPosition(i, j);
                cells[i, j] = cell.GetComponent<Cell>();
                cell.SetActive(false);
            }
        }
        Debug.Log(PlayerPrefs.GetString("Spam"));
        SpawnBlocks();
        
    }

    private void SpawnBlocks()
    {
        SoundManager.PlaySound("appear");
        Count = 3;
        // Tray x positions for slots 0 to 2; i runs from -1 so i+1 indexes both arrays, and half
        // the collider offset is subtracted to centre each piece.
        float[] bx = { -2.4f, 0, 2.4f };
        for (int i = -1; i < 2; i++)
        {            
            GameObject block = (GameObject)Instantiate(blockPrefabs[UnityEngine.Random.Range(0, blockPrefabs.Length)]);
            BoxCollider2D col = block.GetComponent<BoxCollider2D>();
            block.transform.position = new Vector3(bx[i + 1] - col.offset.x / 2, block.transform.position.y, block.transform.position.z);
            Block bS = block.GetComponent<Block>();
            // The tray slot travels with the piece so Block_Removed can clear that entry.
            bS.blockIndex = i + 1;
            bS.setBlockListener(this);
            bS.setDrawable(blockSprites[UnityEngine.Random.Range(0, blockSprites.Length)]);
            blocks[i + 1] = bS;
        }
    }

    public void Block_Move(Vector3 bPosition, bool isFull)
    {
        if (isFull)
        {           
            shadow.gameObject.SetActive(true);
            shadow.transform.position = bPosition;           
        }
        else
        {
            shadow.gameObject.SetActive(false);
        }
    }

    public void Block_TouchDown(Block block)
    {      
        // The preview copies the dragged piece's shape, so its cells match the drop.
        shadow.Init(block.getMatrix());
       
    }

    public void Block_Up(Vector3 bPosition, bool isFull, List<BPoint> points, Sprite blockSprite)
    {
        shadow.gameObject.SetActive(false);
        if (isFull)
        {
            SoundManager.PlaySound("put1");
            // One point per placed cell: a four-cell piece adds 4 before any line bonus.
            m_score += points.Count;
            scoreLabel.setText(string.Empty + m_score);
            scoreLabel.Build();
            for (int i = 0; i < points.Count; i++)
            {
                BPoint point = points[i];
                cells[point.x, point.y].gameObject.SetActive(true);
                cells[point.x, point.y].setDrawable(blockSprite);
            }
            // CheckEat scans the whole filled board before EatCells clears anything, so a crossing
            // row and column both count; their shared cell is marked twice but cleared once.
            CheckEat();
            EatCells();
        }
    }

    private void CheckEat()
    {
        for (int i = 0; i < 10; i++)
        {
            bool full = true;
            for (int j = 0; j < 10; j++)
            {
                // Stops scanning the row at the first empty cell.
                full = full && cells[i, j].gameObject.activeSelf;
                if (!full)
                {
                    break;
                }
            }
            if (full)
            {
                m_lines++;
                for (int j = 0; j < 10; j++)
                {
                    cells[i, j].CanEat = true;
                }
                
            }
        }

        for (int j = 0; j < 10; j++)
        {
            bool full = true;
            for (int i = 0; i < 10; i++)
            {
                full = full && cells[i, j].gameObject.activeSelf;
                if (!full)
                {
                    break;
                }
            }

            if (full)   
            {
                m_lines++;
                for (int i = 0; i < 10; i++)
                {
                    cells[i, j].CanEat = true;
                }

            }
        }


    }

    private void EatCells()
    {
        int count = 0;
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (cells[i, j].CanEat)
                {
                    count++;
                    cells[i, j].CanEat = false;
                    cells[i, j].gameObject.SetActive(false);
                    cells[i, j].Eat();
                }
            }
        }
        // count only decides whether the clearing sound plays.
        if (count > 0)
        {
            SoundManager.PlaySound("erase");
        }
        // The bonus grows with the square of the full rows and columns that CheckEat found:
        // two rows, or one row plus one column, give n = 2, bonus 40.
        int n = m_lines;
        m_lines = 0;
        m_score += (10 * n * n);
        scoreLabel.setText(string.Empty + m_score);
        scoreLabel.Build();
    }

    /// <summary>
    /// Returns on the first fit; skipping occupied slots loses nothing, since the first shown cell
    /// of a piece must land on an empty slot.
    /// </summary>
    private bool CheckAddBlock()
    {
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i] != null)
            {
                for (int j = 0; j < 10; j++)
                {
                    for (int k = 0; k < 10; k++)
                    {
                        if ((!cells[j, k].gameObject.activeSelf) && blocks[i].checkAddBlockIntoMatrix(j, k))
                        {
                            return true;
                        }

                    }
                }
            }
        }
        return false;
    }

    public bool Block_CheckHasCell(int imatrix, int jmatrix)
    {
        // Expects indexes from 0 to 9; the callers in Block check that range first.
        if (cells[imatrix, jmatrix].gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }

    public void Block_Removed(int blockIndex)
    {
        Count--;
        blocks[blockIndex] = null;
        // Both branches schedule the fit check; after a refill it tests the new pieces, and the
        // 0.5 s delay lets them run Start, which sets the Count that checkAddBlockIntoMatrix
        // compares against.
        if (Count == 0)
        {
            SpawnBlocks();
            StartCoroutine(CheckAddBlockAfterSpawn(0.5f));
        }
        else
        {
            StartCoroutine(CheckAddBlockAfterSpawn(0.5f));
        }
    }

    private IEnumerator CheckAddBlockAfterSpawn(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!CheckAddBlock())
        {
            GameOver();
        }
    }

    private void GameOver()
    {
        act.addAction(new ActionMoveTo(0, 0, 0.5f, Interpolation.exp10Out));
        int best = PlayerPrefs.GetInt("BEST");
        // A new best is saved at once, before the panel shows, and best carries the value the
        // panel displays.
        if (best < m_score)
        {
            PlayerPrefs.SetInt("BEST", m_score);
            PlayerPrefs.Save();
            
            best = m_score;
            SoundManager.PlaySound("newbest");
        }
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i] != null)
            {
                blocks[i].GameOverEffect();
            }
        }
        // The 1.6 s wait outlasts the 1.2 s flash played by each remaining piece.
        StartCoroutine(showGameOver(1.6f, best));
    }

    private IEnumerator showGameOver(float delay, int best)
    {
        yield return new WaitForSeconds(delay);
        act.addAction(new ActionMoveTo(7, 0, 0.5f, Interpolation.exp10Out));
        SoundManager.PlaySound("over");
        gameOver.show(m_score, best);
        MyAdvertisement.ins.ShowFullNormal();
    }

    #region SettingLayer Listener
    public void SettingLayer_Play()
    {
        settingLayer.gameObject.SetActive(false);
    }
    #endregion

    #region PKButton.IPKButtonListener
    public void PKButton_Clicked(int buttonIndex)
    {
        settingLayer.show();
    }
    #endregion

    #region SettingLayer.ISettingLayerListener
    public void SettingLayer_ChangeAudioSetting(bool isEnabled)
    {
        if (isEnabled)
        {
            bgMusic.Play();
        }
        else
        {
            if (bgMusic.isPlaying)
            {
                bgMusic.Pause();
            }
        }
    }

    public void SettingLayer_ShowLeaderBoard() {
        leaderBoard.Show();
    }
    #endregion

    #region GameOver.IGameOverListener
    public void GameOver_ShowLeaderBoard() {
        leaderBoard.Show();
    }
    #endregion

    #region BInputField.IBInputFieldListener
    /// <summary>
    /// Button 0 saves the typed name and refreshes an open leaderboard; button 1, when isFirst is
    /// set, stores a random default name from Player100 to Player1999.
    /// </summary>
    public void BInputField_ButtonClicked(string text, int buttonIndex) {
        if (buttonIndex == 0) {
            PlayerPrefs.SetString("Name", text);
            PlayerPrefs.Save();
            if (leaderBoard.gameObject.activeSelf) {
                leaderBoard.Show();
            }
        } else if (buttonIndex == 1) {
            if (isFirst) {
                
                PlayerPrefs.SetString("Name", "Player" + UnityEngine.Random.Range(100, 2000));
                PlayerPrefs.Save();
            }
        }
    }
    #endregion

    #region LeaderBoard.ILeaderBoardListener
    public void LeaderBoard_Rename() {
        bInputField.gameObject.SetActive(true);
    }
    #endregion
    private bool isFirst = false;
}
