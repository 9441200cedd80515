/*
 * Holds a shared ease curve; the last instance to run Awake becomes the static instance.
 */
using UnityEngine;

public class ChildSongAnimationCure : MonoBehaviour
{

    public AnimationCurve animationCurveOne;

    public static ChildSongAnimationCure instance;
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {

    }
}
