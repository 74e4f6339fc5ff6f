/*
 * Opens a fixed store listing page through Application.OpenURL when moregames is called.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour {

	public void moregames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }
}
