/*
 * Swaps the text of a set of UI Text objects to the strings for a stored language index, one
 * object per frame. The index comes from the "Language" PlayerPrefs key, read at start and again
 * whenever Localizing is called. StartLocalize walks Localize.LocalizeText in step with txtObj, so
 * txtObj needs at least as many entries, and isLocalizing turns away a second Localizing call
 * while a pass runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 言語データを言語に合わせて変換するコンポーネント
/// </summary>
public class LocalizeManager : MonoBehaviour {
	
	/// <summary>
	/// LocalizeDataの子要素に存在するLocalizeData(配列で格納したString)
	/// </summary>
	[SerializeField]
	private LocalizeData Localize; //[0] : Japanese
									//[1] : English

	/// <summary>
	/// 検索するオブジェクト
	/// </summary>
	[SerializeField]
	private Text[] txtObj;
	private int languagenum;
	private bool isLocalizing;

	/// <summary>
	/// Check Lenguage
	/// </summary>
	private void Start () {
		if (PlayerPrefs.HasKey ("Language")) {
			languagenum = PlayerPrefs.GetInt ("Language");
			// Index 0 is not applied at start, so the texts keep whatever the scene shows.
			if (languagenum > 0) {
				StartCoroutine (StartLocalize ());
			}
		} else {
			languagenum = 0;
		}
	}

	private void Update () {
	}

	/// <summary>
	/// 言語の切り替え
	/// </summary>
	public void Localizing () {
		if (isLocalizing) {
			return;
		} else {
			languagenum = PlayerPrefs.GetInt ("Language");
			isLocalizing = true;

			StartCoroutine (StartLocalize ());
		}
	}

	/// <summary>
	/// 言語を変換する
	/// </summary>
	/// <returns>The localize.</returns>
	private IEnumerator StartLocalize () {
		for (int i = 0; i < Localize.LocalizeText.Length; i++) {
			txtObj [i].text = Localize.LocalizeText [i].txt [languagenum];
			yield return null;
		}
		isLocalizing = false;
	}
}
