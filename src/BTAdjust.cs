using UnityEngine;

/// <summary>
/// Adjust identifies events by these tokens, so changing one reports to a different event.
/// </summary>
public class BTAdjust {

	//Event Codes	
	public const string CODE_LEVEL_6 = "udbwso";
	public const string CODE_LEVEL_9 = "nd65dt";
	public const string CODE_LEVEL_12 = "xx6kie";
	public const string CODE_TUTORIAL_PASSED = "h13fbg";
	public const string CODE_FACEBOOK_SIGN_UP = "vnul60";
	public const string CODE_PAYMENT = "qy1bz2";


	//Send Adjust event. For events with no value.
	public static void SendEvent(string code) {
		var e = new com.adjust.sdk.AdjustEvent(code);
		com.adjust.sdk.Adjust.trackEvent(e);
	}

	//Method to send Level up events to Adjust
	public static void LevelUpEvent(int level) {
		com.adjust.sdk.AdjustEvent e = null;
		// Only levels 6, 9 and 12 are reported. Any other level sends nothing.
		switch (level) {
		case 6:
			e = new com.adjust.sdk.AdjustEvent(CODE_LEVEL_6);
			break;
		case 9:
			e = new com.adjust.sdk.AdjustEvent(CODE_LEVEL_9);
			break;
		case 12:
			e = new com.adjust.sdk.AdjustEvent(CODE_LEVEL_12);
			break;
		default:
			break;
		}
		if (e != null) {
			com.adjust.sdk.Adjust.trackEvent (e);
		}
	}

	//Sends payment event to Adjust.
	public static void PaymentEvent(float referencePrice) {
		var e = new com.adjust.sdk.AdjustEvent(CODE_PAYMENT);
		// Revenue is always reported in USD.
		e.setRevenue(referencePrice, "USD");
		com.adjust.sdk.Adjust.trackEvent(e);
	}


}
