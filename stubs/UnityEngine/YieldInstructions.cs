// Stand-ins for the Unity engine's yield instructions; Engine's coroutine runner reads them.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Waits scaled game time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Waits unscaled time.
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
