namespace Aircraft
{
    /// <summary>
    /// Armor, Fuel and Speed are 0 to 2, and None is 3.
    /// </summary>
    public enum PlaneProperty
    {
        Armor = 0,
        Fuel,
        Speed,
        None
    }
}
