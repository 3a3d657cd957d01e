// The host's scenes and prefabs, built in code in place of the Unity editor's: only what the scripts
// read or a player taps, every picture a blank named placeholder.
using UnityEngine;

/// <summary>
/// Stands in for the gun animation's clip: sends the clip's event, playGunshotSound, when the object
/// starts.
/// </summary>
public class GunshotAnimationEvent : MonoBehaviour
{
    /// <summary>
    /// Start is put off while the object is inactive. buildGun leaves the gun animation inactive,
    /// so the event fires only once something activates that object, not when the Gun scene loads.
    /// </summary>
    void Start()
    {
        // SendMessage calls playGunshotSound on every MonoBehaviour of this object. On the gun
        // animation object that includes the GunAnimation added beside this component in buildGun,
        // which holds the gunshot clip.
        gameObject.SendMessage("playGunshotSound");
    }
}

public partial class GameHost
{
    /// <summary>
    /// collider() puts boxes on this layer by default. The touch controller's mask is 1 &lt;&lt; 5
    /// = 32, so it considers only colliders on this layer.
    /// </summary>
    public const int UILayer = 5;
    /// <summary>
    /// Character and bullet items sit on this layer, outside the touch controller's mask. The
    /// selection controllers get their own mask, 1 &lt;&lt; 8 = 256, to hit them.
    /// </summary>
    public const int ItemsLayer = 8;
    /// <summary>
    /// The names are in the same order the GameHost constructor registers the scene builders.
    /// GameController receives this array in buildHome.
    /// </summary>
    public static readonly string[] SceneNames = { "Home", "Characters", "Bullets", "Gun" };
    /// <summary>
    /// 10 * 1280 / 720 is about 17.78 world units, a 16:9 view. Full-screen backs and blockers use
    /// it, and the sidebar uses half of it (about 8.89) to sit at the screen's edges.
    /// </summary>
    const float ViewWidth = 10f * 1280 / 720;
    /// <summary>
    /// Ten units is twice the camera's orthographicSize of 5, so full-screen colliders span exactly
    /// the camera's height.
    /// </summary>
    const float ViewHeight = 10f;

    /// <summary>
    /// Set inside the callback passed to Engine.Prefab in buildPrefabs. The scene builders read
    /// this field and the five after it, so buildPrefabs must run before any scene is loaded, as
    /// the constructor does.
    /// </summary>
    CharactersInfo mCharactersInfo;
    BulletsInfo mBulletsInfo;
    CharacterItem mCharacterItemPrefab;
    BulletItem mBulletItemPrefab;
    GameObject mResultsHeaderPrefab;
    GameObject mResultsItemPrefab;

    // ---------------------------------------------------------------- helpers

    static GameObject node(string name, GameObject parent, float x, float y, float z = 0)
    {
        // Parenting comes before localPosition, so x, y, z are taken relative to the parent. With
        // a null parent they are world coordinates.
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static SpriteRenderer sprite(string name, GameObject parent, float x, float y, float width, float height, float z = 0)
    {
        // Each renderer gets its own Sprite carrying the name and size. The results line sprites
        // instead share two Sprite objects through an array.
        var renderer = node(name, parent, x, y, z).AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(name, width, height);
        return renderer;
    }

    /// <summary>A label; a fixed one holds its key and gets TextLabelLocalization.</summary>
    static TextMesh label(string text, GameObject parent, float x, float y, bool localized = true)
    {
        // z of -0.05 puts the label just in front of its parent's sprite. Smaller z is nearer the
        // camera at z -10, which is also why find() prefers the collider with the lowest min z.
        var go = node("label", parent, x, y, -0.05f);
        var mesh = go.AddComponent<TextMesh>();
        mesh.text = text;
        // A localized label starts out holding its key, for example "start", and
        // TextLabelLocalization gets its mesh. An unlocalized one usually starts empty, and
        // VisibleLabels skips empty text, so it stays off the screen dump until a script fills it.
        if (localized) go.AddComponent<TextLabelLocalization>()._textMesh = mesh;
        return mesh;
    }

    /// <summary>
    /// The box is as wide and tall as asked but only 0.1 deep. Its layer decides which raycast mask
    /// can reach it.
    /// </summary>
    static BoxCollider collider(GameObject go, float width, float height, int layer = UILayer)
    {
        go.layer = layer;
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 0.1f);
        return box;
    }

    /// <summary>
    /// The button's sprite sits at z -0.1, in front of its parent, and its collider matches the
    /// sprite size. The handler is given only as a target object and a method name string, so a
    /// misspelt name is not caught here.
    /// </summary>
    static Button button(string name, GameObject parent, float x, float y, float width, float height,
        GameObject target, string method, string labelKey = null)
    {
        var renderer = sprite(name, parent, x, y, width, height, -0.1f);
        collider(renderer.gameObject, width, height);
        var button = renderer.gameObject.AddComponent<Button>();
        button._targetObject = target;
        button._targetMethod = method;
        button._onClickSound = new AudioClip("click");
        // The label sits at the button's centre, so a tap on the label's text hits the same point
        // as a tap on the button's name. Buttons built without a key, such as the sidebar arrows,
        // can be tapped only by name.
        if (labelKey != null) label(labelKey, renderer.gameObject, 0, 0);
        return button;
    }

