/*
 * Models a trigger that is pulled by dragging. A press records the pointer's world position, and
 * each drag rotates _triggerNode about z in proportion to the horizontal drag. A pull of
 * _distanceToTrigger to the left calls the gun controller once. A release before that tweens the
 * node back to _restingAngle.
 */
using UnityEngine;

public class Trigger : UIItem
{
    #region Members
    public GunController _gunController;
    public GameObject _triggerNode;
    public float _minAngle;
    public float _maxAngle;
    public float _restingAngle;
    public float _distanceToTrigger;
    public float _releaseSpeed;
    /// <summary>
    /// Set on press; cleared on firing or on release, after which drags are ignored.
    /// </summary>
    bool mPressing;
    Vector2 mStartPos;
    #endregion

    #region Methods
    public override void onDrag()
    {
        if (!mPressing)
            return;

        Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        float diff = worldPos.x - mStartPos.x;

        // The angle moves by the angle range per _distanceToTrigger of drag. With rest 0, min -30,
        // max 0 and distance 2, a drag of -1 gives 0 + (-1/2)*30 = -15.
        float angle = _restingAngle + diff / _distanceToTrigger * Mathf.Abs(_maxAngle - _minAngle);
        angle = Mathf.Clamp(angle, _minAngle, _maxAngle);
        _triggerNode.transform.eulerAngles = new Vector3(0.0f, 0.0f, angle);

        // Only a leftward drag (negative diff) can fire. Clearing mPressing also makes the next
        // onRelease return early, so no return tween runs after firing.
        if (-diff >= _distanceToTrigger) {
            mPressing = false;
            _gunController.onTriggerActivated();
        }
    }

    public override void onPress()
    {
        // Stops a return tween still running from an earlier release, so it does not fight the
        // drag.
        iTween.Stop(_triggerNode);
        mStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mPressing = true;
    }

    public override void onRelease()
    {
        if (!mPressing)
            return;

        mPressing = false;
        release();
    }

    void release()
    {
        iTween.Stop(_triggerNode);
        iTween.RotateTo(_triggerNode, iTween.Hash("rotation", new Vector3(0.0f, 0.0f, _restingAngle), "speed", _releaseSpeed, "easetype", iTween.EaseType.easeOutSine));
    }
    #endregion
}
