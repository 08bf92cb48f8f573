using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The charged missile: when it lands it turns one plain coloured block of the board into a boom
/// block.
/// </summary>
public class BoomBullet
{
    static BoomBullet _instance = null;

    public static BoomBullet GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BoomBullet();
        }
        return _instance;
    }

    public void AddBoom()
    {
        Logic logic = Logic.Instance;
        List<Block> normalBlocks = new List<Block>();
        for (int x = 1; x <= logic.ColumnMax; x++)
        {
            for (int y = 1; y <= logic.RowMax; y++)
            {
                Block block = logic.GetBlockWithPos(new Vector2(x, y));
                if (block != null && block.specialType == SpecialBlockType.SBT_NORMAL
                    && block.blockType >= BlockType.BT_BLOCK_BLUE && block.blockType <= BlockType.BT_BLOCK_YELLOW)
                {
                    normalBlocks.Add(block);
                }
            }
        }
        // A board without a plain block gets nothing.
        if (normalBlocks.Count == 0)
        {
            return;
        }
        Block target = normalBlocks[Random.Range(0, normalBlocks.Count)];
        target.specialType = SpecialBlockType.SBT_BOOM_FIRST_3;
        target.SetSpecialBlockEffect(SpecialBlockType.SBT_BOOM_FIRST_3, 0, true);
    }
}
