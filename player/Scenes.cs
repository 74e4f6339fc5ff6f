// The scenes, prefabs and inspector data the game's scripts expect, built for the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// Parent of all shared dialog templates. It stays null until the first Prefabs call, which is
    /// how that call knows the templates already exist.
    /// </summary>
    static Transform holder;
    /// <summary>
    /// Templates built once under holder and handed by reference to the menu and room scripts.
    /// </summary>
    static GameObject settingsDialog, profileDialog, freeCashDialog, shopDialog, ballItem, collectDialog;

    /// <summary>
    /// Each scene name is tied to the method that builds its objects. Program loads PreloaderScene
    /// right after this, so that name must be registered here.
    /// </summary>
    public static void Register()
    {
        Host.Register("PreloaderScene", Preloader);
        Host.Register("MenuScene", Menu);
        Host.Register("RoomSelectorScene", RoomSelector);
        Host.Register("GameScene", Game);
        Host.Register("GameOverScene", GameOver);
    }

    /// <summary>
    /// RectTransform is passed as a component type, so the new object's transform is a
    /// RectTransform and the cast holds; a null parent makes a root object.
    /// </summary>
    static RectTransform Ui(string name, Transform parent)
    {
        return (RectTransform)Thing(name, parent, Vector3.zero, typeof(RectTransform)).transform;
    }

    /// <summary>
    /// Each component gets its own child object, named by name, rather than being added to parent.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Ui(name, parent).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The position is local: it is set after parenting, so with a parent it is relative to that
    /// parent.
    /// </summary>
    static GameObject Thing(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// An opaque black full-alpha image.
    /// </summary>
    static Image Black(string name, Transform parent)
    {
        Image image = Add<Image>(name, parent);
        image.color = new Color(0, 0, 0, 1);
        return image;
    }

    static void Preloader()
    {
        // One root object carries the game data, the audio manager and three audio sources
        // together.
        GameObject data = new GameObject("GameData", typeof(GameData), typeof(AudioManager),
            typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
        GameData gameData = data.GetComponent<GameData>();
        // Parallel arrays indexed by ball: ball 0 is free and needs no points, while ball 3 weighs
        // 10, costs 40000 cash and needs 500 points.
        float[] mass = { 6, 7, 8, 10 };
        int[] price = { 0, 5000, 15000, 40000 };
        int[] points = { 0, 0, 100, 500 };
        gameData.Balls = new List<GameData.Ball>();
        // The count 4 must match the lengths of the arrays above.
        for (int i = 0; i < 4; i++)
        {
            gameData.Balls.Add(new GameData.Ball
            {
                BallMass = mass[i], CashPrice = price[i], PointsForOpen = points[i],
                Image = new Sprite { name = "Ball" + i }, Texture = new Texture { name = "Ball" + i }
            });
        }
        // Four rooms that all load GameScene and differ only in title, fee, prizes and art;
        // SceneId equals the room's index in the list.
        string[] titles = { "Rookie Lane", "City Bowl", "Pro Arena", "Royal Lanes" };
        int[] fee = { 500, 2500, 10000, 50000 };
        int[] prize = { 1000, 5000, 20000, 100000 };
        // Each room's cash prize is twice its entry fee, for example 500 in and 1000 back in the
        // first room.
        int[] prizePoints = { 10, 50, 200, 1000 };
        gameData.ScenesList = new List<GameData.Scenes>();
        for (int i = 0; i < 4; i++)
        {
            gameData.ScenesList.Add(new GameData.Scenes
            {
                SceneId = i, SceneTitle = titles[i], SceneName = "GameScene", SceneEntryFee = fee[i],
                SceneCashPrize = prize[i], ScenePointsPrize = prizePoints[i],
                SceneImage = new Sprite { name = "Room" + i }, AlleyTexture = new Texture { name = "Alley" + i }
            });
        }
        gameData.ShareLink = "https://example.com/share";
        gameData.AndroidMoreGamesURL = "https://example.com/more-games/android";
        gameData.AppStoreMoreGamesURL = "https://example.com/more-games/appstore";
        gameData.PlayerPhoto = new Sprite { name = "Player" };
        gameData.RivalPhoto = new Sprite { name = "Computer" };

        AudioManager audio = data.GetComponent<AudioManager>();
        audio.MenuMusic = new AudioClip { name = "MenuMusic" };
        audio.GameMusic = new AudioClip { name = "GameMusic" };
        audio.ClickSound = new AudioClip { name = "ClickSound" };
        audio.DialogSound = new AudioClip { name = "DialogSound" };
        audio.MoneySound = new AudioClip { name = "MoneySound" };
        audio.WinnerSound = new AudioClip { name = "WinnerSound" };
        audio.GameOverSound = new AudioClip { name = "GameOverSound" };
        audio.ShootSound = new AudioClip { name = "ShootSound" };
        audio.PinDownSound = new AudioClip { name = "PinDownSound" };
        audio.ErrorSound = new AudioClip { name = "ErrorSound" };
        // Twelve pin clips, named Pins0 to Pins11.
        audio.PinsSounds = new AudioClip[12];
        for (int i = 0; i < 12; i++)
        {
            audio.PinsSounds[i] = new AudioClip { name = "Pins" + i };
        }

        // All ad kinds are switched on, with the banner at the bottom.
        AdsManager ads = new GameObject("AdsManager", typeof(AdsManager)).GetComponent<AdsManager>();
        ads.interstitialAds = true;
        ads.BannedAds = true;
        ads.showSplashAd = true;
        ads.VideoAds = true;
        ads.BannerPosition = StartApp.StartAppWrapper.BannerPosition.BOTTOM;

        // LoadingIndicator is a root with a Rays child, and LogoImage is a second root with no
        // parent.
        Add<Image>("Rays", Ui("LoadingIndicator", null));
        Add<Image>("LogoImage", null);
    }

    static void Prefabs()
    {
        // Later calls return here, so every scene that asks gets the same templates.
        if (holder != null)
        {
            return;
        }
        holder = new GameObject("Prefabs").transform;
        // With the holder inactive, every template under it is inactive in the hierarchy.
        holder.gameObject.SetActive(false);
        // The holder survives scene loads, so the early return above still finds live templates on
        // later loads.
        UnityEngine.Object.DontDestroyOnLoad(holder.gameObject);
        settingsDialog = SettingsDialog();
        profileDialog = ProfileDialog();
        freeCashDialog = FreeCashDialog();
        // ballItem must exist before ShopDialog runs, because that builder stores it in
        // shop.BallItem; the other way round the shop would hold null.
        ballItem = BallItem();
        shopDialog = ShopDialog();
        collectDialog = CollectDialog();
    }

    static GameObject SettingsDialog()
    {
        RectTransform root = Ui("SettingsDialog", holder);
        SettingsController settings = root.gameObject.AddComponent<SettingsController>();
        settings.MusicSlider = Add<Slider>("MusicSlider", root);
        // A persistent listener bound by method name: each change of the slider calls ChangeMusic
        // on the controller.
        settings.MusicSlider.onValueChanged.AddPersistentListener(settings, "ChangeMusic");
        settings.SoundSlider = Add<Slider>("SoundSlider", root);
        settings.SoundSlider.onValueChanged.AddPersistentListener(settings, "ChangeSounds");
        // The voice toggle and the Back button below get no listener here.
        settings.HumanVoice = Add<Toggle>("HumanVoice", root);
        Add<Button>("Back", root);
        return root.gameObject;
    }

    static GameObject ProfileDialog()
    {
        RectTransform root = Ui("ProfileDialog", holder);
        ProfileController profile = root.gameObject.AddComponent<ProfileController>();
        profile.ProfileStats = Add<Text>("ProfileStats", root);
        profile.UserName = Add<Text>("UserName", root);
        profile.UserRank = Add<Text>("UserRank", root);
        profile.FBConnect = Add<Button>("FBConnect", root);
        profile.UserPhoto = Add<Image>("UserPhoto", root);
        Add<Button>("Back", root);
        return root.gameObject;
    }

    /// <summary>
    /// Builds one reward row: an ItemIcon holding a Reward text, and a Collect button whose child
    /// Text reads "Collect". The row itself is returned.
    /// </summary>
    static RectTransform RewardItem(string name, Transform parent)
    {
        RectTransform item = Ui(name, parent);
        Add<Text>("Reward", Ui("ItemIcon", item));
        Add<Text>("Text", Add<Button>("Collect", item).transform).text = "Collect";
        return item;
    }

    static GameObject FreeCashDialog()
    {
        RectTransform root = Ui("FreeCashDialog", holder);
        FreeCashController freeCash = root.gameObject.AddComponent<FreeCashController>();
        freeCash.DailyBonus = RewardItem("DailyBonus", root);
        freeCash.WatchVideo = RewardItem("WatchVideo", root);
        freeCash.ConnectFB = RewardItem("ConnectFB", root);
        freeCash.ShareFB = RewardItem("ShareFB", root);
        freeCash.InviteFB = RewardItem("InviteFB", root);
        // The controller receives the effect's object, not the ParticleSystem component.
        freeCash.MoneyEffect = Add<ParticleSystem>("MoneyEffect", root).gameObject;
        Add<Button>("Back", root);
        return root.gameObject;
    }

    static GameObject BallItem()
    {
        RectTransform root = Ui("BallItem", holder);
        // The whole item is one dark grey button, with its picture, precision slider and green
        // price tag as children.
        root.gameObject.AddComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
        root.gameObject.AddComponent<Button>();
        Add<Image>("Image", root);
        Add<Slider>("Precision", root);
        Image price = Add<Image>("Price", root);
        price.color = new Color(0, 0.78f, 0, 1);
        // The price tag nests Text under Price and Image under Text.
        Add<Image>("Image", Add<Text>("Text", price.transform).transform);
        return root.gameObject;
    }

    static GameObject ShopDialog()
    {
        RectTransform root = Ui("ShopDialog", holder);
        ShopController shop = root.gameObject.AddComponent<ShopController>();
        shop.PointsSprite = new Sprite { name = "Points" };
        shop.BallItem = ballItem;
        // The cash label sits at Header/TotalCash/CashText.
        Add<Text>("CashText", Ui("TotalCash", Ui("Header", root)));
        shop.ContentHolder = Ui("ContentHolder", root);
        // The dialog background starts hidden.
        Ui("DialogsBG", root).gameObject.SetActive(false);
        RectTransform buy = Ui("MessageBuyDialog", root);
        // A zero scale keeps the buy dialog invisible while it stays active, until something
        // scales it up.
        buy.localScale = Vector3.zero;
        Add<Button>("CloseButton", Ui("Header", buy));
        Add<Button>("BuyButton", buy);
        Add<Image>("ItemImage", buy);
        Ui("Rays", buy);
        shop.MessageBuyDialog = buy;
        Add<Button>("Back", root);
        return root.gameObject;
    }

    static GameObject CollectDialog()
    {
        RectTransform root = Ui("CollectDialog", holder);
        RectTransform panel = Ui("CollectPanel", root);
        // The collect panel likewise starts at zero scale.
        panel.localScale = Vector3.zero;
        Button collect = Add<Button>("CollectButton", panel);
        Add<Text>("Text", collect.transform);
        Ui("Rays", collect.transform);
        Add<ParticleSystem>("CashEffect", panel);
        return root.gameObject;
    }

    static void Menu()
    {
        // The templates must exist before they are assigned below.
        Prefabs();
        RectTransform canvas = Ui("Canvas", null);
        MenuManager menu = canvas.gameObject.AddComponent<MenuManager>();
        menu.MainCanvas = canvas;

        menu.TopPanel = Ui("TopPanel", canvas);
        menu.PointsText = Add<Text>("PointsText", menu.TopPanel);
        menu.CashText = Add<Text>("CashText", menu.TopPanel);
        // Each top-panel button calls a MenuManager method chosen by name.
        Add<Button>("SettingsButton", menu.TopPanel).onClick.AddPersistentListener(menu, "ShowSettings");
        Add<Button>("ProfileButton", menu.TopPanel).onClick.AddPersistentListener(menu, "ShowProfile");
        Button freeCash = Add<Button>("FreeCashButton", menu.TopPanel);
        freeCash.onClick.AddPersistentListener(menu, "ShowFreeCashPanel");
        menu.FreeCashButton = (RectTransform)freeCash.transform;
        Ui("Rays", freeCash.transform);
        // The icon pulses between this scale and one.
        Ui("MoneyIcon", freeCash.transform).localScale = new Vector3(0.9f, 0.9f, 1);

        menu.BottomPanel = Ui("BottomPanel", canvas);
        menu.MoreGamesButton = (RectTransform)Add<Button>("MoreGamesButton", menu.BottomPanel).transform;
        Add<Button>("ShopButton", menu.BottomPanel).onClick.AddPersistentListener(menu, "ShowShop");
        Button developer = Add<Button>("DeveloperButton", menu.BottomPanel);
        // The developer button calls moregames on a MoreGames component added to the button's own
        // object.
        developer.onClick.AddPersistentListener(developer.gameObject.AddComponent<MoreGames>(), "moregames");

        menu.MainMenu = Ui("MainMenu", canvas);
        Add<Button>("OneToOneButton", menu.MainMenu).onClick.AddPersistentListener(menu, "StartOneToOne");
        Add<Button>("PracticeButton", menu.MainMenu).onClick.AddPersistentListener(menu, "StartPractice");
        menu.ChangeBallPanel = Ui("ChangeBallPanel", menu.MainMenu);
        // The ball chooser starts hidden.
        menu.ChangeBallPanel.gameObject.SetActive(false);
        // Both arrows call ChangeBall: NextBall passes true and PreviousBall passes false.
        Add<Button>("NextBall", menu.ChangeBallPanel).onClick.AddPersistentListener(menu, "ChangeBall", true);
        Add<Button>("PreviousBall", menu.ChangeBallPanel).onClick.AddPersistentListener(menu, "ChangeBall", false);

        // These are the shared template objects themselves, not copies.
        menu.ShopDialog = shopDialog;
        menu.SettingsDialog = settingsDialog;
        menu.FreeCashDialog = freeCashDialog;
        menu.ProfileDialog = profileDialog;
        menu.CollectDialog = collectDialog;

        menu.ObjectCamera = new GameObject("ObjectCamera", typeof(Camera)).GetComponent<Camera>();
        // GuiBall has only a Renderer, which gives Show a texture to list once one is set.
        menu.GuiBall = new GameObject("GuiBall", typeof(Renderer));
        new GameObject("StartAppBackPlugin", typeof(StartAppBackPlugin));
    }

    static void RoomSelector()
    {
        Prefabs();
        RectTransform canvas = Ui("Canvas", null);
        RoomsManager rooms = canvas.gameObject.AddComponent<RoomsManager>();
        rooms.Canvas = canvas;
        // The room selector receives the same shop and free-cash templates as the menu.
        rooms.ShopPrefab = shopDialog;
        rooms.FreeCashPrefab = freeCashDialog;
        Black("BlackEffect", canvas);
        rooms.PointsText = Add<Text>("PointsText", canvas);
        rooms.CashText = Add<Text>("CashText", canvas);
        rooms.Back = Add<Button>("Back", canvas);
        rooms.FreeCash = Add<Button>("FreeCash", canvas);
        rooms.Balls = Add<Button>("Balls", canvas);
        // Builds Room0 to Room3 with SceneID 0 to 3, matching the ScenesList indices set up in the
        // preloader.
        for (int i = 0; i < 4; i++)
        {
            RectTransform room = Ui("Room" + i, canvas);
            room.gameObject.AddComponent<RoomItemController>().SceneID = i;
            room.gameObject.AddComponent<Button>();
            Ui("Rays", Add<Text>("CashPrize", room).transform);
            Add<Text>("PointsPrize", room);
            Image fees = Add<Image>("Fees", room);
            // A 40% black backing under each fee text.
            fees.color = new Color(0, 0, 0, 0.4f);
            Add<Text>("FeeText", fees.transform);
            RectTransform header = Ui("Header", room);
            Add<Image>("Image", header);
            Add<Text>("Title", header);
        }
    }

    static void Game()
    {
        GameObject camera = Thing("Main Camera", null, Vector3.zero, typeof(Camera), typeof(Animator));
        // Tagged MainCamera, which is the tag Unity's Camera.main looks for.
        camera.tag = "MainCamera";

        GameObject ball = Thing("Ball", null, new Vector3(0, 0.3f, 0), typeof(Rigidbody), typeof(SphereCollider),
            typeof(Renderer), typeof(BallController));
        ball.tag = "Ball";
        ball.GetComponent<Rigidbody>().mass = 6;
        // The ball starts kinematic, so physics does not move it until that is turned off. Its
        // mass of 6 equals ball 0's BallMass.
        ball.GetComponent<Rigidbody>().isKinematic = true;
        ball.GetComponent<SphereCollider>().radius = 0.11f;

        // Ten pins in a triangle, row r holding r + 1 pins, Pin1 at the front.
        Transform pins = Thing("Pins", null, Vector3.zero).transform;
        // Pin IDs run from 1 to 10 in build order.
        int id = 1;
        for (int r = 0; r < 4; r++)
        {
            for (int k = 0; k <= r; k++)
            {
                // x = (k − r/2)·0.3 centres each row: row 1 gets −0.15 and 0.15, row 3 gets −0.45
                // to 0.45. z = 9 + 0.26·r puts the rows at 9.0, 9.26, 9.52 and 9.78.
                GameObject pin = Thing("Pin" + id, pins, new Vector3((k - r / 2f) * 0.3f, 0.3f, 9.0f + 0.26f * r),
                    typeof(PinController), typeof(Rigidbody), typeof(SphereCollider));
                pin.GetComponent<PinController>().PinID = id++;
                pin.GetComponent<Rigidbody>().mass = 1.5f;
                pin.GetComponent<SphereCollider>().radius = 0.06f;
            }
        }

        // A trigger 20 wide and 0.2 deep at z 8.6, just in front of Pin1 at z 9.0, carrying the
        // GameManager.
        GameObject deck = Thing("PinDeck", null, new Vector3(0, 0.3f, 8.6f), typeof(GameManager), typeof(BoxCollider));
        deck.GetComponent<BoxCollider>().isTrigger = true;
        deck.GetComponent<BoxCollider>().size = new Vector3(20, 2, 0.2f);
        GameManager game = deck.GetComponent<GameManager>();
        // The ball in the scene is handed over as BallPrefab.
        game.BallPrefab = ball;
        game.PinsHolder = pins;
        // PinSetter sits at z 9.4, among the pin rows.
        game.PinSetter = Thing("PinSetter", null, new Vector3(0, 0, 9.4f)).transform;
        game.StrikeEffect = Thing("StrikeEffect", null, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        game.MainAlley = Thing("MainAlley", null, Vector3.zero, typeof(Renderer));

        RectTransform canvas = Ui("Canvas", null);
        RectTransform player = Ui("PlayerPanel", canvas);
        game.PlayerName = Add<Text>("PlayerName", player);
        game.PlayerImage = Add<Image>("PlayerImage", player);
        game.PlayerPhotoBorder = Add<Image>("PlayerPhotoBorder", player);
        game.PlayerScore = Add<Text>("PlayerScore", player);
        RectTransform rival = Ui("RivalPanel", canvas);
        game.RivalName = Add<Text>("RivalName", rival);
        game.RivalImage = Add<Image>("RivalImage", rival);
        game.RivalPhotoBorder = Add<Image>("RivalPhotoBorder", rival);
        game.RivalScore = Add<Text>("RivalScore", rival);
        game.PauseButton = Add<Button>("PauseButton", canvas);

        game.PausePanel = Ui("PausePanel", canvas);
        RectTransform pause = Ui("PauseDialog", game.PausePanel);
        // The pause dialog starts at zero scale inside a panel that starts inactive.
        pause.localScale = Vector3.zero;
        Add<Button>("LeaveBtn", pause);
        Add<Button>("ContinueBtn", pause);
        game.PausePanel.gameObject.SetActive(false);

        game.GuiMessage = Add<Text>("GuiMessage", canvas);
        Add<Image>("PinImage", game.GuiMessage.transform);
        game.TimerText = Add<Text>("TimerText", canvas);
        game.TurnText = Add<Text>("TurnText", Ui("TurnPanel", canvas));
        RectTransform turnsLeft = Ui("TurnsLeftPanel", canvas);
        game.TurnsLeftText = Add<Text>("TurnsLeftText", turnsLeft);
        // The turns-left panel starts hidden.
        turnsLeft.gameObject.SetActive(false);
        game.BlackScreen = (RectTransform)Black("BlackScreen", canvas).transform;

        RectTransform over = Ui("GameOver_SinglePanel", canvas);
        over.localScale = Vector3.zero;
        // Only the labels are preset here.
        Add<Text>("Score", over).text = "Score: ";
        Add<Text>("BestScore", over).text = "Best: ";
        // The medal starts hidden.
        Add<Image>("MedalImg", over).gameObject.SetActive(false);
        Add<Button>("MenuButton", over).onClick.AddPersistentListener(game, "GoToMenu");
        Add<Button>("PlayAgainButton", over).onClick.AddPersistentListener(game, "PlayAgain");
        // The single-player result panel is both inactive and at zero scale.
        over.gameObject.SetActive(false);
        game.GameOver_SinglePanel = over;
    }

    static void GameOver()
    {
        // Unlike the menu and room scenes, this builder never calls Prefabs and uses no shared
        // templates.
        RectTransform canvas = Ui("Canvas", null);
        GameOverController result = canvas.gameObject.AddComponent<GameOverController>();
        result.Canvas = canvas;
        Black("BlackEffect", canvas);
        result.SceneImage = Add<Image>("SceneImage", canvas);
        Add<Text>("Title", result.SceneImage.transform);
        RectTransform player = Ui("PlayerPanel", canvas);
        result.UserPhoto = Add<Image>("UserPhoto", player);
        result.PlayerName = Add<Text>("PlayerName", player);
        result.PlayerScore = Add<Text>("PlayerScore", player);
        RectTransform rival = Ui("RivalPanel", canvas);
        result.RivalPhoto = Add<Image>("RivalPhoto", rival);
        result.RivalName = Add<Text>("RivalName", rival);
        result.RivalScore = Add<Text>("RivalScore", rival);
        result.WinnerText = Add<Text>("WinnerText", canvas);
        // The banner text starts as WINNER.
        result.WinnerText.text = "WINNER";

        RectTransform awards = Ui("AwardsPanel", canvas);
        result.Awards = Add<Text>("Awards", awards);
        Add<ParticleSystem>("MoneyParticlePlayer", result.Awards.transform);
        Add<ParticleSystem>("MoneyParticleRival", result.Awards.transform);
        Add<Text>("Text", awards);
        RectTransform buttons = Ui("Buttons", awards);
        Add<Button>("MenuButton", buttons).onClick.AddPersistentListener(result, "GoToMenu");
        Add<Button>("PlayAgainButton", buttons).onClick.AddPersistentListener(result, "PlayAgain");
        // The menu and replay buttons start hidden.
        buttons.gameObject.SetActive(false);
    }
}
