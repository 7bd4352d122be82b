namespace Aircraft
{
    /// <summary>
    /// The menu shows (int)era as the era number, so the first era is 1.
    /// </summary>
    public enum Era
    {
        First = 1,
        Second,
        Third,
        Fourth
    }
}
