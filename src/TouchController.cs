/*
 * Sends the primary mouse button to one UIItem at a time. Each frame, Update sorts the button into
 * press, drag, release or idle, and a press raycasts for an enabled UIItem under the pointer. The
 * matching handler is then called on the item held in mCurrItem. While an item is current, the
 * controller is subscribed to that item's onDestroyed, so a destroyed item is dropped.
 * setInputEnabled(false) stops all routing and drops the current item. The single instance is
 * created lazily from the "touch_controller" resource and kept across scene loads.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
    #region Types
    enum TouchType {
        Press,      // just pressed                 mouse down event
        Drag,       // pressed and holding          mouse down state
        Release     // just released                mouse up event
    }
    #endregion

    #region Members
    /// <summary>
    /// Only colliders on these layers can be hit by the pointer raycast.
    /// </summary>
    public LayerMask _layerMask;
    UIItem mCurrItem;
    bool mInputEnabled = true;
    #endregion

    #region Singleton
    private static TouchController mInstance = null;
    public static TouchController Instance
    {
        get
        {
            if (mInstance == null) {
                // Instantiate runs Awake before mInstance is assigned on the next line, so this
                // first copy passes the duplicate check in Awake.
                GameObject obj = (GameObject)Instantiate(Resources.Load("touch_controller"));
                mInstance = obj.GetComponent<TouchController>();
                DontDestroyOnLoad(obj);
            }

            return mInstance;
        }
    }
    #endregion

    #region Unity methods
    void Awake()
    {
        // A second copy, for example one placed in a scene, destroys itself so only the lazily
        // created instance handles input.
        if (mInstance != null)
            Destroy(gameObject);
    }

    void Update()
    {
        if (!mInputEnabled)
            return;

        TouchType type = TouchType.Press;
        if (Input.GetMouseButtonDown(0)) {
            type = TouchType.Press;
        } else if (Input.GetMouseButtonUp(0)) {
            type = TouchType.Release;
        } else if (Input.GetMouseButton(0)) {
            type = TouchType.Drag;
        } else {
            // With no button held, the item chosen on press is released from tracking. After a
            // release it stays current for one more frame and is cleared here.
            clearCurrentItem();
            return;
        }

        switch (type) {
        case TouchType.Press:
            // setCurrentItem unsubscribes from the previous item before taking the new one, which
            // may be null when nothing was hit.
            setCurrentItem(getTouchingItem());
            if (mCurrItem != null)
                mCurrItem.onPress();
            break;
        case TouchType.Drag:
            if (mCurrItem != null)
                mCurrItem.onDrag();
            break;
        case TouchType.Release:
            if (mCurrItem != null)
                mCurrItem.onRelease();
            break;
        }
    }
    #endregion

    #region Methods
    UIItem getTouchingItem()
    {
        RaycastHit hitObj;
        // The ray goes from the main camera through the pointer, without a distance limit and
        // filtered by _layerMask. A miss gives null.
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitObj, float.MaxValue, _layerMask.value))
            return null;

        UIItem item = hitObj.collider.gameObject.GetComponent<UIItem>();
        // A hit on a disabled item counts as no hit, so it gets no callbacks.
        if (item != null && !item.enable)
            item = null;

        return item;
    }

    public void setInputEnabled(bool enable)
    {
        mInputEnabled = enable;
        if(!enable)
            clearCurrentItem();
    }

    void setCurrentItem(UIItem item)
    {
        clearCurrentItem();

        mCurrItem = item;
        // The subscription lets onItemDestroyed clear the reference if the item is destroyed while
        // held.
        if (mCurrItem != null)
            mCurrItem.onDestroyed += onItemDestroyed;
    }

    void clearCurrentItem()
    {
        if (mCurrItem != null) {
            // Unsubscribing before dropping the reference leaves no handler behind on an item that
            // is no longer tracked.
            mCurrItem.onDestroyed -= onItemDestroyed;
            mCurrItem = null;
        }
    }

    void onItemDestroyed(UIItem item)
    {
        if(item == mCurrItem)
            clearCurrentItem();
    }
    #endregion
}
