/*
 * A clickable UI item. On press, it sends _targetMethod as a message to _targetObject when both
 * are set, and it always plays its click sound.
 */
using UnityEngine;

public class Button : UIItem
{
    public AudioClip _onClickSound;
    public GameObject _targetObject;
    public string _targetMethod;

    public override void onPress()
    {
        if (_targetObject != null && _targetMethod != null && _targetMethod.Length > 0)
        {
            _targetObject.SendMessage(_targetMethod);
        }
        AudioManager.playOneShot(_onClickSound);
    }

    public override void onDrag()
    {

    }

    public override void onRelease()
    {

    }
}
