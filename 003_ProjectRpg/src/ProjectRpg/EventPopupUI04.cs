namespace ProjectRpg
{
    /// <summary>
    /// 이벤트 팝업.
    /// </summary>
    public class EventPopupUI04 : EventPopupBaseUI
    {
        
    }
}
