/*
 * Runs a 5 × 5 grid puzzle where pressing a cell toggles it and its orthogonal neighbours, and a
 * level is won when every cell is off. Start reads the level file and the message file from
 * streaming assets, waits until both are parsed, then builds the board and draws the current
 * level. Presses arrive through GameBoard.OnLightSwitch as cell-index strings; each is applied to
 * the GameModel gm, mirrored onto the board cells and counted against the solution length.
 * _currentLevel keeps the level's starting grid for RESET. Unsubscribing from the board event and
 * _isBtnActive keep presses and buttons out while a transition runs.
 */
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine;
using System;

namespace DalriNor
{
    public class Game : MonoBehaviour
    {

        /// <summary>
        /// Static and set once names.json is parsed, choosing the Russian list only when the system
        /// language is Russian; Start waits for it to be non-null, and GetRandomMessage picks from
        /// it.
        /// </summary>
        public static List<Message> messages;

        public Text LevelInfo;
        public LayerMask layerMask;
        
        private Rocks _rocks;

        public GameModel gm { get; private set; }
        public GameBoard gb { get; private set; }
        /// <summary>
        /// Parsed from levels.txt; SetLevel falls back to generated levels once _levelId passes its
        /// length.
        /// </summary>
        public static Level[] levels { get; private set; }
        public string lang { get; private set; }


        private bool _isPlaying, _isRandomPlaying;
        /// <summary>
        /// _levelId starts at 0 and is advanced by SetLevel; _currentRocks counts presses on this
        /// level and _currentSolution is the target count, both shown by UpdateScore.
        /// </summary>
        private int _levelId, _currentRocks, _currentSolution;
        private int _files = 0;

        /// <summary>
        /// _currentLevel holds the level's starting grid for resets; _currentState is a copy of the
        /// live grid taken when a solution is shown.
        /// </summary>
        GameModel _currentState, _currentLevel;

        private bool _isBtnActive = true;

        private void Awake() {
            gm = new GameModel();
            gb = FindObjectOfType<GameBoard>();
            _rocks = FindObjectOfType<Rocks>();

            lang = Application.systemLanguage.ToString();
        }

        IEnumerator Start() {
            gb.OnLightSwitch += OnBoardLightSwitch;

            var filePath = Path.Combine(Application.streamingAssetsPath, "levels.txt");

            // A local path is read synchronously, so this callback can run inside StartCoroutine
            // itself; the wait below therefore tests the stored results rather than the
            // coroutines.
            StartCoroutine(ReadTextFile(filePath, (txt) => {
                var content = LevelData.ParseLevelFile(txt);

                levels = content.levels;

                var score = ScoreManager.GetScore();
                // SetLevel adds its step to _levelId, which starts at 0, so the saved days value
                // selects the level index directly: days 3 opens levels[3].
                SetLevel(score.days);
            }));

            filePath = Path.Combine(Application.streamingAssetsPath, "names.json");
            StartCoroutine(ReadTextFile(filePath, (txt) => {
                var content = TextData.ParseTextFile(txt);

                switch (lang) {
                    case "Russian" :
                        messages = content.Russian;
                        break;
                    default :
                        messages = content.English;
                        break;
                }
            }));

            // Holds StartUp back until both callbacks have stored their data.
            yield return new WaitUntil(() => messages != null && levels != null);

            StartUp();
        }

        public void RateUs() {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzlegame");
        }

        public string GetRandomMessage() {
            return Util.RandomElement(messages).msg;
        }

        /// <summary>
        /// obj is the pressed cell's name, which GameBoard sets to its flat index x + y * width.
        /// </summary>
        void OnBoardLightSwitch(string obj) {
            _currentRocks++;
            UpdateScore();

            gb.cells[int.Parse(obj)].Blink(false);

            // MakeTurn toggles the pressed cell and its in-grid orthogonal neighbours in the model
            // and returns their indices, so the same board cells are toggled; a corner press
            // returns three cells, an inner press five.
            foreach(var x in gm.MakeTurn(int.Parse(obj))) {
                gb.cells[x].Toggle();
            }

            // Unsubscribing and clearing _isBtnActive stop presses and buttons until NextLevel
            // re-subscribes after the two-second delay.
            if (gm.IsGameOver()) {
                gb.OnLightSwitch -= OnBoardLightSwitch;
                _isBtnActive = false;

                var score = new Score() {
                    days = 1,
                    playerRocks = _currentRocks,
                    AIRocks = _currentSolution
                };

                ScoreManager.UpdateScore(score);

                StartCoroutine(Delay(2, () => {
                    NextLevel();
                    _isBtnActive = true;
                }));
            }
        }

        /// <summary>
        /// Sets Time.timeScale; the WaitForSeconds in Delay runs on scaled time, so the level
        /// change after a win stretches or shrinks with it.
        /// </summary>
        public void TimeScaler(int scale) {
            Time.timeScale = scale;
        }

        void UpdateScore() {
            LevelInfo.text = string.Format("{0} / {1}", _currentRocks, _currentSolution);
        }

