/*
 * Runs a connection puzzle: each child Block has four valves, and the board is solved when every
 * open valve faces a neighbour with a matching valve and none points at empty space. Awake
 * collects the blocks and their Sign images and starts the staggered reveal. VictoryCheck tests
 * each side through ValveCheck and calls GameVictory only on full success; GameVictory updates
 * progress and achievements and starts LineAnim. AutoFinish swaps misplaced blocks into place and
 * then runs VictoryCheck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChessPanel : Singleton<ChessPanel>
{
    [NonSerialized] public Block firstBlock;
    [NonSerialized] public List<Block> blockGroup = new List<Block>();
    /// <summary>
    /// Filled in child order before the sort, so its indexes do not line up with blockGroup; only
    /// the bulk fade in LineAnim uses it.
    /// </summary>
    private List<Image> lineGroup = new List<Image>();

    private void Awake()
    {
        blockGroup = GetComponentsInChildren<Block>().ToList();

        for (int i = 0; i < blockGroup.Count; i++)
        {
            lineGroup.Add(blockGroup[i].transform.Find("Sign").GetComponent<Image>());
        }

        // After sorting, the last entry has the largest animSequence and is the one DoOpen passes
        // as isLastOne.
        blockGroup.Sort((a, b) => a.animSequence.CompareTo(b.animSequence));

        StartCoroutine(DoOpen());
    }

    //检查是否有连接线
    public void VictoryCheck()
    {
        // Rays run 70 units along the block's own rotated axes; valve indices are 0 up, 1 down, 2
        // left, 3 right. The first failure returns with no win.
        for (int i = 0; i < blockGroup.Count; i++)
        {
            RaycastHit2D upHit =
                Physics2D.Raycast(blockGroup[i].transform.position, blockGroup[i].transform.TransformDirection(Vector2.up),
                    70);
            if (upHit.collider != null)
            {
                if (!ValveCheck(blockGroup[i], upHit.transform.GetComponent<Block>(), "up"))
                {
                    return;
                }
            }
            else
            {
                // Nothing above, so an open upward valve here fails the check.
                if (blockGroup[i].valve[0])
                {
                    return;
                }
            }

            RaycastHit2D downHit = Physics2D.Raycast(blockGroup[i].transform.position,
                blockGroup[i].transform.TransformDirection(Vector2.down), 70);
            if (downHit.collider != null)
            {
                if (!ValveCheck(blockGroup[i], downHit.transform.GetComponent<Block>(), "down"))
                {
                    return;
                }
            }
            else
            {
                if (blockGroup[i].valve[1])
                {
                    return;
                }
            }

            RaycastHit2D leftHit = Physics2D.Raycast(blockGroup[i].transform.position,
                blockGroup[i].transform.TransformDirection(Vector2.left), 70);
            if (leftHit.collider != null)
            {
                if (!ValveCheck(blockGroup[i], leftHit.transform.GetComponent<Block>(), "left"))
                {
                    return;
                }
            }
            else
            {
                if (blockGroup[i].valve[2])
                {
                    return;
                }
            }

            RaycastHit2D rightHit = Physics2D.Raycast(blockGroup[i].transform.position,
                blockGroup[i].transform.TransformDirection(Vector2.right), 70);
            if (rightHit.collider != null)
            {
                if (!ValveCheck(blockGroup[i], rightHit.transform.GetComponent<Block>(), "right"))
                {
                    return;
                }
            }
            else
            {
                if (blockGroup[i].valve[3])
                {
                    return;
                }
            }
        }

        GameVictory();
    }

    /// <summary>
    /// Compares self's valve facing dir with nearby's opposite valve. Equal values pass, so two
    /// closed sides match too: true against true gives true, true against false gives false. An
    /// unknown dir returns false.
    /// </summary>
    public bool ValveCheck(Block self, Block nearby, string dir)
    {
        switch (dir)
        {
            case "up":
                if (self.valve[0] == nearby.valve[1])
                {
                    return true;
                }

                break;
            case "down":
                if (self.valve[1] == nearby.valve[0])
                {
                    return true;
                }

                break;
            case "left":
                if (self.valve[2] == nearby.valve[3])
                {
                    return true;
                }

                break;
            case "right":
                if (self.valve[3] == nearby.valve[2])
                {
                    return true;
                }

                break;
            default:
                return false;
        }
        return false;
    }

    public void GameVictory()
    {
        // Input stays off through the win sequence; nothing in this class turns it back on.
        Data.EventSystem.enabled = false;

        // Level index is (CurrentRootLevel - 1) * 3 + CurrentSubLevel, e.g. root 4, sub 2 gives
        // 11. Progress advances only when that index equals HighestLevel, so replaying an older
        // level unlocks nothing.
        if ((Data.CurrentRootLevel - 1) * 3 +
            Data.CurrentSubLevel == Data.HighestLevel && Data.HighestLevel <= 30)
        {
            Data.HighestLevel += 1;

            Tools.LevelConversion();

            // HighestSubLevel is read only after Tools.LevelConversion has run on the raised
            // HighestLevel.
            if (Data.HighestSubLevel == 1)
            {
                Data.SelectLevelUI.GetComponent<SelectLevelUI>().isUnlock = true;
            }
        }

        if (GameRoot.Inst.steam)
        {
            // Clearing sub-level 3 grants the achievement named by the root level number; level 30
            // also grants "11".
            if (Data.CurrentSubLevel == 3)
            {
                Achievement.Inst.GetAchieve(Data.CurrentRootLevel.ToString());
            }

            if (((Data.CurrentRootLevel - 1) * 3 + Data.CurrentSubLevel) == 30)
            {
                Achievement.Inst.GetAchieve("11");
            }
        }
        // 关卡通关动画
        StartCoroutine(LineAnim());
    }

    public IEnumerator LineAnim()
    {
        // After a 0.25 s pause the Sign lines fade out over 0.75 s; the surfaces then tint over
        // 1.3 s while the effect, sound and next panel appear together.
        yield return new WaitForSeconds(0.25f);

        for (int i = 0; i < lineGroup.Count; i++)
        {
            lineGroup[i].DOColor(Tools.HexToColor("FFFFFF00"), 0.75f).SetEase(Ease.InOutQuad);
        }

        yield return new WaitForSeconds(0.75f);

        for (int i = 0; i < blockGroup.Count; i++)
        {
            blockGroup[i].transform.Find("Surface").GetComponent<Image>().DOColor(Tools.HexToColor("F2E5FFFF"), 1.3f).SetEase(Ease.InOutQuad);
        }

        GameObject effect = Instantiate(LevelRoot.Inst.victoryEffect);
        effect.transform.SetParent(Data.LevelCanvas, false);

        Singleton<AudioMgr>.Inst.InitUIAudio("Victory", 1f);

        // Sub-levels 1 and 2 show Finish; sub-level 3 opens the dialogue instead, placing its mask
        // at roleSpine's current sibling index.
        if (Data.CurrentSubLevel < 3)
        {
           Tools.InstPrefab("UIPanel/Finish", Data.LevelCanvas);
        }
        else if (Data.CurrentSubLevel == 3)
        {
            GameObject dialogue = Tools.InstPrefab("UIPanel/Dialogue", Data.LevelCanvas);
            GameObject dialogueMask = Tools.InstPrefab("UIPanel/DialogueMask", Data.LevelCanvas);
            dialogueMask.transform.SetSiblingIndex(LevelRoot.Inst.roleSpine.transform.GetSiblingIndex());
            dialogue.GetComponent<DialogueUI>().DialogueMask = dialogueMask;
        }
    }

    public IEnumerator AutoFinish()
    {
        for (int i = 0; i < blockGroup.Count; i++)
        {
            if (blockGroup[i].transform.position != blockGroup[i].CorrectPos)
            {
                // Finds the block sitting on this one's CorrectPos and swaps the pair, one 0.2 s
                // swap at a time.
                for (int j = 0; j < blockGroup.Count; j++)
                {
                    if (blockGroup[j].transform.localPosition == blockGroup[i].CorrectPos && blockGroup[j] != blockGroup[i])
                    {
                        // The pair takes the last two sibling slots so both draw above the other
                        // blocks while moving.
                        blockGroup[i].transform.SetSiblingIndex(blockGroup.Count - 1);
                        blockGroup[j].transform.SetSiblingIndex(blockGroup.Count - 2);
                        // Both tweens capture their targets before either block moves, so each
                        // block heads to the other's old spot.
                        blockGroup[i].transform.DOLocalMove(blockGroup[j].transform.localPosition, 0.2f);
                        blockGroup[j].transform.DOLocalMove(blockGroup[i].transform.localPosition, 0.2f);
                        yield return new WaitForSeconds(0.2f);
                    }
                }
            }
        }
        VictoryCheck();
    }
    
    public IEnumerator DoOpen()
    {
        for (int i = 0; i < blockGroup.Count; i++)
        {
            blockGroup[i].GetComponent<Collider2D>().enabled = false;
            blockGroup[i].transform.localScale = new Vector3(0, 0, 0);
        }
        
        yield return new WaitForSeconds(0.8f);

        for (int i = 0; i < blockGroup.Count; i++)
        {
            if (i == blockGroup.Count - 1)
            {
                StartCoroutine(PlayBlockAnim(blockGroup[i], true));
            }
            else
            {
                StartCoroutine(PlayBlockAnim(blockGroup[i]));
            }
        }
    }

    public IEnumerator PlayBlockAnim(Block block, bool isLastOne = false)
    {
        // The delay is animSequence / 10 seconds after DoOpen's 0.8 s wait, e.g. 7 gives 0.7 s.
        yield return new WaitForSeconds(block.animSequence / 10f);

        block.transform.DOScale(Vector2.one, 0.3f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            // Colliders stay off from DoOpen until this scale-in ends, so blocks are not hit by
            // raycasts before they are shown.
            block.GetComponent<Collider2D>().enabled = true;
        });
    }
}
