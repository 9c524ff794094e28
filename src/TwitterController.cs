/*
 * Opens a tweet-compose page in the browser, with the message and the language escaped into the
 * query string.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TwitterController {
	private const string TWITTER_ADDRESS = "https://twitter.com/intent/tweet";
	private const string TWEET_LANGUAGE = "en";

	public static void PostMessage(string message){
		Application.OpenURL (TWITTER_ADDRESS + 
		                     "?text=" + WWW.EscapeURL(message) +
		                     "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
	}
}
