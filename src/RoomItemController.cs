/*
 * Drives one room card in the menu list, where SceneID indexes GameData.ScenesList. Start copies
 * that entry's prizes, entry fee, image and title into named child objects, starts the rays
 * spinning and wires the card's button to RoomClick. A click loads the room's scene when cash
 * covers the fee. Otherwise it flashes the fee badge and then asks RoomsManager.instance to shake
 * its free-cash button, so a started RoomsManager must exist in the same scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class RoomItemController : MonoBehaviour
{

    //This is the room item in the MENU. This Items are created in the menu from the list full of scenes.
    //GAMEDATA has a SCENE LIST that is created through Scriptable Objects - Look at the Scriptable Object Callamity
    //Item has a SceneID that is the one to call when the USER taps it.
    
    private GameData GameData;

    /// <summary>
    /// Index into GameData.ScenesList, read in Start and again on every click.
    /// </summary>
    public int SceneID;

    void Start()
    {
        GameData = GameData.instance;

        //Start cash text animation
        transform.Find("CashPrize").Find("Rays").transform.DOLocalRotate(new Vector3(0, 0, -360), 5, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

        
        //Show room prize and cash fee to be paid

        transform.Find("CashPrize").GetComponent<Text>().text = GameData.ScenesList[SceneID].SceneCashPrize.ToString("#,##");
        transform.Find("PointsPrize").GetComponent<Text>().text = GameData.ScenesList[SceneID].ScenePointsPrize.ToString("#,##");
        transform.Find("Fees").transform.Find("FeeText").GetComponent<Text>().text = GameData.ScenesList[SceneID].SceneEntryFee.ToString("#,##");

        //Show room Image and title
        transform.Find("Header").Find("Image").GetComponent<Image>().sprite = GameData.ScenesList[SceneID].SceneImage;
        transform.Find("Header").Find("Title").GetComponent<Text>().text = GameData.ScenesList[SceneID].SceneTitle;

        //Select and load scene

        GetComponent<Button>().onClick.AddListener(() => { RoomClick(); });
    }

    private void RoomClick()
    {
        Debug.Log("Game one to one Room Click Adds here");

        // Six yoyo loops of 0.075 seconds take 0.45 seconds and end at the original scale, and
        // only then is the badge color reset and the free-cash button shaken.
        AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Click);

        // Equal cash is enough: with a fee of 500, cash of 500 loads the room and cash of 300
        // takes the red branch.
        if (GameData.ScenesList[SceneID].SceneEntryFee <= GameData.UserData.Cash)
        {
            GameData.SelectedScene = SceneID;
            SceneManager.LoadScene(GameData.ScenesList[SceneID].SceneName);
        }
        else
        {
            //Color the FEE BUTT to RED
            transform.Find("Fees").GetComponent<Image>().color = Color.red;

            //Loop a tween and reset fee color at the end
            transform.Find("Fees").Find("FeeText").localScale = Vector3.one;
            transform.Find("Fees").Find("FeeText").transform.DOScale(1.10f, 0.075f).SetLoops(6, LoopType.Yoyo).OnComplete(() => { transform.Find("Fees").GetComponent<Image>().color = new Color(0,0,0,0.40f);  RoomsManager.instance.ShakeFreeCashButton(); });
            
        }
    }
}
