/*
 * Shows a decoration's upgrade level by switching its child DecorationNode objects on and off.
 * Awake collects the nodes once, and Init stores the world index and refreshes. While enabled, the
 * object listens to DecorationManager.UpgradeDeco and refreshes only when the event's world and
 * decoration ids match its own.
 */
using System;
using UnityEngine;


public class Decoration : MonoBehaviour
{
    /// <summary>
    /// 装饰物ID
    /// 具体主题关卡
    /// </summary>

    public int DecoId;
    public int WorldIndex { get; set; }
    
    /// <summary>
    /// 节点 / 节点状态
    /// </summary>
    [HideInInspector]
    public DecorationNode[] decoNodes;

    void Awake()
    {
        decoNodes =GetComponentsInChildren<DecorationNode>(true);
    }

    public void Init(int index)
    {
        WorldIndex = index;
        refreshState(WorldIndex,DecoId);
    }
    /// <summary>
    /// 装饰物在未解锁的情况下进入主线界面 - 马上就会解锁 - 渐渐渐变反显
    /// </summary>
    private void OnEnable()
    {
        DecorationManager.Instance.UpgradeDeco += refreshState;
        if (SaveData.playerData.IfUnlockWorldId(WorldIndex))
        {
            foreach (var deco in decoNodes)
            {
                var gradients = deco.GetComponentsInChildren<GrayScaleGradient>();

                foreach (var gra in gradients)
                {
                    gra.SetFloat(0);
                }
            }
        }
    }

    void refreshState(int worldId, int decoId)
    {
        if(WorldIndex!=worldId || DecoId!=decoId) return;
        
        //子物体（装饰物等级）数量/状态刷新
        int level = SaveData.playerData.GetDecoLevelById(WorldIndex, DecoId);
        Debug.Log(String.Format("升级到第{0}级", level));

        for (int i = 0; i <decoNodes.Length ; i++)
        {
            // Nodes 0 through level stay visible. At level 2 with four nodes, nodes 0, 1 and 2
            // show and node 3 hides, and Refresh gets the same flag.
            decoNodes[i].gameObject.SetActive(i<=level);
            
            decoNodes[i].Refresh(i <= level);
        }
    }
    private void OnDisable()
    {
        DecorationManager.Instance.UpgradeDeco -= refreshState;
    }
}
