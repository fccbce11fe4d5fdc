/*
 * Shows a native Android message with an "Ok" button and raises OnComplete when it closes.
 * Subscribe after Create returns.
 */
using System;
using AlleTro;

namespace AlleTro{
	public class Message {
		
		public Action OnComplete = () => {};
		
		public static Message Create(string title, string content) {
			
			Message message = new Message ();
			
			AndroidMessage amessage = AndroidMessage.Create(title, content, "Ok"); 
			amessage.OnComplete += message.OnMessageComplete;
			
			return message;
		}

		public void OnMessageComplete() {
			OnComplete();
			
		}
		
	}
}
