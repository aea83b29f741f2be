using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A class that contains useful functions to control all game event and animations.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Events

    /// <summary>
    /// Occurs when one of the number on board is finished, pass into the parameter is the number that is finished
    /// </summary>
    public event Action<int> OnNumberFinished;

    /// <summary>
    /// Occurs when new game is generate in StartNewGame function
    /// </summary>
    public event Action OnNewGame;

    #endregion

    #region Fields

    /// <summary>
    /// The current selected game mode. Set in the Awake function which the value is taken from PlayerPrefs.
    /// </summary>
    public GameMode currentGameMode;

    /// <summary>
    /// Sudoku game class. This class is responsible for generating question set and answer set.
    /// </summary>
    private Sudoku sudoku = new Sudoku();

    /// <summary>
    /// The current game set.
    /// </summary>
    [HideInInspector]
    public DataSet currentSet = new DataSet();

    /// <summary>
    /// The current number on board.
    /// </summary>
    public string[,] numberSets = new string[9, 9];

    /// <summary>
    /// A temporary number set.
    /// </summary>
    private string[,] tempSets = new string[9, 9];

    /// <summary>
    /// A boolean number set to control whether the number is set by user (true if it is, otherwise in question set).
    /// </summary>
    public bool[,] playerSets = new bool[9, 9];

    /// <summary>
    /// Binary array for checking which grid is selected
    /// </summary>
    public bool[,] gridsSelected = new bool[9, 9];

    /// <summary>
    /// Dictionary for checking whether the number is in board and how many.
    /// </summary>
    public Dictionary<string, int> numbers = new Dictionary<string, int>();

    /// <summary>
    /// A serializable class for containing game objects.
    /// </summary>
    [Serializable]
    public class Cells
    {
        /// <summary>
        /// The skin of the tile
        /// </summary>
        public GameObject skin;

        /// <summary>
        /// An array of original cells (a.k.a question part of the tiles).
        /// </summary>
        public GameObject[] originalCells = new GameObject[11];

        /// <summary>
        /// An array of tiles that used in Hint part.
        /// </summary>
        public GameObject[] playerCells = new GameObject[11];

        /// <summary>
        /// An array of tiles that used when hint button is clicked.
        /// </summary>
        public GameObject[] hintCells = new GameObject[11];
    }

    /// <summary>
    /// The cell objects that used in the game.
    /// </summary>
    public Cells[] cells = new Cells[2];

    /// <summary>
    /// The win popup win score.
    /// </summary>
    public Text WinScore;

    /// <summary>
    /// The win popup timer.
    /// </summary>
	public Text WinTimer;

    /// <summary>
    /// The timer in the top panel.
    /// </summary>
	public Text TimerPanel;

    /// <summary>
    /// The score in the top panel
    /// </summary>
    public Text ScorePanel;

    #region UI Stuff

    [Header("UI Stuff")]

    /// <summary>
    /// Reference to win message popup.
    /// </summary>
    public GameObject winMessage;

    /// <summary>
    /// Reference to lose message popup.
    /// </summary>
    public GameObject loseMessage;

    /// <summary>
    /// Reference to bottom menu.
    /// </summary>
    public GameObject bottomMenu;

    /// <summary>
    /// Reference to top panel.
    /// </summary>
    public Transform topPanel;

    /// <summary>
    /// Reference to hint object.
    /// </summary>
    public GameObject hint;

    /// <summary>
    /// Reference to hint text.
    /// </summary>
    public Transform hintText;

    /// <summary>
    /// Reference to current score text object.
    /// </summary>
    public Transform scoreText;
    /// <summary>
    /// Reference to correct streak text object.
    /// </summary>
    public Transform correctStreakText;
    /// <summary>
    /// The current background
    /// </summary>
    public SpriteRenderer background;

    /// <summary>
    /// The dimmed button color
    /// </summary>
    [Space(15)]
    public Color dimmedBtnColor;

    /// <summary>
    /// Starting X Position of each tile
    /// </summary>
    public float initPosX;
    /// <summary>
    /// Starting Y Position of each tile
    /// </summary>
    public float initPosY;


    #endregion

    private int skinIndex;

    /// <summary>
    /// A database used for Color theme. Loaded in inspector.
    /// </summary>
    public ThemeDatabase themeDB;

    /// <summary>
    /// The current selected index.
    /// </summary>
    public Coord currentSelectedIndex;

    /// <summary>
    /// A reference of SFXManager transform.
    /// </summary>
    private Transform sfxManager;

    /// <summary>
    /// The audio clip played at start when SFX is enabled.
    /// </summary>
    public AudioClip audioClip;

    /// <summary>
    /// The game timer.
    /// </summary>
    private Timer timer;

    /// <summary>
    /// Get/Set the used hint for current game.
    /// </summary>
    /// <value>The hint used.</value>
    public int HintUsed
    {
        get
        {
            // Stored in PlayerPrefs so it survives restarts; Reset zeroes it when a new game
            // starts.
            return PlayerPrefs.GetInt("HintUsed", 0);
        }
        set
        {
            PlayerPrefs.SetInt("HintUsed", value);
        }
    }

    /// <summary>
    /// Get/Set the reset count for current game.
    /// </summary>
    /// <value>The reset count.</value>
    public int ResetCount
    {
        get
        {
            return PlayerPrefs.GetInt("ResetCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("ResetCount", value);
        }
    }

    /// <summary>
    /// Get/Set the initial blank tile count for current game.
    /// </summary>
    /// <value>The initial blank tile count.</value>
    public int InitialBlankTileCount
    {
        get
        {
            return PlayerPrefs.GetInt("BlankTile", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BlankTile", value);
        }
    }

    /// <summary>
    /// Read from PlayerPrefs on every access, so a theme changed elsewhere applies on the next draw
    /// or ChangeTheme call.
    /// </summary>
    public int Theme
    {
        get
        {
            return PlayerPrefs.GetInt("Colour Theme", 0);
        }
    }

    /// <summary>
    /// A variable that used to calculate whether the re-selected/redraw function used in calling it repetitively in short period of time (running)
    /// </summary>
    private bool _resetWholeBoardRunning = false;
    private bool _resetSelectedTileRunning = false;

    /// <summary>
    /// A variable that used to calculate waiting time to end the _WholeBoardRunning function
    /// </summary>
    private float _resetWholeBoardWaitingTime = 1.5f;
    private float _resetSelectedTileWaitingTime = 1.5f;

    #endregion

    #region MonoBehaviour Callbacks

    private void Awake()
    {
        // With no stored key GetInt returns 0, so the mode is whichever GameMode has value 0.
        currentGameMode = (GameMode)PlayerPrefs.GetInt("GameMode");
        timer = GetComponent<Timer>();
    }

    /// <summary>
    /// Use for initialization.
    /// </summary>
    private void Start()
    {
        // Throws if no object named "SFX Manager" exists, since Find returns null.
        this.sfxManager = GameObject.Find("SFX Manager").transform;
        this.skinIndex = 0;

        //Set current score text object.
        this.scoreText.GetComponent<Text>().text = PlayerPrefs.GetInt("Score") + "";

        //Set correct streak text object.
        this.correctStreakText.GetComponent<Text>().text = "x" + PlayerPrefs.GetInt("CorrectStreak");

        //Checks whether SFX is enable or disable.
        if (PlayerPrefs.GetInt("SFX") == 1)
        {
            this.sfxManager.GetComponent<AudioSource>().PlayOneShot(this.audioClip);
        }

        //Initialized selected index.
        currentSelectedIndex = new Coord();

        //Sets current background.
        this.background.color = this.themeDB.Get(this.Theme).Background;

        //Checks current game mode
        switch (currentGameMode)
        {
            case GameMode.ChallengeMode:
                //Disable challenge mode's game correct streak ui
                this.topPanel.GetChild(2).gameObject.SetActive(false);
                break;
            case GameMode.HintMode:
                bottomMenu.transform.FindChild("Reset").GetChild(1).gameObject.SetActive(true);
                break;
        }
    }

    #endregion

    /// <summary>
    /// Check whether if the game is already won or is now in hint mode before enabling the next game button
    /// </summary>
    /// <param name="go">game object</param>
    public void EnableObject(GameObject go)
    {
        // The next game button appears only after a win or in hint mode.
        if (PlayerPrefs.GetInt("PuzzleComplete") == 1 || this.currentGameMode == GameMode.HintMode)
        {
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Set all number on board count to 0.
    /// </summary>
    public void ResetNumberCountOnBoard()
    {
        // Keys are digit strings so they can be indexed directly with numberSets text.
        this.numbers.Clear();
        for (int i = 1; i < 10; i++)
        {
            this.numbers.Add(i.ToString(), 0);
        }
    }

	void Update ()
    {
        //Temp
        if (Input.GetKeyUp(KeyCode.A))
        {
            Win();
        }
        if (Input.GetKeyUp(KeyCode.B))
        {
            Lose();
        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            // Adds 10 × streak × (difficulty + 1), so streak 3 on difficulty 2 adds 90.
            PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + 10 * PlayerPrefs.GetInt("CorrectStreak") * (PlayerPrefs.GetInt("Difficulty") + 1));
            Debug.Log(PlayerPrefs.GetInt("Score") + " the fish");
        }
    }

    void OnApplicationQuit()
    {
        this.Save();
    }

    /// <summary>
    /// Saves only when going to the background, not on resume.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            this.Save();
        }
    }

    /// <summary>
    /// Reset whole board to clear everything set by user.
    /// </summary>
    public void ResetWholeBoard()
    {
        // Blocked while the cooldown runs, after the puzzle is complete, and in hint mode.
        if (_resetWholeBoardRunning || PlayerPrefs.GetInt("PuzzleComplete") == 1 || currentGameMode == GameMode.HintMode)
        {
            Debug.Log("ResetWholeBoard Return");
            return;
        }

        Debug.Log("ResetWholeBoard");

        // Raises the running flag at once and lowers it after at least 1.5 s, so repeated presses
        // within that window are ignored.
        StartCoroutine(CountTime(_resetWholeBoardWaitingTime, x => _resetWholeBoardRunning = x));

        SFXManager.Instance.PlayAudioClip(1);

        //Reset the grid where user set to zero that represent empty.
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                // Only player cells are cleared, and question digits stay.
                if (this.playerSets[i, j])
                {
                    this.numberSets[i, j] = string.Empty;
                }
            }
        }

        //Unselect all selected square after reset.
        UnSelectAll();

        //Destory all grid's child for redraw new grid
        this.DestroyGrid();

        //Repopulate board to new board after reset.
        this.PopulateGrid("Reset");
    }

    IEnumerator CountTime(float waitTime, Action<bool> action)
    {
        bool functionRunning = true;
        float currentTime = 0;
        // The flag is passed out through a callback because an iterator method cannot take ref
        // parameters.
        action.Invoke(functionRunning);

        //Debug
        Debug.Log("FuncR" + _resetWholeBoardRunning);
        Debug.Log("FuncR Tile " + _resetSelectedTileRunning);

        // Counted with Time.deltaTime, so the wait follows scaled time; with timeScale at 0 the
        // flag stays raised.
        while (currentTime <= waitTime)
        {
            currentTime += Time.deltaTime;
            yield return null;
        }

        functionRunning = false;
        action.Invoke(functionRunning);
    }

    /// <summary>
    /// Populate grid according to numberSet.
    /// </summary>
    /// <param name="cellsType">Cells type.</param>
    public void PopulateGrid(string cellsType)
    {
        GameObject go = null;

        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                //Convert characters to int
                int num = 0;
                int.TryParse(this.numberSets[i, j], out num);

                //Checking for cell type
                if (cellsType != "Hint")
                {
                    //Question board
                    if (!(this.playerSets[i, j]))
                    {
                        //Checks number to place the correct tile.
                        if (this.numberSets[i, j] != string.Empty)
                        {
                            // originalCells holds digit prefabs at 0 to 8, the empty question tile
                            // at 9 and the empty player tile at 10. A non-empty cell must hold 1
                            // to 9; text that does not parse gives index -1 and throws.
                            go = Instantiate(this.cells[this.skinIndex].originalCells[num - 1]);
                            go.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).FillTile;
                        }
                        else //Empty
                        {
                            go = Instantiate(this.cells[this.skinIndex].originalCells[9]);
                        }
                    }
                    //Answer board.
                    else
                    {
                        //Checks number to place the correct tile.
                        if (this.numberSets[i, j] != string.Empty)
                        {
                            go = Instantiate(this.cells[this.skinIndex].originalCells[num - 1]);
                            var spriteRenderer = go.GetComponent<SpriteRenderer>();
                            if (spriteRenderer != null)
                            {
                                go.GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).FontColor;
                                go.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).FillTile;
                            }

                        }
                        else //Empty
                        {
                            go = Instantiate(this.cells[this.skinIndex].originalCells[10]);
                            go.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).EmptyTile;
                        }
                    }
                }
                else
                {
                    //Question board
                    if (!(this.playerSets[i, j]))
                    {
                        //Checks number to place the correct tile.
                        if (this.numberSets[i, j] != string.Empty)
                        {
                            go = Instantiate(this.cells[this.skinIndex].originalCells[num - 1]);
                            go.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).FillTile;
                        }
                        else //Empty
                        {
                            go = Instantiate(this.cells[this.skinIndex].originalCells[9]);
                        }
                    }
                    //Answer board.
                    else
                    {
                        //Checks number to place the correct tile.
                        if (this.numberSets[i, j] != string.Empty)
                        {
                            go = Instantiate(this.cells[this.skinIndex].originalCells[num - 1]);
                            go.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).FillTile;
                        }
                    }
                }
                //Calculate position
                float secondBandOffset = 0.20f;
                float thirdBandOffset = 0.45f;
                // Tiles are 0.65 apart, with x growing rightward with i and y falling downward
                // with j. The second band of three is pushed out a further 0.20 and the third
                // 0.45. Example: i = 4, j = 7 gives initPosX + 2.80 and initPosY - 5.00.
                float posX = this.initPosX + (0.65f * i);
                float posY = this.initPosY - (0.65f * j);
                if (i == 3 || i == 4 || i == 5)
                {
                    posX += secondBandOffset;
                }
                else if (i == 6 || i == 7 || i == 8)
                {
                    posX += thirdBandOffset;
                }
                if (j == 3 || j == 4 || j == 5)
                {
                    posY -= secondBandOffset;
                }
                else if (j == 6 || j == 7 || j == 8)
                {
                    posY -= thirdBandOffset;
                }
                go.transform.position = new Vector3(posX, posY, 0);
                //Adds spin object component.
                go.AddComponent<SpinObject>();
                //Names the tile by its grid coordinate
                go.name = i + "," + j;
                //Sets parent.
                go.transform.parent = this.transform;
            }
        }
    }

    /// <summary>
    /// Start to create new game with specific difficulty.
    /// </summary>
    /// <param name="difficulty">Difficulty.</param>
    public void NewGame(int difficulty)
    {
        Sudoku.GameLevel[] gameLevel = new Sudoku.GameLevel[3] { Sudoku.GameLevel.SIMPLE, Sudoku.GameLevel.MEDIUM, Sudoku.GameLevel.COMPLEX };
        // Values 0 to 2 pick SIMPLE, MEDIUM or COMPLEX and start a new puzzle, 3 loads the save (or
        // starts level 0 when there is none), and any other value does nothing.
        if (difficulty > -1 && difficulty < 3)
        {
            Debug.Log("New Game Again");

            // Must come before the loop, which counts InitialBlankTileCount up from its stored
            // value.
            Reset();

            //Debug
            Debug.Log("Score " + PlayerPrefs.GetInt("Score"));

            PlayerPrefs.SetInt("Score", 0);
            PlayerPrefs.SetInt("CorrectStreak", 0);
            PlayerPrefs.SetInt("GamesPlayed", PlayerPrefs.GetInt("GamesPlayed") + 1);
            PlayerPrefs.SetInt("PuzzleComplete", 0);
            // Nine hints per new game, matching the cap kept in Ads.
            PlayerPrefs.SetInt("Hints", 9);

            //Set current score text object.
            scoreText.GetComponent<Text>().text = string.Empty + PlayerPrefs.GetInt("Score");
            correctStreakText.GetComponent<Text>().text = "x" + PlayerPrefs.GetInt("CorrectStreak");

            sudoku.GenerateGame(gameLevel[difficulty]);

            currentSet = sudoku.GameSet;
            // Stops new rows being added through the table's default view.
            currentSet.Tables["numberset"].DefaultView.AllowNew = false;
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    this.numberSets[i, j] = currentSet.Tables["numberset"].Rows[i][j].ToString();
                    //Checks whether tile from questions
                    if (this.numberSets[i, j] != string.Empty)
                    {
                        this.playerSets[i, j] = false;
                        // numbers needs keys "1" to "9" by this point, as set by
                        // ResetNumberCountOnBoard; a missing key throws KeyNotFoundException.
                        this.numbers[this.numberSets[i, j]]++;
                    }
                    else
                    {
                        this.playerSets[i, j] = true;
                        // Each increment writes through to PlayerPrefs, and the total feeds the
                        // 100-per-blank bonus in CalculateScore.
                        this.InitialBlankTileCount++; //For score calculation
                    }
                }
            }

            //Called Event
            if (OnNewGame != null)
                OnNewGame();

            //Auto Save when new game starts
            Save();

        }
        //Load game
        else if (difficulty == 3)
        {
            // With no saved game to continue, a new game starts at the first level instead.
            if (!PlayerPrefs.HasKey("SaveDifficulty"))
            {
                PlayerPrefs.SetInt("Difficulty", 0);
                NewGame(0);
                return;
            }

            var diff = PlayerPrefs.GetInt("SaveDifficulty", difficulty);

            PlayerPrefs.SetInt("Difficulty", PlayerPrefs.GetInt("SaveDifficulty", difficulty));

            sudoku.GenerateGame(gameLevel[diff]);
            currentSet = sudoku.GameSet;
            gameObject.GetComponent<LoadGame>().LoadAnswerSet();
            gameObject.GetComponent<LoadGame>().LoadNumberSet();
            gameObject.GetComponent<LoadGame>().LoadPlayerSet();

            switch (currentGameMode)
            {
                case GameMode.ChallengeMode:
                    break;

                case GameMode.HintMode:
                    // After a load, digits already placed nine times raise OnNumberFinished.
                    // IsNumberFinish reads the counts in numbers, so they must match the loaded
                    // board by this point.
                    for (int i = 1; i < 10; i++)
                    {
                        if (this.IsNumberFinish(i))
                        {
                            Debug.Log(i.ToString() + " Is Finished");

                            //Called Event
                            if (OnNumberFinished != null)
                                OnNumberFinished(i);
                        }

                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Checks number is occurs in current board for 9 times.
    /// </summary>
    /// <returns><c>true</c> if this instance is number finish the specified num; otherwise, <c>false</c>.</returns>
    /// <param name="num">Number.</param>
    public bool IsNumberFinish(int num)
    {
        // True only for exactly 9 occurrences. Throws KeyNotFoundException for a digit outside 1
        // to 9, or before ResetNumberCountOnBoard has run.
        return (numbers[num.ToString()] == 9);
    }

    /// <summary>
    /// Reset required values after win and start new game.
    /// </summary>
    void Reset()
    {
        HintUsed = 0;
        ResetCount = 0;
        InitialBlankTileCount = 0;
    }

    /// <summary>
    /// Show the answer set, use by hint.
    /// </summary>
    public void ShowAnswer()
    {
        currentSet.Tables["answerset"].DefaultView.AllowNew = false;
        // Keeps the player's board so ShowPlayerAnswer can restore it; the cloned string array is
        // independent because strings are immutable. A second ShowAnswer before restoring would
        // overwrite this backup with the answer.
        tempSets = (string[,])this.numberSets.Clone();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                this.numberSets[i, j] = currentSet.Tables["answerset"].Rows[i][j].ToString();
            }
        }
    }

    /// <summary>
    /// Shows the player answer, change the number set back to user's.
    /// </summary>
    public void ShowPlayerAnswer()
    {
        // Cloned again so the backup stays separate from the board being edited.
        this.numberSets = (string[,])tempSets.Clone();
    }

    public void ShowHint()
    {
        GameObject go;

        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (gridsSelected[i, j])
                {
                    int num = 0;
                    // Answer cells must parse to 1 to 9, or the prefab index falls out of range.
                    int.TryParse(currentSet.Tables["answerset"].Rows[i][j].ToString(), out num);

                    go = Instantiate(this.cells[this.skinIndex].playerCells[num - 1]);

                    //Calculate position
                    float secondBandOffset = 0.20f;
                    float thirdBandOffset = 0.45f;
                    float posX = this.initPosX + (0.65f * i);
                    float posY = this.initPosY - (0.65f * j);
                    if (i == 3 || i == 4 || i == 5)
                    {
                        posX += secondBandOffset;
                    }
                    else if (i == 6 || i == 7 || i == 8)
                    {
                        posX += thirdBandOffset;
                    }
                    if (j == 3 || j == 4 || j == 5)
                    {
                        posY -= secondBandOffset;
                    }
                    else if (j == 6 || j == 7 || j == 8)
                    {
                        posY -= thirdBandOffset;
                    }

                    // Hint tiles are not parented to this object and are named "HINT", so
                    // DestroyGrid and the "x,y" lookups skip them; DestroyAfterSeconds removes
                    // them.
                    go.AddComponent<DestroyAfterSeconds>();
                    go.AddComponent<SpinObject>();
                    go.transform.position = new Vector3(posX, posY, 0);
                    go.name = "HINT";
                }
            }
        }
    }

    /// <summary>
    /// Checks the duplicate number.
    /// </summary>
    /// <returns><c>true</c> if this instance check duplicate the specified x y value; otherwise, <c>false</c>.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="value">Value.</param>
    public bool CheckDuplicate(int x, int y, int value)
    {
        return sudoku.CheckForDuplicate(x, y, value);
    }

    /// <summary>
    /// Checks the duplicate.
    /// </summary>
    /// <returns><c>true</c> if this instance check dupes the specified answer x y; otherwise, <c>false</c>.</returns>
    /// <param name="answer">Answer.</param>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public bool CheckDupes(Transform answer, int x, int y)
    {
        bool dupe = false;
        Transform go = this.transform.FindChild(x + "," + y);
        int num = 0;
        // Only the fourth character of the answer's name is read as the digit; a name shorter than
        // four characters throws.
        int.TryParse(answer.name.Substring(3, 1), out num);
        // Only non-empty, player-entered cells are tested, and all others are painted white. A
        // missing "x,y" tile leaves go null and throws below.
        if (this.numberSets[x, y] != string.Empty && num > 0 && this.playerSets[x, y] && CheckDuplicate(x, y, num))
        {
            // Renderer.material gives this tile its own material copy, so the tint does not spread
            // to other tiles.
            go.gameObject.GetComponent<Renderer>().material.color = Color.red;
            dupe = true;
            Debug.Log("Duplication found at " + x + ", " + y + ", Val = " + num);
            Debug.Log(go);
        }
        else
        {
            go.gameObject.GetComponent<Renderer>().material.color = Color.white;
        }

        return dupe;
    }

    /// <summary>
    /// Determines whether this instance is solution complete.
    /// </summary>
    /// <returns><c>true</c> if this instance is solution complete; otherwise, <c>false</c>.</returns>
    public bool IsSolutionComplete()
    {
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                string num = this.numberSets[i, j];

                //Checks if user didn't fill the the box.
                if (num == string.Empty)
                    return false;

                int convertedNum = 0;
                int.TryParse(num, out convertedNum);
                //Checks if user cleared back the grid to empty due to hint.
                if (convertedNum == 0)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks whether the solution is correct.
    /// </summary>
    /// <returns><c>true</c> if this instance is solution correct; otherwise, <c>false</c>.</returns>
    public bool IsSolutionCorrect()
    {
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                // Compared as text, so a cell must match the answer string exactly.
                if (this.numberSets[i, j] != currentSet.Tables["answerset"].Rows[i][j].ToString())
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Destroys the grid.
    /// </summary>
    public void DestroyGrid()
    {
        // Destroy is deferred to the end of the frame, so the old tiles stay children until then;
        // when a redraw follows in the same frame, old and new tiles share "x,y" names for that
        // frame.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(this.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Sets the grid selection.
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    public void GridSelection(bool value)
    {
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                gridsSelected[i, j] = value;
            }
        }
    }

    /// <summary>
    /// Checks the user's answer.
    /// </summary>
    /// <param name="duplicate">If set to <c>true</c> duplicate.</param>
    public void CheckAnswer(bool duplicate)
    {
        // An incomplete board does nothing here.
        if (this.IsSolutionComplete())
        {
            Debug.Log("Complete.");
            if (this.IsSolutionCorrect())
            {
                Debug.Log("Correct.");
                Win();
            }
            else
            {
                Debug.Log("Incorrecct.");
                winMessage.GetComponent<LeanTweenAnim>().ScaleUp(false);
            }
        }
    }

    /// <summary>
    /// Unselects all tiles.
    /// </summary>
    public void UnSelectAll()
    {
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (this.gridsSelected[i, j])
                {
                    this.gridsSelected[i, j] = false;

                }
            }
        }
    }

    /// <summary>
    /// Disables the effect.
    /// </summary>
    public void DisableEffect()
    {
        if (this.currentSelectedIndex.IsValid())
        {
            Transform go = this.transform.FindChild(this.currentSelectedIndex.x + "," + this.currentSelectedIndex.y);
            if (go != null)
            {
                // The tile prefab must have children named "Border" and "GlowFX"; their sorting
                // orders go back to 2 and 1.
                SpriteRenderer renderer = go.FindChild("Border").GetComponent<SpriteRenderer>();
                renderer.sortingOrder = 2;
                Transform glowFX = go.FindChild("GlowFX");
                ParticleSystemRenderer fx = glowFX.GetComponent<ParticleSystemRenderer>();
                fx.sortingOrder = 1;
                glowFX.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the current index squire colour function
    /// </summary>
    /// <param name="x">The x position</param>
    /// <param name="y">The y position</param>
    public void SetCurrentSelectedIndex(int x, int y)
    {
        this.currentSelectedIndex.x = x;
        this.currentSelectedIndex.y = y;
    }

    /// <summary>
    /// Resets selected tile including reset time which the repetitive reset function call is stopped at specific waiting time.
    /// </summary>
    public void ResetSelectedTile()
    {
        if (_resetSelectedTileRunning)
        {
            return;
        }

        StartCoroutine(CountTime(_resetSelectedTileWaitingTime, x => _resetSelectedTileRunning = x));

        //Returns if there is nothing is on board, current or selected, if user numbers inidices is empty or game mode is in hint.
        if (currentGameMode == GameMode.HintMode || !this.currentSelectedIndex.IsValid() || !this.playerSets[this.currentSelectedIndex.x, this.currentSelectedIndex.y] || this.numberSets[this.currentSelectedIndex.x, this.currentSelectedIndex.y] == string.Empty)
        {
            GetComponent<CameraShake>().DoShake();
            SFXManager.Instance.PlayAudioClip(2);
            return;
        }

        //Increase reset count by 1
        ResetCount++;

        //Decrement the number on board
        this.numbers[this.numberSets[this.currentSelectedIndex.x, this.currentSelectedIndex.y]]--;
        Transform oldTile;
        GameObject newTile;

        //Logging
        Debug.Log("Reset Selected Tile " +
            this.numberSets[this.currentSelectedIndex.x, this.currentSelectedIndex.y] +
             " " +
            this.numbers[this.numberSets[this.currentSelectedIndex.x, this.currentSelectedIndex.y]].ToString());

        //Set destination and instance tile
        oldTile = this.transform.FindChild(this.currentSelectedIndex.x + "," + this.currentSelectedIndex.y);
        // Index 10 is the empty player tile. It takes the highlight colour because the cell still
        // lies in the selected lines, and it copies the old name so lookups by "x,y" find it.
        newTile = Instantiate(this.cells[skinIndex].originalCells[10]);
        //Keep the old tile's name
        newTile.name = oldTile.name;
        //Set parent
        newTile.transform.parent = oldTile.parent;
        //Set position
        newTile.transform.position = oldTile.position;
        //Change colour
        newTile.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).HighlightTile;
        //Empty out array
        this.numberSets[this.currentSelectedIndex.x, this.currentSelectedIndex.y] = string.Empty;
        //Destory old instance
        Destroy(oldTile.gameObject);
        // Clears gridsSelected only; currentSelectedIndex still points at the cleared cell.
        UnSelectAll();

        SFXManager.Instance.PlayAudioClip(1);
    }

    /// <summary>
    /// Save this instance.
    /// </summary>
    public void Save()
    {
        // Only UnityException is caught, so any other exception propagates. The calls run in
        // order, so a failure leaves the later parts unsaved.
        try
        {
            gameObject.GetComponent<SaveGame>().SaveAnswerSet();
            gameObject.GetComponent<SaveGame>().SaveNumberSet();
            gameObject.GetComponent<SaveGame>().SavePlayerSet();
            gameObject.GetComponent<SaveGame>().SaveTime();
            gameObject.GetComponent<SaveGame>().SaveDifficulty();
            Debug.Log("Save successful.");
        }
        catch (UnityException e)
        {
            Debug.Log("Failed to save game : " + e);
        }
    }

    /// <summary>
    /// Performs the win operation.
    /// </summary>
    public void Win()
    {

        //WIN STREAK 
        PlayerPrefs.SetInt("WinStreak", PlayerPrefs.GetInt("WinStreak") + 1);
        // The win streak rises before the comparison, so the best streak includes this win.
        if (PlayerPrefs.GetInt("WinStreak") > PlayerPrefs.GetInt("HighestWinStreak"))
        {
            PlayerPrefs.SetInt("HighestWinStreak", PlayerPrefs.GetInt("WinStreak"));
        }

        //Get the current timer
        this.WinTimer.GetComponent<Text>().text = this.TimerPanel.GetComponent<Text>().text;

        //Calculate Score
        CalculateScore();

        //High Score
        if (PlayerPrefs.GetInt("Score") > PlayerPrefs.GetInt("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", PlayerPrefs.GetInt("Score"));
        }

        // PuzzleComplete = 1 blocks ResetWholeBoard and shows the next game button through
        // EnableObject until NewGame clears it. PlayerPrefs.Save writes everything set so far to
        // disk.
        PlayerPrefs.SetInt("PuzzleComplete", 1);
        PlayerPrefs.Save();
        StartCoroutine(winMessage.GetComponent<LeanTweenAnim>().ScaleUp(true, 2f));

        SFXManager.Instance.PlayAudioClip(4);

        this.bottomMenu.SetActive(false);
        this.hint.SetActive(false);
        // numberSets now holds the solution, and the grid is rebuilt in "Hint" style to show it.
        ShowAnswer();
        DestroyGrid();
        PopulateGrid("Hint");
        this.hintText.GetComponent<TextMesh>().text = string.Empty + PlayerPrefs.GetInt("Hints");
        scoreText.GetComponent<Text>().text = string.Empty + PlayerPrefs.GetInt("Score");
        WinScore.GetComponent<Text>().text = string.Empty + PlayerPrefs.GetInt("Score");
        PlayerPrefs.SetInt("InGame", 0);

        //Google Play Leaderboard stuff
        switch (currentGameMode)
        {
            // Challenge mode posts its score, hint mode posts score and streak multiplier, and
            // both then post the win streak.
            case GameMode.ChallengeMode:
                //Log Level of Challenge Mode to Google Play Services
                GPGSManager.instance.UpdateLeaderboardScore(PlayerPrefs.GetInt("Score"), "LEADERBOARD_ID_CHALLENGE_SCORE");
                break;

            case GameMode.HintMode:
                //Log Score on Leaderboards for Hint Mode
                GPGSManager.instance.UpdateLeaderboardScore(PlayerPrefs.GetInt("Score"), "LEADERBOARD_ID_HINT_SCORE");

                //Log Highest Multiplier for Hint Mode
                GPGSManager.instance.UpdateLeaderboardScore(PlayerPrefs.GetInt("CorrectStreak"), "LEADERBOARD_ID_HINT_MULTIPLIER");

                break;
        }

        //Log Win Streak on Google Play Services
        GPGSManager.instance.UpdateLeaderboardScore(PlayerPrefs.GetInt("WinStreak"), "LEADERBOARD_ID_WIN_STREAK");

        //Calling of interstitial ad when win
        AdmobManager.Instance.ShowInterstitial();
        Debug.Log("GoogleMobileAdsDemoScript.Instance.ShowInterstitial();");
    }

    /// <summary>
    /// Performs the lose operation.
    /// </summary>
    public void Lose()
    {
        AdmobManager.Instance.ShowInterstitial();
        Debug.Log("GoogleMobileAdsDemoScript.Instance.ShowInterstitial();");
        Debug.Log("Time out!");

        UnSelectAll();
        PlayerPrefs.SetInt("InGame", 0);
        PlayerPrefs.SetInt("Multiplier", 0);
        PlayerPrefs.SetInt("CorrectStreak", 0);
        // A loss zeroes the score and refills hints to 9.
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetInt("Hints", 9);
        bottomMenu.SetActive(false);
        loseMessage.SetActive(true);
        hintText.GetComponent<TextMesh>().text = string.Empty + PlayerPrefs.GetInt("Hints");
        scoreText.GetComponent<Text>().text = string.Empty + PlayerPrefs.GetInt("Score");
        correctStreakText.GetComponent<Text>().text = "x0";
    }

    /// <summary>
    /// Calculates the score.
    /// </summary>
    void CalculateScore()
    {
        switch (currentGameMode)
        {
            case GameMode.ChallengeMode:
                // Challenge score is rebuilt from scratch: 3600, minus elapsed seconds, minus 20
                // per reset and 20 per hint, plus 100 per cell that was blank at the start.
                // Example: 300 s, 2 resets, 45 blanks and 1 hint give 3600 - 300 - 40 + 4500 - 20
                // = 7740.
                int totalScore = 360 * 10 - (int)timer.elapsedTime - ResetCount * 20 + InitialBlankTileCount * 100 - HintUsed * 20;
                PlayerPrefs.SetInt("Score", totalScore);
                Debug.Log("----Final Score: " + totalScore +
                    " Time: " + (int)timer.elapsedTime +
                    " Reset Count: " + ResetCount +
                    " Blank: " + InitialBlankTileCount +
                    " Hint: " + HintUsed);
                break;

            case GameMode.HintMode:
                // Hint mode adds to the stored score instead of replacing it, and ignores resets
                // and blanks. Example: 500 s and 3 hints add 3600 - 500 - 60 = 3040.
                totalScore = 360 * 10 - (int)timer.elapsedTime - HintUsed * 20;
                PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + totalScore);
                Debug.Log("----Final Score: " + totalScore +
                    " Time: " + (int)timer.elapsedTime +
                    " Reset Count: " + ResetCount +
                    " Blank: " + InitialBlankTileCount +
                    " Hint: " + HintUsed);
                break;
        }
    }

    /// <summary>
    /// Ad system callback
    /// </summary>
    public void Ads()
    {
        // Hints are capped at 9. Below 9, one is added in this same call without waiting on any ad
        // result; at exactly 9 nothing happens; above 9 the count is pulled back to 9.
        if (PlayerPrefs.GetInt("Hints") < 9)
        {
            UnityAdManager.Instance.callShowAdWhenReady();
            PlayerPrefs.SetInt("Hints", PlayerPrefs.GetInt("Hints") + 1);
            hintText.GetComponent<TextMesh>().text = string.Empty + PlayerPrefs.GetInt("Hints");
            Debug.Log("UnityAdManager.Instance.callShowAdWhenReady()");
        }
        else if (PlayerPrefs.GetInt("Hints") > 9)
        {
            PlayerPrefs.SetInt("Hints", 9);
        }
    }

    /// <summary>
    /// Highlights the current and previous selected tiles
    /// </summary>
    /// <param name="xPos">Current x position</param>
    /// <param name="yPos">Current y position</param>
    public void HighlightRowColumn(int xPos, int yPos)
    {
        int xlen = this.numberSets.GetLength(0);
        int ylen = this.numberSets.GetLength(1);

        // The first loop covers the tiles sharing the x index, the second the tiles sharing the y
        // index. Within each step the previous selection's tile is un-highlighted before the new
        // one is lit, so a tile on both the old and new lines ends up highlighted.
        for (int i = 0; i < xlen; i++)
        {
            //Unhighlight previous selected
            if (this.currentSelectedIndex.IsValid())
            {
                this.Highlight(this.currentSelectedIndex.x, i, false);
            }
            this.Highlight(xPos, i);
        }
        for (int j = 0; j < ylen; j++)
        {
            //Unhighlight previous selected
            if (this.currentSelectedIndex.IsValid() && j != xPos)
            {
                this.Highlight(j, this.currentSelectedIndex.y, false);
            }
            this.Highlight(j, yPos);
        }

        //Update current selected index
        this.SetCurrentSelectedIndex(xPos, yPos);
    }

    private void Highlight(int xPos, int yPos, bool highlight = true)
    {
        Transform go = this.transform.FindChild(xPos + "," + yPos);

        if (highlight)
        {
            go.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).HighlightTile;
        }
        else
        {
            // Un-highlighting restores the fill or empty colour from the cell's current text.
            if (numberSets[xPos, yPos] != string.Empty)
            {
                go.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).FillTile;
            }
            else
            {
                go.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).EmptyTile;
            }
        }
    }

    public void ChangeTheme()
    {
        GameObject go;
        background.color = this.themeDB.Get(this.Theme).Background;
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                int num = 0;
                int.TryParse(this.numberSets[i, j], out num);
                // Needs the grid populated, since a missing tile throws.
                go = this.transform.FindChild(i + "," + j).gameObject;
                //Highlighted square
                if (currentSelectedIndex.x == i || currentSelectedIndex.y == j)
                {
                    go.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).HighlightTile;
                }
                //Filled square
                else if (this.numberSets[i, j] != string.Empty)
                {
                    go.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).FillTile;
                }
                //Empty square
                else
                {
                    go.transform.GetChild(0).GetComponent<SpriteRenderer>().color = this.themeDB.Get(this.Theme).EmptyTile;
                }
            }
        }
    }
}
