// Stand-in for the UI kit's EventDelegate: a serializable call to a method of a script (kept as
// target and method name, so Instantiate points it at the copy, with its parameters set as in
// the editor) or to any callback given in code.
using System;
using System.Globalization;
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
    public Parameter[] parameters = new Parameter[0];

    /// <summary>
    /// Holds only text, which is converted to the method's parameter type on each call. NGUI's
    /// parameters can also take their value from a field or property of another object.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        public string text;

        public object value
        {
            get { return text; }
            set { text = Convert.ToString(value, CultureInfo.InvariantCulture); }
        }
    }

    public EventDelegate() { }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        parameters = null;
        parameters = Method().GetParameters().Select(p => new Parameter()).ToArray();
    }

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
        var method = Method();
        var args = method.GetParameters().Select((p, i) => Convert.ChangeType(parameters[i].text, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        method.Invoke(mTarget, args);
    }

    MethodInfo Method()
    {
        for (var t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            var method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .FirstOrDefault(m => m.Name == mMethodName && (parameters == null || m.GetParameters().Length == parameters.Length));
            if (method != null) return method;
        }
        throw new MissingMethodException(mTarget.GetType().Name, mMethodName);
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
