// Stand-in for the UI kit's EventDelegate: a serializable call to a method of a script (kept as
// target and method name, so Instantiate points it at the copy) or to any callback given in code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        var target = call.Target as MonoBehaviour;
        if (target != null && !call.Method.IsStatic && call.Method.DeclaringType.IsInstanceOfType(target))
        {
            mTarget = target;
            mMethodName = call.Method.Name;
        }
        else mCallback = call;
    }

    bool Matches(Callback call)
    {
        if (mCallback != null) return mCallback == call;
        return ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return;
        }
        if (!mTarget) return;
        MethodInfo method = null;
        for (var t = mTarget.GetType(); method == null && t != null; t = t.BaseType)
            method = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        method.Invoke(mTarget, null);
    }

    public static void Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        list.Add(new EventDelegate(call));
    }

    public static void Add(List<EventDelegate> list, Callback call)
    {
        if (!list.Any(d => d.Matches(call))) list.Add(new EventDelegate(call));
    }

    public static bool Remove(List<EventDelegate> list, Callback call)
    {
        return list.RemoveAll(d => d.Matches(call)) > 0;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToList()) d.Execute();
    }
}
