using UnityEngine;
using DG.Tweening;

public class UIUtils : MonoBehaviour {

    // UI Button Punch
    public static void PunchScale(GameObject btn, Vector3 amount = new Vector3(), float time = 0.3f, System.Action callback = null)
    {
        // by default, amount gets initialized as vect0(0,0,0)
        if(amount == Vector3.zero){
            // A Vector3 default parameter can only be all zero, so zero stands for "use 0.15";
            // passing zero explicitly also gets 0.15.
            amount = new Vector3(0.15f, 0.15f, 0.15f);
        }

        // Vibrato 10, elasticity 1.
        btn.transform.DOPunchScale(amount, time, 10, 1);

        if (callback != null)
        {
            // The callback runs right away, not when the punch finishes.
            callback();
        }
    }

    // push down ui item off-camera
    public static void SlideDown(GameObject btn, float time = 0.3f, System.Action callback = null)
    {
        if (callback != null)
        {
            // The callback fires when the move completes. -1000 is a local Y, so how far
            // off-screen it lands depends on the parent's scale.
            btn.transform.DOLocalMoveY(-1000, time).OnComplete(() => callback());
        }
        else
        {
            btn.transform.DOLocalMoveY(-1000, time);
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    /// <summary>
    /// Outputs timestring from seconds
    /// 5m 20s
    /// </summary>
    /// <returns>The time string from secs.</returns>
    /// <param name="secs">Seconds.</param>
    public static string GetTimeStringFromSecs(double secs)
    {
        // The cast truncates, e.g. 59.9 seconds shows as 59.
        return GetTimeStringFromSecs((int)secs);
    }

    public static string GetLongerTimeStringFromSecs(double secs)
    {
        return GetLongerTimeStringFromSecs((int)secs);
    }

    public static string GetTimeStringFromSecs(int secs)
    {
        // Negative secs give negative parts, so every check fails and "0m0s" comes back. Days show
        // with hours only and no space, e.g. 90000 gives "1d1" plus the hour suffix; hours show
        // with minutes but drop seconds.
        System.TimeSpan ts = new System.TimeSpan(0,0,secs); 
        string str = "0m0s";
        if(ts.Days > 0){
			str = ts.Days.ToString() + "d";
			if(ts.Hours > 0){
				str = str + ts.Hours.ToString() + (string)iLoc.T("timeH");
			}
        }else if(ts.Hours > 0){
            str = ts.Hours.ToString() + (string)iLoc.T("timeH");
            if(ts.Minutes > 0){
                str = str + " " + ts.Minutes.ToString() + (string)iLoc.T("timeM");
            }
        }else if(ts.Minutes > 0){
            str = ts.Minutes.ToString() + (string)iLoc.T("timeM") + " " + ts.Seconds.ToString("#0") + (string)iLoc.T("timeS");
        }else if(ts.Seconds > 0){
			str = "0" + (string)iLoc.T("timeM") + ts.Seconds.ToString("#0") + (string)iLoc.T("timeS");
        }
           
        return str;
    }

    /// <summary>
    /// Outputs timestring from seconds
    /// 9d 1h 5m 20s
    /// </summary>
    /// <returns>The longer time string from secs.</returns>
    /// <param name="secs">Seconds.</param>
    public static string GetLongerTimeStringFromSecs(int secs)
    {
        // Days show hours and minutes but drop seconds. Under a day, every smaller unit is shown,
        // zeros included.
        System.TimeSpan ts = new System.TimeSpan(0,0,secs);
        string str = "0m0s";

        if (ts.Days > 0)
        {
			str = ts.Days.ToString() + "d "
				+ ts.Hours.ToString() + (string)iLoc.T("timeH")
				+ " " + ts.Minutes.ToString() + (string)iLoc.T("timeM");
        }else if (ts.Hours > 0)
        {
			str = ts.Hours.ToString() + (string)iLoc.T("timeH")
				+ " " + ts.Minutes.ToString() + (string)iLoc.T("timeM")
				+ " " + ts.Seconds.ToString("#0") + (string)iLoc.T("timeS");
        }else if(ts.Minutes > 0){
			str = ts.Minutes.ToString() + (string)iLoc.T("timeM")
				+ " " + ts.Seconds.ToString("#0") + (string)iLoc.T("timeS");
        }else if(ts.Seconds > 0){
			str = "0" + (string)iLoc.T("timeM") + ts.Seconds.ToString("#0") + (string)iLoc.T("timeS");
        }

        return str;
    }

    /// <summary>
    /// Returns a generic color based on a key which represent a state or purchasable
    /// like a vehicle or a circuit
    /// </summary>
    /// <param name="curRegion">Current region.</param>
    public static Color GetColorForRegion(int curRegion)
    {
        // Region 1, 6 and any unlisted value get this color; for 2 to 5, regions n and n + 5 share
        // a color.
        Color toReturn = GetSpriteColorFromRGB(206, 80, 45);// Go bay

        switch (curRegion)
        {
            case 2:
            case 7:
                toReturn = GetSpriteColorFromRGB(53, 117, 152);// des moines
                break;

            case 3:
            case 8:
                toReturn = GetSpriteColorFromRGB(188, 104, 6);// charlotte
                break;

            case 4:
            case 9:
                toReturn = GetSpriteColorFromRGB(39, 133, 82);// austin tx
                break;

            case 5:
            case 10:
                toReturn = GetSpriteColorFromRGB(77, 55, 103);// sac california
                break;

            case 1:
            default:
                break;
        }

        return toReturn;
    }

    public static Color GetSpriteColorFromRGB(float r, float g, float b)
    {
        // Alpha defaults to 1.
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    // Gets discount amt as a string for UI display purposes
    public static string GetDiscountString(int amtPremium, int amtCash, int costUsd)
    {
        float discount = GetDiscountPct(amtPremium, amtCash, costUsd);

        string toReturn = string.Empty;
        if(discount > 0) {
           // An empty string when there is no discount, so nothing shows.
           toReturn = discount.ToString("F0") + "%";
        }

        return toReturn;
    }

    /// <summary>
    /// Returns the discount (0 to 100)
    /// </summary>
    /// <returns>The discount pct.</returns>
    /// <param name="amtPremium">Amt premium.</param>
    /// <param name="amtCash">Amt cash.</param>
    /// <param name="costUsd">Cost usd.</param>
    public static float GetDiscountPct(int amtPremium, int amtCash, int costUsd)
    {
        float discount = 0.0f;
        float expectedCost = GetExpectedCostFromExchange(amtPremium, amtCash, costUsd);
        // A discount counts only when the expected cost is more than 5% above the price. Example:
        // cost 10 and expected 20 give a threshold of 10.5 and a discount of 50; an expected 10.4
        // gives 0.
        float discountThreshold = costUsd * 0.05f + costUsd;

        if (discountThreshold < expectedCost)
        {
            float discountRatio = (expectedCost - costUsd) / expectedCost;
            discount = discountRatio * 100;
        }

        return discount;
    }

    /// <summary>
    /// Returns the expected cost from exchanging cash or premium for dollars;
    /// our costs are in dollars
    /// </summary>
    /// <returns>The expected premium cost from dollars.</returns>
    /// <param name="amtPremium">Amt premium.</param>
    /// <param name="amtCash">Amt last.</param>
    public static float GetExpectedCostFromExchange(int amtPremium, int amtCash, int costUsd)
    {
        float premExchangeRate = TTRuntime.Instance.Variables.exchangeRateHorsehoesPerDollar;
        float cashExchangeRate = TTRuntime.Instance.Variables.exchangeRateCashPerDollar;
        // With no positive amount the price itself comes back, which yields no discount. Example
        // at 100 premium and 1000 cash per dollar: 500 premium and 2000 cash give 5 + 2 = 7.
        float expectedCost = costUsd;

        if (amtPremium > 0 && amtCash > 0)
        {
            expectedCost = (amtPremium / premExchangeRate + amtCash / cashExchangeRate);
        }
        else if (amtPremium > 0)
        {
            expectedCost = (amtPremium / premExchangeRate);
        }
        else if(amtCash > 0)
        {
            expectedCost = amtCash / cashExchangeRate;
        }

        return expectedCost;
    }

    public static bool IsValidString(string s)
    {
        bool isValid = true;

        // null or empty string
        if (string.IsNullOrEmpty(s))
        {
            isValid = false;
        }

        // white space in string
        else if (s.Trim().Length == 0)
        {
            isValid = false;
        }

        return isValid;
    }

    public static string GenerateGuestUsername() {

        string toReturn = "Guest";

        for(int i = 0; i < 6; i++) {
            // Random.Range with ints excludes the upper bound, so each digit is 0 to 9, e.g.
            // "Guest042917"; the names are not guaranteed unique.
            toReturn = toReturn + Random.Range(0, 10);
        }

        return toReturn;
    }

    public static string GetRaceTimeString(float toConvert)
    {
        int minutes = (int)Mathf.Floor(toConvert / 60);
        int seconds = (int)Mathf.Floor(toConvert % 60);
        // Example: 75.5 gives "01:15:500". The branches below pad each part with zeros themselves,
        // since "##" prints nothing for 0.
        int millis = (int)Mathf.Floor(toConvert * 1000 % 1000);

        string minStr = "00";
        string secStr = "00";
        string milliStr = "000";

        if(minutes < 10)
        {
            minStr = "0" + minutes.ToString("0");
        }
        else
        {
            minStr = minutes.ToString("##");
        }

        if(seconds < 10)
        {
            secStr = "0" + seconds.ToString("0");
        }
        else
        {
            secStr = seconds.ToString("##");
        }

        if(millis < 10)
        {
            milliStr = "00" + millis.ToString("0");
        }
        else if(millis < 100)
        {
            milliStr = "0" + millis.ToString("##");
        }
        else
        {
            milliStr = millis.ToString("##");
        }

        return minStr + ":" + secStr + ":" + milliStr;
    }

    // this function screens for arabic characters
    public static bool IsStringArabic(string checkStr) {

        bool hasArabicLetters = false;
        
        // A null checkStr throws here. Only U+0627 to U+0649 counts; other characters of the
        // Arabic block do not.
        char[] letters = checkStr.ToCharArray();
        
        foreach(char letter in letters) {

            // hex code
            if ((letter >= '\u0627') && (letter <= '\u0649'))
            {
                hasArabicLetters = true;
                break;
            }

        }

        return hasArabicLetters;
    }
}
