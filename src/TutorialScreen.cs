/*
 * Shows a paged tutorial laid out side by side. Awake makes one page per sprite by cloning
 * _tutorialNode. It places the pages one camera-width apart under a holder and parks the screen
 * one background-height above the origin. show tweens the camera up to the screen, next slides the
 * holder left by one width, and hide tweens the camera back down. On the last page, next fades
 * into ok. Touch input is off while each tween runs and comes back in enableInput, which also
 * refreshes the page circles.
 */
using UnityEngine;

public class TutorialScreen : MonoBehaviour
{
    #region Members
    public BoxCollider _backgroundCollider;
    public Sprite[] _tutorialSprites;
    public GameObject _circlesNode;
    public SpriteRenderer[] _whiteCircles;
    public SpriteRenderer _brownCircle;
    public UIItem _buttonNext;
    public UIItem _buttonOk;
    public TutorialNode _tutorialNode;
    public float _appearTime;
    public float _disappearTime;
    public float _slideTime;

    GameObject mTutorialsNode;
    TutorialNode[] mTutorials;
    int mCurrPage;
    /// <summary>
    /// World width of the camera view; both the page spacing and the slide distance per next use
    /// it.
    /// </summary>
    float mWidth;
    #endregion

    #region Unity methods
    void Awake()
    {
        // init
        mTutorialsNode = new GameObject();
        mTutorialsNode.transform.parent = transform;
        mTutorialsNode.transform.localPosition = Vector3.zero;

        // Viewport (0,0) maps to the bottom-left of the view and (1,1) to the top-right. So
        // bottomLeft.y is the lowest visible y and topRight.y the highest.
        Vector2 bottomLeft = Camera.main.ViewportToWorldPoint(Vector2.zero);
        Vector2 topRight = Camera.main.ViewportToWorldPoint(Vector2.one);
        Vector2 size = topRight - bottomLeft;
        mWidth = size.x;

        // positions
        _circlesNode.transform.localPosition = new Vector3(0.0f, bottomLeft.y, 0.0f);
        // The next button sits 2 units in from the right edge and 1 unit above the bottom. Ok uses
        // the same spot with z shifted by 0.2.
        Vector3 pos = new Vector3(topRight.x - 2.0f, bottomLeft.y + 1.0f, 0.0f);
        _buttonNext.transform.localPosition = pos;
        pos.z -= 0.2f;
        _buttonOk.transform.localPosition = pos;
        // Ok starts transparent and inactive; it is only switched on when next reaches the last
        // page.
        _buttonOk.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        _buttonOk.gameObject.SetActive(false);

        // create new tutorial nodes
        int count = _tutorialSprites.Length;
        // The scene's own node becomes page 0 and the others are clones, so at least one sprite is
        // needed.
        mTutorials = new TutorialNode[count];
        mTutorials[0] = _tutorialNode;
        for (int i = 1; i < count; i++) {
            GameObject node = (GameObject)Instantiate(_tutorialNode.gameObject);
            mTutorials[i] = node.GetComponent<TutorialNode>();
        }

        // populate tutorials
        for (int i = 0; i < count; i++) {
            // Text keys are numbered from 1, so page index 0 uses "tutorial_title_1".
            mTutorials[i]._titlesNode.transform.localPosition = new Vector3(0.0f, topRight.y, 0.0f);
            mTutorials[i]._title.text = LanguageManager.getText("tutorial_title_" + (i + 1));
            mTutorials[i]._subTitle.text = LanguageManager.getText("tutorial_subtitle_" + (i + 1));
            mTutorials[i]._sprite.sprite = _tutorialSprites[i];
            mTutorials[i].transform.parent = mTutorialsNode.transform;
            // Pages sit one view-width apart; with width 10 they are at x 0, 10, 20.
            mTutorials[i].transform.localPosition = new Vector3(i * size.x, 0.0f, 0.0f);
        }

        // initial position
        transform.position = new Vector3(0.0f, _backgroundCollider.size.y * _backgroundCollider.transform.localScale.y, -5.0f);
        // The screen was just placed one background-height above the origin at z -5, where show
        // later moves the camera.
        mCurrPage = 0;
        updateCircles();
    }

    /// <summary>
    /// Hides the white circle of the current page and puts the brown circle in its place. mCurrPage
    /// must be below _whiteCircles.Length.
    /// </summary>
    void updateCircles()
    {
        _brownCircle.gameObject.SetActive(true);
        for (int i = _whiteCircles.Length - 1; i >= 0; i--)
            _whiteCircles[i].gameObject.SetActive(i != mCurrPage);
        _brownCircle.transform.position = _whiteCircles[mCurrPage].transform.position;
    }
    #endregion

    #region Methods
    public void show()
    {
        gameObject.SetActive(true);
        // Resets the page, holder position and button colours, so the tutorial starts on page one
        // each time it is shown.
        mCurrPage = 0;
        updateCircles();
        mTutorialsNode.transform.localPosition = Vector3.zero;

        _buttonOk.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        _buttonOk.gameObject.SetActive(false);
        _buttonNext.GetComponent<SpriteRenderer>().color = Color.white;

        TouchController.Instance.setInputEnabled(false);

        Camera camera = Camera.main;
        iTween.MoveTo(camera.gameObject, iTween.Hash(
            "position", new Vector3(0.0f, transform.position.y, camera.transform.position.z),
            "time", _appearTime,
            "easetype", iTween.EaseType.easeInOutQuart,
            "oncompletetarget", gameObject,
            "oncomplete", "enableInput"
        ));
    }

    public void next()
    {
        TouchController.Instance.setInputEnabled(false);

        // The circles are not updated here; enableInput refreshes them when the slide ends.
        mCurrPage++;

        // slide
        iTween.MoveBy(mTutorialsNode, iTween.Hash(
            "amount", new Vector3(-mWidth, 0.0f, 0.0f),
            "time", _slideTime,
            "easetype", iTween.EaseType.easeInOutQuint,
            "oncompletetarget", gameObject,
            "oncomplete", "enableInput"
        ));

        // check if last page
        if (mCurrPage >= _whiteCircles.Length - 1) {
            // The last page is reached at circle count minus one; with 4 circles that is page
            // index 3. Ok is activated before the cross-fade starts.
            _buttonOk.gameObject.SetActive(true);

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1.0f,
                "to", 0.0f,
                "time", _slideTime,
                "onupdate", "setAlpha",
                "easetype", iTween.EaseType.easeInOutQuint
            ));
        }
    }

    /// <summary>
    /// Called by the ValueTo tween on each update as alpha goes from 1 to 0, so next fades out
    /// while ok fades in.
    /// </summary>
    void setAlpha(float alpha)
    {
        Color color = Color.white;
        color.a = alpha;
        _buttonNext.GetComponent<SpriteRenderer>().color = color;
        color.a = 1.0f - alpha;
        _buttonOk.GetComponent<SpriteRenderer>().color = color;
    }

    public void hide()
    {
        // Input is re-enabled when the camera reaches the origin, through the same enableInput
        // callback.
        TouchController.Instance.setInputEnabled(false);

        Camera camera = Camera.main;
        iTween.MoveTo(camera.gameObject, iTween.Hash(
            "position", new Vector3(0.0f, 0.0f, camera.transform.position.z),
            "time", _disappearTime,
            "easetype", iTween.EaseType.easeInOutQuart,
            "oncompletetarget", gameObject,
            "oncomplete", "enableInput"
        ));
    }

    void enableInput()
    {
        TouchController.Instance.setInputEnabled(true);
        updateCircles();
    }
    #endregion
}
