// Stand-in for Spine's Spine.Animation (the Spine runtime is not on this machine): a named animation of
// the skeleton data and its duration in seconds. This stand-in keeps no timelines: nothing is drawn.
namespace Spine
{
    public class Animation
    {
        public string name;
        public float duration;

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public float Duration { get { return duration; } }

        public override string ToString() { return name; }
    }
}