    static Camera camera()
    {
        // Every scene builder calls this, so each scene has its own Main Camera at z -10.
        // Camera.main in GameHost resolves to whichever one is loaded.
        var camera = node("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
        camera.orthographicSize = 5;
        return camera;
    }

    static void background(string name)
    {
        // z 5 puts the background behind everything else built here. ScaleToCamera receives the 4
        // x 4 sprite.
        sprite(name, null, 0, 0, 4, 4, 5).gameObject.AddComponent<ScaleToCamera>();
    }

    static BackgroundBlocker blocker(float z)
    {
        // The blocker's collider covers the whole 17.78 x 10 view on the UI layer. Popups place it
        // at z -2.5, between their own content at -3 and the scene behind.
        var go = node("blocker", null, 0, 0, z);
        var blocker = go.AddComponent<BackgroundBlocker>();
        blocker._collider = collider(go, ViewWidth, ViewHeight);
        blocker._backSprite = sprite("dim", go, 0, 0, 1, 1);
        return blocker;
    }

    static SceneEffect sceneEffect()
    {
        // z -8 is in front of every other object these builders make, the turn screen at -6
        // included. With 0.4 s in and 0.4 s out, a transition fits inside the 2 s GameHost runs
        // after each command.
        var effect = sprite("scene effect", null, 0, 0, 4, 4, -8).gameObject.AddComponent<SceneEffect>();
        effect._transitionTime = 0.4f;
        effect._transitionOutTime = 0.4f;
        return effect;
    }

    // ---------------------------------------------------------------- prefabs

    void buildPrefabs()
    {
        // Everything in this callback is created inside Engine.Prefab. The callback itself returns
        // null; its results are kept through Resources.Register and the prefab fields.
        Engine.Prefab(() =>
        {
            // Scripts look up these objects by the string keys registered here, so a key must
            // match what the scripts ask for exactly.
            Resources.Register("audio_manager", node("audio_manager", null, 0, 0).AddComponent<AudioManager>().gameObject);
            var touch = node("touch_controller", null, 0, 0).AddComponent<TouchController>();
            // 1 << 5 limits the touch controller to UI-layer colliders. Item colliders on layer 8
            // are left to the selection controllers.
            touch._layerMask = 1 << UILayer;
            Resources.Register("touch_controller", touch.gameObject);
            Resources.Register("turn_of_screen", turnOfScreen());

            mCharactersInfo = node("CharactersInfo", null, 0, 0).AddComponent<CharactersInfo>();
            // Eight characters are built. In the loop below, locked = i >= 5 leaves indices 0 to 4
            // (five characters) unlocked and the last three locked.
            string[] names = { "ann", "ben", "cleo", "dan", "eva", "finn", "gus", "hana" };
            Color[] colors = { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.5f, 0.9f), new Color(0.3f, 0.8f, 0.4f), new Color(0.9f, 0.7f, 0.2f),
                new Color(0.7f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.8f), new Color(0.9f, 0.5f, 0.7f), new Color(0.6f, 0.6f, 0.6f) };
            // The array is sized from names, so names and colors must stay the same length, or
            // colors[i] throws.
            mCharactersInfo._characters = new CharactersInfo.CharacterInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
                mCharactersInfo._characters[i] = new CharactersInfo.CharacterInfo
                {
                    color = colors[i], face = new Sprite("face_" + names[i], 1.6f, 1.6f), name_id = "character_" + names[i], locked = i >= 5
                };

            mBulletsInfo = node("BulletsInfo", null, 0, 0).AddComponent<BulletsInfo>();
            // 3600 seconds, one hour. BulletItem gets this object through _bulletsInfo and has a
            // time-remaining label.
            mBulletsInfo._lockedTimeInSeconds = 3600;
            // Six bullets, ids bullet_1 to bullet_6. Each one's title, description, short and shot
            // keys are the id plus a suffix, for example bullet_3_title.
            mBulletsInfo._bullets = new BulletsInfo.BulletInfo[6];
            for (int i = 0; i < 6; i++)
            {
                string id = "bullet_" + (i + 1);
                mBulletsInfo._bullets[i] = new BulletsInfo.BulletInfo
                {
                    icon = new Sprite("icon_" + id, 1.2f, 1.2f), title_id = id + "_title", description_id = id + "_description",
                    shortTitle_id = id + "_short", shotTitle_id = id + "_shot"
                };
            }

            // The item prefabs are built after the info objects because bulletItem() stores
            // mBulletsInfo. Swapping this order would leave that reference null.
            mCharacterItemPrefab = characterItem();
            mBulletItemPrefab = bulletItem();
            mResultsHeaderPrefab = resultsHeader();
            mResultsItemPrefab = resultsItem();
            return null;
        });
    }

    CharacterItem characterItem()
    {
        // The character item's collider is 2 x 3 on the items layer. The face sits 0.4 up and the
        // name strip 1.1 down, within that box.
        var go = node("character", null, 0, 0);
        var item = go.AddComponent<CharacterItem>();
        item._collider = collider(go, 2, 3, ItemsLayer);
        item._faceIcon = sprite("face", go, 0, 0.4f, 1.6f, 1.6f);
        item._labelBack = sprite("label back", go, 0, -1.1f, 2, 0.6f);
        // The lock and order badges sit at z -0.02, in front of the face, at the top right and top
        // left corners.
        item._lockedIcon = sprite("lock", go, 0.6f, 0.9f, 0.6f, 0.6f, -0.02f);
        // The localized "locked" label is a child of the lock icon, so it shows only while that
        // icon's object is active.
        label("locked", item._lockedIcon.gameObject, 0, 0);
        item._orderBack = sprite("order back", go, -0.6f, 0.9f, 0.6f, 0.6f, -0.02f);
        item._nameLabel = label("", go, 0, -1.1f, false);
        item._orderLabel = label("", item._orderBack.gameObject, 0, 0, false);
        // Alphas for the locked, selected and unselected states: 0.35, 1 and 0.6.
        item._lockedAlpha = 0.35f;
        item._selectedAlpha = 1;
        item._unselectedAlpha = 0.6f;
        return item;
    }

