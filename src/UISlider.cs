/*
 * Implements a horizontal slider. Each press, drag and release maps the pointer's local x between
 * _minX and _maxX to a value from 0 to 1. The setter then moves _sliderObject to match and raises
 * onValueChanged.
 */
using UnityEngine;

public class UISlider : UIItem
{
    #region Members
    public System.Action onValueChanged;
    public float _minX;
    public float _maxX;
    public GameObject _sliderObject;
    float mValue;
    #endregion

    #region Properties
    public float value
    {
        get
        {
            return mValue;
        }
        set
        {
            // The value is stored and shown without clamping, and listeners are called on every
            // set, even if the value is unchanged.
            mValue = value;
            updateSlider();

            if (onValueChanged != null)
                onValueChanged();
        }
    }
    #endregion

    #region Methods
    public override void onDrag()
    {
        updateValueToMouse();
    }

    public override void onPress()
    {
        updateValueToMouse();
    }

    public override void onRelease()
    {
        updateValueToMouse();
    }

    void updateValueToMouse()
    {
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // The pointer is converted to this slider's local space, so _minX and _maxX are local
        // coordinates.
        pos = transform.InverseTransformPoint(pos);
        // Example: min -2, max 2 and local x 1 give 3/4 = 0.75. Points beyond either end clamp to
        // 0 or 1.
        value = Mathf.Clamp01((pos.x - _minX) / (_maxX - _minX));
    }

    void updateSlider()
    {
        Vector3 pos = _sliderObject.transform.localPosition;
        // Inverse of the mapping above: a value of 0.75 puts the knob back at local x 1 for min -2
        // and max 2.
        pos.x = _minX + (_maxX - _minX) * value;
        _sliderObject.transform.localPosition = pos;
    }
    #endregion
}
