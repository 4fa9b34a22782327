/// <summary>
/// Debug switches; 0 is off.
/// </summary>
public class Util
{
    // Skips the ad SDK altogether.
    public static int DEBUG_AD = 0;
    // Ad requests name the test devices.
    public static int DEBUG_AD_TEST = 1;
    // Shows the placeholder banner image on a stage.
    public static int DEBUG_AD_BLUE = 0;
    // The F key presses and releases the button on a stage.
    public static int DEBUG_PC = 1;
    // Unlocks this many stages instead of the saved progress.
    public static int DEBUG_SELECT = 0;
}
