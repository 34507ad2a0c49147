public enum GeneralSpringDataID
{
    None = 0,
}
