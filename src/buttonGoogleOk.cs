/*
 * Clicking starts platform sign-in and closes the popup; only a successful sign-in records the
 * logon and loads cloud data.
 */
using UnityEngine;
using System;

public class buttonGoogleOk : MonoBehaviour {

	public Popup parentPopup;
	private void OnMouseUpAsButton() {
		
		Social.localUser.Authenticate ((bool success) => {
			
			if (success) {
				PlayerInfo.Instance.hasLogOnGooglePlayGameService();
				PlayerInfo.Instance.getCloudData();
		}});
		
		parentPopup.close ();
	}
}
