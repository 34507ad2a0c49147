/*
 * Shows one battle character. SetData copies the handle, position, side and HP from a ChrData, and
 * the name, HP, attack-point and turn values update TestCharacterUI. Buff icons are tracked by
 * buff handle and laid out in a row again each time one is added or removed.
 */
using UnityEngine;
using GameLogic;
using System.Collections.Generic;

/// <summary>
/// Links a buff icon object to the handle used to find it later.
/// </summary>
public class BuffInfo
{
	public GameObject Obj;
	public int BuffHandle;
	public BuffID Id;
	public int Duration;
}

public class TestCharacter : MonoBehaviour
{
	public TestCharacterUI CharacterUI;	

	bool m_isEnemy;	
	/// <summary>
	/// Stays -1, like m_position, until SetData runs.
	/// </summary>
	int m_handle = -1;
	int m_position = -1;
	int m_hp;
	int m_maxHp;

	List<BuffInfo> m_buffInfoList = new List<BuffInfo>();

	public int Handle
	{
		get { return m_handle; }
	}

	public int Position
	{
		get { return m_position; }
	}

	public bool IsEnemy
	{
		get { return m_isEnemy; }
	}

	public void AddBuff(GameObject buffIcon, BuffID buffID, int duration, int buffHandle)
	{
		// The icon is recorded so RemoveBuff and UpdateBuffInfo can find it by its handle.
		m_buffInfoList.Add(new BuffInfo { Obj = buffIcon, BuffHandle = buffHandle, Id = buffID, Duration = duration });
		SortingBuffIcon();
	}

	public void RemoveBuff(int buffHandle)
	{
		// If handles repeat, only the first match is removed or updated.
		int buffIndex = m_buffInfoList.FindIndex(buff => buff.BuffHandle == buffHandle);
		if (buffIndex == -1)
			return;

		// The icon is destroyed at once, before the list entry is dropped and the remaining icons
		// close the gap.
		DestroyImmediate(m_buffInfoList[buffIndex].Obj);
		m_buffInfoList.RemoveAt(buffIndex);
		SortingBuffIcon();
	}

	public void UpdateBuffInfo(int buffHandle, int remainDuration)
	{
		int buffIndex = m_buffInfoList.FindIndex(buff => buff.BuffHandle == buffHandle);
		if (buffIndex == -1)
			return;

		// The icon must have a TestBuffIcon component. Only the text changes; the stored Duration
		// keeps its first value.
		m_buffInfoList[buffIndex].Obj.GetComponent<TestBuffIcon>().DurationText.text = remainDuration.ToString();
	}

	void SortingBuffIcon()
	{
		for(int i = 0; i < m_buffInfoList.Count; ++i)
		{
			// Icon i goes to x = -0.58 + 0.4i: 0 gives -0.58, 1 gives -0.18 and 2 gives 0.22, all
			// at height 1.1.
			m_buffInfoList[i].Obj.transform.localPosition = new Vector3(-0.58f + i * 0.4f, 1.1f, 0f);
		}
	}

	public void SetData(ChrData data)
	{
		CharacterUI.SetName(data.Name);
		// Attack points are shown as a fraction of the amount needed for a turn; the bar clamps
		// this fraction to 0..1.
		CharacterUI.SetAttackPointBar((float)data.AttackPoint / (float)GameLogic.Dungeon.NeedAttackPointToGetTurn);
		CharacterUI.SetHealthBar((float)data.Hp / (float)data.MaxHp);
		CharacterUI.SetMyTurn(false);

		m_handle = data.Handle;
		m_position = data.Position;
		m_isEnemy = data.IsEnemy;
		// HP and max HP are kept so SetHp and SetMaxHp can each recompute the ratio after one side
		// changes.
		m_hp = data.Hp;
		m_maxHp = data.MaxHp;
	}

	public void SetAttackPoint(int value)
	{
		CharacterUI.SetAttackPointBar((float)value / (float)GameLogic.Dungeon.NeedAttackPointToGetTurn);
	}

	public void SetHp(int value)
	{
		m_hp = value;
		CharacterUI.SetHealthBar((float)m_hp / (float)m_maxHp);
	}

	public void SetMaxHp(int value)
	{
		m_maxHp = value;
		CharacterUI.SetHealthBar((float)m_hp / (float)m_maxHp);
	}

	public void SetMyTurn(bool IsMyTurn)
	{
		CharacterUI.SetMyTurn(IsMyTurn);
	}

	public void OnPressAttackButton()
	{
		Debug.Log("Press Attack Button!! : " + m_handle);
	}
}
