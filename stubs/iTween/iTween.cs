// Stand-in for the iTween library (written for this project, not iTween's code): Hash and ValueTo,
// a number run linearly over game time and sent each frame to a method of the target object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    class ValueTween
    {
        public GameObject target;
        public double from, to;
        public bool whole;
        public float time, delay;
        public double elapsed;
        public string onUpdate;
    }

    static readonly List<ValueTween> _tweens = new List<ValueTween>();

    static iTween()
    {
        Host.TweenStep += Update;
        Host.ResetTweens += _tweens.Clear;
    }

    /// <summary>Pairs of key and value into a table.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Runs a value from "from" to "to" over "time" seconds after "delay" seconds, and sends it each
    /// frame to the target's "onupdate" method as the type of "from" (int from: rounded ints).
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (target == null)
        {
            return;
        }
        object from = Get(args, "from") ?? 0f;
        _tweens.Add(new ValueTween
        {
            target = target,
            from = Convert.ToDouble(from),
            to = Convert.ToDouble(Get(args, "to") ?? 0f),
            whole = from is int || from is long || from is short || from is byte,
            time = Convert.ToSingle(Get(args, "time") ?? 1f),
            delay = Convert.ToSingle(Get(args, "delay") ?? 0f),
            onUpdate = Get(args, "onupdate") as string
        });
    }

    static object Get(Hashtable args, string key)
    {
        if (args.ContainsKey(key))
        {
            return args[key];
        }
        foreach (DictionaryEntry entry in args)
        {
            if (entry.Key is string name && string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
            {
                return entry.Value;
            }
        }
        return null;
    }

    static void Update(float deltaTime)
    {
        foreach (ValueTween tween in _tweens.ToArray())
        {
            if (tween.target == null)
            {
                _tweens.Remove(tween);
                continue;
            }
            // Like a component on the target, it waits while the target is inactive.
            if (!tween.target.activeInHierarchy)
            {
                continue;
            }
            tween.elapsed += deltaTime;
            // A small margin keeps frame sums such as 120 x 1/60 from falling a hair short.
            if (tween.elapsed + 1e-5 < tween.delay)
            {
                continue;
            }
            double run = tween.elapsed - tween.delay;
            float t = run + 1e-5 >= tween.time ? 1f : Mathf.Clamp01((float)(run / tween.time));
            double value = t >= 1f ? tween.to : tween.from + (tween.to - tween.from) * t;
            if (t >= 1f)
            {
                _tweens.Remove(tween);
            }
            if (tween.onUpdate != null)
            {
                object sent = tween.whole ? (object)(int)Math.Round(value, MidpointRounding.AwayFromZero) : (float)value;
                tween.target.SendMessage(tween.onUpdate, sent);
            }
        }
    }
}
