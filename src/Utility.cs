/// <summary>
/// Helpers that test a string against a regular-expression format.
/// </summary>
public class Utility {

    public Utility() {
    }
	
	// TEST: IS URL FORMAT
	public static bool CheckIsUrlFormat(string strValue)
	{
		return CheckIsFormat("^(http://)?([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?$", strValue);
	}

	// TEST: IS FORMAT
	public static bool CheckIsFormat(string strRegex, string strValue)
	{
		// Null, empty and whitespace-only strings return false before any regex is built.
		if (strValue != null && strValue.Trim() != string.Empty)
		{
			System.Text.RegularExpressions.Regex objRegexp = new System.Text.RegularExpressions.Regex(strRegex);

			return objRegexp.IsMatch(strValue);
		}
		return false;
	}
}
