/// <summary>
/// String helpers that upper-case the first character and remove digit characters.
/// </summary>
public class StringTools
{
    public static string capitalize(string ins)
    {
        if (ins.Length == 0)
        {
            return string.Empty;
        }

        if (ins.Length == 1)
        {
            return ins.ToUpper();
        }

        return ins.Substring(0, 1).ToUpper() + ins.Substring(1);
    }

    public static string stripNumbers(string str)
    {
        string outStr = string.Empty;

        for (int i = 0; i < str.Length; i++)
        {
            string ss1 = str.Substring(i, 1);
            // Each single character is tested with int.TryParse, which for one character accepts
            // only 0-9, so "base3" becomes "base".
            if (!isNumber(ss1))
            {
                outStr += ss1;
            }
        }

        return outStr;
    }

    public static bool isNumber(string n)
    {
        int of;
        // Parses the whole string, so "-5" is a number and "1.5" is not.
        if (int.TryParse(n, out of))
        {
            return true;
        }

        return false;
    }
}
