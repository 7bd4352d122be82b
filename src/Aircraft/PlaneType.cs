namespace Aircraft
{
    /// <summary>
    /// The name is the prefab's under Resources/Planes/. Player is the free starter plane.
    /// </summary>
    public enum PlaneType
    {
        Plane1 = 0,
        Plane2,
        Plane3,
        Plane4,
        Plane5,
        Plane6,
        Plane7,
        Plane8,
        Plane9,
        Plane10,
        Plane11,
        Player = Plane1
    }
}
