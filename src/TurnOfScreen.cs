/*
 * Runs the transition shown between scenes, as a state machine in mTurnState. showTurnOfScreen
 * creates it from a resource and sets the scene name. Start disables touch input, sizes the
 * progress bar and next button from the background collider and camera, and fills in the current
 * character's face, name, colour and a random message. It then tweens the camera to the screen,
 * which sits one background-width to the right. When the tween ends, onAppeared keeps the object
 * across loads and starts loading the scene asynchronously. After the load, OnLevelWasLoaded moves
 * the screen above the new scene, and the bar finishes filling. Pressing next tweens the camera
 * back to the origin, and onLeft destroys the screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TurnOfScreen : MonoBehaviour
{
    #region Types
    enum TurnState {
        Entering,
        Loading,
        WaitingForBar,
        WaitingForUser,
        Leaving
    }
    #endregion

    #region Members
    public BoxCollider _backCollider;
    public SpriteRenderer _faceSprite;
    public TextMesh _messageLabel;
    public TextMesh _nameLabel;
    public SpriteRenderer _nextButtonSprite;
    public Button _nextButton;
    public int _messagesCount;
    public float _appearTime;
    public float _disappearTime;
    public float _minWaitTime;
    public GameObject _progressBarNode;
    public SpriteRenderer _progressBar;
    public float _disabledAlpha = 0.5f;

    TurnState mTurnState;
    string mNextScene;
    AsyncOperation mAsyncOperation;
    float mTotalTimePassed;
    /// <summary>
    /// Bar x-scale that spans the full camera width; setProgress multiplies it by a 0..1 fraction.
    /// </summary>
    float mProgressBarFullScale;
    #endregion

    #region Methods
    public static void showTurnOfScreen(GameController.SceneType scene)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load("turn_of_screen"));
        TurnOfScreen turnOfScreen = obj.GetComponent<TurnOfScreen>();
        // Start runs only after Instantiate returns, so the scene name is set before it is used.
        turnOfScreen.mNextScene = GameController.Instance.getScene(scene);
    }
    #endregion

    #region Unity methods
    void Start()
    {
        // setup
        mTurnState = TurnState.Entering;
        TouchController.Instance.setInputEnabled(false);

        // The background's world size is the collider size times its local scale.
        Vector2 backSize = new Vector2(_backCollider.size.x * _backCollider.transform.localScale.x, _backCollider.size.y * _backCollider.transform.localScale.y);
        // The camera view size in world units, from the bottom-left to the top-right viewport
        // corner.
        Vector2 cameraSize = Camera.main.ViewportToWorldPoint(Vector3.one) - Camera.main.ViewportToWorldPoint(Vector3.zero);
        // The bar node is anchored at the camera's left edge and the background's bottom edge;
        // scaling it in x changes its length.
        _progressBarNode.transform.localPosition = new Vector3(-cameraSize.x * 0.5f, -backSize.y * 0.5f, 0.0f);
        // Example: a view 10 units wide and a sprite 2 units wide give a full scale of 5.
        mProgressBarFullScale = cameraSize.x / _progressBar.bounds.size.x;
        setProgress(0.0f);
        _nextButton.enable = false;
        setAlpha(_nextButtonSprite, _disabledAlpha);

        // character
        GameController controller = GameController.Instance;
        _faceSprite.sprite = controller.getCurrentCharacterFace();
        _nameLabel.text = controller.getCurrentCharacterName();
        _progressBar.color = controller.getCurrentCharacterColor();

        // text
        _messageLabel.text = LanguageManager.getText("turn_message_" + Random.Range(1, _messagesCount + 1));
        // Puts the screen one background-width to the right of the origin, where the camera tween
        // below ends.
        transform.position = new Vector3(backSize.x, 0.0f, transform.position.z);

        // screen
        _nextButtonSprite.transform.localPosition = new Vector3(backSize.x * 0.5f - 1.5f, -backSize.y * 0.5f + 1.8f);

        // anim
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(transform.position.x, 0.0f, Camera.main.transform.position.z), "time", _appearTime, "easetype", iTween.EaseType.easeInOutQuart, "oncompletetarget", gameObject, "oncomplete", "onAppeared"));
    }

    void onAppeared()
    {
        mTurnState = TurnState.Loading;

        // load new scene
        DontDestroyOnLoad(gameObject);
        // DontDestroyOnLoad just above is needed so this object survives the switch and receives
        // OnLevelWasLoaded. Update reads mAsyncOperation from this point on.
        mAsyncOperation = SceneManager.LoadSceneAsync(mNextScene);
        mTotalTimePassed = 0.0f;
    }

    void setProgress(float progress)
    {
        Vector3 scale = _progressBarNode.transform.localScale;
        scale.x = progress * mProgressBarFullScale;
        _progressBarNode.transform.localScale = scale;
    }
    
    void Update()
    {
        switch (mTurnState) {
        case TurnState.Entering:
            break;
        case TurnState.Loading:
            mTotalTimePassed += Time.deltaTime;
            // Load progress is capped by elapsed time over _minWaitTime. For example, progress 0.9
            // after 1 s of a 2 s minimum gives 0.45.
            setProgress(mAsyncOperation.progress * Mathf.Clamp01(mTotalTimePassed / _minWaitTime));
            break;
        case TurnState.WaitingForBar:
            mTotalTimePassed += Time.deltaTime;
            // After the load, the bar is driven by time alone, continuing from the time counted
            // while loading.
            setProgress(Mathf.Clamp01(mTotalTimePassed / _minWaitTime));
            // The state change has no visible effect yet, because the next button is already
            // enabled once the scene has loaded.
            if (mTotalTimePassed >= _minWaitTime)
                mTurnState = TurnState.WaitingForUser;
            break;
        case TurnState.WaitingForUser:
            break;
        case TurnState.Leaving:
            break;
        }
    }

    void OnLevelWasLoaded(int level)
    {
        mTurnState = TurnState.WaitingForBar;

        // setup
        TouchController.Instance.setInputEnabled(true);
        // Places both the screen and the camera one background-height above the origin, so the new
        // scene's content at the origin is out of view until next is pressed.
        Camera camera = Camera.main;
        transform.position = new Vector3(0.0f, _backCollider.size.y * _backCollider.transform.localScale.y, transform.position.z);
        camera.transform.position = new Vector3(0.0f, _backCollider.size.y * _backCollider.transform.localScale.y, camera.transform.position.z);
        _nextButton.enable = true;
        setAlpha(_nextButtonSprite, 1.0f);
    }

    public void onPressedNext()
    {
        // Leaving makes Update do nothing while the camera tween runs.
        mTurnState = TurnState.Leaving;

        Camera camera = Camera.main;
        iTween.MoveTo(camera.gameObject, iTween.Hash(
            "position", new Vector3(0.0f, 0.0f, camera.transform.position.z),
            "time", _disappearTime,
            "easetype", iTween.EaseType.easeInOutQuart,
            "oncompletetarget", gameObject,
            "oncomplete", "onLeft"
        ));
    }

    void onLeft()
    {
        // Input was already re-enabled on scene load; this sets it again before the screen is
        // destroyed.
        TouchController.Instance.setInputEnabled(true);
        Destroy(gameObject);
    }

    void setAlpha(SpriteRenderer sprite, float alpha)
    {
        // Only the alpha changes; the sprite's RGB tint is kept.
        Color color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }
    #endregion
}
