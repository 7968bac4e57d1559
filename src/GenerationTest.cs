    /// <summary>
    /// Holds a single static integer, hi, set to 5.
    /// </summary>
    public class GenerationTest
    {
        public static int hi = 5;
    }
