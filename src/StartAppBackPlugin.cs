/*
 * Preloads a StartApp ad, then on Escape release quits only if StartAppWrapper.onBackPressed,
 * given this object's name, returns false.
 */
using UnityEngine;
using StartApp;

public class StartAppBackPlugin : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // important! the ad must be in cache before attempting to show it
        // calling this somewhere early in your code might be a good idea to
        // give the ad time to load
        StartAppWrapper.loadAd ();
    }
	
    // Update is called once per frame
	void Update () {
		// attention: should be checked in UPDATE - pressing key events do not work
		if(Input.GetKeyUp(KeyCode.Escape) && !StartAppWrapper.onBackPressed (this.gameObject.name))
		{
			//application will quit this screen normally
            exit();
		}
	}
    
    /// <summary>
    /// Only Update calls this.
    /// </summary>
    private void exit()
    {
        Application.Quit();
    }
}
