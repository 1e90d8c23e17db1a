// Stand-in for iTween (a tween library that no registry serves), not its code: MoveTo moves an
// object's world x, y and z (those given) from where they are over "time" seconds, frame by frame,
// with an in-out quadratic ease; a newer MoveTo on the same object replaces the running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutQuad }

    Vector3 _from;
    float? _x, _y, _z;
    float _time, _elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween running = target.GetComponent<iTween>();
        if (running != null) Destroy(running);
        iTween tween = target.AddComponent<iTween>();
        tween._from = target.transform.position;
        tween._x = Value(args, "x");
        tween._y = Value(args, "y");
        tween._z = Value(args, "z");
        tween._time = Value(args, "time") ?? 1;
    }

    static float? Value(Hashtable args, string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : null;

    void Update()
    {
        _elapsed += Time.deltaTime;
        float t = Math.Min(1, _elapsed / _time);
        t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
        Vector3 now = transform.position;
        transform.position = new Vector3(Move(_from.x, _x, now.x, t), Move(_from.y, _y, now.y, t), Move(_from.z, _z, now.z, t));
        if (_elapsed >= _time) Destroy(this);
    }

    static float Move(float from, float? to, float now, float t) => to.HasValue ? from + (to.Value - from) * t : now;
}