    BulletItem bulletItem()
    {
        var go = node("bullet", null, 0, 0);
        var item = go.AddComponent<BulletItem>();
        // The bullet item's collider is 4 x 1.6 on the items layer, the same size as the "row"
        // sprite.
        item._collider = collider(go, 4, 1.6f, ItemsLayer);
        item._bulletIcon = sprite("icon", go, -1.4f, 0, 1.2f, 1.2f);
        item._lockedObject = sprite("lock", go, 1.4f, 0.3f, 0.5f, 0.5f).gameObject;
        // The row is at z 0.05, behind the item. The selected frame is at 0.02, just in front of
        // the row and 0.2 larger each way, so it shows as a border around it.
        item._unlockedObject = sprite("row", go, 0, 0, 4, 1.6f, 0.05f).gameObject;
        item._selectedObject = sprite("selected frame", go, 0, 0, 4.2f, 1.8f, 0.02f).gameObject;
        // The "chosen" label hangs under the selected frame, so activeInHierarchy hides it
        // whenever the frame is off.
        label("chosen", item._selectedObject, 1.4f, -0.4f);
        item._text = label("", go, -0.3f, 0.2f, false);
        item._timeRemainLabel = label("", go, 1.2f, -0.4f, false);
        item._bulletsInfo = mBulletsInfo;
        return item;
    }

    GameObject resultsHeader()
    {
        var go = node("results header", null, 0, 0);
        var header = go.AddComponent<GameResultsHeader>();
        // The header is 12 units wide, matching the results items, the two line sprites and the
        // results list collider.
        header._background = sprite("header line", go, 0, 0, 12, 1, 0.05f);
        header._titleLabel = label("results_title", go, 0, -0.2f);
        return go;
    }

    GameObject resultsItem()
    {
        var go = node("results item", null, 0, 0);
        var item = go.AddComponent<GameResultsItem>();
        item._background = sprite("line", go, 0, 0, 12, 1, 0.05f);
        // The face, name, bullet icon and miss label all start at the item's origin, overlapping.
        // Other code has to move them apart.
        item._characterFace = sprite("face", go, 0, 0, 0.8f, 0.8f);
        item._characterName = label("", go, 0, 0, false);
        item._bulletIcon = sprite("bullet icon", go, 0, 0, 0.8f, 0.8f);
        item._missLabel = label("miss", go, 0, 0);
        return go;
    }

    GameObject turnOfScreen()
    {
        // z -6 puts the turn screen in front of every popup (at -3 and -3.5) but behind the scene
        // effect at -8.
        var go = node("turn of screen", null, 0, 0, -6);
        var turn = go.AddComponent<TurnOfScreen>();
        // The back is a full-view sprite at local z 0.3 (world -5.7). Its full-view collider, on
        // the UI layer, is kept as _backCollider.
        var back = sprite("turn back", go, 0, 0, ViewWidth, ViewHeight, 0.3f).gameObject;
        turn._backCollider = collider(back, ViewWidth, ViewHeight);
        turn._faceSprite = sprite("face", go, -4, 0.5f, 2.5f, 2.5f);
        turn._nameLabel = label("", go, -4, -1.4f, false);
        label("turn_title", go, 2, 2.5f);
        turn._messageLabel = label("", go, 2, 0.5f, false);
        // The next button calls onPressedNext on the turn screen itself. Its renderer is kept
        // separately as _nextButtonSprite.
        turn._nextButton = button("next", go, 0, 0, 2.4f, 1, go, "onPressedNext", "next");
        turn._nextButtonSprite = turn._nextButton.GetComponent<SpriteRenderer>();
        turn._progressBarNode = node("progress", go, 0, 0, -0.1f);
        // The width-1 bar is offset by half its width, so it spans 0 to 1 along x in the progress
        // node's space, with its left end at the node's origin.
        turn._progressBar = sprite("bar", turn._progressBarNode, 0.5f, 0.15f, 1, 0.3f);
        turn._messagesCount = 4;
        turn._appearTime = 0.5f;
        turn._disappearTime = 0.5f;
        turn._minWaitTime = 1.5f;
        return go;
    }

    // ---------------------------------------------------------------- Home

