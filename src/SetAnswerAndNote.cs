/*
 * Number-pad button for one digit: a press either writes its digit into every selected board cell
 * or, in note mode, toggles that digit's note dot on each selected cell. The digit is the fourth
 * character of the object's name. ChallengeMode accepts any digit, while HintMode compares it with
 * the answer table and changes score, streak, sounds and camera shake. A completed row, column or
 * 3x3 box plays a sound. The button dims when GameManager reports its digit used up and is
 * restored on a new game.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SetAnswerAndNote : MonoBehaviour, IPointerDownHandler
{
    public AudioClip audioCorrect;
    public AudioClip audioWrong;
    Transform sfxManager;
    Transform gm;
    Transform note;

    bool enter;
    /// <summary>
    /// Chooses which cell skin set new tiles are cloned from; Start fixes it at 0.
    /// </summary>
    int skinIndex;

    GameManager gameManager;
    Collider btnCollider;

    /// <summary>
    /// OnEnable dereferences gameManager, so it must be found here, since Unity runs Awake before
    /// OnEnable on the same object.
    /// </summary>
    private void Awake() {

        btnCollider = GetComponent<Collider>();

        gm = GameObject.Find("GameManager").transform;
        if (gm)
        {
            gameManager = gm.GetComponent<GameManager>();
            
        }
    }


    /// <summary>
    /// The Note object's edit flag switches this button between entering answers and toggling
    /// notes.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        

        //set answer in this cell
        if (!(note.GetComponent<CreateNote>().edit))
            SetAnswer();

        else
        {
            //set notes
            SetNote();
        }

    }


    // Use this for initialization
    void Start()
    {
        sfxManager = GameObject.Find("SFX Manager").transform;
        note = GameObject.Find("Note").transform;

        skinIndex = 0;
    }

    /// <summary>
    /// Paired with OnDisable so a disabled button stops receiving GameManager's events.
    /// </summary>
    private void OnEnable()
    {
        gameManager.OnNumberFinished += SetAnswerAndNote_OnNumberFinished;
        gameManager.OnNewGame += UnDimmedButton;
    }

    private void OnDisable() 
    {
        gameManager.OnNumberFinished -= SetAnswerAndNote_OnNumberFinished;
        gameManager.OnNewGame -= UnDimmedButton;
    }

    void SetAnswerAndNote_OnNumberFinished(int num)
    {
        int digit;
        // Reads the digit from the fourth character of this button's name; only the button whose
        // digit matches the finished number dims.
        Int32.TryParse(transform.name.Substring(3, 1), out digit);

        if (digit == num)
        {
            DimmedButton();
        }
    }

    void SetAnswer()
    {
        //check for correct answers count
        bool isCorrectCount = false;
        // Set once a digit is entered, and the selection is cleared after the loop so every
        // selected cell gets the digit.
        bool unselect = false;

        // Walks all 81 cells and acts on each selected one, so several selected cells all receive
        // the same digit in one press.
        for (int i = 0; i < 9; i++)
        {
            
            for (int j = 0; j < 9; j++)
            {
                
                //check if this grid is selected
                if (gameManager.gridsSelected[i, j])
                {

                    // Board tiles are GameManager children named row,column, e.g. 3,8.
                    Transform tile = gm.FindChild(i + "," + j);

                    //wiggle correct ans
                    if (!LeanTween.isTweening(gameObject))
                    {
                        
                        // Added only when LeanTween reports no tween running on this button.
                        gameObject.AddComponent<SpinObject>();
                    }


                    switch (gameManager.currentGameMode)
                    {
                        //set correct ans on challenge mode
                        case GameMode.ChallengeMode:
                            {
                                // Challenge mode writes the digit into numberSets without
                                // comparing it to the answer table.
                                Debug.Log("Length " + gameManager.numberSets.GetLength(0));

                                //put the number sprite into the cell
                                gameManager.numberSets[i, j] = transform.name.Substring(3, 1);

                                int num;
                                Int32.TryParse(transform.name.Substring(3, 1), out num);
                                // numbers is keyed by the digit's string; the placed count for
                                // this digit goes up by one.
                                gameManager.numbers[num.ToString()]++;


                                //replace the sprite of the number set
                                GameObject tileClone = GameObject.Instantiate(gameManager.cells[skinIndex].originalCells[num - 1]);
                                // originalCells is indexed from zero, so digit 1 uses element 0
                                // and digit 9 element 8; the clone takes the old tile's name,
                                // parent and position so later row,column lookups still find it.
                                tileClone.name = tile.name;
                                tileClone.transform.parent = tile.parent;
                                tileClone.transform.position = tile.position;

                                // Colours come from the current theme: FontColor for the number
                                // sprite, FillTile for its first child.
                                tileClone.GetComponent<SpriteRenderer>().color = gameManager.themeDB.Get(gameManager.Theme).FontColor;

                                // get child and set fill
                                tileClone.transform.GetChild(0).GetComponent<SpriteRenderer>().color = gameManager.themeDB.Get(gameManager.Theme).FillTile;


                                //destroy the old sprite
                                Destroy(tile.gameObject);

                                //unselect tile after setting it
                                unselect = true;
                                    
                                //sfx
                                if (PlayerPrefs.GetInt("SFX") == 1)
                                {
                                    sfxManager.GetComponent<AudioSource>().PlayOneShot(audioCorrect);
                                }


                                //check statements when an answer is clicked
                                if (AdjacentLineCheck(i, j) || GridCheck(i, j))
                                {
                                    // Reached when the cell's full row or column, or its 3x3 box,
                                    // now matches the answer table.
                                    Debug.Log("Line is adjacent / 3x3Grid completed");
                                    SFXManager.Instance.PlayAudioClip(0);
                                }


                            }
                            break;

                        //set correct ans on hint mode
                        case GameMode.HintMode:
                            {

                                //minus 50 points for wrong answers
                                if (transform.name.Substring(3, 1) != gameManager.currentSet.Tables["answerset"].Rows[i][j].ToString())
                                {
                                    //reset streak count
                                    PlayerPrefs.SetInt("CorrectStreak", 0);

                                    // A wrong digit costs 50 points, clamped at zero: 30 points
                                    // minus 50 gives -20, stored as 0. The wrong digit is not
                                    // written into the cell.
                                    int tempScore = PlayerPrefs.GetInt("Score") - 50;

                                    if (tempScore < 0)
                                        tempScore = 0;

                                    PlayerPrefs.SetInt("Score", tempScore);
                                    Debug.Log("-------------Ans Is Wrong " + tempScore);

                                    //shake camera
                                    gm.GetComponent<CameraShake>().DoShake();

                                    if (PlayerPrefs.GetInt("SFX") == 1)
                                    {
                                        sfxManager.GetComponent<AudioSource>().PlayOneShot(audioWrong);
                                    }
                                }

                                //add points for correct answers
                                else
                                {
                                    //put the number sprite into the cell
                                    gameManager.numberSets[i, j] = transform.name.Substring(3, 1);

                                    //add 1 to correct streak count
                                    PlayerPrefs.SetInt("CorrectStreak", PlayerPrefs.GetInt("CorrectStreak") + 1);

                                    // The streak is raised first, then the award is 100 times the
                                    // new streak, never below 100: a streak going from 2 to 3 adds
                                    // 300.
                                    PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + Mathf.Max(100, (100 * PlayerPrefs.GetInt("CorrectStreak"))));
                                    Debug.Log("-------------Ans Is Correct " + PlayerPrefs.GetInt("Score"));

                                    //check statements when an answer is clicked
                                    if (AdjacentLineCheck(i, j) || GridCheck(i, j))
                                    {
                                        Debug.Log("Line is adjacent / 3x3Grid completed");
                                        SFXManager.Instance.PlayAudioClip(0);
                                    }

                                    //store the number count placed
                                    int num;
                                    Int32.TryParse(transform.name.Substring(3, 1), out num);
                                    gameManager.numbers[num.ToString()]++;

                                    // Dims this button once GameManager reports the digit finished
                                    // after this placement.
                                    if (gameManager.IsNumberFinish(num))
                                    {
                                        DimmedButton();
                                    }

                                    //replace the sprite of the number set
                                    GameObject tileClone = GameObject.Instantiate(gameManager.cells[skinIndex].originalCells[num - 1]);
                                    tileClone.name = tile.name;
                                    tileClone.transform.parent = tile.parent;
                                    tileClone.transform.position = tile.position;

                                    tileClone.GetComponent<SpriteRenderer>().color = gameManager.themeDB.Get(gameManager.Theme).FontColor;

                                    // get child and set fill
                                    tileClone.transform.GetChild(0).GetComponent<SpriteRenderer>().color = gameManager.themeDB.Get(gameManager.Theme).FillTile;


                                    //destroy the old sprite
                                    Destroy(tile.gameObject);

                                    //unselect tile after setting it
                                    unselect = true;

                                    //sfx
                                    if (PlayerPrefs.GetInt("SFX") == 1)
                                    {
                                        sfxManager.GetComponent<AudioSource>().PlayOneShot(audioCorrect);
                                    }
                                }


                            }
                            break;
                    }

                                        

                    // Runs once per selected cell in either mode, refreshing the score and streak
                    // text and raising HighestCorrectStreak when the current streak beats it.
                    gameManager.scoreText.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Score");
                    gameManager.correctStreakText.GetComponent<Text>().text = "x" + PlayerPrefs.GetInt("CorrectStreak");

                    if (PlayerPrefs.GetInt("CorrectStreak") > PlayerPrefs.GetInt("HighestCorrectStreak"))
                    {
                        PlayerPrefs.SetInt("HighestCorrectStreak", PlayerPrefs.GetInt("CorrectStreak"));
                    }
                }


            }

        }


        // A rejected hint-mode guess leaves unselect false, so the cell stays selected for another
        // try.
        if (unselect)
            gameManager.UnSelectAll();

        gameManager.CheckAnswer(isCorrectCount);

    }

    private void DimmedButton()
    {
        // With the collider off, presses no longer reach this button until UnDimmedButton turns it
        // back on.
        GetComponent<SpriteRenderer>().color = gameManager.dimmedBtnColor;
        btnCollider.enabled = false;
    }

    private void UnDimmedButton()
    {
        // Reuses the dimmed colour's RGB with alpha 1 as the normal look.
        GetComponent<SpriteRenderer>().color = new Color(gameManager.dimmedBtnColor.r, gameManager.dimmedBtnColor.g, gameManager.dimmedBtnColor.b, 1);
        btnCollider.enabled = true;
    }


    //check 3 by 3 grid if there are unfilled spots
    bool GridCheck(int xPos, int yPos)
    {
        int xStart, xEnd, yStart, yEnd;
        int count = 0;

        //set row and column start and end 
        xStart = (xPos / 3 * 3);
        // Integer division snaps to the box's first index: for xPos 7, 7 / 3 * 3 = 6, and the end
        // is 6 + 2 = 8.
        xEnd = (((xPos / 3) * 3) + 2);
        yStart = (yPos / 3 * 3);
        yEnd = (((yPos / 3) * 3) + 2);

        //check the 3x3 grid if the grid is filled
        for (int i = xStart; i <= xEnd; i++)
        {
            for (int j = yStart; j <= yEnd; j++)
            {
                // Counts cells whose entry equals the answer table's string; an empty or wrong
                // cell does not match, so only a fully correct box returns true.
                if (gameManager.numberSets[i, j] == gameManager.currentSet.Tables["answerset"].Rows[i][j].ToString())
                {
                    count++;
                }
            }
        }
        //all the answers in this 3x3 grid are correct 
        return (count == 9) ? true : false;
    }

    bool AdjacentLineCheck(int xPos, int yPos)
    {

        int rCount = 0;
        int cCount = 0;
        int rows = gameManager.numberSets.GetLength(0);
        int columns = gameManager.numberSets.GetLength(1);

        //row
        for (int i = 0; i < rows; i++)
        {
            // The row check holds xPos fixed and walks columns; the column check below holds yPos
            // fixed and walks rows.
            if (gameManager.numberSets[xPos, i] == gameManager.currentSet.Tables["answerset"].Rows[xPos][i].ToString())
            {
                rCount++;
            }
        }

        //column
        for (int i = 0; i < columns; i++)
        {
            if (gameManager.numberSets[i, yPos] == gameManager.currentSet.Tables["answerset"].Rows[i][yPos].ToString())
            {
                cCount++;
            }
        }

        // True if either the cell's row or its column fully matches the answers; completing row 4
        // returns true even while that cell's column is still incomplete.
        return (rCount == rows || cCount == columns) ? true : false;

    }

    void SetNote()
    {
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (gameManager.gridsSelected[i, j])
                { 

                    Transform tile = gm.FindChild(i + "," + j);

                    //set dot
                    Transform dots = tile.FindChild("Dot " + transform.name.Substring(3, 1));
                    // Each tile has child dots named Dot plus a digit; a press flips this digit's
                    // dot on every selected cell and leaves the selection as it is.
                    dots.GetComponent<SpriteRenderer>().enabled = !dots.GetComponent<SpriteRenderer>().enabled;
                } 
            }
        }
    }
}
