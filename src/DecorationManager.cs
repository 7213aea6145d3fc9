/*
 * Keeps the index of the world shown in the main scene, starting from the saved recent world, and
 * swaps its prefab when a ChangeWorld event moves it by a step within the WorldSets range. Each
 * new prefab's Decoration children, inactive ones included, are initialised with the world index.
 * The upgrade show closes the deco UI, raises UpgradeDeco with the world and decoration ids, plays
 * a sound and broadcasts BuildFinish.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows the current world's prefab in the main scene and plays the decoration upgrade show.
/// </summary>
public class DecorationManager : MonoBehaviour
{
    public static DecorationManager Instance;

    public int CurrentWorldIndex;
    //worldId, decoId
    public event Action<int, int> UpgradeDeco;

    [SerializeField] Transform worldRoot;
    //Move一步的距离
    [SerializeField] float moveDistance = 3f;

    GameObject currentWorld;

    void Awake()
    {
        Instance = this;
        CurrentWorldIndex = SaveData.playerData.RecentWorldId;
    }

    void Start()
    {
        showWorld();
    }

    void OnEnable()
    {
        GameEventCenter.AddListener<int>(Event_Type.ChangeWorld, changeWorld);
    }

    void OnDisable()
    {
        GameEventCenter.RemoveListener<int>(Event_Type.ChangeWorld, changeWorld);
    }

    void changeWorld(int dir)
    {
        int index = CurrentWorldIndex + dir;
        // A step past either end, e.g. index 3 when there are 3 worlds, is ignored with no save,
        // sound or redraw.
        if (index < 0 || index >= ScriptableSingleton<WorldSets>.Instance.data.Count)
        {
            return;
        }

        CurrentWorldIndex = index;
        SaveData.playerData.RecentWorldId = index;
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.changeWorld);
        showWorld();
    }

    void showWorld()
    {
        if (currentWorld != null)
        {
            // Destroying first keeps only one world prefab under worldRoot.
            Destroy(currentWorld);
        }

        var prefab = ScriptableSingleton<WorldSets>.Instance.GetWorldConfigById(CurrentWorldIndex).WorldPrefab;
        currentWorld = Instantiate(prefab, worldRoot);
        foreach (var deco in currentWorld.GetComponentsInChildren<Decoration>(true))
        {
            deco.Init(CurrentWorldIndex);
        }
    }

    //升级表现
    public void PlayUpgradeShow(int decoId)
    {
        DecoUI.CloseForUpgrade(null);
        UpgradeDeco?.Invoke(CurrentWorldIndex, decoId);
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.buildAudio);
        GameEventCenter.Broadcast(Event_Type.BuildFinish);
    }

    //换装界面时移动世界
    public void Move(int step)
    {
        worldRoot.DOMoveX(worldRoot.position.x + step * moveDistance, 0.5f);
    }
}