    void buildHome()
    {
        // Four products, each with productId equal to storeProductId. The three charge packs are
        // consumable and give 3, 10 and 25; premium is not consumable and counts 1.
        var inapp = node("InappManager", null, 0, 0).AddComponent<InappManager>();
        inapp._defaultPriceStringId = "Buy";
        inapp._inappItems = new[]
        {
            new InappManager.IAPInfo { type = InappManager.IAPItem.Charges_1, productId = "charges_1", storeProductId = "charges_1", consumable = true, itemCount = 3 },
            new InappManager.IAPInfo { type = InappManager.IAPItem.Charges_2, productId = "charges_2", storeProductId = "charges_2", consumable = true, itemCount = 10 },
            new InappManager.IAPInfo { type = InappManager.IAPItem.Charges_3, productId = "charges_3", storeProductId = "charges_3", consumable = true, itemCount = 25 },
            new InappManager.IAPInfo { type = InappManager.IAPItem.Premium, productId = "premium", storeProductId = "premium", consumable = false, itemCount = 1 },
        };
        // The Home scene builds GameController and hands it the shared info objects and the scene
        // name list.
        var game = node("GameController", null, 0, 0).AddComponent<GameController>();
        game._charactersInfo = mCharactersInfo;
        game._bulletsInfo = mBulletsInfo;
        game._sceneNames = SceneNames;
        // The charge manager starts with 2 charges.
        node("ChargerManager", null, 0, 0).AddComponent<ChargerManager>()._chargesCount = 2;
        node("music", null, 0, 0).AddComponent<PlayMusic>()._music = new AudioClip("home_music");

        camera();
        background("home background");
        // The title label gets a RotationAnimation with these ranges: angle -10 to 10, speed 10 to
        // 20, a pause of 0.5 to 1.5 s between rotations.
        var title = label("home_title", null, 0, 2.8f).gameObject.AddComponent<RotationAnimation>();
        title.MinRotationDistance = 3;
        title.MaxRotationDistance = 8;
        title.MinSpeed = 10;
        title.MaxSpeed = 20;
        title.MinTimeBetweenRotations = 0.5f;
        title.MaxTimeBetweenRotations = 1.5f;
        title.MinAngle = -10;
        title.MaxAngle = 10;

        // The popups are built before HomeController so their references can be stored in its
        // fields. The reward popup is not stored by home.
        var tutorial = tutorialScreen();
        var settings = settingsPopup();
        var premium = premiumPopup();
        rewardPopup();

        var homeGo = node("home", null, 0, 0);
        var home = homeGo.AddComponent<HomeController>();
        home._tutorialScreen = tutorial;
        home._settingsController = settings;
        home._premiumPopup = premium;
        // Start is the only Home button placed directly, at (0, -0.5). The others are built at the
        // origin and placed by AlignmentSnap through corner().
        button("start", homeGo, 0, -0.5f, 4, 1.2f, homeGo, "onStartPressed", "start");
        // Offset (-1.6, 0.8) from the bottom right corner moves the premium button inward and up.
        home._buttonPremium = corner(button("premium", homeGo, 0, 0, 2.6f, 1, homeGo, "onPremiumPressed", "premium"),
            AlignmentSnap.HorizontalAlign.Right, AlignmentSnap.VerticalAlign.Bottom, -1.6f, 0.8f);
        home._buttonInfoSmall = corner(button("info", homeGo, 0, 0, 2, 1, homeGo, "onInfoPressed", "info"),
            AlignmentSnap.HorizontalAlign.Left, AlignmentSnap.VerticalAlign.Bottom, 1.3f, 0.8f);
        // The small and big info buttons both call onInfoPressed and both snap to the bottom left.
        // They are kept in separate fields, _buttonInfoSmall and _buttonInfoBig.
        home._buttonInfoBig = corner(button("how to play", homeGo, 0, 0, 4, 1, homeGo, "onInfoPressed", "info_big"),
            AlignmentSnap.HorizontalAlign.Left, AlignmentSnap.VerticalAlign.Bottom, 2.3f, 0.8f);
        corner(button("settings", homeGo, 0, 0, 2.4f, 1, homeGo, "onSettingsPressed", "settings"),
            AlignmentSnap.HorizontalAlign.Right, AlignmentSnap.VerticalAlign.Top, -1.5f, -0.8f);
        home._transitionEffect = sceneEffect();
    }

    /// <summary>
    /// corner() returns the same button, so it can wrap button(...) and be assigned in one
    /// expression.
    /// </summary>
    static Button corner(Button button, AlignmentSnap.HorizontalAlign horizontal, AlignmentSnap.VerticalAlign vertical, float dx, float dy)
    {
        var snap = button.gameObject.AddComponent<AlignmentSnap>();
        snap._horizontalAlign = horizontal;
        snap._verticalAlign = vertical;
        snap._offset = new Vector2(dx, dy);
        return button;
    }

