using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Message received from UniWebView.
/// 
/// When a received url scheme matches uniwebview:// and its host is equal to the game object name which holds UniWebView instance,
/// UniWebView fires a messageReceived event with UniWebViewMessage.
/// </summary>
/// <example>
/// You can send a message in web page with a js code like this:
/// 
/// <code>
/// location.href = "uniwebview://ObjectName/touch/button?name=Tom&number=5";
/// </code>
/// 
/// In your Unity3D codes, you can process the message like this:
/// 
/// <code>
/// webView.messageReceived += (view, message) =
/// {
/// 	Debug.Log(message.rawMessage);  // uniwebview://ObjectName/touch/button?name=Tom&number=5
/// 	Debug.Log(message.scheme);      // uniwebview
/// 	Debug.Log(message.path);        // touch/button
/// 	Debug.Log(message.args["name"]); // Tom
/// 	Debug.Log(message.args["number"]); // 5
/// };
/// </code>
/// </example>
public struct UniWebViewMessage {
	
	/// <summary>
	/// Initializes a new instance of the <see cref="UniWebViewMessage"/> struct. You cannot initialize a UniWebViewMessage
	/// on your own.
	/// </summary>
	/// <param name='rawMessage'>
	/// Raw message.
	/// </param>
	public UniWebViewMessage (string rawMessage) : this() {
		// Chaining this() zeroes every field first, which the struct needs before it assigns its
		// auto-properties.
		this.rawMessage = rawMessage;
		string[] parts = rawMessage.Split(new string[] {"://"}, StringSplitOptions.None);
		if (parts.Length >= 2) {
			scheme = parts[0];
			string other = string.Empty;
			for (int i=1; i<parts.Length; ++i) {
				other += parts[i];
			}
			string[] otherParts = other.Split ("?"[0]);
			// path keeps everything before the first '?', host segment excluded, for example
			// "touch/button". Text after a second '?' is dropped.
			int hostEnd = otherParts[0].IndexOf('/');
			path = hostEnd >= 0 ? otherParts[0].Substring(hostEnd + 1) : string.Empty;
			args = new Dictionary<string, string>();
			if (otherParts.Length > 1) {
				string[] pairs = otherParts[1].Split("&"[0]);
				foreach (string pair in pairs) {
					// Pairs without '=' are skipped. For "a=b=c" only "b" is kept, and for a
					// repeated key the last value wins.
					string[] p = pair.Split("="[0]);
					if (p.Length>1) {
						// Only values are unescaped. Keys are stored as written.
						args[p[0]] = WWW.UnEscapeURL(p[1]);
					}
				}
			}
		} else {
			// On failure, scheme, path and args remain null.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: "+rawMessage);
		}
	}
	
	/// <summary>
	/// Gets the raw message of the specified message.
	/// </summary>
	/// <value>
	/// The raw message.
	/// </value>
	public string rawMessage { get; private set; }
	
	/// <summary>
	/// Gets the scheme of the message, normally it is "uniwebview".
	/// </summary>
	/// <value>
	/// The scheme.
	/// </value>
	public string scheme { get; private set; }
	
	/// <summary>
	/// Gets the path of the specified message. For example, if your url is uniwebview://test/my/best, the path is my/best.
	/// </summary>
	/// <value>
	/// The path.
	/// </value>
	public string path { get; private set; }
	
	/// <summary>
	/// Gets the arguments of the specified message, indexed by the value of arg being identified. For example, if your url is
	/// uniwebview://test/my/best?arg1=val1&arg2=val2, then args["arg1"] will be val1, and args["arg2"] will be val2.
	/// </summary>
	/// <value>
	/// The arguments.
	/// </value>
	public Dictionary<string,string> args { get; private set; }
}
