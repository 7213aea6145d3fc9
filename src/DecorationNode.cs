/*
 * Sets every GrayScaleGradient under the node to 0 when reached, else 1.
 */
using UnityEngine;

//装饰物的一个等级节点
public class DecorationNode : MonoBehaviour
{
    public void Refresh(bool reached)
    {
        foreach (var gradient in GetComponentsInChildren<GrayScaleGradient>(true))
        {
            gradient.SetFloat(reached ? 0 : 1);
        }
    }
}