    TutorialScreen tutorialScreen()
    {
        // At z -5 the tutorial is in front of the Home popups. Unlike the premium and reward
        // popups it is not deactivated here.
        var go = node("tutorial", null, 0, 0, -5);
        var tutorial = go.AddComponent<TutorialScreen>();
        var back = sprite("tutorial back", go, 0, 0, ViewWidth, ViewHeight, 0.5f).gameObject;
        tutorial._backgroundCollider = collider(back, ViewWidth, ViewHeight);
        tutorial._tutorialSprites = new[] { new Sprite("tutorial_picture_1", 6, 4), new Sprite("tutorial_picture_2", 6, 4), new Sprite("tutorial_picture_3", 6, 4) };
        tutorial._circlesNode = node("circles", go, 0, 0);
        tutorial._whiteCircles = new SpriteRenderer[3];
        // Three white circles at x -1, 0 and 1. The brown circle starts over the middle one, at z
        // -0.01 in front of them.
        for (int i = 0; i < 3; i++)
            tutorial._whiteCircles[i] = sprite("white circle", tutorial._circlesNode, i - 1, 0.6f, 0.3f, 0.3f);
        tutorial._brownCircle = sprite("brown circle", tutorial._circlesNode, 0, 0.6f, 0.3f, 0.3f, -0.01f);
        // Next and ok have no label, so they can be tapped only by name. They call the tutorial's
        // "next" and "hide" methods.
        tutorial._buttonNext = button("next", go, 0, 0, 2.4f, 1, go, "next");
        tutorial._buttonOk = button("ok", go, 0, 0, 2.4f, 1, go, "hide");
        var page = node("tutorial page", go, 0, 0);
        var pageNode = page.AddComponent<TutorialNode>();
        pageNode._titlesNode = node("titles", page, 0, 0);
        // The title and subtitle start empty and unlocalized, so they stay out of VisibleLabels
        // until filled.
        pageNode._title = label("", pageNode._titlesNode, 0, -1, false);
        pageNode._subTitle = label("", pageNode._titlesNode, 0, -1.8f, false);
        pageNode._sprite = sprite("picture", page, 0, -0.5f, 6, 4);
        tutorial._tutorialNode = pageNode;
        tutorial._appearTime = 0.6f;
        tutorial._disappearTime = 0.6f;
        tutorial._slideTime = 0.4f;
        return tutorial;
    }

    SettingsController settingsPopup()
    {
        // The settings popup is at z -3 with its blocker at -2.5. Unlike the premium and reward
        // popups it stays active after building.
        var go = node("settings popup", null, 0, 0, -3);
        var settings = go.AddComponent<SettingsController>();
        settings.ShowTime = 0.4f;
        settings.LeaveTime = 0.3f;
        settings._settingsBlocker = blocker(-2.5f);
        settings._background = sprite("settings back", go, 0, 0, 10, 7, 0.05f);
        label("settings_title", go, 0, 2.8f);
        label("sfx", go, -3.4f, 1.5f);
        // The slider is 5 wide at x 1, spanning -1.5 to 3.5 in the popup. Its knob range of -2 to
        // 2 stays inside the half-width of 2.5.
        settings._sfxVolume = slider("sfx slider", go, 1, 1.5f);
        label("music", go, -3.4f, 0.3f);
        settings._musicVolume = slider("music slider", go, 1, 0.3f);
        button("rate", go, -3.6f, -1.3f, 2.2f, 0.9f, go, "onRatePressed", "rate");
        button("mail", go, -1.2f, -1.3f, 2.2f, 0.9f, go, "onMailPressed", "mail");
        button("facebook", go, 1.2f, -1.3f, 2.2f, 0.9f, go, "onFacebookPressed", "facebook");
        button("more games", go, 3.6f, -1.3f, 2.2f, 0.9f, go, "onMoreGamesPressed", "more_games");
        button("close", go, 0, -2.7f, 2.4f, 0.9f, go, "onClosePressed", "close");
        // The mail fields and the more-games address are stored on SettingsController for the mail
        // and more-games buttons.
        settings._emailAddress = "support@example.com";
        settings._emailSubject = "Game feedback";
        settings._emailBody = "Hello, here is what I think:";
        settings._moreGamesLink = "https://example.com/more-games";
        return settings;
    }

    /// <summary>
    /// The collider is 0.8 tall against a 0.3 tall sprite, so the thin track is easier to hit.
    /// </summary>
    static UISlider slider(string name, GameObject parent, float x, float y)
    {
        var go = sprite(name, parent, x, y, 5, 0.3f, -0.1f).gameObject;
        collider(go, 5, 0.8f);
        var slider = go.AddComponent<UISlider>();
        slider._minX = -2;
        slider._maxX = 2;
        slider._sliderObject = sprite("knob", go, 0, 0, 0.5f, 0.5f, -0.01f).gameObject;
        return slider;
    }

    PremiumPopup premiumPopup()
    {
        var go = node("premium popup", null, 0, 0, -3);
        var premium = go.AddComponent<PremiumPopup>();
        premium.ShowTime = 0.4f;
        premium.LeaveTime = 0.3f;
        premium._settingsBlocker = blocker(-2.5f);
        premium._background = sprite("premium back", go, 0, 0, 9, 6, 0.05f);
        label("premium_title", go, 0, 2.2f);
        label("premium_text", go, 0, 1);
        premium._premiumPriceLabel = label("", go, 0, -0.3f, false);
        button("buy", go, 0, -1.6f, 3, 1, go, "onPressedPremium", "buy");
        button("close", go, 3.6f, 2.3f, 1.4f, 0.8f, go, "onClosePressed", "close");
        // The premium popup is built inactive, so none of its labels or buttons are visible until
        // something activates it.
        go.SetActive(false);
        return premium;
    }

    void rewardPopup()
    {
        var go = node("reward popup", null, 0, 0, -3);
        var reward = go.AddComponent<RewardPopup>();
        reward.ShowTime = 0.4f;
        reward.LeaveTime = 0.3f;
        reward._settingsBlocker = blocker(-2.5f);
        reward._background = sprite("reward back", go, 0, 0, 8, 5, 0.05f);
        label("reward_title", go, 0, 1.5f);
        label("reward_text", go, 0, 0.3f);
        button("close", go, 0, -1.5f, 2.4f, 0.9f, go, "onClosePressed", "close");
        go.SetActive(false);
    }

    // ---------------------------------------------------------------- Characters and Bullets

