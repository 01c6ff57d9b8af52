// Stand-in for the Unity engine (UnityEngine): animator (holds the last trigger, bools and played state; animates nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        // Stand-in only: what the game last asked for.
        public string LastTrigger { get; private set; }
        public string LastPlayedState { get; private set; }

        public void SetTrigger(string name) => LastTrigger = name;
        public void ResetTrigger(string name) { if (LastTrigger == name) LastTrigger = null; }
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;
        public void Play(string stateName) => LastPlayedState = stateName;
    }
}
