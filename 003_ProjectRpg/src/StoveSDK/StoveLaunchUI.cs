namespace StoveSDK
{
    /// <summary>
    /// Which page the launcher opens on first; NONE opens none.
    /// </summary>
    public enum StoveLaunchUI
    {
        /** 대시보드를 바로 표시하지 않습니다. */
        NONE,
        /** 쿠폰을 바로 표시합니다. */
        COUPON,
        /** 이벤트를 바로 표시합니다. */
        EVENT,
        /** 게임 뉴스를 바로 표시합니다. */
        GAMENEWS
    };
}
