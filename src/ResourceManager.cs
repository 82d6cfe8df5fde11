/*
 * Loads assets from Unity's Resources folder, or as local files through WWW, and caches them under
 * 64-bit keys whose packed fields select the resource type and the file extension. A static
 * dictionary maps each key to a reference-counted entry. A null value marks a load in progress, so
 * a second request for the same key waits instead of loading twice. Loaders pass the object to a
 * callback, or release it at once when none is given, and Release drops an entry when its count
 * reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using UnityEngine;

public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
	public enum eSubGroupId
	{
		Unit,
		UnitDetail,
		Enhancement,
		EnhancementDetail,
		Material,
		MaterialDetail,
		Item,
		ItemDetail,
		Accessory,
		AccessoryDetail,
		Gacha,
		GachaDetail,
		Shop,
		ShopDetail,
		QuestWorld,
		UnitModelTex,
		QuestStageBgTex,
		UnitModel,
		ModelMotion,
		WeaponModel,
		QuestStage,
		QuestStageObj,
		QuestEffect,
		PowerUpEventLabal,
		PictureTips,		//ピクチャーTIPS用.
		CargoBodyTex,		//宅急便UIテクスチャ.
		CargoIconTex,		//宅急便UIテクスチャ.
		GuildStamp,			//ギルドスタンプテクスチャ.
		StoryBackground,	//ストーリー背景
		QuestSkillEffect,	//GvGスキルエフェクト用
		MyPgaeMenuBackGround,//ホーム背景テクスチャ
		Footer,				//ホームフッター
		CircleMenu,			//ホーム環状メニュー
		EventInfo,			//ホームイベント情報
		AppDriverBtn,		//宅急便
		TitleBackGround,	//タイトル背景
		EtcItemThumbnail,	//その他アイテム
		Core,				//メダル
		CoreDetail,			//メダル詳細
		GuildBattleImgs,	//ギルドバトル詳細情報
		MypageMessage,		//ホーム画面ユニットのメッセージ
		MypageBanner,		//ホーム画面バナー
		QuestAreaBanner,	//入江遺跡バナー
		RaidImgs,			//レイド集会場テクスチャ
		RaidBackground,		//レイド背景
		RaidBossDetail,		//レイドボス情報
		RaidBossGlow,		//レイドボスグロー
		RaidBossText,		//レイドボステキスト
		WantedLarge,		//大討伐テクスチャ
		WantedSmall,		//小討伐テクスチャ
		QuestResultRewardMesage,	//報酬画面　小討伐用メッセージ
		MypageBackgroundEffect,//ホーム背景エフェクト用
		MypageStage,			//ホーム画面ステージ
		MypageStageEffect,		//ホーム画面ステージエフェクト
		MypageUnitFootEffect,	//ホーム画面ユニット足元エフェクト(通常用)
		TournamentEffect,		//トーナメント専用足元エフェクト
		MypageUnitTouchEffect,	//ホーム画面ユニットタッチエフェクト
		NoahPassBtn,		//ノアパスバナー
		GimmickEffect,		//ギミックエフェクト
		GimmickTexture,		//ギミックテクスチャ
		FrontlineBtnCautionTex,		//フロントラインの入口で騎士団を使用した時に表示するテクスチャ
		FrontlineQuestAreaBanner,	//フロントライン入り口バナー
		FrontlineTutorialEffect,	//フロントラインチュートリアルエフェクト
	}

	/// <summary>
	/// Shared by all callers; a null value means the key has been requested but is not loaded yet.
	/// </summary>
	private static Dictionary<ulong, ResourceData>	s_Resources	= null;



	/// <summary>
	/// Only the object that becomes the instance during this call survives scene loads and creates
	/// the dictionary, so a later duplicate cannot replace the cache.
	/// </summary>
	void Awake()
	{
		bool isFirst = isInstance;
		base.Awake();
		if ( !isFirst && isInstance )
		{
			DontDestroyOnLoad(this);
			s_Resources = new Dictionary<ulong, ResourceData>();
		}
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Json and Txt both give .txt; Invalid or an unlisted type gives an empty string, which leaves
	/// the path unchanged.
	/// </summary>
	private static string GetExtension(eResFileType fileType)
	{
		switch ( fileType )
		{
			case eResFileType.Json		: return ".txt";
			case eResFileType.AssetBundle: return ".unity3d";
			case eResFileType.Png		: return ".png";
			case eResFileType.Tga		: return ".tga";
			case eResFileType.Txt		: return ".txt";
			case eResFileType.Wav		: return ".wav";
			case eResFileType.Invalid	: break;
		}
		return string.Empty;
	}

	public static System.Collections.IEnumerator LoadFormResources(string path, ulong uKey, Action<ResourceObj> callback)
	{
		yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(load(path, uKey, null, true, callback));
	}

	public static System.Collections.IEnumerator LoadFormWWW(string path, ulong uKey, string dirPath, Action<ResourceObj> callback)
	{
		yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(load(path, uKey, dirPath, false, callback));
	}

	public static System.Collections.IEnumerator LoadFormResources(List<ResourceRequestData> request_list, Action<List<ResourceObj>> callback)
	{
		yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(load(request_list, true, callback));
	}

	public static System.Collections.IEnumerator LoadFormWWW(List<ResourceRequestData> request_list, Action<List<ResourceObj>> callback)
	{
		yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(load(request_list, false, callback));
	}

	/// <summary>
	/// Starts one single-key load per request, a frame apart, and gathers every result, null
	/// included, in completion order. For WWW loads that order may differ from request order. An
	/// empty list completes at once with an empty result.
	/// </summary>
	private static System.Collections.IEnumerator load(List<ResourceRequestData> request_list, bool isResourcesFolder, Action<List<ResourceObj>> callback)
	{
		List<ResourceObj> resource_obj_list = new List<ResourceObj>();
		for(int i = 0; i < request_list.Count; ++i)
		{
			ResourceRequestData data = request_list[i];
			SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine
			(
				load(data.m_strFileName, data.m_uKey, data.m_strFilePath, isResourcesFolder, (ResourceObj obj)=>
				{
					resource_obj_list.Add(obj);
				}
			));
			//同時並列実行しない
			yield return null;
		}

		// Each single load that finishes calls its callback once, even on a cache hit or after
		// waiting.
		while(resource_obj_list.Count != request_list.Count)
			yield return null;

		//コールバックがnullの場合はリソースの解放まで行う
		if(callback != null)
			callback.Invoke(resource_obj_list);
		else
		{
			for(int i = 0; i < resource_obj_list.Count; ++i)
				resource_obj_list[i].Release();
		}
	}

	/// <summary>
	/// Reserving the key with a null entry before any yield sends concurrent requests for it to the
	/// waiting branch. The stored entry's count starts at 1 for a non-null object, and that
	/// reference belongs to this request.
	/// </summary>
	private static System.Collections.IEnumerator load(string path, ulong uKey, string dirPath, bool isResourcesFolder, Action<ResourceObj> callback)
	{
		ResourceObj res = null;

		//読込要求.
		if ( !IsRequest(uKey) )
		{
			s_Resources.Add(uKey, null);

			string fileName = Util.GetFileName(path);
			eResType resType = (eResType)ResourceObj.GetParseValue(uKey, ResourceObj.SHIFT_RESOURCE_TYPE);
			if ( isResourcesFolder )
			{
				switch ( resType )
				{
					case eResType.Resources_LoadAll	:						
						// path is ignored here; every asset under dirPath goes into one
						// ResourceArray.
						UnityEngine.Object[] objs = Resources.LoadAll(dirPath);
						res = new ResourceArray(false, uKey, fileName, objs); 
						break;

					case eResType.Txt				: 
						path = dirPath + path;
						TextAsset obj = Resources.Load(path) as TextAsset;
						// A missing text asset makes obj null, and the entry then holds no text.
						res = new ResourceOne(false, uKey, fileName, obj != null ? obj.text : null); 
						break;
					default							: 
						path = dirPath + path;
						UnityEngine.Object tmp = Resources.Load(path);
						res = new ResourceOne(false, uKey, fileName,tmp);
						break;
				}
			}
			else
			{
				//拡張子を生成して連結.
				path += GetExtension((eResFileType)ResourceObj.GetParseValue(uKey, ResourceObj.SHIFT_FILE_TYPE));

				switch ( resType )
				{
					case eResType.AssetBundle		:
					case eResType.Texture2D			:
					case eResType.Txt				:
						string file= "file:///" + Uri.EscapeUriString(dirPath + path);
						using ( WWW www = new WWW(file) )
						{
							yield return www;

							object wwwObject = null;
							// On error the object stays null, but a ResourceOne is still stored,
							// so IsLoadCompleate reports true with zero objects.
							if ( www != null && www.error == null )
							{
								//WWW取得結果によって自動にキャストしていく.
								switch ( resType )
								{
									case eResType.AssetBundle	:
										wwwObject = www.assetBundle; 
										break;
									case eResType.Txt			: 
										wwwObject = www.text;		
										break;
									case eResType.Texture2D		: 
										wwwObject = www.textureNonReadable;	
										break;
								}
							}

							res = new ResourceOne(true, uKey, file, wwwObject);
						}
						break;
				}
			}
			s_Resources[uKey] = new ResourceData(res);
		}
		//リソースファイルを読み込み中の処理.
		else
		{
			// Polls once per frame; GetRes counts a reference for this waiter, so each waiter must
			// release its own.
			while ( true )
			{
				if(IsRequest(uKey) == false)
				{
					//読込完了を待つ間にリクエストが消されたので、読込要求からやり直す.
					yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(load(path, uKey, dirPath, isResourcesFolder, callback));
					// The restarted load invokes the callback, so returning here keeps it to one
					// call.
					yield break;
				}

				res = GetRes(uKey);
				if(res != null) break;

				yield return null;
			}
		}

		// Without a callback nobody holds this request's reference, so it is released here.
		if ( callback != null )	{ callback(res); }
		else if ( res != null )	{ res.Release(); }
	}

	// リソースの参照情報を取得する.
	private static ResourceData GetResData(ulong uKey)
	{
		ResourceData res = null;
		if ( isInstance && s_Resources.TryGetValue(uKey, out res) ) { return res; }
		return null;
	}

	/// <summary>
	/// Counts one more reference for the caller; a pending load, an unknown key and the no-instance
	/// case return null and count nothing.
	/// </summary>
	public static ResourceObj GetRes(ulong uKey)
	{
		if ( isInstance )
		{
			ResourceData data = GetResData(uKey);
			if ( data != null && data.m_Res != null )
			{
				data.Increment();
				return data.m_Res;
			}
		}
		return null;
	}

	public static int GetCount()
	{
		if( !isInstance )	return 0;
		return s_Resources.Count;
	}

	public static bool IsRequest(ulong uKey)
	{
		// まだInstanceが生成されていないのならリクエストしていません
		// レンダリングキューが設定されている下地イメージがまだnullの時に
		// Release()は大丈夫となってしまいInstanceを生成してしまう。
		// リリースはInstanceが存在しない前提でやるべきだろう
		if ( !isInstance ) { return false; }
		
		return s_Resources.ContainsKey(uKey);
	}

	/// <summary>
	/// False while the key holds only the pending null entry.
	/// </summary>
	public static bool IsLoadCompleate( ulong uKey )
	{
		if ( !IsRequest(uKey) ) { return false; }
		
		ResourceData data = GetResData(uKey);
		return (data != null && data.m_Res != null);
	}

	/// <summary>
	/// Returns false only while other references remain: from a count of 2, one call leaves 1 and
	/// returns false, and a second call leaves 0, removes the key and returns true. isForce removes
	/// the key at any count. Null gives false, and an unknown key or no instance gives true.
	/// </summary>
	public static bool Release(ResourceObj res, bool isForce = false)
	{
		if ( res == null ) { return false; }
		
		if ( isInstance )
		{
			ResourceData data = GetResData(res.m_uFlg);
			if ( data != null )
			{
				data.Decrement();
				if ( data.m_nCount <= 0 || isForce ) { data = null; s_Resources.Remove(res.m_uFlg); }
				else { return false; }
			}
		}
		return true;
	}

	/// <summary>
	/// The cache is emptied before any object is force-released, and pending null entries are
	/// skipped.
	/// </summary>
	public static void AllReleaseForce()
	{
		if ( !isInstance )	{ return; }

		// リスト参照だと破棄が効かないため配列で取得する.
		ResourceData[] datas = s_Resources.Values.ToArray<ResourceData>();
		s_Resources.Clear();
		for ( int i=0; i<datas.Length; ++i )
		{
			if ( datas[i] == null || datas[i].m_Res == null ) { continue; }
			datas[i].m_Res.ReleaseForce();
		}
	}

	[Conditional("CL_DEBUG")]
	public static void Log()
	{
		if ( !isInstance ) { return; }
	}

	/// <summary>
	/// The count starts at 1 only for a non-null object; Decrement stops at 0.
	/// </summary>
	private class ResourceData
	{
		public int			m_nCount	{ get; private set; }
		public ResourceObj	m_Res		{ get; private set; }

		public ResourceData(ResourceObj res)
		{
			m_Res = res;
			if ( m_Res != null ) { Increment(); }
		}

		public void Increment()
		{
			m_nCount++;
		}

		public void Decrement()
		{
			if ( --m_nCount < 0 ) { m_nCount = 0; }
		}
	}
}

public class ResourceRequestData
{
	public ResourceRequestData(){ }

	/// <summary>
	/// The loaders prefix filePath to fileName, except LoadAll, which loads filePath alone; a null
	/// filePath adds nothing.
	/// </summary>
	public ResourceRequestData(ulong uKey, string fileName, string filePath = null)
	{
		m_uKey = uKey;
		m_strFileName = fileName;
		m_strFilePath = filePath;
	}

	public ulong m_uKey
	{
		get;set;
	}

	public string m_strFileName
	{
		get;set;
	}

	public string m_strFilePath
	{
		get;set;
	}
}
