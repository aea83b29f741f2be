/*
 * Builds the puzzle game's object tree under an inactive root and wires the inspector fields of
 * GameManager, NewGame and the other components, then activates the root so all of them wake with
 * those fields already set. Start writes the mode and level to PlayerPrefs before anything is
 * built and then runs 0.3 s of frames. Command turns one text line into a pointer event, click,
 * key press or direct GameManager call, then runs 0.1 s of frames. Screen renders the board and
 * status by reading the tiles found under GameManager as children named "x,y".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Does the part of the engine's scene: creates the game's objects, attaches their components,
    /// sets their inspector fields, and delivers taps, clicks and keys. It holds no game logic.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Frame step passed to every EngineHost.Run here, so running 0.1 s advances at 0.02 s per
        /// step.
        /// </summary>
        public const float DeltaTime = 0.02f;

        public GameManager gameManager;
        public NewGame newGame;
        /// <summary>
        /// Digit n's button sits at index n - 1; the num and check commands index it the same way.
        /// </summary>
        public readonly GameObject[] numberButtons = new GameObject[9];
        public GameObject note, nextGameButton, leaderBoard, resetPuzzle, winPopup, losePopup, particle;
        public Text score, streak, timer, winScore, winTimer;
        public TextMesh hints;

        /// <summary>
        /// Both roots start inactive: components added under root do not wake until Build activates
        /// it, and prefabs is never activated, so the tile templates stay dormant.
        /// </summary>
        readonly Transform root = Inactive("Scene");
        readonly Transform prefabs = Inactive("Prefabs");

        /// <summary>
        /// Stores the mode and level as the game's menu would, builds the scene, and runs frames
        /// until the game has started.
        /// </summary>
        public static Scene Start(string mode, int level)
        {
            // "hint" maps to HintMode (1) and any other mode to ChallengeMode (0); both keys are
            // written before Build, so they are already in PlayerPrefs when components wake.
            PlayerPrefs.SetInt("GameMode", (int)(mode == "hint" ? GameMode.HintMode : GameMode.ChallengeMode));
            PlayerPrefs.SetInt("Difficulty", level);
            var scene = new Scene();
            scene.Build();
            EngineHost.Run(0.3f, DeltaTime);
            return scene;
        }

        static Transform Inactive(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go.transform;
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            return go;
        }

        /// <summary>
        /// The new() constraint is only a constraint; the component itself comes from AddComponent
        /// on a fresh child.
        /// </summary>
        static T With<T>(Transform parent, string name) where T : Component, new()
        {
            return Child(parent, name).AddComponent<T>();
        }

        static Theme Theme(Color background, Color fill, Color highlight, Color empty, Color font)
        {
            return new Theme { Background = background, FillTile = fill, HighlightTile = highlight, EmptyTile = empty, FontColor = font };
        }

        /// <summary>A tile prefab: the digit it shows (a placeholder label), its background and effects.</summary>
        GameObject Tile(string name, string digit)
        {
            GameObject tile = Child(prefabs, name);
            tile.AddComponent<Highlight>();
            tile.AddComponent<SelectGrid>();
            tile.AddComponent<SpriteRenderer>();
            tile.AddComponent<TextMesh>().text = digit;
            // Background is added before the other children, so it is child 0, the child Screen
            // reads with GetChild(0) for the highlight colour.
            With<SpriteRenderer>(tile.transform, "Background");
            With<SpriteRenderer>(tile.transform, "Border").sortingOrder = 2;
            GameObject glow = Child(tile.transform, "GlowFX");
            glow.AddComponent<ParticleSystem>();
            glow.AddComponent<ParticleSystemRenderer>().sortingOrder = 1;
            // GlowFX starts inactive; Screen lists a tile as glowing only while it is active.
            glow.SetActive(false);
            Child(tile.transform, "Highlight Red").SetActive(false);
            // Nine note dots start disabled; Screen reports a tile's enabled dots as its notes.
            for (int n = 1; n <= 9; n++)
            {
                With<SpriteRenderer>(tile.transform, "Dot " + n).enabled = false;
            }
            return tile;
        }

        void Build()
        {
            GameObject manager = Child(root, "GameManager");
            gameManager = manager.AddComponent<GameManager>();
            manager.AddComponent<Timer>();
            manager.AddComponent<SaveGame>();
            manager.AddComponent<LoadGame>();
            // The CameraShake is kept so its camTransform can be set once the Main Camera object
            // exists further down.
            CameraShake shake = manager.AddComponent<CameraShake>();
            manager.AddComponent<DestroyClone>();
            manager.AddComponent<HighlightNumbers>();

            GameObject sfx = Child(root, "SFX Manager");
            sfx.AddComponent<AudioSource>();
            // Six clips, indices 0 to 5, named "Effect 0" to "Effect 5".
            sfx.AddComponent<SFXManager>().audioClips = Enumerable.Range(0, 6).Select(i => new AudioClip { name = "Effect " + i }).ToArray();

            note = Child(root, "Note");
            note.AddComponent<CreateNote>();
            for (int n = 1; n <= 9; n++)
            {
                GameObject button = Child(root, "Num" + n);
                button.AddComponent<SpriteRenderer>();
                // Screen lists a number as dimmed when this Collider is disabled.
                button.AddComponent<Collider>();
                SetAnswerAndNote answer = button.AddComponent<SetAnswerAndNote>();
                answer.audioCorrect = new AudioClip { name = "Correct" };
                answer.audioWrong = new AudioClip { name = "Wrong" };
                numberButtons[n - 1] = button;
            }

            // originalCells holds digit tiles 1 to 9 at indices 0 to 8, then the Question Tile at
            // 9 and the Player Tile at 10; playerCells holds 1 to 9 at 0 to 8. Only cells[0] is
            // filled.
            var cells = new GameManager.Cells();
            for (int n = 1; n <= 9; n++)
            {
                cells.originalCells[n - 1] = Tile("Tile " + n, n.ToString());
                cells.playerCells[n - 1] = Tile("Player Tile " + n, n.ToString());
            }
            cells.originalCells[9] = Tile("Question Tile", "");
            cells.originalCells[10] = Tile("Player Tile", "");
            gameManager.cells[0] = cells;

            gameManager.themeDB = ScriptableObject.CreateInstance<ThemeDatabase>();
            // Two themes; Screen compares tile colours with HighlightTile of the theme at
            // gameManager.Theme.
            gameManager.themeDB.Add(Theme(new Color(0.1f, 0.1f, 0.2f), new Color(0.9f, 0.9f, 0.9f), new Color(1f, 0.9f, 0.5f), new Color(0.7f, 0.7f, 0.7f), new Color(0, 0, 0)));
            gameManager.themeDB.Add(Theme(new Color(0.2f, 0.1f, 0.1f), new Color(0.8f, 1f, 0.8f), new Color(0.5f, 0.8f, 1f), new Color(0.5f, 0.5f, 0.5f), new Color(0.2f, 0.2f, 0.6f)));

            Transform topPanel = Child(root, "Top Panel").transform;
            score = With<Text>(topPanel, "Score");
            timer = With<Text>(topPanel, "Timer");
            streak = With<Text>(topPanel, "Streak");
            winPopup = Child(root, "Win Message");
            winPopup.AddComponent<LeanTweenAnim>();
            // Zero scale and inactive: Screen counts the win popup as shown only when it is active
            // and scaled above zero, which LeanTweenAnim.ScaleUp(true) brings about.
            winPopup.transform.localScale = Vector3.zero;
            winPopup.SetActive(false);
            winScore = With<Text>(winPopup.transform, "Win Score");
            winTimer = With<Text>(winPopup.transform, "Win Timer");
            losePopup = Child(root, "Lose Message");
            losePopup.SetActive(false);
            GameObject bottomMenu = Child(root, "Bottom Menu");
            Transform reset = Child(bottomMenu.transform, "Reset").transform;
            Child(reset, "Reset Board");
            Child(reset, "Hint Mode Label").SetActive(false);
            GameObject hint = Child(root, "Hint");
            hints = With<TextMesh>(hint.transform, "Hint Count");
            hints.text = "9";

            gameManager.topPanel = topPanel;
            gameManager.scoreText = score.transform;
            gameManager.correctStreakText = streak.transform;
            gameManager.TimerPanel = timer;
            gameManager.ScorePanel = score;
            gameManager.WinScore = winScore;
            gameManager.WinTimer = winTimer;
            gameManager.winMessage = winPopup;
            gameManager.loseMessage = losePopup;
            gameManager.bottomMenu = bottomMenu;
            gameManager.hint = hint;
            gameManager.hintText = hints.transform;
            gameManager.background = With<SpriteRenderer>(root, "Background");
            gameManager.dimmedBtnColor = new Color(1f, 1f, 1f, 0.3f);
            gameManager.initPosX = -2.8f;
            gameManager.initPosY = 2.8f;
            gameManager.audioClip = new AudioClip { name = "Start" };
            shake.camTransform = Child(root, "Main Camera").transform;

            newGame = With<NewGame>(root, "New Game");
            newGame.enable = true;
            newGame.timeBeforeStart = 0.1f;
            newGame.winMessage = winPopup.transform;
            newGame.loseMessage = losePopup.transform;
            newGame.bottomMenu = bottomMenu;
            With<PlayerManager>(root, "Player Manager");
            leaderBoard = Child(root, "LeaderBoard");
            leaderBoard.AddComponent<Collider>();
            leaderBoard.AddComponent<LeaderBoard>();
            resetPuzzle = Child(root, "Reset Puzzle");
            resetPuzzle.AddComponent<Collider>();
            resetPuzzle.AddComponent<ResetPuzzle>().timeToWait = 1f;
            particle = Child(root, "Particle");
            particle.AddComponent<ParticleSystem>();
            particle.AddComponent<PlayParticleAfterDelay>().time = 3f;
            nextGameButton = Child(root, "Next Game");
            nextGameButton.SetActive(false);

            // Activated last, so every component wakes with its references already assigned;
            // children set inactive above stay inactive.
            root.gameObject.SetActive(true);
        }

        /// <summary>
        /// Finds a direct child of GameManager named "x,y", e.g. Tile(3, 5) looks for "3,5";
        /// returns null when no such tile exists, and a caller that dereferences it throws.
        /// </summary>
        public Transform Tile(int x, int y)
        {
            return gameManager.transform.Find(x + "," + y);
        }

        /// <summary>
        /// "3,5" becomes [3, 5]; a missing or non-numeric part throws FormatException, which the
        /// host's read loop prints.
        /// </summary>
        static int[] Cell(string text)
        {
            return text.Split(',').Select(int.Parse).ToArray();
        }

        void Click(GameObject go)
        {
            // Hover first, then press Mouse0 and run one frame so the press is seen while the
            // pointer is over go, then leave.
            EngineHost.MouseEnter(go);
            EngineHost.PressKey(KeyCode.Mouse0);
            EngineHost.Frame(DeltaTime);
            EngineHost.MouseExit(go);
        }

        /// <summary>
        /// Carries out one command of the host's input, then runs 0.1 s of frames. Returns false
        /// once the game quits.
        /// </summary>
        public bool Command(string line)
        {
            // Runs of spaces give no empty words; an empty line maps to "" and falls through to
            // the help text.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int[] cell;
            switch (words.Length == 0 ? "" : words[0])
            {
                case "tap":
                    cell = Cell(words[1]);
                    // A missing argument throws IndexOutOfRangeException and an absent tile a
                    // NullReferenceException; the host reports both and keeps running.
                    EngineHost.PointerDown(Tile(cell[0], cell[1]).gameObject);
                    break;
                case "num":
                    EngineHost.PointerDown(numberButtons[int.Parse(words[1]) - 1]);
                    break;
                case "note":
                    EngineHost.PointerDown(note);
                    break;
                case "erase":
                    gameManager.ResetSelectedTile();
                    break;
                case "reset":
                    gameManager.ResetWholeBoard();
                    break;
                case "eraseall":
                    Click(resetPuzzle);
                    break;
                case "hint":
                    gameManager.ShowHint();
                    break;
                case "answer":
                    gameManager.ShowAnswer();
                    gameManager.DestroyGrid();
                    // After showing the answer the grid is destroyed and rebuilt, passing "Hint";
                    // mine does the same with "Reset".
                    gameManager.PopulateGrid("Hint");
                    break;
                case "mine":
                    gameManager.ShowPlayerAnswer();
                    gameManager.DestroyGrid();
                    gameManager.PopulateGrid("Reset");
                    break;
                case "check":
                    cell = Cell(words[2]);
                    // check N X,Y logs GameManager.CheckDupes for digit N's button at that cell.
                    Debug.Log("CheckDupes: " + gameManager.CheckDupes(numberButtons[int.Parse(words[1]) - 1].transform, cell[0], cell[1]));
                    break;
                case "ad":
                    gameManager.Ads();
                    break;
                case "theme":
                    // The theme index is stored under "Colour Theme" before ChangeTheme runs.
                    PlayerPrefs.SetInt("Colour Theme", int.Parse(words[1]));
                    gameManager.ChangeTheme();
                    break;
                case "next":
                    gameManager.EnableObject(nextGameButton);
                    // A new game is scheduled only if EnableObject left the next game button
                    // active.
                    if (nextGameButton.activeSelf)
                    {
                        newGame.SetNewGameDelay();
                    }
                    break;
                case "leaderboard":
                    Click(leaderBoard);
                    break;
                case "key":
                    // Enum.Parse is case-sensitive here, so "Escape" works and "escape" throws;
                    // two extra steps run before the common 0.1 s.
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    EngineHost.Run(2 * DeltaTime, DeltaTime);
                    break;
                case "wait":
                    // Seconds use the invariant culture, so "0.5" parses the same under every
                    // locale.
                    EngineHost.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), DeltaTime);
                    break;
                case "pause":
                    EngineHost.Pause(true);
                    break;
                case "quit":
                    EngineHost.Quit();
                    return false;
                // Unknown words print the command list and return without running frames.
                default:
                    Console.WriteLine("commands: tap X,Y | num N | note | erase | reset | eraseall | hint | answer | mine | check N X,Y | ad | theme N | next | leaderboard | key A|B|C|Escape | wait S | pause | quit");
                    return true;
            }
            // Every handled command is followed by 0.1 s of frames; if a component asked to quit
            // meanwhile, the engine quits and false ends the host loop.
            EngineHost.Run(0.1f, DeltaTime);
            if (EngineHost.QuitRequested)
            {
                EngineHost.Quit();
                return false;
            }
            return true;
        }

        /// <summary>The screen, read from the objects themselves.</summary>
        public string Screen()
        {
            // The theme is needed to recognise highlighted tiles by colour.
            Theme theme = gameManager.themeDB.Get(gameManager.Theme);
            var text = new StringBuilder("    x 0 1 2   3 4 5   6 7 8\n");
            var highlighted = new List<string>();
            var marks = new List<string>();
            for (int y = 0; y < 9; y++)
            {
                // Rows run over y and columns over x, with a border line before rows 0, 3 and 6
                // and a bar after columns 2, 5 and 8; a missing tile shows "?" and an empty digit
                // ".".
                text.Append(y % 3 == 0 ? "  +-------+-------+-------+\n" : "");
                text.Append("y " + y + " |");
                for (int x = 0; x < 9; x++)
                {
                    Transform tile = Tile(x, y);
                    string digit = tile == null ? "?" : tile.GetComponent<TextMesh>().text;
                    text.Append(" " + (digit == "" ? "." : digit) + (x % 3 == 2 ? " |" : ""));
                    if (tile == null)
                    {
                        continue;
                    }
                    string name = x + "," + y;
                    // A tile counts as highlighted when its first child's colour exactly equals
                    // the theme's HighlightTile.
                    if (tile.GetChild(0).GetComponent<SpriteRenderer>().color.Equals(theme.HighlightTile))
                    {
                        highlighted.Add(name);
                    }
                    if (gameManager.gridsSelected[x, y])
                    {
                        marks.Add("selected " + name);
                    }
                    if (tile.Find("GlowFX").gameObject.activeSelf)
                    {
                        marks.Add("glow " + name);
                    }
                    if (tile.GetComponent<Renderer>().material.color.Equals(Color.red))
                    {
                        marks.Add("red " + name);
                    }
                    // E.g. dots 2 and 7 enabled on tile 4,1 give "notes 4,1 [2 7]".
                    var dots = Enumerable.Range(1, 9).Where(n => tile.Find("Dot " + n).GetComponent<SpriteRenderer>().enabled);
                    if (dots.Any())
                    {
                        marks.Add("notes " + name + " [" + string.Join(" ", dots) + "]");
                    }
                }
                text.Append("\n");
            }
            text.Append("  +-------+-------+-------+\n");
            text.Append("highlighted: " + (highlighted.Count == 0 ? "none" : string.Join(" ", highlighted)) + "\n");
            text.Append(string.Join("\n", marks) + (marks.Count > 0 ? "\n" : ""));
            // Each DestroyAfterSeconds object is reported as a hint tile; its cell is the
            // GameManager child at exactly the same position, or "?" when none matches.
            foreach (DestroyAfterSeconds hintTile in UnityEngine.Object.FindObjectsOfType<DestroyAfterSeconds>())
            {
                Transform under = Enumerable.Range(0, gameManager.transform.childCount).Select(gameManager.transform.GetChild)
                    .FirstOrDefault(t => t.position.Equals(hintTile.transform.position));
                text.Append("hint tile " + hintTile.GetComponent<TextMesh>().text + " at " + (under == null ? "?" : under.name) + "\n");
            }
            // The streak is marked hidden when its object is inactive.
            text.Append("score " + score.text + "  streak " + streak.text + (streak.gameObject.activeSelf ? "" : " (hidden)") + "  timer " + timer.text + "  hints " + hints.text + "\n");
            text.Append("win popup " + (winPopup.activeSelf && winPopup.transform.localScale.x > 0 ? "shows" : "hidden") + " (score " + winScore.text + ", time " + winTimer.text + ")"
                + "  lose popup " + (losePopup.activeSelf ? "shows" : "hidden")
                + "  next game button " + (nextGameButton.activeSelf ? "shows" : "hidden") + "\n");
            // Buttons whose Collider is disabled are listed as dimmed, by digit.
            var dimmed = Enumerable.Range(1, 9).Where(n => !numberButtons[n - 1].GetComponent<Collider>().enabled);
            text.Append("dimmed buttons: " + (dimmed.Any() ? string.Join(" ", dimmed) : "none") + "  note edit " + (note.GetComponent<CreateNote>().edit ? "on" : "off") + "\n");
            return text.ToString();
        }
    }
}
