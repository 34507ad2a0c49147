public enum ModelDataID
{
    None = 0,
}
