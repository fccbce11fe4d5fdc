/*
 * Wraps a native Android dialog and raises OnComplete with true only for a YES result and false
 * for any other. Subscribe after Create, since the answer comes later.
 */
using System;
using AlleTro;

namespace AlleTro{
	public class Dialog {
		
		public Action<bool> OnComplete = a => {};
		
		public static Dialog Create(string title, string message, string yes, string no) {
			
			Dialog dialog = new Dialog ();
			
			AndroidDialog adialog =  AndroidDialog.Create(title, message, yes, no); 
			adialog.OnComplete += dialog.OnDialogComplete;
			
			return dialog;
		}
		
		public void OnDialogComplete(AndroidDialogResult result) {
			
			if(result == AndroidDialogResult.YES) {
				OnComplete(true);
			} else {
				OnComplete(false);
			}
			
		}
		
	}
}