        IEnumerator Delay(float delay, Action cb) {
            yield return new WaitForSeconds(delay);
            cb();
        }

        void StartUp() {
            gb.GenerateBoard(gm.width, gm.height);
            
            foreach (var cell in gb.cells) {
                cell.SetSwitch(false);
            }

            LoadState();
        }

        /// <summary>
        /// Advances _levelId by one and draws that level; after a win the model and board are all
        /// off, which DrawBoard's toggling relies on.
        /// </summary>
        void NextLevel() {
            SetLevel(1);
            LoadState();
            gb.OnLightSwitch += OnBoardLightSwitch;
        }

        /// <summary>
        /// Paths containing "://" are loaded through WWW and read once it finishes; other paths are
        /// read from disk at once, before any yield.
        /// </summary>
        private IEnumerator ReadTextFile(string filePath, Action<string> cb) {
            if (filePath.Contains("://")) {
                using (var www = new WWW(filePath)) {
                    yield return www;
                    cb(www.text);
                }
            } else {
                cb(File.ReadAllText(filePath));
            }
        }

        private void Update () {

            // With two or more touches over a UI element, clicks are ignored for this frame.
            if (Input.touchCount > 1 && EventSystem.current.IsPointerOverGameObject()) {
                print("Return");
                return;
            }

    		if (Input.GetMouseButtonDown(0)) {
                RaycastHit hit; 
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The ray reaches 21 units and hits only layerMask layers; the hit object's name
                // must be a cell index, since int.Parse throws on anything else.
                if(Physics.Raycast(ray, out hit, 21, layerMask)) {
                    var val = int.Parse(hit.transform.name);
                    _rocks.MoveTo(gb.cells[val].position);
                }
            }
        }

        /// <summary>
        /// Buttons lock on entry; the RESET and SOLUTION coroutines set _isBtnActive back to true
        /// when they finish.
        /// </summary>
        public void OnButton(string btnName) {
            if (_isBtnActive) {
                _isBtnActive = false;
            
                switch (btnName) 
                {
                    case "RESET" :
                        StartCoroutine(OnReset(LoadState));
                        break;

                    case "SOLUTION":                   
                        StartCoroutine(OnSolution());
                        break;

                    default:
                        break;
                }
            }
        }

        IEnumerator OnReset(Action cb) {
            // Game logic
            gb.OnLightSwitch -= OnBoardLightSwitch;
            
            foreach (var cell in gb.cells) {
                cell.Blink(false);
            }

            // gm.Reset turns every lit model cell off and returns those indices, so DrawBoard
            // turns the same board cells off; the starting grid is then restored and cb
            // (LoadState) toggles its lit cells back on and clears the press count.
            DrawBoard(gm.Reset());
            gm.SetState(_currentLevel.state);

            cb();

            // Presses stay unsubscribed for half a second while the toggles play.
            yield return new WaitForSeconds(0.5f);
            gb.OnLightSwitch += OnBoardLightSwitch;
            _isBtnActive = true;
        }

        IEnumerator OnSolution() {
            // Keeps a copy of the grid as it stood when the solution was asked for; SetState
            // copies values rather than keeping the array.
            _currentState = new GameModel();
            _currentState.SetState(gm.state);

            foreach (var cell in gb.cells) {
                cell.Blink(false);
            }

            var answer = Solution.Solve(gm.state);

            // Marks each answer cell blinking, in shuffled order; a later press clears the blink
            // on its own cell.
            foreach (var cell in Util.Shuffle(answer)) {
                gb.cells[cell].Blink(true);
            }

            yield return null;

            _isBtnActive = true;
        }

        /// <summary>
        /// Toggles each listed cell with a random duration from 0.2 to 1 so cells change out of
        /// step; because it toggles rather than sets, a cell's shown state depends on what it
        /// showed before.
        /// </summary>
        private void DrawBoard(int[] setup) {
            foreach(var i in setup) {
                gb.cells[i].duration = UnityEngine.Random.Range(0.2f, 1f);
                gb.cells[i].Toggle();
            }
        }

        /// <summary>
        /// Clears the press count and toggles on the level's lit cells; callers leave the board all
        /// off first: StartUp switches each cell off, a win leaves no lit cell, and OnReset turns
        /// lit cells off.
        /// </summary>
        void LoadState() {
            _currentRocks = 0;
            UpdateScore();
            
            DrawBoard(gm.SetState(_currentLevel.state));

            Debug.Log(gm);
        }

        /// <summary>
        /// Past the end of levels, the grid comes from 14 random presses on gm, which changes gm's
        /// own state too; _currentSolution takes the length of the answer Solution.Solve returns,
        /// so a 7-cell answer sets a target of 7.
        /// </summary>
        void SetLevel(int step) {
            _levelId += step;        
            _currentLevel = new GameModel();
                
                int[,] state;
                if(_levelId < levels.Length)
                    state = levels[_levelId].setup;
                else
                    state = gm.RandomLevel(14);

                _currentLevel.SetState(state);
                
                _currentSolution = Solution.Solve(state).Length;
        }
    }
}
