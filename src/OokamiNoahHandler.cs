/*
 * Wraps the Noah SDK singleton for the offer wall and banner calls, and loads the offer button
 * images. Instance creates a persistent GameObject on first access, which also gives the static
 * LoadTexture a host for its coroutine. Unity calls OnApplicationPause on this component: the SDK
 * is paused when the app goes to the background and reconnected when it returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NoahUnity
{
	/// <summary>
	/// Noah SDK の窓口。オファーウォール・バナーの操作と、オファーボタン画像の読み込みを受け持つ。
	/// </summary>
	public class OokamiNoahHandler : MonoBehaviour
	{
		// オファーボタンの表示場所
		public enum eNoahPassBtnState {
			Gacha,
			Shop,
		}

		static OokamiNoahHandler s_Instance;

		// 表示場所ごとの読み込み済み画像
		static Dictionary<eNoahPassBtnState, Texture2D> s_Textures = new Dictionary<eNoahPassBtnState, Texture2D>();

		/// <summary>
		/// 初めて使う時に作られ、シーンを跨いで残る。
		/// </summary>
		public static OokamiNoahHandler Instance
		{
			get
			{
				if (s_Instance == null)
				{
					GameObject go = new GameObject("OokamiNoahHandler");
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<OokamiNoahHandler>();
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// オファーウォールを端末の向きに合わせて開く
		/// </summary>
		public void OfferGlobalOrientation()
		{
			Noah.Instance.Offer();
		}

		public void CloseBanner()
		{
			Noah.Instance.CloseBanner();
		}

		/// <summary>
		/// 中断で切断し、再開でつなぎ直す（オファーの有無を取り直す）
		/// </summary>
		public void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				Noah.Instance.Pause();
			}
			else
			{
				Noah.Instance.Connect();
			}
		}

		/// <summary>
		/// path の画像を読み込み、成功なら onSuccess に、失敗なら onError を呼ぶ
		/// </summary>
		public static void LoadTexture(eNoahPassBtnState state, string path, Action<Texture2D> onSuccess, Action onError)
		{
			Instance.StartCoroutine(LoadTextureProc(state, path, onSuccess, onError));
		}

		static IEnumerator LoadTextureProc(eNoahPassBtnState state, string path, Action<Texture2D> onSuccess, Action onError)
		{
			WWW www = new WWW(path);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				if (onError != null) onError();
				yield break;
			}
			Texture2D tex = www.texture;
			s_Textures[state] = tex;
			if (onSuccess != null) onSuccess(tex);
		}
	}
}
