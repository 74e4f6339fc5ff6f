/*
 * Runs a ball shop panel that starts off-screen to the right and slides in. Only after the slide
 * finishes does it fill ContentHolder with one item per GameData.Balls entry, in list order.
 * Clicking an item calls ChangeItem, which either selects an owned ball or, if cash and points
 * both suffice, opens MessageBuyDialog with its Buy button wired to BuyItem. BuyItem records the
 * purchase and calls ChangeItem again. The Back button and Escape both slide the panel out, set
 * GameData.UpdateGui and destroy it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    public Sprite PointsSprite;
    private GameData GameData;
    public GameObject BallItem;
    public RectTransform ContentHolder;
    /// <summary>
    /// The buy popup is shown by scaling to one and hidden by scaling to zero; its Buy listeners
    /// are cleared on every close so one click never buys for earlier ids as well.
    /// </summary>
    public RectTransform MessageBuyDialog;

    void Start()
    {
        GameData = GameData.instance;
        DOTween.Init(false, true);

        // The panel starts one screen width to the right, so the slide at the end of Start brings
        // it into view.
        GetComponent<RectTransform>().localPosition = new Vector3(Screen.width, 0);

        // The "#,##" format writes nothing for zero, so zero cash is written as "0" here.
        transform.Find("Header").Find("TotalCash").Find("CashText").GetComponent<Text>().text = (GameData.UserData.Cash > 0 ? GameData.UserData.Cash.ToString("#,##") : "0");

        MessageBuyDialog.Find("Header").Find("CloseButton").GetComponent<Button>().onClick.AddListener(delegate
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Click);
            MessageBuyDialog.Find("BuyButton").GetComponent<Button>().onClick.RemoveAllListeners();
            MessageBuyDialog.transform.DOScale(Vector3.zero, 0.1f).OnComplete(delegate
            {
                transform.Find("DialogsBG").gameObject.SetActive(false);
            });
        });

        transform.Find("Back").GetComponent<Button>().onClick.AddListener(delegate
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3f).OnComplete(delegate
            {
                GameData.UpdateGui = true;
                Destroy(gameObject);
            });
        });

        // Items are built in list order after the slide-in, so child i of ContentHolder is
        // GameData.Balls[i]; ChangeItem and BuyItem rely on this when they call GetChild(id).
        GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f).OnComplete(delegate
        {
            foreach (GameData.Ball ball in GameData.Balls)
            {
                GameObject item = Instantiate(BallItem, ContentHolder, false);
                item.transform.Find("Image").GetComponent<Image>().sprite = ball.Image;

                int index = GameData.Balls.IndexOf(ball);
                // The chosen ball is tinted orange; ChangeItem uses the same orange and dark grey
                // for every other item.
                if (index == GameData.UserData.UserBall)
                {
                    item.GetComponent<Image>().color = new Color(1f, 0.58f, 0);
                }

                item.transform.Find("Precision").GetComponent<Slider>().value = ball.BallMass;

                item.GetComponent<Button>().onClick.AddListener(delegate { ChangeItem(index); });

                if (ball.CashPrice == 0 || GameData.UserData.OpenBalls.Contains(index.ToString()))
                {
                    item.transform.Find("Price").gameObject.SetActive(false);
                }
                else
                {
                    // A ball short on points shows its points requirement with PointsSprite, e.g.
                    // PointsForOpen 200 with 150 points shows 200. Once the player has enough
                    // points, the cash price is shown instead.
                    if (ball.PointsForOpen > 0 && GameData.UserData.Points < ball.PointsForOpen)
                    {
                        item.transform.Find("Price").Find("Text").Find("Image").GetComponent<Image>().sprite = PointsSprite;
                        item.transform.Find("Price").Find("Text").GetComponent<Text>().text = ball.PointsForOpen.ToString("#,##");
                    }
                    else
                        item.transform.Find("Price").Find("Text").GetComponent<Text>().text = ball.CashPrice.ToString("#,##");
                }
            }
        });
    }

    void ChangeItem(int id)
    {
        AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Click);
        GameData.Ball item = GameData.Balls[id];
        if (GameData.UserData.OpenBalls.Contains(id.ToString()))
        {
            GameData.UserData.UserBall = id;

            for (int i = 0; i < ContentHolder.childCount; i++)
            {
                ContentHolder.GetChild(i).GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
            }

            ContentHolder.GetChild(id).GetComponent<Image>().color = new Color(1f, 0.58f, 0);
        }
        else
        {
            // Both conditions must hold: with CashPrice 500 and PointsForOpen 200, a player with
            // 600 cash but 150 points gets the red price pulse, not the dialog.
            if (GameData.UserData.Cash >= item.CashPrice && GameData.UserData.Points >= item.PointsForOpen)
            {
                transform.Find("DialogsBG").gameObject.SetActive(true);
                MessageBuyDialog.gameObject.SetActive(true);
                MessageBuyDialog.Find("ItemImage").GetComponent<Image>().sprite = item.Image;
                MessageBuyDialog.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
                MessageBuyDialog.Find("Rays").transform.DOLocalRotate(new Vector3(0, 0, -360), 5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
                MessageBuyDialog.Find("BuyButton").GetComponent<Button>().onClick.AddListener(delegate
                {
                    BuyItem(id);
                });
            }
            else
            {
                // The price text pulses four times to 1.1 scale while its tag is red, then its
                // scale and green tint are restored.
                ContentHolder.GetChild(id).Find("Price").Find("Text").DOScale(new Vector3(1.1f, 1.1f, 1f), 0.1f).SetLoops(4).OnStart(delegate
                {
                    ContentHolder.GetChild(id).Find("Price").GetComponent<Image>().color = Color.red;
                }).OnComplete(delegate
                {
                    ContentHolder.GetChild(id).Find("Price").Find("Text").transform.DOScale(new Vector3(1, 1, 1), 0.1f);
                    ContentHolder.GetChild(id).Find("Price").GetComponent<Image>().color = new Color(0, 0.78f, 0, 1);
                });

                MessageBuyDialog.Find("BuyButton").GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }

        // This save runs on every branch, including the one that only opens the dialog.
        GameData.SaveUserData();
    }

    void BuyItem(int id)
    {
        GameData.Ball item = GameData.Balls[id];
        // OpenBalls is a comma-joined list of indices, checked with Contains here and in Start.
        GameData.UserData.OpenBalls = GameData.UserData.OpenBalls + "," + id;

        GameData.UserData.Cash -= item.CashPrice;

        transform.Find("Header").Find("TotalCash").Find("CashText").GetComponent<Text>().text = (GameData.UserData.Cash > 0 ? GameData.UserData.Cash.ToString("#,##") : "0");

        MessageBuyDialog.Find("BuyButton").GetComponent<Button>().onClick.RemoveAllListeners();
        // The price tag is hidden and the ball selected only after the dialog has shrunk;
        // ChangeItem then finds the id in OpenBalls, selects the ball and saves.
        MessageBuyDialog.transform.DOScale(Vector3.zero, 0.1f).OnComplete(delegate
        {
            ContentHolder.GetChild(id).Find("Price").gameObject.SetActive(false);
            transform.Find("DialogsBG").gameObject.SetActive(false);
            ChangeItem(id);
        });
    }

    void Update()
    {
        // Escape takes the same exit path as the Back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3f).OnComplete(delegate
            {
                GameData.UpdateGui = true;
                Destroy(gameObject);
            });
        }
    }
}
