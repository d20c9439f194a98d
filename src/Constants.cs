public class Constants
{
    //set files for end locations 

    //level one oceans
    public static string aliens = "aliens";
    /// <summary>
    /// Each value is the name used to find that scene's end location; renaming a value breaks the
    /// lookup for that location.
    /// </summary>
    public static string whale = "whale";
    public static string shore = "shore";
    public static string reef = "reef";
    public static string ice = "ice";
    public static string shipwreck = "shipwreck";

    //level two space
    public static string liftoff = "liftoff";
    public static string capsule = "capsule";
    public static string station = "station";
    public static string moon = "moon";
    public static string mars = "mars";

    //level three city
    public static string kitchen = "kitchen";
    public static string bedroom = "bedroom";
    public static string garage = "garage";

    //level four garden
    public static string flower = "flower";
    public static string veg = "veg";
    public static string parrot = "parrot";
    public static string bugs = "bugs";

    //level five jungle
    public static string monkey = "monkey";
    public static string elephant = "elephant";
    public static string rainforest = "rainforest";

}
