/*
 * Asks the server to unlock a head logo. setData sends the logo id, keeps the card and shows the
 * processing mask, which getData hides after handling the reply.
 */
using System;
using System.Text;
using UnityEngine;

public class EvtUnlockHead : WWWMessage
{

	private string api_name = "invite.unlockHead";
	private InputPicCard mLogoCard;
	
	public EvtUnlockHead ()
	{
	}
	
	public void setData (InputPicCard logoData)
	{
		AddData ("api_name", api_name);
		AddData ("id", (int)logoData.mData.logoID);
		mLogoCard = logoData;
		ProcessingMask.Show ();
	}
	
	public void getData ()
	{
		int code = Convert.ToInt32 (RecvData ["code"]);
		if (code == 0) {
			// On success the logo joins the player's unlocked set and the card is unlocked.
			XCPlayerManager.instance.Player.LogoUnlockFlag.Add (mLogoCard.mData.logoID);
			
			EFGlobal.instance.popupTips.PushTip (COCLocalization.L.OM_LogoUnLockSuccess, Color.green);
			mLogoCard.Unlock ();
		} else {
			LogoDataPreDefineData data = mLogoCard.mData;
			// On failure, a server time outside the logo's window or a logo without tips shows its
			// description. A limit logo shows max and progress, each 0 when absent; other tip
			// types show nothing.
			if (EFGlobal.ServerTimeStamp < data.startTime || EFGlobal.ServerTimeStamp > data.endTime) {
				EFGlobal.instance.popupTips.PushTip (COCLocalization.L.GetString (data.desp), Color.red);
			} else if (mLogoCard.mData.tipType == TipsType.NoTips) {
				EFGlobal.instance.popupTips.PushTip (COCLocalization.L.GetString (data.desp), Color.red);
			} else if (mLogoCard.mData.tipType == TipsType.limit) {
				int max = 0;
				if (RecvData.ContainsKey ("max")) {
					max = Convert.ToInt32 (RecvData ["max"]);
				}
				int progress = 0;
				if (RecvData.ContainsKey ("now")) {
					progress = Convert.ToInt32 (RecvData ["now"]);
				}
				EFGlobal.instance.popupTips.PushTip (string.Format (COCLocalization.L.OM_LogoUnLockTips, max, progress), Color.red);
			}
		}
		ProcessingMask.Hide ();
	}
}