    /// <summary>The sidebar with the back and next arrows and the charges.</summary>
    static GameObject selectionFrame(GameObject controller, out SpriteRenderer sidebar, out SpriteRenderer back, out Button next, out TextMesh charges)
    {
        // The sidebar node is at z -0.5, in front of the controller at 0.5. -ViewWidth * 0.5 + 1
        // is about -7.89, so the 2-wide sidebar's left edge meets the view's left edge at -8.89.
        var sidebarNode = node("sidebar objects", null, 0, 0, -0.5f);
        sidebar = sprite("sidebar", sidebarNode, -ViewWidth * 0.5f + 1, 0, 2, ViewHeight, 0.1f);
        // The back arrow calls onPreviousPressed. Only its SpriteRenderer is returned, and the
        // controllers store it as _leftArrow.
        back = button("back", sidebarNode, -ViewWidth * 0.5f + 1, 3.8f, 1.6f, 1.2f, controller, "onPreviousPressed").GetComponent<SpriteRenderer>();
        label("charges", sidebarNode, -ViewWidth * 0.5f + 1, 0.5f);
        charges = label("", sidebarNode, -ViewWidth * 0.5f + 1, -0.1f, false);
        // The next arrow mirrors the sidebar at about x 7.89, 2 x 3 and unlabeled. Its Button is
        // returned, and its renderer becomes _rightArrow.
        next = button("next", sidebarNode, ViewWidth * 0.5f - 1, 0, 2, 3, controller, "onNextPressed");
        return sidebarNode;
    }

    void buildCharacters()
    {
        camera();
        background("characters background");
        var go = node("characters", null, 0, 0, 0.5f);
        var controller = go.AddComponent<CharactersSelectionController>();
        // The out arguments write straight into the controller's fields. This is possible only
        // because they are fields; a property could not be passed as out.
        controller._sidebarObjectsNode = selectionFrame(go, out controller._sidebar, out controller._leftArrow, out controller._nextButton, out controller._chargesLabel);
        controller._rightArrow = controller._nextButton.GetComponent<SpriteRenderer>();
        // A 1 x 1 UI-layer box on the controller node becomes _backCollider.
        controller._backCollider = collider(go, 1, 1);
        // The characters node is a root object, not a child of the controller node.
        controller._charactersNode = node("characters node", null, 0, 0);
        controller._charactersLayer = 1 << ItemsLayer;
        controller._itemPrefab = mCharacterItemPrefab;
        controller._nextDisabledAlpha = 0.3f;
        // Layout settings: border (0.2, 0.2), spacing (0.3, 0.6), item scale from 0.5 to 1.5 in
        // steps of 0.1, and a 0.3 drag before scrolling starts.
        controller._border = new Vector2(0.2f, 0.2f);
        controller._spaceBetween = new Vector2(0.3f, 0.6f);
        controller._minItemsScale = 0.5f;
        controller._maxItemsScale = 1.5f;
        controller._scaleStep = 0.1f;
        controller._minDistanceToStartScroll = 0.3f;
        controller._startAnimationTime = 0.4f;
        controller._characterSelectSound = new AudioClip("select");
        controller._characterUnselectSound = new AudioClip("unselect");
        controller._characterLockedSound = new AudioClip("locked");

        var popupGo = node("unlock popup", null, 0, 0, -3);
        var popup = popupGo.AddComponent<UnlockCharacterPopup>();
        // unlockPopup builds the shared body and the buy-charges popup, and sets ShowTime and
        // LeaveTime through out. These two must therefore be fields on UnlockCharacterPopup.
        unlockPopup(popupGo, out popup._settingsBlocker, out popup._background, out popup._chargesCounter, out popup._buyChargesPopup, out popup.ShowTime, out popup.LeaveTime);
        // This label and the sprite and name below are added after unlockPopup has deactivated
        // popupGo, so they start hidden with it.
        label("unlock_character", popupGo, 0, 2.3f);
        popup._characterSprite = sprite("face", popupGo, 0, 0.9f, 1.6f, 1.6f);
        popup._characterName = label("", popupGo, 0, -0.3f, false);
        controller._unlockCharacterPopup = popup;
        controller._transitionEffect = sceneEffect();
    }

    void buildBullets()
    {
        camera();
        background("bullets background");
        var go = node("bullets", null, 0, 0, 0.5f);
        var controller = go.AddComponent<BulletsSelectionController>();
        controller._sidebarObjectsNode = selectionFrame(go, out controller._sidebar, out controller._leftArrow, out controller._nextButton, out controller._chargesLabel);
        controller._rightArrow = controller._nextButton.GetComponent<SpriteRenderer>();
        controller._backCollider = collider(go, 1, 1);
        controller._bulletsNode = node("bullets node", null, 0, 0);
        // The same items-layer mask as the characters scene, under this controller's field name.
        controller._bulletssLayer = 1 << ItemsLayer;
        controller._bulletsInfo = mBulletsInfo;
        controller._itemPrefab = mBulletItemPrefab;
        controller._nextDisabledAlpha = 0.3f;
        controller._border = new Vector2(0.2f, 0.2f);
        controller._spaceBetween = new Vector2(0.2f, 0.2f);
        // Bullet items scale between 1 and 3. Their text is scaled with a 0.3 multiplier.
        controller._minItemsScale = 1;
        controller._maxItemsScale = 3;
        controller._bulletTextScaleMultiplier = 0.3f;
        controller._minDistanceToStartScroll = 0.3f;
        controller._startAnimationTime = 0.4f;
        controller._bulletsItemClickSound = new AudioClip("select");

        var popupGo = node("unlock popup", null, 0, 0, -3);
        var popup = popupGo.AddComponent<UnlockBulletPopup>();
        unlockPopup(popupGo, out popup._settingsBlocker, out popup._background, out popup._chargesCounter, out popup._buyChargesPopup, out popup.ShowTime, out popup.LeaveTime);
        label("unlock_bullet", popupGo, 0, 2.3f);
        popup._bulletSprite = sprite("icon", popupGo, 0, 0.6f, 1.2f, 1.2f);
        controller._unlockBulletPopup = popup;
        controller._transitionEffect = sceneEffect();
    }

