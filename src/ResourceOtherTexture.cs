/*
 * Builds cache keys and request entries for downloaded textures such as home banners, area banners
 * and raid backgrounds, and forwards existence and completion checks to ResourceManager. Each kind
 * pairs a request maker with a key getter, so callers can look up the same key later. The requests
 * are loaded as local files through the WWW path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ResourceOtherTexture
{
	//コルーチン.
	public static IEnumerator LoadCoroutine(List<ResourceRequestData> request_datas, System.Action<List<ResourceObj>> callback)
	{
		// Uses the WWW variant, so each request is read from a local file, not from the Resources
		// folder.
		yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_datas, callback));
	}

	//ユーティリティ
	//リクエストされているか
	public static bool IsRequest(ResourceManager.eSubGroupId subId ,uint mst_id)
	{
		return ResourceManager.IsRequest(MakeUkey(subId, mst_id));
	}

	//指定したリソースの読み込みが完了しているかどうか
	public static bool IsLoadCompleate(ResourceManager.eSubGroupId subId ,uint mst_id)
	{
		return ResourceManager.IsLoadCompleate(MakeUkey(subId, mst_id));
	}

	//マイページバナー.
	//リクエストデータ作製
	public static ResourceRequestData MakeMypageBannerRequestData(uint src_id ,string tex_name)
	{
		// The file name already carries the directory from OokamiPathMaker, so no separate
		// directory is given; the loader appends the extension taken from the key.
		return new ResourceRequestData(
			GetMypageBannerResourceKey(src_id),
			OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.OneDownloadImgs) + tex_name,
			null
		);
	}
	//リソースキー取得
	public static ulong GetMypageBannerResourceKey(uint src_id)
	{
		return MakeUkey(ResourceManager.eSubGroupId.MypageBanner, src_id);
	}

	//入江遺跡
	//リクエストデータ作製
	public static ResourceRequestData MakeQuestAreaBannerRequestData(uint src_id ,string tex_name)
	{
		return new ResourceRequestData(
			GetQuestAreaBannerResourceKey(src_id),
			OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.OneDownloadImgs) + tex_name,
			null
		);
	}

	//リソースキー取得
	public static ulong GetQuestAreaBannerResourceKey(uint src_id)
	{
		return MakeUkey(ResourceManager.eSubGroupId.QuestAreaBanner, src_id);
	}

	//フロントライン
	//リクエストデータ作製
	public static ResourceRequestData MakeQuestFrontLineAreaBannerRequestData(uint src_id ,string tex_name)
	{
		return new ResourceRequestData(
			GetQuestFrontLineAreaBannerResourceKey(src_id),
			OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.OneDownloadImgs) + tex_name,
			null
		);
	}

	//リソースキー取得
	public static ulong GetQuestFrontLineAreaBannerResourceKey(uint src_id)
	{
		return MakeUkey(ResourceManager.eSubGroupId.FrontlineQuestAreaBanner, src_id);
	}

	//レイド背景
	//リクエストデータ作製
	public static ResourceRequestData MakeRaidBackgroundRequestData(uint src_id ,string tex_name)
	{
		return new ResourceRequestData(
			GetRaidBackgroundResourceKey(src_id),
			OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.RaidBackground) + tex_name,
			null
		);
	}

	//リソースキー取得
	public static ulong GetRaidBackgroundResourceKey(uint src_id)
	{
		return MakeUkey(ResourceManager.eSubGroupId.RaidBackground, src_id);
	}

	//ユーティリティ
	private static ulong MakeUkey(ResourceManager.eSubGroupId subId ,uint mst_id)
	{
		// Every texture key uses the same fixed values for its other fields, so two keys differ
		// only by sub-group and id.
		return ResourceObj.MakeResourceFlg(
			7,
			(uint)subId,
			mst_id,
			4,
			3
		);
	}
}
