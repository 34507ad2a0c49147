namespace ProjectRpg
{
    /// <summary>
    ///  국가지원 패키지.
    /// </summary>
    public class EventPopupUI03 : EventPopupBaseUI
    {

    }
}
