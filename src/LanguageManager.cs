/*
 * Lazily loads a line-based text resource and serves localized strings by key. The instance is
 * created on the first getText call and loads only the English table.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageManager {
	private static LanguageManager mInstance = null;

	private Dictionary<string, string> mLanguageDictionary = null;

	#region Constructor

	private LanguageManager() {
		// ※ここでは日本語ロードはしない
		load("en");
	}
	private static LanguageManager Instance {
		get {
			if (mInstance == null) {
				mInstance = new LanguageManager();
			}
			return mInstance;
		}
	}

	#endregion // Constructor

	#region Resource

	private void load(string lang) {
		mLanguageDictionary = new Dictionary<string, string>();

		var asset = (TextAsset)Resources.Load("language_" + lang);
		// Each line has the form key;text and is split at the first semicolon, so the text may
		// hold more semicolons; lines with no semicolon are skipped. For example,
		// 'title;Hello\nWorld' with a literal backslash-n gives the key 'title' and a two-line
		// text.
		var lines = asset.text.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

		// １行ずつ処理
		foreach (var line in lines) {
			var index = line.IndexOf(";");
			if (index < 0) {
				continue;
			}

			var key = line.Substring(0, index);
			var text = line.Substring(index + 1).Replace("\\n", "\n"); // \nはtextに直接置き換え
			// A duplicate key makes Add throw.
			mLanguageDictionary.Add(key, text);
		}
	}

	#endregion // Resource

	#region API

	public static string getText(string key) {
		return Instance.fetchText(key);
	}

	#endregion // API

	private string fetchText(string key) {
		string text;
		if (mLanguageDictionary.TryGetValue(key, out text)) {
			return text;
		}

		// A missing key returns the key in angle brackets, such as <title>, so the gap shows on
		// screen.
		return "<" + key + ">";
	}
}
