/*
 * A dimmed backdrop sized to its collider. It fades in with show and out with hide through iTween,
 * and it deactivates itself once hidden.
 */
using UnityEngine;

public class BackgroundBlocker : MonoBehaviour
{
    public SpriteRenderer _backSprite;
    public BoxCollider _collider;
    public float _fullAlpha = 0.3f;

    private float mAlpha;

    void Start()
    {
        // Stretches the sprite so that its world size matches the collider's x and y size.
        _backSprite.transform.localScale = new Vector3(_collider.size.x / _backSprite.bounds.size.x, _collider.size.y / _backSprite.bounds.size.y, 1);
        setAlpha(0);
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        iTween.Stop(gameObject);
    }

    public void show(float time)
    {
        gameObject.SetActive(true);

        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", _fullAlpha, "time", time, "onupdate", "setAlpha", "easetype", iTween.EaseType.easeOutSine));
    }

    public void hide(float time)
    {
        iTween.Stop(gameObject);
        // Fades from the current alpha, so hiding partway through a show starts from the level
        // already reached. onHidden then deactivates the object.
        iTween.ValueTo(gameObject, iTween.Hash("from", mAlpha, "to", 0f, "time", time, "onupdate", "setAlpha", "easetype", iTween.EaseType.easeInSine, "oncomplete", "onHidden"));
    }

    private void setAlpha(float alpha)
    {
        mAlpha = alpha;
        Color color = _backSprite.color;
        color.a = alpha;
        _backSprite.color = color;
    }

    private void onHidden()
    {
        gameObject.SetActive(false);
    }

}
