// Stand-in for the Unity engine (UnityEngine): AsyncOperation of an asynchronous scene load.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal override bool Waiting => !isDone;
    }
}
