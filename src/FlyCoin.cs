/*
 * Holds a coin sprite's tween and the finished flag that BarLogic polls.
 */
using DG.Tweening;
using UnityEngine;

public class FlyCoin : MonoBehaviour
{
    public Sequence Animate;
    public bool IsFinished;    
}
