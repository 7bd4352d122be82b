namespace Aircraft
{
    /// <summary>
    /// The names are the language columns of Localization.csv. None means not chosen yet.
    /// </summary>
    public enum Languages
    {
        None = 0,
        English,
        Russian,
        Danish,
        Spanish,
        Italian,
        Chinese,
        Korean,
        German,
        Polish,
        Portuguese,
        French,
        Czech,
        Swedish,
        Japanese
    }
}
