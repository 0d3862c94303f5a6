// Stand-in for DragonBones (DragonBones.UnityArmatureComponent): nothing is drawn; the armature's
// animation records what it was told to play.
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        private Animation _animation;
        public Animation animation => _animation ?? (_animation = new Animation());
    }

    public class Animation
    {
        public string lastAnimationName { get; private set; }
        public int playTimes { get; private set; }

        /// <summary>Plays a clip playTimes times (0 or less: loops).</summary>
        public void Play(string animationName, int playTimes = -1)
        {
            lastAnimationName = animationName;
            this.playTimes = playTimes;
        }
    }
}
