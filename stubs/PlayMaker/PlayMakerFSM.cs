// Stand-in for PlayMaker's PlayMakerFSM component (not the library): holds an Fsm and runs it from the MonoBehaviour life cycle.
using System;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour, ICloned
{
    Fsm fsm;

    public PlayMakerFSM()
    {
        fsm = new Fsm { Owner = this, Name = "FSM" };
    }

    public Fsm Fsm { get { return fsm; } }
    public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }
    public FsmVariables FsmVariables { get { return Fsm.Variables; } }
    public string ActiveStateName { get { return Fsm.ActiveStateName; } }

    public void SendEvent(string eventName) { Fsm.Event(eventName); }
    public void SetState(string stateName) { Fsm.SetState(stateName); }

    void Start() { Fsm.Start(); }
    void Update() { Fsm.Update(); }
    void FixedUpdate() { Fsm.FixedUpdate(); }
    void LateUpdate() { Fsm.LateUpdate(); }

    // Instantiate copies the reference to the original's graph; the copy takes its own here.
    void ICloned.OnCloned(Func<object, object> map) { fsm = fsm.CopyFor(this, map); }
}
