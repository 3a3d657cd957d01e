/*
 * Inspector data for the bullet list: each bullet's icon and text ids, plus the lock duration in
 * seconds used for countdowns.
 */
using UnityEngine;

public class BulletsInfo : MonoBehaviour
{
    [System.Serializable]
    public class BulletInfo
    {
        public Sprite icon;
        public string title_id;
        public string description_id;
        public string shortTitle_id;
        public string shotTitle_id;
    }

    public BulletInfo[] _bullets;
    public int _lockedTimeInSeconds;
}
