// Stand-in for the Spine runtime's SkeletonRenderer (no skeletal animation or rendering): a plain
// component.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
    }
}
