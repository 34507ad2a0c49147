/*
 * Turns one server mail packet into a read-only record. The record holds the sender, the message
 * and an optional gift. It turns the server's remaining-time span into a fixed expiry point on the
 * server clock, so the text from GetRemainTime counts down as server time moves on.
 */
using System;

public class MailInfo
{
    public MailInfo(Protocol.PkMailInfo pkMailInfo)
    {
        CharacterId = pkMailInfo.CharacterId;
        MailUid = pkMailInfo.MailUid;
        Type = pkMailInfo.Type;
        SenderName = pkMailInfo.SenderName;
        Message = pkMailInfo.Message;
        GiftType = (ItemType)pkMailInfo.GiftType;
        GiftId = pkMailInfo.GiftId;
        GiftCount = pkMailInfo.GiftCount;

        // Rank and rarity come from the packet first. For an equipment gift,
        // CharacterAttributeCalculator derives them from the equipment id and receives the packet
        // values as its second argument.
        Rank = pkMailInfo.Rank;
        Rarity = (RarityType)pkMailInfo.Rarity;
        if (GiftType == ItemType.Equipment)
        {
            Rank = GameLogic.CharacterAttributeCalculator.GetRank((EquipmentID)GiftId, Rank);
            Rarity = GameLogic.CharacterAttributeCalculator.GetRarityType((EquipmentID)GiftId, Rarity);
        }

        SetRemainTime(pkMailInfo.RemainTime);
    }

    public string GetRemainTime()
    {
        // m_remainTime is an absolute server time, so this difference shrinks with each call.
        // Example: 5h40m left gives "05" plus the common time string.
        var remainTime = m_remainTime - ProjectRpg.ServerTime.Instance.CurServerTime;

        if (remainTime.TotalDays > 1.0f)
            return GameData.Instance.GetTimeSpanDayString(remainTime);

        return string.Format("{0:D2} {1}", UnityEngine.Mathf.FloorToInt((float)remainTime.TotalHours), GameData.Instance.GetString(StringID.UiCommonTime));
    }

    private void SetRemainTime(TimeSpan remainSpan)
    {
        // The span is anchored to the current server time once, at construction.
        m_remainTime = ProjectRpg.ServerTime.Instance.CurServerTime + remainSpan;
    }

    private DateTime m_remainTime;

    public int CharacterId { get; private set; }
    public long MailUid { get; private set; }
    public int Type { get; private set; }
    public string SenderName { get; private set; }
    public string Message { get; private set; }
    public ItemType GiftType { get; private set; }
    public int GiftId { get; private set; }
    public int GiftCount { get; private set; }
    public int Rank { get; private set; }
    public RarityType Rarity { get; private set; }
}
