namespace AllaTiaDataHelper
{
    /// <summary>
    /// Kinds of quiz item.
    /// </summary>
    public enum ItemTypeEnum
    {
        QUOTE = 1
    }
}
