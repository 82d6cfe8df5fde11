/// <summary>
/// リソースファイル形式.
/// </summary>
public enum eResFileType 
{
	/// <summary>
	/// Invalid is 0, so an uninitialised field reads as Invalid and not as Json.
	/// </summary>
	Invalid = 0,

	Json,
	AssetBundle,
	Png,
	Tga,
	Txt,
	Wav,
	
	Num
}

/// <summary>
/// リソースグループ.
/// </summary>
public enum eResGourpID {
	Invalid = 0,

	Se,							// サウンドSE
	Voice,						// サウンドVoice
	Bgm,						// サウンドBGM
	/// <summary>
	/// Sound stands for all sound groups together, so loading or releasing it covers Se, Voice and
	/// Bgm.
	/// </summary>
	Sound,						// すべてのサウンド
	Gacha,						// ガチャ演出用リソース
	Txt,						// テキスト
	Atlas,						// アトラスPNG
	UnitModel,					// ユニットモデル
	UnitModelTex,				// ユニットテクスチャ
	ModelMotion,				// ユニットモーション画像
	Stage,						// プレイ対象Stage画像
	StageObj,					// Stageモデル
	StageBackground,			// Stage背景画像
	WeaponModel,				// 武器モデル
	QuestEffect,				// エフェクト画像
	CargoBodyTex,				// 荷台テクスチャ
	CargoIconTex,				// 荷台アイコンテクスチャ
	MypageEffect,				// マイページエフェクト画像
	MypageStage,				// マイページステージ画像
	Tournament,					// 闘技場エフェクト画像
	Gimmick,					// ギミック処理に必要な画像
	FrontLineTutorial,			// 接敵・フロンティアのチュートリアル用画像
};
	
/// <summary>
/// リソースのタイプ.
/// </summary>
public enum eResType {
	Invalid = 0,

	AudioClip,
	Resources_LoadAll,
	AssetBundle,
	Texture2D,
	Txt,
	Num,
};			
