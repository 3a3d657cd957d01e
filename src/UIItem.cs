using UnityEngine;

/// <summary>
/// Base for the items that receive touch. TouchController calls the three abstract handlers, skips
/// items whose enable is false, and subscribes to onDestroyed. OnDestroy raises onDestroyed with
/// the item itself.
/// </summary>
public abstract class UIItem : MonoBehaviour
{
    #region Members
    public System.Action<UIItem> onDestroyed;

    protected bool mEnabled = true;
    #endregion

    #region Unity methods
    /// <summary>
    /// Subclasses that override this must call the base method, or the controller keeps a reference
    /// to a destroyed item.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (onDestroyed != null)
            onDestroyed(this);
    }
    #endregion

    #region Methods
    public virtual bool enable
    {
        get
        {
            return mEnabled;
        }
        set
        {
            mEnabled = value;
        }
    }

    public abstract void onPress();
    public abstract void onDrag();
    public abstract void onRelease();
    #endregion
}
