/// <summary>
/// Contract for text components that reload their font asset, optionally refreshing the string too.
/// </summary>
public interface ILocalFontText
{
    void RefreshFontAsset(bool isRefreshString = false);
}
