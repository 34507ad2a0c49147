/*
 * Tracks the buffs active on one battle object and the effect objects shown for them, and reports
 * each add, remove, refresh and triggered buff through events. Initialize must run first, because
 * adding, removing and refreshing read the stored battle object for effects and log text. Buffs
 * are kept in a list looked up by handle. Looping effects are kept once per buff ID and stay until
 * the last buff of that ID is gone. A removal that arrives for a handle not yet added is
 * remembered, and it is applied as soon as AddBuff brings that handle.
 */
using DG.Tweening;
using ProjectRpg;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleObjectStatus : MonoBehaviour
{
    //==========================================================================================
    // Ïù¥Î≤§Ìä∏ ÏÑ†Ïñ∏!
    //==========================================================================================
    public event Action<int, BuffID, int, bool, int> OnActionAddBuff;
    /// <summary>
    /// Raised with the buff handle while that buff is still in the list; RemoveAllBuff raises it
    /// once per listed buff.
    /// </summary>
    public event Action<int> OnActionRemoveBuff;
    public event Action<int, int> OnActionRefreshBuff;
    public event Action<BuffID> OnActionEventBuffExecute;

    //==========================================================================================
    // Î≥ÄÏàò ÏÑ†Ïñ∏!
    //==========================================================================================
    // ÌÉÄÍ≤üÍ∞ùÏ≤¥ Ïª¥Ìè¨ÎÑåÌä∏ Ï†ïÎ≥¥
    private ProjectRpg.BattleObjectComponent m_battleObject;

    // Î≤ÑÌîÑ Î¶¨Ïä§Ìä∏
    private readonly List<BuffActInfo> m_buffList = new List<BuffActInfo>();

    // Î≤ÑÌîÑ Îç∞Ïù¥Î¶¨ÏºÄÏù¥ÌÑ∞
    //      Key : BuffID
    //      Value : Î≤ÑÌîÑ Î∞úÏÉù Ïù¥ÌéôÌä∏ Ïù∏Ïä§ÌÑ¥Ïä§
    private readonly Dictionary<BuffID, GameObject> m_buffSfxDictionary = new Dictionary<BuffID, GameObject>();

    // ÏòàÏïΩÎêú Ï∑®ÏÜåÎêú Î≤ÑÌîÑ Î¶¨Ïä§Ìä∏
    // AddBuffÍ∞Ä ÎÑòÏñ¥Ïò§Í∏∞ Ï†ÑÏóê RemoveBuffÍ∞Ä Ïì∞ÏòÄÏùÑÎïå Ï†ÄÏû•ÌïòÍ≥†
    // AddBuffÏ≤òÎ¶¨Ïãú Ïó¨Í∏∞ÏÑú Ï∂îÍ∞ÄÌïòÊó¢Ï°¥ Ï†úÍ±∞Ìï† Ïàò ÏûàÎèÑÎ°ù.
    private readonly HashSet<int> m_reservedRemoveBuffHandles = new HashSet<int>();

    //==========================================================================================
    // Public Î©îÏÜåÎìú ÏÑ†Ïñ∏!
    //==========================================================================================
    public void Initialize(ProjectRpg.BattleObjectComponent battleObjectComponent)
    {
        // Must be called before AddBuff, RemoveBuff or RefreshBuffRemainTime, which read
        // m_battleObject for effect creation and log messages.
        m_battleObject = battleObjectComponent;
    }

    // Ïû¨ÏÇ¨Ïö© Ï†Ñ Ï†ïÎ≥¥ Ï¥àÍ∏∞Ìôî
    public void Clear()
    {
        // Unlike RemoveAllBuff, this drops buffs and pending removals without raising
        // OnActionRemoveBuff, then destroys every tracked effect.
        m_buffList.Clear();
        m_reservedRemoveBuffHandles.Clear();

        DestroyAllBuffSfx();
    }

    public void AddBuff(BuffActInfo buffActInfo)
    {
        // Î≤ÑÌîÑ Ïù¥ÌéôÌä∏ ÏÉùÏÑ±
        BuffResourceData buffResourceData = Singleton<GameData>.Instance.GetBuffResourceData(buffActInfo.BuffID);
        // A buff with no resource data is still added; only the effect step is skipped.
        if (buffResourceData != null)
        {
            GameObject buffSfx = m_battleObject.CreateBuffSfx(buffResourceData);
            // Only looping effects are recorded. A non-looping effect object is created but not
            // kept here, so ShowObject and the destroy methods never touch it.
            if (buffSfx != null)
            {
                // Í≥ÑÏÜç Î∞úÏÉù ÎêòÎäî Ïù¥ÌéôÌä∏ÎÅºÎ¶¨Îäî ÏïàÎê®.
                if (buffResourceData.IsSfxLoop == true)
                {
                    // Destroying the earlier looping effect of the same ID first keeps one effect
                    // per ID and stops Dictionary.Add from throwing on a duplicate key. Example: a
                    // second buff of ID X replaces the first buff's looping effect, and both buffs
                    // stay in the list.
                    DestroyBuffSfx(buffActInfo.BuffID);
                    m_buffSfxDictionary.Add(buffActInfo.BuffID, buffSfx);
                }
            }
        }

        // The buff is listed before the event and before the reserved check, so the RemoveBuff
        // call below can find it.
        m_buffList.Add(buffActInfo);

        // ÌÅ¥ÎùºÏù¥Ïñ∏Ìä∏Í∞Ä Î≤ÑÌîÑ Ï†ïÎ≥¥Î•º Ï≤òÎ¶¨Ìï† ÌïÑÏöîÍ∞Ä ÏûàÏùÑÍ≤ΩÏö∞ Ï≤òÎ¶¨.
        if (OnActionAddBuff != null)
        {
            OnActionAddBuff(buffActInfo.BuffHandle,
                            buffActInfo.BuffID,
                            buffActInfo.Level,
                            buffActInfo.IsPermanent,
                            buffActInfo.RemainTime);
        }

        // Ï∂îÍ∞ÄÌïòÎ†§Îäî Î≤ÑÌîÑ Ï≤òÎ¶¨ Ï†Ñ Ï†úÍ±∞Í∞Ä ÏòàÏïΩÎêòÏóàÏùÑ Í≤ΩÏö∞
        if (m_reservedRemoveBuffHandles.Count > 0 &&
            m_reservedRemoveBuffHandles.Contains(buffActInfo.BuffHandle) == true)
        {
            DalnoTix.LogWarning($"{m_battleObject.Handle}. reserved buff remove buffHandle({buffActInfo.BuffHandle}), buffID({buffActInfo.BuffID}) : {gameObject.name}");

            // Runs the normal removal, so listeners see the add and then the remove for the same
            // handle in one call.
            RemoveBuff(buffActInfo.BuffHandle);   // ÏòàÏïΩ BuffHandle Ï†úÍ±∞ Ï≤òÎ¶¨
        }
    }

    public void RemoveBuff(int buffHandle)
    {
        // Looks up by handle; if a handle repeats, the first match is used.
        int removeBuffIndex = m_buffList.FindIndex((buff) => buff.BuffHandle == buffHandle);

        if (removeBuffIndex < 0)
        {
            // A removal for an unknown handle is kept so that a later AddBuff of that handle
            // removes it at once; Clear empties this set.
            m_reservedRemoveBuffHandles.Add(buffHandle);

            // ÏòàÏÉÅÏπòÎ™ª Î°úÍ∑∏
            DalnoTix.LogWarning($"{m_battleObject.Handle}. failed remove buff : not found buff handle({buffHandle}) : {gameObject.name}");
            return;
        }

        BuffID removeBuffID = m_buffList[removeBuffIndex].BuffID;

        // ÌÅ¥ÎùºÏù¥Ïñ∏Ìä∏Í∞Ä Î≤ÑÌîÑ Ï†ïÎ≥¥Î•º Ï≤òÎ¶¨Ìï† ÌïÑÏöîÍ∞Ä ÏûàÏùÑÍ≤ΩÏö∞ Ï≤òÎ¶¨.
        InvokeRemoveBuffAction(buffHandle);

        m_buffList.RemoveAt(removeBuffIndex);

        // The effect belongs to the buff ID, so it is destroyed only when no other buff shares
        // that ID. Example: handles 5 and 7 both have ID X; removing 5 keeps the effect, and
        // removing 7 then destroys it.
        BuffActInfo sameBuffItem = m_buffList.Find((buff) => buff.BuffID == removeBuffID);
        if (sameBuffItem == null)
        {
            // Í∞ôÏùÄ IDÏùò Î≤ÑÌîÑÍ∞Ä Î™®Îëê ÏÇ¨ÎùºÏ°åÏùÑÎïå
            DestroyBuffSfx(removeBuffID);
        }
    }

    public void RemoveAllBuff()
    {
        // Raises the remove event for every listed buff in list order before clearing. Pending
        // reserved removals are kept here, unlike in Clear.
        for (int i = 0; i < m_buffList.Count; ++i)
        {
            // ÌÅ¥ÎùºÏù¥Ïñ∏Ìä∏Í∞Ä Î≤ÑÌîÑ Ï†ïÎ≥¥Î•º Ï≤òÎ¶¨Ìï† ÌïÑÏöîÍ∞Ä ÏûàÏùÑÍ≤ΩÏö∞ Ï≤òÎ¶¨.
            InvokeRemoveBuffAction(m_buffList[i].BuffHandle);
        }

        m_buffList.Clear();
        DestroyAllBuffSfx();
    }

    public void RefreshBuffRemainTime(int buffHandle, int remainTime)
    {
        // Î≤ÑÌîÑ ÏïÑÏù¥ÌÖú Í∞±Ïã†
        BuffActInfo buffActInfo = m_buffList.Find((buff) => buff.BuffHandle == buffHandle);

        // ÏòàÏÉÅÏπòÎ™ª Î°úÍ∑∏
        if (buffActInfo == null)
        {
            // Unlike RemoveBuff, a missing handle is only logged and not reserved, so a refresh
            // that arrives before its AddBuff is dropped.
            DalnoTix.LogError($"{m_battleObject.Handle}. failed refresh buff remain time : not found buff handle({buffHandle})");
            return;
        }

        // Î≤ÑÌîÑ Ï†ïÎ≥¥ Í∞±Ïã†
        buffActInfo.RefreshRemainTime(remainTime);

        // Î≤ÑÌîÑ ÎÇ®ÏùÄ ÏãúÍ∞Ñ Í∞±Ïã† Ïù¥Î≤§Ìä∏ ÌÜµÎ≥¥
        if (OnActionRefreshBuff != null)
        {
            OnActionRefreshBuff(buffHandle, remainTime);
        }
    }

    /// <summary>
    /// Passes a triggered buff ID straight to listeners without checking the buff list.
    /// </summary>
    public void OnEventBuffExecute(BuffID buffID)
    {
        if (OnActionEventBuffExecute != null)
        {
            OnActionEventBuffExecute(buffID);
        }
    }

    public void ShowObject(bool isShow)
    {
        // Only looping effects in the dictionary are shown or hidden.
        foreach (KeyValuePair<BuffID, GameObject> item in m_buffSfxDictionary)
        {
            item.Value.SetActive(isShow);
        }
    }

    //==========================================================================================
    // private Î©îÏÜåÎìú ÏÑ†Ïñ∏!
    //==========================================================================================
    private void InvokeRemoveBuffAction(int buffHandle)
    {
        // ÌÅ¥ÎùºÏù¥Ïñ∏Ìä∏Í∞Ä Î≤ÑÌîÑ Ï†ïÎ≥¥Î•º Ï≤òÎ¶¨Ìï† ÌïÑÏöîÍ∞Ä ÏûàÏùÑÍ≤ΩÏö∞ Ï≤òÎ¶¨.
        if (OnActionRemoveBuff != null)
        {
            OnActionRemoveBuff(buffHandle);
        }
    }

    private void DestroyBuffSfx(BuffID buffID)
    {
        GameObject buffSfx = null;

        // IDs that are not present are ignored, so this does nothing for buffs whose effect was
        // not looping.
        if (m_buffSfxDictionary.TryGetValue(buffID, out buffSfx) == true)
        {
            SfxFactory.DestroySfx(buffSfx);
            m_buffSfxDictionary.Remove(buffID);
        }
    }

    private void DestroyAllBuffSfx()
    {
        foreach (KeyValuePair<BuffID, GameObject> item in m_buffSfxDictionary)
        {
            SfxFactory.DestroySfx(item.Value);
        }
        // Clearing after the loop avoids changing the dictionary while it is being enumerated.
        m_buffSfxDictionary.Clear();
    }
}
