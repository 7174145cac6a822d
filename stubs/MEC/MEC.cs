// Stand-in for More Effective Coroutines (MovementEffects): src imports the namespace but calls nothing in it; this one empty type makes the namespace exist for that using directive.
namespace MovementEffects
{
    public class Timing : UnityEngine.MonoBehaviour
    {
    }
}
