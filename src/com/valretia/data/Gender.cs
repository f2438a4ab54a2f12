namespace com.valretia.data
{
    /// <summary>
    /// Each value is a group of three requester sprites.
    /// </summary>
    public enum Gender
    {
        Male = 0,
        Female = 1,
        Neutral = 2
    }
}
