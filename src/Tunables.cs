/// <summary>
/// Holds global tuning values as static fields that are not readonly, so any code can change them
/// at runtime. They cover the audio switch, photo-finish time, and minimum/maximum pairs for horse
/// top speed, acceleration, speed decay, whip drop and whip additive. There are also ranges for
/// four attributes, each 100 to 600, and mission counts between ads (7), rating popups (19) and
/// friend invites (40).
/// </summary>
public static class Tunables {
    public static bool USE_AUDIO = true;
    
    public static float PHOTO_FINISH_TIME = 1.0f;

    public static float HORSE_PHYSICS_MAX_TOPSPEED = 50;
    public static float HORSE_PHYSICS_MIN_TOPSPEED = 30;
    public static float HORSE_PHYSICS_MAX_ACCEL = 0.5f;
    public static float HORSE_PHYSICS_MIN_ACCEL = 0.25f;
    public static float HORSE_PHYSICS_MAX_SPEED_DECAY = 0.001f;
    public static float HORSE_PHYSICS_MIN_SPEED_DECAY = 0.001f;
    public static float HORSE_PHYSICS_MAX_WHIP_DROP = 0.1f;
    public static float HORSE_PHYSICS_MIN_WHIP_DROP = 0.01f;
    public static float HORSE_PHYSICS_MAX_WHIP_ADDITIVE = 0.03f;
    public static float HORSE_PHYSICS_MIN_WHIP_ADDITIVE = 0.01f;

    // Attribute minimum and maximum values
    public static float ATTR1_MIN = 100f;
    public static float ATTR1_MAX = 600f;

    public static float ATTR2_MIN = 100f;
    public static float ATTR2_MAX = 600f;

    public static float ATTR3_MIN = 100f;
    public static float ATTR3_MAX = 600f;

    public static float ATTR4_MIN = 100f;
    public static float ATTR4_MAX = 600f;

    public static int MISSIONS_BETWEEN_ADS = 7;
    public static int MISSIONS_BETWEEN_RATE_POPUP = 19;
    public static int MISSIONS_BETWEEN_INVITE_FRIENDS = 40;
}
