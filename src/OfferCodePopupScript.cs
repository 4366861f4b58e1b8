using UnityEngine;

// The popup where the player enters an offer code; it says whether the code was redeemed.
public class OfferCodePopupScript : TTPopupBase
{
	public UILabel CodeLabel;

	void Awake()
	{
		PopupInit();
	}

	public void OnSubmitClicked()
	{
		AudioManager.instance.PlayButtonSound();
		OfferCodeManager.Instance.CheckCode(CodeLabel.text.Trim(), OnCodeChecked);
	}

	public void OnCloseClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ClosePopup();
	}

	private void OnCodeChecked(CodeResult result)
	{
		string message = "lblCodeDoesNotExist";
		if (result == CodeResult.SUCCESS)
		{
			message = "lblCodeSuccess";
			ClosePopup();
		}
		else if (result == CodeResult.FAIL_ALREADYUSED)
		{
			message = "lblCodeAlreadyUsed";
		}
		ScreenManager.Instance.CreateMiniPopup(iLoc.T(message), new PopupButton("OKAY"));
	}
}
