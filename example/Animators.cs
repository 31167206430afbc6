// The animator controller assets that a designer makes in the Unity editor, as data: states, transitions, the
// root motion of the clips (m/s) and the clip curves that the code reads ("Action Time").
using System.Collections.Generic;
using UnityEngine;
using C = UnityEngine.RuntimeAnimatorController;

public static class Animators
{
    public static C.State State(string name, float length = 1f, bool loop = true, Vector3 root = default(Vector3), string rootParameter = null, params C.Curve[] curves)
    {
        return new C.State { name = name, length = length, loop = loop, rootVelocity = root, rootVelocityParameter = rootParameter, curves = new List<C.Curve>(curves) };
    }

    // An animation event of the state's clip: calls `function` on the object's scripts at that normalized time.
    public static C.State Event(C.State state, float time, string function, object parameter = null)
    {
        state.events.Add(new C.Event { time = time, function = function, parameter = parameter });
        return state;
    }

    public static C.Curve Curve(string parameter, float from, float to) { return new C.Curve { parameter = parameter, curve = AnimationCurve.Linear(0f, from, 1f, to) }; }

    public static C.Transition Go(string from, string to, params C.Condition[] conditions)
    {
        return new C.Transition { from = from, to = to, conditions = new List<C.Condition>(conditions) };
    }

    public static C.Transition After(string from, string to, float exitTime, params C.Condition[] conditions)
    {
        C.Transition t = Go(from, to, conditions);
        t.hasExitTime = true;
        t.exitTime = exitTime;
        return t;
    }

    public static C.Condition If(string p) { return new C.Condition { mode = C.ConditionMode.If, parameter = p }; }
    public static C.Condition IfNot(string p) { return new C.Condition { mode = C.ConditionMode.IfNot, parameter = p }; }
    public static C.Condition Is(string p, float v) { return new C.Condition { mode = C.ConditionMode.Equals, parameter = p, threshold = v }; }
    public static C.Condition Not(string p, float v) { return new C.Condition { mode = C.ConditionMode.NotEqual, parameter = p, threshold = v }; }

    public static C.Layer Layer(string name, C.State[] states, params C.Transition[] transitions)
    {
        return new C.Layer { name = name, states = new List<C.State>(states), transitions = new List<C.Transition>(transitions) };
    }

    // An action layer: "Inactive" until ActionIndex names an action; the action clip runs its "Action Time" 0..1.
    public static C.Layer Actions(string name = "Actions", float actionLength = 1f)
    {
        return Layer(name, new[] { State("Inactive"), State("Action", actionLength, false, default(Vector3), null, Curve("Action Time", 0f, 1f)) },
            Go("Inactive", "Action", Not("ActionIndex", 0f)), Go("Action", "Inactive", Is("ActionIndex", 0f)));
    }

    public static C Controller(string name, params C.Layer[] layers)
    {
        C c = Designer.Asset<C>(name);
        c.layers = new List<C.Layer>(layers);
        return c;
    }

    // The third-person character: locomotion with root motion, cover and upper-body layers, and the actions.
    public static C Humanoid(string name, float runSpeed = 5.5f)
    {
        return Controller(name,
            Layer("Base Layer", new[] { State("Grounded", 1f, true, new Vector3(0f, 0f, runSpeed), "Forward"),
                    State("Combat Grounded", 1f, true, new Vector3(0f, 0f, runSpeed * 0.8f), "Forward"), State("Airborne") },
                Go("Any", "Airborne", IfNot("OnGround")),
                Go("Airborne", "Grounded", If("OnGround"), IfNot("InCombat")),
                Go("Airborne", "Combat Grounded", If("OnGround"), If("InCombat")),
                Go("Grounded", "Combat Grounded", If("InCombat")),
                Go("Combat Grounded", "Grounded", IfNot("InCombat"))),
            Layer("Cover", new[] { State("Empty") }),
            Layer("Upper Body", new[] { State("Empty") }),
            Actions());
    }
}
