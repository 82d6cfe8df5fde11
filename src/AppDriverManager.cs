/*
 * Loads offer button images over the network for each display location and keeps at most one
 * texture per location in a static dictionary. A successful load destroys that location's previous
 * texture. Loads run as coroutines on a hidden host object that is created on first use and kept
 * across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AppDriver（広告）の窓口。オファーボタン画像の読み込み・解放と、オファーウォールを開くことを受け持つ。
/// </summary>
public static class AppDriverManager
{
	// オファーボタンの表示場所
	public enum eAppDriverBtnState {
		Gacha,
		Shop,
	}

	// 表示場所ごとの読み込み済み画像
	static Dictionary<eAppDriverBtnState, Texture2D> s_Textures = new Dictionary<eAppDriverBtnState, Texture2D>();

	// 読み込みのコルーチンを走らせる置き場（初めて使う時に作られ、シーンを跨いで残る）
	class Runner : MonoBehaviour { }
	static Runner s_Runner;

	/// <summary>
	/// path の画像を読み込み、成功なら onSuccess に、失敗なら onError を呼ぶ
	/// </summary>
	public static void LoadTexture(eAppDriverBtnState state, string path, Action<Texture2D> onSuccess, Action onError)
	{
		// The host is made lazily. If it has been destroyed, Unity's null check treats it as
		// missing and a new one is created.
		if (s_Runner == null)
		{
			GameObject go = new GameObject("AppDriverManager");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<Runner>();
		}
		s_Runner.StartCoroutine(LoadTextureProc(state, path, onSuccess, onError));
	}

	static IEnumerator LoadTextureProc(eAppDriverBtnState state, string path, Action<Texture2D> onSuccess, Action onError)
	{
		WWW www = new WWW(path);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			if (onError != null) onError();
			yield break;
		}
		// The old texture is dropped only after a successful download, so a failed load keeps the
		// previous image for that location.
		ReleaseObj(state);
		s_Textures[state] = www.texture;
		if (onSuccess != null) onSuccess(s_Textures[state]);
	}

	/// <summary>
	/// その表示場所の画像を解放する
	/// </summary>
	public static void ReleaseObj(eAppDriverBtnState state)
	{
		Texture2D tex;
		if (s_Textures.TryGetValue(state, out tex))
		{
			s_Textures.Remove(state);
			UnityEngine.Object.Destroy(tex);
		}
	}

	public static void OpenOfferWall()
	{
		AppDriver.OpenOfferWall();
	}
}
