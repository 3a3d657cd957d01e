// Replacement for the iTween tween library, written from the game's calls: each tween is a component
// on the tweened object that advances in its Update by Time.deltaTime (so not while the object is
// inactive), lands exactly on the end value and then sends oncomplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeOutQuint,
        easeInOutQuint
    }

    enum Kind { MoveTo, MoveBy, RotateTo, RotateBy, ScaleTo, ValueTo }

    Kind mKind;
    Hashtable mArgs;
    bool mStarted;
    bool mStopped;
    float mDelay;
    float mTime;
    float mElapsed;
    Vector3 mFrom;
    Vector3 mTo;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { launch(target, args, Kind.MoveTo); }
    public static void MoveBy(GameObject target, Hashtable args) { launch(target, args, Kind.MoveBy); }
    public static void RotateTo(GameObject target, Hashtable args) { launch(target, args, Kind.RotateTo); }
    public static void RotateBy(GameObject target, Hashtable args) { launch(target, args, Kind.RotateBy); }
    public static void ScaleTo(GameObject target, Hashtable args) { launch(target, args, Kind.ScaleTo); }
    public static void ValueTo(GameObject target, Hashtable args) { launch(target, args, Kind.ValueTo); }

    /// <summary>Ends every tween on that object; none of them completes.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var component in target.components)
            if (component is iTween tween && !tween.mStopped)
            {
                tween.mStopped = true;
                Destroy(tween);
            }
    }

    static void launch(GameObject target, Hashtable args, Kind kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.mKind = kind;
        tween.mArgs = args;
        tween.mDelay = number("delay", args, 0);
    }

    static float number(string key, Hashtable args, float defaultValue)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : defaultValue;
    }

    void begin()
    {
        mStarted = true;
        switch (mKind)
        {
        case Kind.MoveTo:
            mFrom = transform.position;
            mTo = (Vector3)mArgs["position"];
            break;
        case Kind.MoveBy:
            mFrom = transform.localPosition;
            mTo = mFrom + (Vector3)mArgs["amount"];
            break;
        case Kind.RotateTo:
            mFrom = transform.eulerAngles;
            mTo = (Vector3)mArgs["rotation"];
            break;
        case Kind.RotateBy:
            mFrom = transform.localEulerAngles;
            mTo = mFrom + (Vector3)mArgs["amount"] * 360f;
            break;
        case Kind.ScaleTo:
            mFrom = transform.localScale;
            mTo = (Vector3)mArgs["scale"];
            break;
        case Kind.ValueTo:
            // Only numbers are read for from and to, whereas iTween's ValueTo also tweens Vector2,
            // Vector3, Color and Rect values.
            mFrom = new Vector3(number("from", mArgs, 0), 0, 0);
            mTo = new Vector3(number("to", mArgs, 0), 0, 0);
            break;
        }
        mTime = mArgs.ContainsKey("speed") ? (mTo - mFrom).magnitude / number("speed", mArgs, 1) : number("time", mArgs, 1);
    }

    void Update()
    {
        if (mStopped) return;
        if (mDelay > 0)
        {
            mDelay -= Time.deltaTime;
            return;
        }
        if (!mStarted) begin();

        mElapsed += Time.deltaTime;
        bool done = mTime <= 0 || mElapsed >= mTime;
        float t = done ? 1 : ease(mElapsed / mTime);
        apply(done ? mTo : mFrom + (mTo - mFrom) * t);
        if (!done) return;

        mStopped = true;
        Destroy(this);
        if (mArgs.ContainsKey("oncomplete"))
        {
            var target = mArgs.ContainsKey("oncompletetarget") ? (GameObject)mArgs["oncompletetarget"] : gameObject;
            // oncompleteparams is not read, so the message carries no argument, whereas iTween
            // sends that value with it.
            target.SendMessage((string)mArgs["oncomplete"]);
        }
    }

    void apply(Vector3 value)
    {
        switch (mKind)
        {
        case Kind.MoveTo: transform.position = value; break;
        case Kind.MoveBy: transform.localPosition = value; break;
        case Kind.RotateTo: transform.eulerAngles = value; break;
        case Kind.RotateBy: transform.localEulerAngles = value; break;
        case Kind.ScaleTo: transform.localScale = value; break;
        case Kind.ValueTo:
            if (mArgs.ContainsKey("onupdate")) gameObject.SendMessage((string)mArgs["onupdate"], value.x);
            break;
        }
    }

    float ease(float t)
    {
        // With no easetype the motion is linear here, whereas iTween itself defaults to
        // easeOutExpo, which this enum lacks.
        if (!mArgs.ContainsKey("easetype")) return t;
        switch ((EaseType)mArgs["easetype"])
        {
        case EaseType.easeInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
        case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
        case EaseType.easeInOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2;
        case EaseType.easeInQuart: return t * t * t * t;
        case EaseType.easeOutQuart: return 1 - (float)Math.Pow(1 - t, 4);
        case EaseType.easeInOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 4) / 2;
        case EaseType.easeOutQuint: return 1 - (float)Math.Pow(1 - t, 5);
        case EaseType.easeInOutQuint: return t < 0.5f ? 16 * t * t * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 5) / 2;
        default: return t;
        }
    }
}
