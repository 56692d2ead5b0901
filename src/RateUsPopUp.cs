using UnityEngine;

/// <summary>
/// Asks for a rating: rating opens the store page and records that rating was used, so the map
/// stops asking; later is its close button.
/// </summary>
public class RateUsPopUp : BasePopUp
{
    public string rateUrl;

    public void OnClickRate()
    {
        Application.OpenURL(rateUrl);
        UnlockManager.instance.SaveRateused();
        Close();
    }
}
