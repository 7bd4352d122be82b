namespace Aircraft
{
    /// <summary>
    /// The name is the terrain scene's.
    /// </summary>
    public enum Terrain
    {
        Autumn
    }
}
