/*
 * Runs a tap-to-clear board of colored blocks, kept in a dictionary from grid cell (x column, y
 * row, row 0 at the bottom) to block. InitLayout builds the board fresh or from saved data.
 * UpdatePopstar, given a frame's delta time, drops blocks into gaps, shifts columns left once
 * falling settles and advances block motion. It also starts the bonus ending when no group of two
 * or more remains, and turns a tap into a group clear or a tool action. Cleared blocks stay in the
 * dictionary, selected, until a clear finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using UnityEngine.EventSystems;

using DG.Tweening;

public class PopstarLogic : SingletonMono<PopstarLogic>
{
    /// <summary>
    /// Grid size: x counts columns up to RolumnCount and y counts rows up to RowCount, and CellSize
    /// is the cell spacing in BlockParent's local units.
    /// </summary>
    public int RowCount = 10;
    public int RolumnCount = 10;
    public float CellSize = 0.6f;
    public GameObject BlockPrefab;
    public GameObject ChestPrefab;
    public GameObject GemPrefab;
    public Transform BlockParent;
    
    /// <summary>
    /// Only occupied cells have a key, and an empty cell is a missing key. Falling, shifting,
    /// matching and the stability checks all find gaps this way.
    /// </summary>
    Dictionary<Vector2Int, Block> Layout = new Dictionary<Vector2Int, Block>();
    
    //消除中
    bool isInDestroy = false;
    //进入奖励结算时间
    bool isInBonusTime = false;
    bool levelFinished = false;
    /// <summary>
    /// isInTool means a tool is picked and waiting for a target tap; isUsingTool means its action
    /// is running, and board taps are ignored meanwhile.
    /// </summary>
    bool isInTool;
    bool isUsingTool;
    ToolType usingTool;
    Vector2Int toolSelectedPos;
    
    //局内打破次数
    int Level1Break = 0;
    int Level2Break = 0;
    int Level3Break = 0;
    int Level4Break = 0;

    #region Init
    /// <summary>
    /// Resets the round flags and returns every current block to the pool. A null list builds a
    /// full new grid; otherwise only the saved cells are rebuilt.
    /// </summary>
    public void InitLayout(List<BlockSave> _blocks = null)
    {
        isInTool = false;
        isInDestroy = false;
        isInBonusTime = false;
        levelFinished = false;

        foreach (var b in Layout.Values)
        {
            ObjectPoolMgr.Instance.Recycle(b.gameObject);
        }

        Layout.Clear();
        if (_blocks == null)//没有存档
        {
            // Until the first play is passed the random seed is set to 1, so a fresh board comes
            // from the same seed each time.
            if (!Tutorial.Instance.IfPassFirstPlay()) Helper.SetRandomSeed(1);
            
            //出生宝箱/宝石
            int specialColumn = Helper.RandomRange(0, RolumnCount);
            int specialRow = Helper.RandomRange(0, RowCount);
            //是否有特殊样式
            bool isGetSpecial = SingletonMono<GameLogic>.Instance.IsGetSpecial();
            // A special is placed only when IsGetSpecial is false and the current day divides
            // evenly by BoxLevel; with BoxLevel 3 that is days 0, 3, 6 and so on.
            bool hasUnique = !isGetSpecial && SingletonMono<GameLogic>.Instance.GetCurrentDay() %
                ScriptableSingleton<GameConfig>.Instance.BoxLevel == 0;
            
            for (int i = 0; i < RolumnCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    Vector2Int p = new Vector2Int(i, j);
                    if(p.x == specialColumn && p.y == specialRow && hasUnique) 
                    {
                        // RandomRange values below 5 pick a chest unless IfMaxBox holds; every
                        // other case places a gem.
                        if(Helper.RandomRange(0, 10) < 5 && !SaveData.playerData.IfMaxBox())
                        {
                            Block specialBlock = ObjectPoolMgr.Instance.Alloc(ChestPrefab, Vector3.one, Quaternion.identity, BlockParent)
                                .GetComponent<Block>();
                            specialBlock.Init(GetLocalPosWithPosition(p));
                            Layout.Add(p, specialBlock);
                        }
                        else
                        {
                            Block specialBlock = ObjectPoolMgr.Instance.Alloc(GemPrefab, Vector3.one, Quaternion.identity, BlockParent)
                                .GetComponent<Block>();
                            specialBlock.Init(GetLocalPosWithPosition(p));
                            Layout.Add(p, specialBlock);
                        }
                        continue;
                    }
                    
                    Block block = ObjectPoolMgr.Instance.Alloc(BlockPrefab, Vector3.one, Quaternion.identity, BlockParent)
                        .GetComponent<Block>();
                    block.Init(GetLocalPosWithPosition(p));
                    Layout.Add(p, block);
                }
            }
        }
        else
        {
            // Each saved entry rebuilds one cell, and cells missing from the save stay empty. Two
            // entries with the same column and row would make Add throw.
            for (int i = 0; i < _blocks.Count; i++)
            {
                var blockSave = _blocks[i];
                Vector2Int _p = new Vector2Int(blockSave.column, blockSave.row);

                if (blockSave.bType == BlockType.Default)
                {
                    Block block = ObjectPoolMgr.Instance.Alloc(BlockPrefab, Vector3.one, Quaternion.identity, BlockParent)
                        .GetComponent<Block>();
                    block.Init(GetLocalPosWithPosition(_p));
                    block.SetColor(blockSave.color);
                    Layout.Add(_p, block);
                }
                else if (SingletonMono<GameLogic>.Instance.IsGetSpecial())
                {
                    // When IsGetSpecial is true, a saved chest or gem comes back as an ordinary
                    // block, and no saved color is applied to it.
                    Block block = ObjectPoolMgr.Instance.Alloc(BlockPrefab, Vector3.one, Quaternion.identity, BlockParent)
                        .GetComponent<Block>();
                    block.Init(GetLocalPosWithPosition(_p));
                    Layout.Add(_p, block);
                }
                else if (blockSave.bType == BlockType.Chest)
                {
                    Block block = ObjectPoolMgr.Instance.Alloc(ChestPrefab, Vector3.one, Quaternion.identity, BlockParent)
                        .GetComponent<Block>();
                    block.Init(GetLocalPosWithPosition(_p));
                    Layout.Add(_p, block);
                }
                else if (blockSave.bType == BlockType.Gem)
                {
                    Block block = ObjectPoolMgr.Instance.Alloc(GemPrefab, Vector3.one, Quaternion.identity, BlockParent)
                        .GetComponent<Block>();
                    block.Init(GetLocalPosWithPosition(_p));
                    Layout.Add(_p, block);
                }
            }
        }
        
        Debug.Log("Init PopstarLogic");
    }
    #endregion

    #region Update Popstar

    /// <summary>
    /// Does nothing once the bonus ending has started. The left shift runs only when no block is
    /// moving, selected or over a gap, so columns slide after blocks land.
    /// </summary>
    public void UpdatePopstar(float _deltaTime)
    {
        if (isInBonusTime) return;

        CheckFall();
        if (IsFallStable())
        {
            playFallAudio = true;
            CheckLeft();
        }

        UpdateBlocks(_deltaTime);

        if (IsStable())
        {
            CheckBonusTime();
        }

        if (Input.GetMouseButtonDown(0))
        {
            // After the tutorial, a tap over UI is ignored unless a tool is active, and a tap on a
            // UI element tagged color is always ignored.
            if (Tutorial.Instance.IfPassFirstPlay())
            {
                if ((Helper.IsPointerOverUIObject() && !isInTool) || IfHitColor()) return;
            }
            else
            {
                // During the first play only taps inside the tutorial's unmasked area count, and
                // the first such tap marks the first play as passed.
                if(!Tutorial.Instance.IfOnUnmaskRect()) return;
                
                Tutorial.Instance.PassFirstPlay();
            }

            Debug.Log("消除1");
            Debug.Log("消除2");


            Vector2 _toPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2Int p = PositionInLayout(_toPos);

            if (IsInLayout(p) && Layout.ContainsKey(p) && !isUsingTool)
            {
                if (isInTool)
                {
                    if (usingTool == ToolType.ChangeColor)
                    {
                        SelectToolTaraget(p);
                    }
                    else if (usingTool == ToolType.Hammer)
                    {
                        // With the hammer, tapping the cell already aimed at strikes it, and
                        // tapping any other cell only moves the aim. The color tool only re-aims
                        // here.
                        if (toolSelectedPos == p)
                        {
                            UseHammer();
                        }
                        else
                        {
                            SelectToolTaraget(p);
                        }
                    }
                }
                else
                {
                    CheckBreak(p);
                }
            }
        }
    }

    /// <summary>
    /// Raycasts every UI element under the pointer and reports whether any hit object has the tag
    /// color.
    /// </summary>
    bool IfHitColor()
    {
        bool hitColor = false;
        var m_PointerEventData = new PointerEventData(EventSystem.current);
        m_PointerEventData.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(m_PointerEventData, results);

        for (int i = 0; i < results.Count; i++)
        {
            if (results[i].gameObject.CompareTag("color"))
            {
                hitColor = true;
                break;
            }
        }
        return hitColor;
    }

    void UpdateBlocks(float _deltaTime)
    {
        for (int i = 0; i < RolumnCount; i++)
        {
            for (int j = 0; j < RowCount; j++)
            {
                Vector2Int _p = new Vector2Int(i, j);
                if (Layout.ContainsKey(_p))
                {
                    Layout[_p].UpdateBlock(_deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Scans each column from the top row down and drops each idle block by the count of empty
    /// cells directly beneath it, moving its Layout entry at once. Example: with blocks at rows 5
    /// and 2 and rows 0, 1, 3, 4 empty, row 5 drops to 3 and row 2 drops to 0. The upper block
    /// finishes its fall on a later pass.
    /// </summary>
    void CheckFall()
    {
        for (int i = 0; i < RolumnCount; i++)
        {
            for (int j = RowCount - 1; j >= 0; j--)
            {
                Vector2Int p = new Vector2Int(i, j);
                if (Layout.ContainsKey(p))
                {
                    Block block = Layout[p];
                    if (!block.IsSelected() && !block.IsMoving())
                    {
                        int fallDistance = 0;
                        for (int k = 1; k <= j; k++)
                        {
                            Vector2Int fallP = p + Vector2Int.down * k;
                            if (Layout.ContainsKey(fallP)) break;
                            fallDistance++;
                        }

                        if (fallDistance > 0)
                        {
                            Debug.Log("playFallAudio:"+playFallAudio);
                            Vector2Int destination = p + Vector2Int.down * fallDistance;
                            block.MoveTo(GetLocalPosWithPosition(destination),true,playFallAudio);
                            Layout.Remove(p);
                            Layout[destination] = block;
                            // Only the first block to start falling in a pass gets the fall sound;
                            // UpdatePopstar turns it back on once everything has settled.
                            playFallAudio = false;
                        }
                    }
                }
            }
        }
    }
    //播放掉落音效
    private bool playFallAudio = true;
    
    /// <summary>
    /// Closes empty columns: when a column's bottom block has an empty bottom cell to its left, the
    /// whole column moves one column left. This runs only after falling settles, so an empty bottom
    /// cell means an empty column. Because the scan goes left to right, one empty column shifts
    /// everything to its right by one per pass.
    /// </summary>
    void CheckLeft()
    {
        for (int i = 0; i < RolumnCount; i++)
        {
            Vector2Int p = new Vector2Int(i, 0);
            if (Layout.ContainsKey(p))
            {
                Vector2Int leftP = p + Vector2Int.left;
                if (leftP.x >= 0)
                {
                    if (!Layout.ContainsKey(leftP))
                    {
                        for (int j = 0; j < RowCount; j++)
                        {
                            Vector2Int targetP = p + Vector2Int.up * j;
                            if (Layout.ContainsKey(targetP))
                            {
                                Vector2Int destination = leftP + Vector2Int.up * j;
                                Block block = Layout[targetP];
                                block.MoveTo(GetLocalPosWithPosition(destination),false, false);
                                Layout.Remove(targetP);
                                Layout[destination] = block;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears only when the flood fill from the tapped block finds a group of at least two; a lone
    /// block does nothing.
    /// </summary>
    void CheckBreak(Vector2Int _p)
    {
        if (Layout.ContainsKey(_p))
        {
            Block block = Layout[_p];
            if (!block.IsMoving() && !block.IsSelected())
            {
                List<Vector2Int> neighbors = new List<Vector2Int>();
                List<Vector2Int> checkedList = new List<Vector2Int>();
                BlockColor color = block.Color;
                CheckNeighbor(_p, color, ref neighbors, ref checkedList);

                if (neighbors.Count >= 2)
                {
                    isInDestroy = true;
                    StartCoroutine(BreakStars(neighbors));
                }
            }
        }
    }

    /// <summary>
    /// Clears one group over several frames. It grades the group by size and selects every block,
    /// then reports the work to BarLogic. It then scores and breaks the blocks one at a time and
    /// finally removes them.
    /// </summary>
    IEnumerator BreakStars(List<Vector2Int> _list)
    {
        List<Block> Blocks = new List<Block>();
        var blockColor = Layout[_list[0]].Color;
        int count = _list.Count;
        var data = ScriptableSingleton<GameConfig>.Instance.GetCupDataWithCount(count);
        
        string tipsStr = string.Empty;
        if (data.Level == BreakLevel.Level_1)
        {
            Level1Break++;
        }
        else if (data.Level == BreakLevel.Level_2)
        {
            Level2Break++;
            tipsStr = PopupTips.Tips_GoodJob_1;
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.ShowText1Audio);
        }
        else if (data.Level == BreakLevel.Level_3)
        {
            Level3Break++;
            tipsStr = PopupTips.Tips_GoodJob_2;
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.ShowText2Audio);
        }
        else if (data.Level == BreakLevel.Level_4)
        {
            Level4Break++;
            tipsStr = PopupTips.Tips_GoodJob_3;
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.ShowText3Audio);
        }

        if (!string.IsNullOrEmpty(tipsStr))
        {
            PopupTips.Show(new PoptipsParam(tipsStr, "")
            {
                destroyTime = 0.3f, rectlocalPos = Vector2.up * 200
            });
        }

        bool needCheckChest = false;
        Vector2Int chestPos = Vector2Int.one*-1;
        for (int i = 0; i < count; i++)
        {
            Block block = Layout[_list[i]];
            block.Select();
            Blocks.Add(block);
            // Once one member finds an adjacent special block, the rest skip the check, so at most
            // one chest or gem is collected per clear.
            if(!needCheckChest)
                needCheckChest = CheckSpecialType(_list[i],ref chestPos);
        }
        yield return new WaitForSeconds(0.06f);
        SingletonMono<BarLogic>.Instance.AddWork(blockColor, data.Level, count);

        for (int i = 0; i < count; i++)
        {
            // Scores grow by 10 per block (5, 15, 25 and so on), so a group of n scores 5n² in
            // total; four blocks give 5 + 15 + 25 + 35 = 80.
            int plusScore = (2 * (i + 1) - 1) * 5;
            Vector2 playPopPos;
            Helper.WorldPoint2RectLocalPoit(Blocks[i].transform.position, Camera.main, 
                PopupWindowUI.instance.Rect, out playPopPos);
            PopupTips.Show(new PoptipsParam(PopupTips.poptips_score, plusScore.ToString())
            {
                destroyTime = 0.1f,
                rectlocalPos = playPopPos
            });
            SingletonMono<GameLogic>.Instance.PlusScore(plusScore);
            Blocks[i].Break();

            PlayBreakAudio(i);

            // At 0.09 s per block, ten blocks take 0.9 s; with 0.06 s before and 0.16 s after, the
            // whole clear takes about 1.12 s.
            yield return new WaitForSeconds(0.09f);
        }

        yield return new WaitForSeconds(0.16f);
        // The blocks stay in Layout, selected, until here, which keeps CheckFall from moving
        // anything over them. Removing them lets the blocks above fall on the next update.
        for (int i = 0; i < count; i++)
        {
            Layout.Remove(_list[i]);
        }
        Layout.Remove(chestPos);

        Debug.Log("消除完成");
    }

    /// <summary>
    /// Plays blockBreaks in a sweep whose direction reverses every pass, and needs at least one
    /// clip. With 4 clips, steps 0 to 3 play clips 3, 2, 1, 0 and steps 4 to 7 play 0, 1, 2, 3.
    /// </summary>
    void PlayBreakAudio(int _step)
    {
        int length = ScriptableSingleton<AudioSources>.Instance.blockBreaks.Length;
        int index = _step%length;
        int sweep = _step/length;
        if (sweep % 2 != 0)
        {
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.blockBreaks
                [index]);
            return;
        }
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.blockBreaks
            [length-index-1]);
    }
    
    //是否生成宝箱
    bool CheckSpecialType(Vector2Int _p,ref Vector2Int _chestP)
    {
        // Checks the neighbors of a cleared cell up, down, left, right and takes the first that is
        // non-default and unselected. That block is broken at once and its cell is stored in
        // _chestP for later removal. Its reward is granted, and the method returns whether one was
        // found.
        bool isSpecialBlock = false;
        //上
        Vector2Int upChestPos = _p + Vector2Int.up;
        Vector2Int downChestPos = _p + Vector2Int.down;
        Vector2Int leftChestPos = _p + Vector2Int.left;
        Vector2Int rightChestPos = _p + Vector2Int.right;
        
        BlockType _type = BlockType.Default;

        if (Layout.ContainsKey(upChestPos) && Layout[upChestPos].Type!=BlockType.Default && 
            !Layout[upChestPos].IsSelected())
        {
            _type = Layout[upChestPos].Type;
            Layout[upChestPos].Select();
            Layout[upChestPos].Break();
            _chestP = upChestPos;
            isSpecialBlock = true;
        }
        //下
        else if (Layout.ContainsKey(downChestPos) && Layout[downChestPos].Type != BlockType.Default && 
                 !Layout[downChestPos].IsSelected())
        {
            _type = Layout[downChestPos].Type;
            Layout[downChestPos].Select();
            Layout[downChestPos].Break();
            _chestP = downChestPos;
            isSpecialBlock = true;
        }
        //左
        else if (Layout.ContainsKey(leftChestPos) && Layout[leftChestPos].Type != BlockType.Default && 
                 !Layout[leftChestPos].IsSelected())
        {
            _type = Layout[leftChestPos].Type;
            Layout[leftChestPos].Select();
            Layout[leftChestPos].Break();
            _chestP = leftChestPos;
            isSpecialBlock = true;
        }
        //右
        else if (Layout.ContainsKey(rightChestPos) && Layout[rightChestPos].Type != BlockType.Default && 
                 !Layout[rightChestPos].IsSelected())
        {
            _type = Layout[rightChestPos].Type;
            Layout[rightChestPos].Select();
            Layout[rightChestPos].Break();
            _chestP = rightChestPos;
            isSpecialBlock = true;
        }
        
        var popPos = GetLocalPosWithPosition(_chestP);
        popPos = BlockParent.TransformPoint(popPos);
        // A chest adds and shows a box only while IfMaxBox is false, but it breaks either way. A
        // gem is added when its fly callback runs, and GetSpecial is called in both cases.
        if (isSpecialBlock)
        {
            if (_type == BlockType.Chest)
            {
                //判断最大宝箱
                if (!SaveData.playerData.IfMaxBox())
                {
                    SaveData.playerData.GetBox();
                    
                    //UI 显示
                    GameBoxUI.Instance.Show(popPos);      
                }
            }
            else if (_type == BlockType.Gem)
            {
                //宝石飞到 界面  -  渲染 - （肉眼可见的宝石加k  
                GameBoxUI.Instance.GemFly(popPos, () =>
                {
                    SaveData.playerData.AddGem(1);
                });
            }
            SingletonMono<GameLogic>.Instance.GetSpecial();
        }
        return isSpecialBlock;
    }

    /// <summary>
    /// Recursive flood fill over the four neighbors. _checkedList holds every visited cell,
    /// matching or not, so no cell is visited twice. Only idle, unselected default blocks of _color
    /// are added and spread the search.
    /// </summary>
    void CheckNeighbor(Vector2Int _p, BlockColor _color, ref List<Vector2Int> _neighbors, ref List<Vector2Int> _checkedList)
    {
        if (_checkedList.Contains(_p) || !Layout.ContainsKey(_p)) return;
        _checkedList.Add(_p);

        if (Layout[_p].Type != BlockType.Default) return;
        
        if (Layout[_p].Color == _color && !Layout[_p].IsMoving() && !Layout[_p].IsSelected())
        {
            _neighbors.Add(_p);
            CheckNeighbor(_p + new Vector2Int(0, 1), _color, ref _neighbors, ref _checkedList);
            CheckNeighbor(_p + new Vector2Int(0, -1), _color, ref _neighbors, ref _checkedList);
            CheckNeighbor(_p + new Vector2Int(1, 0), _color, ref _neighbors, ref _checkedList);
            CheckNeighbor(_p + new Vector2Int(-1, 0), _color, ref _neighbors, ref _checkedList);
        }
    }

    /// <summary>
    /// Flood-fills from each occupied cell until one finds a group of two or more. If none does,
    /// isInBonusTime is set, which makes UpdatePopstar return early, so the bonus starts only once.
    /// </summary>
    void CheckBonusTime()
    {
        bool hasNeighbor = false;
        foreach (var p in Layout.Keys)
        {
            List<Vector2Int> neighbors = new List<Vector2Int>();
            List<Vector2Int> checkedList = new List<Vector2Int>();
            BlockColor color = Layout[p].Color;
            CheckNeighbor(p, color, ref neighbors, ref checkedList);
            if (neighbors.Count >= 2)
            {
                hasNeighbor = true;
                break;
            }
        }

        if (!hasNeighbor) isInBonusTime = true;


        if (isInBonusTime)
        {
            Debug.Log("Start Bonus Time!");
            StartCoroutine(BonusTime());
        }
    }

    /// <summary>
    /// The bonus starts at 2000, and each removed block costs 20 + 40 × index, where index counts
    /// blocks already removed, so n blocks cost 20n². Ten blocks use it all up (20 × 100 = 2000).
    /// With three blocks left it ends at 1820. Any leftover blocks then break together.
    /// </summary>
    IEnumerator BonusTime()
    {
        int bonus = 2000;
        GameEventCenter.Broadcast<int, int>(Event_Type.GameBonusScore, bonus, 1);
        SingletonMono<BarLogic>.Instance.BonusTime();

        int index = 0;
        List<Vector2Int> ps = Layout.Keys.ToList();
        foreach (var p in ps)
        {
            bonus -= (20 + index * 40);
            Layout[p].Break();
            Layout.Remove(p);
            
            
            PlayBreakAudio(++index);
            yield return new WaitForSeconds(0.15f);
            GameEventCenter.Broadcast<int, int>(Event_Type.GameBonusScore, bonus, 1);

            if (bonus <= 0)
            {
                bonus = 0;
                break;
            }
        }

        yield return new WaitForSeconds(0.7f);
        if (Layout.Count > 0)
        {
            foreach (var block in Layout.Values)
            {
                block.Break();
            }
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.blocksBoomAudio);
        }
        Layout.Clear();

        GameEventCenter.Broadcast<int, int>(Event_Type.GameBonusScore, bonus, 0);

        yield return new WaitForSeconds(0.3f);
        GameEventCenter.Broadcast<int>(Event_Type.GameFlyBonus, bonus);
        yield return new WaitForSeconds(0.3f);
        SingletonMono<GameLogic>.Instance.PlusScore(bonus);
        levelFinished = true;
    }

    #endregion


    #region Tool

    /// <summary>
    /// Also false after the level ends and while a tool action is running.
    /// </summary>
    public bool CanUseTool()
    {
        //下落时 奖励时 还未稳定时 不可使用
        return !isInBonusTime && !levelFinished && IsStable() && !isUsingTool;
    }

    public bool LevelFinished()
    {
        return levelFinished;
    }
    
    
    /// <summary>
    /// False while any block is moving or selected, or while any empty cell has a block directly
    /// above it; when true, every column is packed down to row 0.
    /// </summary>
    bool IsFallStable()
    {
        for (int i = 0; i < RolumnCount; i++)
        {
            for (int j = 0; j < RowCount; j++)
            {
                Vector2Int p = new Vector2Int(i, j);
                if (Layout.ContainsKey(p))
                {
                    if (Layout[p].IsMoving() || Layout[p].IsSelected())
                    {
                        return false;
                    }
                }
                else
                {
                    Vector2Int pUp = p + new Vector2Int(0, 1);
                    if (Layout.ContainsKey(pUp))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Looks only at row 0: false if a bottom block is moving, or if an empty bottom cell has a
    /// block to its right. IsStable checks falls first, so an empty bottom cell here is an empty
    /// column.
    /// </summary>
    bool IsLeftStable()
    {
        for (int i = 0; i < RolumnCount; i++)
        {
            Vector2Int p = new Vector2Int(i, 0);
            if (!Layout.ContainsKey(p))
            {
                Vector2Int pRight = p + Vector2Int.right;
                if (Layout.ContainsKey(pRight) && pRight.x < RolumnCount)
                {
                    return false;
                }
            }
            else if (Layout[p].IsMoving())
            {
                return false;
            }
        }

        return true;
    }

    bool IsStable()
    {
        return IsFallStable() && IsLeftStable();
    }

    //1：替换  2：锤子  3：洗牌
    public void PreUseTool(ToolType _tool, Action preUseAction = null)
    {
        // With a tool already active, nothing happens during a shuffle. Otherwise the current tool
        // is cancelled, and picking the same tool again just turns it off.
        if (isInTool)
        {
            if (usingTool == ToolType.Shuffle) return;

            CancelTool();

            if (usingTool == _tool) return;
        }

        isInTool = true;
        isUsingTool = false;
        usingTool = _tool;

        preUseAction?.Invoke();
        
        if (_tool == ToolType.Shuffle)
        {
            Shuffle();
        }
        else
        {
            int index = Helper.RandomRange(0, Layout.Keys.Count);
            SelectToolTaraget(Layout.Keys.ToList()[index]);
        }
    }

    /// <summary>
    /// Records the aimed cell and moves the hammer, or the ChangeColorUI found in the scene, to the
    /// cell's world position; the brush also gets the cell's color and column.
    /// </summary>
    void SelectToolTaraget(Vector2Int _p)
    {
        toolSelectedPos = _p;
        Vector2 _toPos =GetLocalPosWithPosition(_p);
        _toPos= BlockParent.TransformPoint(_toPos);

        switch (usingTool)
        {
            case ToolType.Hammer:
                Hammer.Instance.UpdatePos(_toPos);
                break;
            case ToolType.ChangeColor:
                var brush = UnityEngine.Object.FindObjectOfType<ChangeColorUI>();
                if (brush != null) brush.UpdateBrushPos(_toPos, GetColorWithPos(_p), _p.x);
                break;
        }
    }

    /// <summary>
    /// Sets isUsingTool to block taps and charges prop 2 at once. The aimed block is broken and
    /// removed only in the callback Hammer.OnEnd invokes, which also clears the tool flags and
    /// SwitchProps listeners.
    /// </summary>
    public void UseHammer()
    {
        isUsingTool = true;
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.hammerAudio);
        Hammer.Instance.Play(() =>
        {
            Layout[toolSelectedPos].Break();
            Layout.Remove(toolSelectedPos);
            isInTool = false;
            isUsingTool = false;
            GameEventCenter.RemoveListener(Event_Type.SwitchProps);
        });
        
        SaveData.playerData.UseProp(2);
    }

    /// <summary>
    /// Shuffles the keys and swaps the blocks of each pair taken from opposite ends of the list,
    /// animating both with a 0.5 s jump. With 7 blocks, 3 pairs swap (0 and 6, 1 and 5, 2 and 4)
    /// and the middle one stays.
    /// </summary>
    public void Shuffle()
    {
        isUsingTool = true;
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.shuffleAudio);
        
        SaveData.playerData.UseProp(3);
        
        int count = Layout.Count;
        List<Vector2Int> keys = Layout.Keys.ToList();
        Helper.ListRandom(ref keys);
        int moveCount = count / 2;
        int finishCount = 0;
        for (int i = 0; i < moveCount; i++)
        {
            Vector2Int posA = keys[i];
            Vector2Int posB = keys[count - 1 - i];
            var aBlock = Layout[posA];
            var bBlock = Layout[posB];

            Layout[posA] = bBlock;
            Layout[posB] = aBlock;

            aBlock.transform.DOLocalJump(GetLocalPosWithPosition(posB), 1, 1, 0.5f);
            bBlock.transform.DOLocalJump(GetLocalPosWithPosition(posA), 1, 1, 0.5f).OnComplete(() =>
            {
                // Only each pair's second tween counts, so finishCount reaches moveCount once
                // every pair has landed.
                if (moveCount == ++finishCount)
                {
                    isInTool = false;
                    isUsingTool = false;
                }
            });
        }
    }

    public BlockColor GetColorWithPos(Vector2Int _p)
    {
        return Layout[_p].Color;
    }

    /// <summary>
    /// Sets isUsingTool and charges prop 1 at once. The aimed block is repainted in the callback
    /// given to Brush.Instance.Play, which also clears the tool flags and SwitchProps listeners.
    /// </summary>
    public void ChangeColor(BlockColor _blockColor)
    {
        isUsingTool = true;
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.changeColorAudio);
        Brush.Instance.Play(() =>
        {
            Layout[toolSelectedPos].SetColor(_blockColor);
            isInTool = false;
            isUsingTool = false;
            GameEventCenter.RemoveListener(Event_Type.SwitchProps);
        });
        
        SaveData.playerData.UseProp(1); 
    }

    /// <summary>
    /// Broadcasts SwitchProps so listeners such as the hammer hide, then drops all its listeners so
    /// the next Hammer.Active registers afresh.
    /// </summary>
    public void CancelTool()
    {
        isInTool = false;
        GameEventCenter.Broadcast(Event_Type.SwitchProps);
        GameEventCenter.RemoveListener(Event_Type.SwitchProps);
    }

    #endregion


    #region Helper

    /// <summary>
    /// Bounds checks x, the column, against RolumnCount and y against RowCount, as the board is
    /// laid out.
    /// </summary>
    bool IsInLayout(Vector2Int _pos)
    {
        return _pos.x >= 0 && _pos.x < RolumnCount && _pos.y >= 0 && _pos.y < RowCount;
    }

    /// <summary>
    /// Inverse of GetLocalPosWithPosition. With 10 and 0.6 the board spans -3 to 3 locally, so
    /// local (0.1, -2.9) gives (floor(3.1 / 0.6), floor(0.1 / 0.6)) = (5, 0). Off-board points give
    /// cells that IsInLayout rejects.
    /// </summary>
    Vector2Int PositionInLayout(Vector2 _pos)
    {
        Vector3 localP = BlockParent.InverseTransformPoint(_pos);
        int x = Mathf.FloorToInt((localP.x + RowCount * CellSize * 0.5f) / CellSize);
        int y = Mathf.FloorToInt((localP.y + RolumnCount * CellSize * 0.5f) / CellSize);
        return new Vector2Int(x, y);
    }

    public void ClearLayout()
    {
        foreach (var block in Layout.Values)
        {
            ObjectPoolMgr.Instance.Recycle(block.gameObject);
        }

        Layout.Clear();
    }

    /// <summary>
    /// Gives cell centers with the board centered on BlockParent. With 10 and 0.6, column 0 gets x
    /// = 0 - 3 + 0.3 = -2.7 and column 9 gets 2.7.
    /// </summary>
    Vector2 GetLocalPosWithPosition(Vector2Int _p)
    {
        return new Vector2(_p.x * CellSize - RowCount * CellSize * 0.5f + CellSize * 0.5f,
            _p.y * CellSize - RolumnCount * CellSize * 0.5f + CellSize * 0.5f);
    }

    public List<BlockSave> GetLayoutData()
    {
        List<BlockSave> blockSaves = new List<BlockSave>();
        foreach (var p in Layout.Keys)
        {
            Block block = Layout[p];
            BlockSave save = new BlockSave(block.Color, p.x, p.y,block.Type);
            blockSaves.Add(save);
        }

        return blockSaves;
    }

    #endregion


    void OnGUI()
    {
    }
}