    /// <summary>What the two unlock popups share, and the buy-charges popup they call in.</summary>
    static void unlockPopup(GameObject go, out BackgroundBlocker popupBlocker, out SpriteRenderer background, out TextMesh counter,
        out BuyChargesPopup buy, out float showTime, out float leaveTime)
    {
        // The same show and leave times as the other popups: 0.4 s and 0.3 s.
        showTime = 0.4f;
        leaveTime = 0.3f;
        popupBlocker = blocker(-2.5f);
        background = sprite("unlock back", go, 0, 0, 8, 6, 0.05f);
        label("charges", go, 2.6f, 1.5f);
        counter = label("", go, 2.6f, 0.9f, false);
        button("use a charge", go, -1.8f, -1.6f, 3, 1, go, "onChargesButtonPressed", "use_charge");
        button("video", go, 1.8f, -1.6f, 3, 1, go, "onVideoButtonPressed", "watch_video");
        button("close", go, 3.2f, 2.5f, 1.4f, 0.8f, go, "onClosePressed", "close");
        // The buy-charges popup is a separate root object at z -3.5, in front of the unlock popup
        // at -3. It is not a child, so hiding the unlock popup does not hide it.
        buy = buyChargesPopup();
        // Deactivated last, after all children and the buy popup are created, so the unlock popup
        // starts hidden.
        go.SetActive(false);
    }

    static BuyChargesPopup buyChargesPopup()
    {
        var go = node("buy charges popup", null, 0, 0, -3.5f);
        var buy = go.AddComponent<BuyChargesPopup>();
        buy.ShowTime = 0.4f;
        buy.LeaveTime = 0.3f;
        buy._background = sprite("buy back", go, 0, 0, 11, 6, 0.05f);
        label("buy_charges_title", go, 0, 2.3f);
        var counters = new TextMesh[3];
        var prices = new TextMesh[3];
        for (int i = 0; i < 3; i++)
        {
            // The three packs sit in columns at x -3.5, 0 and 3.5. Each has a count label, a
            // localized "charges" label and a button.
            counters[i] = label("", go, -3.5f + 3.5f * i, 1, false);
            label("charges", go, -3.5f + 3.5f * i, 0.4f);
            // Each price label is a child of its pack button. The buttons call onPressedInapp1,
            // onPressedInapp2 and onPressedInapp3 in column order.
            prices[i] = label("", button("pack " + (i + 1), go, -3.5f + 3.5f * i, -1.2f, 2.6f, 1, go, "onPressedInapp" + (i + 1)).gameObject, 0, 0, false);
        }
        buy._inapp1Counter = counters[0];
        buy._inapp2Counter = counters[1];
        buy._inapp3Counter = counters[2];
        buy._inapp1Price = prices[0];
        buy._inapp2Price = prices[1];
        buy._inapp3Price = prices[2];
        button("close", go, 4.7f, 2.4f, 1.4f, 0.8f, go, "onClosePressed", "close");
        go.SetActive(false);
        return buy;
    }

    // ---------------------------------------------------------------- Gun

