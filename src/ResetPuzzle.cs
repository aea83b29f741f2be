using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ResetPuzzle : MonoBehaviour
{
        public Sprite answerCell;
        public Sprite answerCell2;
        Transform gm;
        bool enter = false;
        public float timeToWait;            //time to wait before accepting an input
        private float timeSinceLastCall;    //how much time has passed since last input was received
        private bool firstCall = true;      //allow first call without delay

        // Use this for initialization
        void Start()
        {
            gm = GameObject.Find("GameManager").transform;
        }

        // Update is called once per frame
        void Update()
        {
                // Reacts only while InGame is 1. After an erase, clicks within timeToWait seconds
                // are ignored, but the first click is always allowed.
                if (PlayerPrefs.GetInt("InGame") == 1) {
	                    timeSinceLastCall += Time.deltaTime;
	                    if ((timeSinceLastCall >= timeToWait || firstCall)) {
	                            if (Input.GetKeyDown (KeyCode.Mouse0) && enter == true) {
	                                    firstCall = false;
	                                    timeSinceLastCall = 0.0f;
	                                    EraseAll ();
	                            }
	                    }
	            }
        }

        /// <summary>
        /// Clears only the cells flagged in playerSets; every other cell keeps its number. The grid
        /// is then rebuilt from numberSets in "Reset" mode.
        /// </summary>
        void EraseAll()
        {
            // loop and erase the players set 
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (gm.GetComponent<GameManager>().playerSets[i, j])
                    {
                    
                        gm.GetComponent<GameManager>().numberSets[i, j] = string.Empty;
                    }
                }
            }

            // Selection is cleared before the tiles are destroyed and recreated.
            gm.GetComponent<GameManager>().UnSelectAll();
            gm.GetComponent<GameManager>().DestroyGrid();
            gm.GetComponent<GameManager>().PopulateGrid("Reset"); 
            return;

        }

        void OnMouseEnter()
        {
            enter = true;
        }


        void OnMouseExit()
        {
            enter = false;
        }
}
