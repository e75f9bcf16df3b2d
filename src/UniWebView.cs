/*
 * Supplies web view support types: edge insets with value equality, orientation and
 * transition-edge enums, and a message struct that splits a URL-like string into scheme, path and
 * decoded query arguments.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop,int aLeft,int aBottom,int aRight)
	{
		this.top = aTop;
		this.left = aLeft;
		this.bottom = aBottom;
		this.right = aRight;
	}

	/// <summary>
	/// Hashes the sum of the four sides, so (1,2,3,4) and (4,3,2,1) share hash 10 while Equals
	/// still tells them apart.
	/// </summary>
	public override int GetHashCode() {
		return (top+left+bottom+right).GetHashCode();
	}

	public override bool Equals(object obj) {
		if ( obj == null || GetType() != obj.GetType() ) return false;

		UniWebViewEdgeInsets other = (UniWebViewEdgeInsets)obj;
		return top == other.top && left == other.left && bottom == other.bottom && right == other.right;
	}

	/// <summary>
	/// Goes through object.Equals, which checks for nulls before calling the override, so two null
	/// insets compare equal.
	/// </summary>
	public static bool operator ==(UniWebViewEdgeInsets inset1,UniWebViewEdgeInsets inset2) {
		return object.Equals(inset1, inset2);
	}

	public static bool operator !=(UniWebViewEdgeInsets inset1,UniWebViewEdgeInsets inset2) {
		return !object.Equals(inset1, inset2);
	}
}

public enum UniWebViewOrientation {
	Portrait,
	LandScape
}

public enum UniWebViewTransitionEdge {
	None,
	Top,
	Left,
	Bottom,
	Right
}

public struct UniWebViewMessage {
	public string rawMessage {
		private set;
		get;
	}

	public string scheme {
		private set;
		get;
	}

	public string path {
		private set;
		get;
	}

	public Dictionary<string,string> args {
		private set;
		get;
	}

	public UniWebViewMessage(string rawMessage) : this() {
		this.rawMessage = rawMessage;

		string[] message = rawMessage.Split(new string[]{"://"}, StringSplitOptions.None);
		if (message.Length >= 2) {
			scheme = message[0];
			
			string leftPart = string.Empty;
			for (int i = 1; i < message.Length; i++) {
				leftPart += (i > 1 ? "://" : "") + message[i];
			}
			
			string[] paths = leftPart.Split('?');
			path = paths[0].TrimEnd('/');
			args = new Dictionary<string, string>();
			if (paths.Length > 1) {
				// Only the text between the first and second '?' is read; pairs without '=' are
				// skipped, and a repeated key keeps its last value.
				string[] argsStrings = paths[1].Split('&');
				foreach (string argString in argsStrings) {
					string[] kv = argString.Split('=');
					if (kv.Length > 1) {
						args[kv[0]] = UnityEngine.WWW.UnEscapeURL(kv[1]);
					}
				}
			}
		} else {
			// When parsing fails, only this error is logged, and scheme, path and args stay null.
			UnityEngine.Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
