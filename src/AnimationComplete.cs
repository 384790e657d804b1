/*
 * Relays animation completion as value 0 on an int event channel.
 */
using UnityEngine;

public class AnimationComplete : MonoBehaviour
{
    [SerializeField]
    private IntEventChannel animationCompleteChannel;

    public void AnimationCompleted()
    {
        animationCompleteChannel.Invoke(0);
    }

}
