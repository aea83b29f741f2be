/*
 * Quits on Escape release, and opens the leaderboard when the mouse button goes down while the
 * pointer is over this object.
 */
using UnityEngine;

public class LeaderBoard : MonoBehaviour
{

		bool enter = false;

		// Update is called once per frame
		void Update ()
		{

				if (Input.GetKeyUp (KeyCode.Escape)) {
						Application.Quit ();
				}

				if (Input.GetKeyDown (KeyCode.Mouse0) && enter == true) {
						enter = false;
			
								GPGSManager.instance.DisplayLeaderboard ();
				}
		}

		void OnMouseEnter ()
		{
				enter = true;
		}

		void OnMouseExit ()
		{
				enter = false;
		}
}
