// Stand-ins for the Unity packages that the game uses: CnControls (on-screen joystick and button), Spine
// (SkeletonAnimation: a looping track whose time runs with the frames), 2D Toolkit (tk2dCamera) and Standard Assets
// (Follow2DCamera). Not the packages: only what the game calls.
using UnityEngine;

namespace CnControls
{
    public class VirtualAxis
    {
        public float Value;
    }

    public class VirtualButton
    {
        public bool IsPressed;
    }

    public class SimpleJoystick : MonoBehaviour
    {
        public VirtualAxis HorizintalAxis = new VirtualAxis();
        public VirtualAxis VerticalAxis = new VirtualAxis();
    }

    public class SimpleButton : MonoBehaviour
    {
        public VirtualButton _virtualButton = new VirtualButton();
    }
}

namespace Spine
{
    public class TrackEntry
    {
        public float EndTime;
        public float time;
    }

    public class AnimationState
    {
        internal TrackEntry track = new TrackEntry();
        public TrackEntry GetCurrent(int trackIndex) => track;
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.AnimationState state = new Spine.AnimationState();

    void Update()
    {
        state.track.time += Time.deltaTime;
    }
}

public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor = 1;
}

namespace UnityStandardAssets._2D
{
    public class Follow2DCamera : MonoBehaviour
    {
        public Transform target;
        public float lookAheadFactor;

        void Update()
        {
            if (target != null)
                transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}
