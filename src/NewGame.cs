/*
 * Starts a fresh puzzle through the scene's GameManager: resets the timer, rebuilds the grid for
 * the stored difficulty, clears leftover clones, hides the lose message, calls ScaleUp(false) on
 * the win message, and shows the bottom menu and hint. The reset runs once after a countdown when
 * enable is set, at once through SetNewGame, or half a second later through SetNewGameDelay. Each
 * route sets InGame to 1 in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class NewGame : MonoBehaviour
{

		public bool enable = false;
        private Transform gm;
        private GameManager gameManager;
		public Transform winMessage;
		public Transform loseMessage;
        public GameObject bottomMenu;
	
		bool enter;

        /// <summary>
        /// Seconds counted down by Update while enable is true; once it reaches zero or below,
        /// startOnce makes SetNewGame run a single time.
        /// </summary>
        public float timeBeforeStart;
        bool startOnce;

        public float timeToWait;            //time to wait before accepting an input
        private float timeSinceLastCall;    //how much time has passed since last input was received
        private bool firstCall = true;      //allow first call without delay
        // Use this for initialization
        void Start()
        {

            gm = GameObject.Find("GameManager").transform;
            if (gm)
            {
                gameManager = gm.GetComponent<GameManager>();

            }

        }

        // Update is called once per frame
		void Update ()
		{
	            if (enable == true) {
	                    if (timeBeforeStart > 0) {
	                            timeBeforeStart -= Time.deltaTime;
	                    }
	            
	                    if (timeBeforeStart <= 0 && startOnce == false) {
	                            startOnce = true;
	                            SetNewGame ();
	                            PlayerPrefs.SetInt ("InGame", 1);
	                    }
	            }
            
		}

		public void SetNewGame ()
		{ 
				PlayerPrefs.SetInt ("InGame", 1);
                gm.GetComponent<Timer>().SetTimer();
				// GameManager's teardown and number-count reset run before a puzzle is generated
				// and populated, the same order NewGameDelay follows.
				gameManager.DestroyGrid ();
				gameManager.ResetNumberCountOnBoard ();
				gameManager.NewGame (PlayerPrefs.GetInt ("Difficulty"));
				gameManager.PopulateGrid ("NewGame");
                gameManager.GridSelection(false);
                gm.GetComponent<DestroyClone>().Destroy();

				winMessage.GetComponent<LeanTweenAnim> ().ScaleUp (false);
				loseMessage.gameObject.SetActive(false);

                bottomMenu.SetActive(true);
                gameManager.hint.SetActive(true);

            

        }

        public void SetNewGameDelay()
        {
            StartCoroutine(NewGameDelay());
        }

        IEnumerator NewGameDelay()
        {
            winMessage.GetComponent<LeanTweenAnim>().ScaleUp(false);
            // Waits half a second of scaled time so the win message's tween can play before the
            // board is rebuilt.
            yield return new WaitForSeconds(0.5f);

            PlayerPrefs.SetInt("InGame", 1);
            SFXManager.Instance.PlayAudioClip(5);
            gm.GetComponent<Timer>().SetTimer();
            gameManager.DestroyGrid();
            gameManager.ResetNumberCountOnBoard();
            gameManager.NewGame(PlayerPrefs.GetInt("Difficulty"));
            gameManager.PopulateGrid("NewGame");
            gameManager.GridSelection(false);
            gm.GetComponent<DestroyClone>().Destroy();
            loseMessage.gameObject.SetActive(false);

            bottomMenu.SetActive(true);
            gameManager.hint.SetActive(true);
        }
}
