/*
 * Holds the tag strings objects are looked up by; PlaneController finds the object it moves with
 * the plane through MusicPlayerTag.
 */
namespace Aircraft
{
    public static class Constants {

        public static readonly string PlayerTag = "PlayerPlane";
        public static readonly string GroundTag = "Ground";
        public static readonly string ProjectileTag = "Projectile";
        public static readonly string GameMasterTag = "GameMaster";
        public static readonly string MusicPlayerTag = "MusicPlayer";

    }
}
