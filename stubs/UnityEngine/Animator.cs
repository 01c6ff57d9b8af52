// Stand-in for the Unity engine (UnityEngine): animator (holds the last trigger; animates nothing).
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        // Stand-in only: what the game last asked for.
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name) => LastTrigger = name;
    }
}
