namespace Common
{
    /// <summary>
    /// None comes first, so it is the default value of this type.
    /// </summary>
    public enum MarginRestrictionTypes
    {
        None,
        LeftTop
    }
}
