namespace Aircraft
{
    /// <summary>
    /// Indexes GameMaster's bomb prefabs: Base is the plane's own bomb, None means no special bomb.
    /// </summary>
    public enum BombType
    {
        Base = 0,
        First,
        Second,
        Third,
        Premium,
        None
    }
}