    void buildGun()
    {
        // The Gun scene builds a camera but calls no background().
        camera();
        var go = node("gun controller", null, 0, 0);
        var gun = go.AddComponent<GunController>();

        gun._gunNode = node("gun", null, 0, -0.5f);
        sprite("gun picture", gun._gunNode, 0, 0, 6, 3, 0.1f);
        label("pull_hint", gun._gunNode, 0, -2.8f);
        // The trigger's 2 x 2 collider is on the UI layer. The lever is a child at z -0.01 that
        // Trigger gets as _triggerNode.
        var triggerGo = sprite("trigger", gun._gunNode, 0.8f, -1.2f, 2, 2).gameObject;
        collider(triggerGo, 2, 2);
        var trigger = triggerGo.AddComponent<Trigger>();
        trigger._gunController = gun;
        trigger._triggerNode = sprite("trigger lever", triggerGo, 0, 0, 0.5f, 1, -0.01f).gameObject;
        // The lever moves between -40 and 0 degrees and rests at 0. The trigger distance is 2.5
        // and the release speed 90.
        trigger._minAngle = -40;
        trigger._maxAngle = 0;
        trigger._restingAngle = 0;
        trigger._distanceToTrigger = 2.5f;
        trigger._releaseSpeed = 90;

        // The animation is a root object at the gun node's position (0, -0.5) and starts inactive,
        // which also holds back the gunshot event's Start.
        gun._gunAnimation = sprite("gun animation", null, 0, -0.5f, 6, 3).gameObject;
        gun._gunAnimation.AddComponent<GunAnimation>()._gunshotSound = new AudioClip("gunshot");
        gun._gunAnimation.AddComponent<GunshotAnimationEvent>();
        gun._gunAnimation.SetActive(false);

        gun._shotMessageNode = node("shot message", null, 0, 2.5f);
        label("shot_header", gun._shotMessageNode, 0, 1.2f);
        gun._shotMessageTitle = label("", gun._shotMessageNode, 0, 0.6f, false);
        gun._shotMessageSprite = sprite("bullet icon", gun._shotMessageNode, 0, 0, 1.2f, 1.2f);
        gun._shotMessageText = label("", gun._shotMessageNode, 2, 0, false);
        // The shot and missed message nodes, and the player face, start inactive.
        gun._shotMessageNode.SetActive(false);

        gun._missedMessageNode = node("missed message", null, 0, 2.5f);
        gun._missedMessageTitle = label("missed_title", gun._missedMessageNode, 0, 0.6f);
        gun._missedMessageText = label("missed_text", gun._missedMessageNode, 0, 0);
        gun._missedMessageNode.SetActive(false);

        gun._playerFaceSprite = sprite("player face", null, -6, 2.5f, 2, 2);
        gun._playerFaceSprite.gameObject.SetActive(false);
        // hidden() hands GunController SpriteRenderers, not Buttons. Both next and next round call
        // onNextPressed.
        gun._nextButton = hidden(button("next", null, 6.5f, -3.8f, 2.4f, 1, go, "onNextPressed", "next"));
        gun._newGameButton = hidden(button("new game", null, -5.5f, -3.8f, 3, 1, go, "onNewGamePressed", "new_game"));
        gun._bulletInfoButton = hidden(button("bullet info", null, 0, -3.8f, 3, 1, go, "onBulletInfoPressed", "bullet_info"));
        gun._nextRoundButton = hidden(button("next round", null, 5.5f, -3.8f, 3, 1, go, "onNextPressed", "next_round"));
        gun._timeForMessage = 1;
        gun._messageShowDuration = 0.4f;

        // The description popup is at z -3 over its blocker at -2.5. Its close button targets the
        // popup itself.
        var descriptionGo = node("description", null, 0, 0, -3);
        var description = descriptionGo.AddComponent<DescriptionController>();
        description.ShowTime = 0.4f;
        description.LeaveTime = 0.3f;
        description._blocker = blocker(-2.5f);
        description._background = sprite("description back", descriptionGo, 0, 0, 10, 6, 0.05f);
        description._bulletIcon = sprite("icon", descriptionGo, 0, 1.6f, 1.2f, 1.2f);
        description._bulletTitle = label("", descriptionGo, 0, 0.5f, false);
        description._bulletDescription = label("", descriptionGo, 0, -0.5f, false);
        button("close", descriptionGo, 0, -2.2f, 2.4f, 0.9f, descriptionGo, "onClosePressed", "close");
        gun._bulletDescription = description;

        gun._resultsScreen = resultsScreen();
        gun._transitionEffect = sceneEffect();
    }

    /// <summary>
    /// The button is deactivated before its renderer is returned. GetComponent still finds
    /// components on an inactive object.
    /// </summary>
    static SpriteRenderer hidden(Button button)
    {
        button.gameObject.SetActive(false);
        return button.GetComponent<SpriteRenderer>();
    }

    GameResultsScreen resultsScreen()
    {
        // The results list is at z -2 with its blocker at -1.5, behind the list but in front of
        // the scene. _hideZ is -1.
        var go = node("results list", null, 0, 0, -2);
        var results = go.AddComponent<GameResultsScreen>();
        results._collider = collider(go, 12, 1);
        results._headerPrefab = mResultsHeaderPrefab;
        results._itemPrefab = mResultsItemPrefab;
        results._itemsNode = node("results items", go, 0, 0);
        // The results button is a button plus a SpriteLine of five pieces: two fixed ends, two
        // scalable segments and a middle.
        var line = button("results button", go, 0, -0.5f, 3, 0.8f, go, "onButtonPressed", "results");
        var spriteLine = line.gameObject.AddComponent<SpriteLine>();
        spriteLine._left = sprite("line left", line.gameObject, 0, 0, 0.4f, 0.8f);
        spriteLine._leftScalable = sprite("line left middle", line.gameObject, 0, 0, 1, 0.8f);
        spriteLine._middle = sprite("line middle", line.gameObject, 0, 0, 3, 0.8f);
        spriteLine._rightScalable = sprite("line right middle", line.gameObject, 0, 0, 1, 0.8f);
        spriteLine._right = sprite("line right", line.gameObject, 0, 0, 0.4f, 0.8f);
        results._resultsButton = spriteLine;
        results._blocker = blocker(-1.5f);
        // Two 12 x 1 line sprites, light and dark, shared by all results rows.
        results._lineSprites = new[] { new Sprite("line light", 12, 1), new Sprite("line dark", 12, 1) };
        results._screenWidthFill = 0.8f;
        results._screenHeightFill = 0.6f;
        results._itemComponentsMargin = 0.3f;
        results._itemComponentsOffset = 0.5f;
        results._appearTime = 0.5f;
        results._showTime = 0.5f;
        results._hideTime = 0.4f;
        results._hideZ = -1;
        results._minDistanceToStartScroll = 0.2f;
        return results;
    }
}
