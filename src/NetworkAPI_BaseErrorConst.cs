/// <summary>
/// Declares the numeric error codes the server returns, as named static read-only fields grouped by
/// feature area into rising numeric bands. Callers can compare an error number against a named
/// field instead of a bare literal. The class is abstract and has no instance members, so the
/// fields are reached through the class name or through a derived type. Every code is ushort except
/// the last catch-all, which is int because its value is above ushort's maximum of 65535. The
/// fields are static readonly, not const, so they cannot be used as case labels in a switch
/// statement; compare them with == or if chains instead.
/// </summary>
public abstract class NetworkAPI_BaseErrorConst
{
    // ==================================================
    // サーバから返ってくるエラー定義
    // ==================================================
    // ---- エラー定義 START
    // アプリケーション系の汎用エラー
    public static readonly ushort ERROR_1 = 1;   // パラメタ不正
    /// <summary>
    /// The generic band holds only 1, 2, 90 and 91. Nothing is defined between 2 and 90, so no
    /// number in that range matches a field here.
    /// </summary>
    public static readonly ushort ERROR_2 = 2;   // ユーザ情報を取得できなかった
    public static readonly ushort ERROR_90 = 90;   // Jsonパース失敗
    /// <summary>
    /// 91 is the unknown error of the generic band. The unrelated catch-all 99999 at the end of the
    /// class is a separate code and is typed int.
    /// </summary>
    public static readonly ushort ERROR_91 = 91;   // 不明なエラー

    // User系エラー
    public static readonly ushort ERROR_100 = 100;   // ユーザ作成失敗
    /// <summary>
    /// The user band runs from 100 to 154 with gaps. 136, 139 and 141 to 153 have no field, so code
    /// that maps a number range to this category must not assume every value in it is defined.
    /// </summary>
    public static readonly ushort ERROR_101 = 101;   // 不正なテイマ情報
    public static readonly ushort ERROR_102 = 102;   // スカウト時に不足の材料がある
    public static readonly ushort ERROR_103 = 103;   // スカウトポイント不足
    public static readonly ushort ERROR_104 = 104;   // スカウトキャラクタ取得失敗
    public static readonly ushort ERROR_105 = 105;   // パーティの数が不足
    public static readonly ushort ERROR_106 = 106;   // 不正なパーティ人数
    public static readonly ushort ERROR_107 = 107;   // 上陸不可エリア
    public static readonly ushort ERROR_108 = 108;   // 敵との遭遇なし
    public static readonly ushort ERROR_109 = 109;   // クエスト不可エリア
    /// <summary>
    /// 110 has the same description as 101 but is a different value, so a check against one field
    /// does not match the other.
    /// </summary>
    public static readonly ushort ERROR_110 = 110;   // 不正なテイマ情報
    public static readonly ushort ERROR_111 = 111;   // 処理不可エリア
    public static readonly ushort ERROR_112 = 112;   // ポテンシャル強化用メタルが足りない
    public static readonly ushort ERROR_113 = 113;   // ポテンシャル強化の最大値を超過
    public static readonly ushort ERROR_114 = 114;   // 魔法陣チャレンジポイント不足
    public static readonly ushort ERROR_115 = 115;   // 最大までレベルが達している
    public static readonly ushort ERROR_116 = 116;   // animalを作成数超過
    public static readonly ushort ERROR_117 = 117;   // 進化に必要なアイテムが足りない
    public static readonly ushort ERROR_118 = 118;   // OCアイテム作成に必要な素材が足りない
    public static readonly ushort ERROR_119 = 119;   // 進化に必要な望む足りない
    public static readonly ushort ERROR_120 = 120;   // アイテム情報取得失敗
    public static readonly ushort ERROR_121 = 121;   // アイテム画像取得失敗
    public static readonly ushort ERROR_122 = 122;   // アイテムが不足
    public static readonly ushort ERROR_123 = 123;   // world_bossでないデータを上書きしようとした
    public static readonly ushort ERROR_124 = 124;   // ガチャポイント不足
    public static readonly ushort ERROR_125 = 125;   // sd_char_staticにデータがない
    public static readonly ushort ERROR_126 = 126;   // 音符が足りない
    public static readonly ushort ERROR_127 = 127;   // マックスポテンシャルが既にアンロックされている
    public static readonly ushort ERROR_128 = 128;   // 召喚スクロールが既にアンロックされている
    public static readonly ushort ERROR_129 = 129;   // 没収の時間制限外
    public static readonly ushort ERROR_130 = 130;   // charに付与した養成キャラが100以上で人工進化行えない
    public static readonly ushort ERROR_131 = 131;   // 強化用のメタルが足りない
    public static readonly ushort ERROR_132 = 132;   // ブラックリスト上限超過
    public static readonly ushort ERROR_133 = 133;   // コミュニティ上限超過
    public static readonly ushort ERROR_134 = 134;   // コミュニティにユーザがまだ属していない
    public static readonly ushort ERROR_135 = 135;   // ユーザが携帯を所有していない
    public static readonly ushort ERROR_137 = 137;   // 不要革
    public static readonly ushort ERROR_138 = 138;   // 歩数管理がマイナスになる
    public static readonly ushort ERROR_140 = 140;   // キャラガチャ最大個数
    /// <summary>
    /// 154 is the highest user-band code. It stands well past 140, the next highest in the band.
    /// </summary>
    public static readonly ushort ERROR_154 = 154;   // 対象ユーザはスカウト不可能なユーザです

    // デッキ系エラー
    public static readonly ushort ERROR_200 = 200;   // デッキが存在しない
    /// <summary>
    /// Despite its heading, the 200 band also covers quest, stage, sound, present, dungeon and
    /// arena-team lookups. 204, 205 and 231 to 249 have no field.
    /// </summary>
    public static readonly ushort ERROR_201 = 201;   // デッキ名が不正
    public static readonly ushort ERROR_202 = 202;   // デッキ３に空きがない
    public static readonly ushort ERROR_203 = 203;   // パズル設定が存在しない
    public static readonly ushort ERROR_206 = 206;   // マスタ情報が存在しない
    public static readonly ushort ERROR_207 = 207;   // isfを使用して付与したスカウトポイント付与に失敗
    public static readonly ushort ERROR_208 = 208;   // クエスト情報の取得に失敗
    public static readonly ushort ERROR_209 = 209;   // ユーザのキャラクタが上限以上のため失敗
    public static readonly ushort ERROR_210 = 210;   // クエストNoが不正
    public static readonly ushort ERROR_211 = 211;   //訓練所で成長させているキャラクター
    public static readonly ushort ERROR_212 = 212;   // クエストセッション情報取得失敗
    public static readonly ushort ERROR_213 = 213;   // ステージ情報取得失敗
    public static readonly ushort ERROR_214 = 214;   // サウンド設定の取得に失敗
    public static readonly ushort ERROR_215 = 215;   // 未実装クエスト
    public static readonly ushort ERROR_216 = 216;   // アクションキャンセルを行えない
    public static readonly ushort ERROR_217 = 217;   // プレゼント情報及びユーザプレゼント中間情報の取得に失敗
    public static readonly ushort ERROR_218 = 218;   // ダンジョンの位置情報取得失敗
    public static readonly ushort ERROR_219 = 219;   // SD_CHAR_STATIC情報取得失敗
    public static readonly ushort ERROR_220 = 220;   // システムバージョン確認失敗
    public static readonly ushort ERROR_221 = 221;   // イベントウェーブ数取得失敗
    public static readonly ushort ERROR_222 = 222;   // 魔法陣クエスト用カルマ情報ない
    public static readonly ushort ERROR_223 = 223;   // ダンジョン名が存在しない
    public static readonly ushort ERROR_224 = 224;   // EncounterInfo作成失敗
    public static readonly ushort ERROR_225 = 225;   // 巻物未解禁 or animal未取得
    public static readonly ushort ERROR_226 = 226;   // 超必殺に複数同キャラ登録
    public static readonly ushort ERROR_227 = 227;   // arenaTeamに他のユーザのキャラを含んでいる
    public static readonly ushort ERROR_228 = 228;   // arenaTeamにスキルメタルを含んでいる
    public static readonly ushort ERROR_229 = 229;   // 変えるメタルと変えられるメタルが一致
    public static readonly ushort ERROR_230 = 230;   // ライフが0以下
    /// <summary>
    /// 250 to 253 form a sub-band inside the 200 band. It covers quest-library, processing-step,
    /// session and battle-gimmick failures.
    /// </summary>
    public static readonly ushort ERROR_250 = 250;   // クエストライブラリエラー
    public static readonly ushort ERROR_251 = 251;   // 処理ステップが不正
    public static readonly ushort ERROR_252 = 252;   // クエストセッション切断
    public static readonly ushort ERROR_253 = 253;   // battle_gimmick取得失敗

    // ガチャ系エラー
    public static readonly ushort ERROR_300 = 300;   // ガチャ情報の取得失敗
    /// <summary>
    /// The gacha band runs from 300 to 314 with no gaps.
    /// </summary>
    public static readonly ushort ERROR_301 = 301;   // ガチャ履歴情報の取得失敗
    public static readonly ushort ERROR_302 = 302;   // シークレットガチャで選択している顕現体が消滅
    /// <summary>
    /// 303 and 304 both come from the step that decides a draw's result item. One means no pool was
    /// selected, the other that zero items were drawn.
    /// </summary>
    public static readonly ushort ERROR_303 = 303;   // AnimalGachaLogic.DecideResultItem selected poolがない
    public static readonly ushort ERROR_304 = 304;   // AnimalGachaLogic.DecideResultItem 0件引いた
    public static readonly ushort ERROR_305 = 305;   // sd_gacha mst_item not found.
    public static readonly ushort ERROR_306 = 306;   // エメラルド不足
    public static readonly ushort ERROR_307 = 307;   // 回転体顕現石不足
    public static readonly ushort ERROR_308 = 308;   // アニマル顕現召喚石不足
    public static readonly ushort ERROR_309 = 309;   // アイテムセレクトガチャに指定した値の取得失敗
    public static readonly ushort ERROR_310 = 310;   // sd_gachaにデータ無い
    public static readonly ushort ERROR_311 = 311;   // ポイント不足
    /// <summary>
    /// 312 has the same description as 307 but is a separate value. Where both can occur, each must
    /// be checked on its own.
    /// </summary>
    public static readonly ushort ERROR_312 = 312;   // 回転体顕現石不足
    public static readonly ushort ERROR_313 = 313;   // 月間無料回数到達
    public static readonly ushort ERROR_314 = 314;   // 終了したガチャで引こうとした

    // メール系エラー
    public static readonly ushort ERROR_400 = 400;   // スレッド新規作成失敗
    /// <summary>
    /// The mail band runs from 400 to 411. 403 and 409 have no field.
    /// </summary>
    public static readonly ushort ERROR_401 = 401;   // メールデータの作成失敗
    public static readonly ushort ERROR_402 = 402;   // スレッドデータ取得失敗
    public static readonly ushort ERROR_404 = 404;   // 受信者リスト不正
    public static readonly ushort ERROR_405 = 405;   // 受信者取得失敗
    public static readonly ushort ERROR_406 = 406;   // 受信者種別不正
    public static readonly ushort ERROR_407 = 407;   // 受信者情報(display_id)が不正
    public static readonly ushort ERROR_408 = 408;   // メール文本文情報の取得に失敗
    public static readonly ushort ERROR_410 = 410;   // メール添付物の情報を取得できなかった
    public static readonly ushort ERROR_411 = 411;   // メール添付物を取得する権限がない

    // アリーナ
    public static readonly ushort ERROR_500 = 500;   // arenaEnemy作成失敗
    /// <summary>
    /// The arena band runs from 500 to 506 with no gaps.
    /// </summary>
    public static readonly ushort ERROR_501 = 501;   // arenaEnemy取得失敗
    public static readonly ushort ERROR_502 = 502;   // 対戦対象を取得する権限がない
    public static readonly ushort ERROR_503 = 503;   // 対戦相手を再取得する権限がない
    public static readonly ushort ERROR_504 = 504;   // その人はすでに相手にされているよ
    public static readonly ushort ERROR_505 = 505;   // 現在挑戦出来る相手がいない
    public static readonly ushort ERROR_506 = 506;   // 相手から抜かれているよ

    // Arcana
    public static readonly ushort ERROR_600 = 600;   // 禁術情報 取得失敗
    /// <summary>
    /// The 600 to 606 codes all concern forbidden-art data. The 2001 to 2016 codes further down
    /// cover its research, decoding and capacity steps.
    /// </summary>
    public static readonly ushort ERROR_601 = 601;   // 禁術情報 該当データなし
    public static readonly ushort ERROR_602 = 602;   // 禁術情報 既に取得要求中
    public static readonly ushort ERROR_603 = 603;   // 禁術情報 並列取得限界超過
    public static readonly ushort ERROR_604 = 604;   // 禁術情報 該当データなし(キー不正)
    public static readonly ushort ERROR_605 = 605;   // 禁術情報 生成に失敗しました
    public static readonly ushort ERROR_606 = 606;   // 禁術情報 更新に失敗しました

    // マルチプレイ関連
    public static readonly ushort ERROR_700 = 700;   // マルチプレイ ロビー情報取得失敗
    /// <summary>
    /// Under the multiplayer heading, 700 and 701 are lobby and entry lookups. 750 to 752 are
    /// separate acquisition failures grouped under the same heading.
    /// </summary>
    public static readonly ushort ERROR_701 = 701;   // マルチプレイ エントリー情報取得失敗
    public static readonly ushort ERROR_750 = 750;   // この魔術は取得できませんでした
    public static readonly ushort ERROR_751 = 751;   // この魔術は取得できていませんでした
    /// <summary>
    /// 752 is the only code in this group whose description asks for the operation to be run again.
    /// </summary>
    public static readonly ushort ERROR_752 = 752;   // 取得に失敗しました。再度、処理を行ってください

    /// <summary>
    /// 800 to 803 have no heading of their own. Their descriptions concern animal materials,
    /// weakness attributes and seed selection.
    /// </summary>
    public static readonly ushort ERROR_800 = 800;   // アニマル弱点属性が一致していないため。
    public static readonly ushort ERROR_801 = 801;   // 素材のアニマルが不足しているため。
    public static readonly ushort ERROR_802 = 802;   // 顕現、及び素材位置の不一致による。
    public static readonly ushort ERROR_803 = 803;   // seedアニマル選定時
    /// <summary>
    /// 1000 to 1020 are numbered quest-API errors. Each ties to one failed check in quest
    /// processing, such as a session lookup, a player validation or a master-data lookup.
    /// </summary>
    public static readonly ushort ERROR_1000 = 1000;   // クエストAPI用エラー①(sessionに対応するPlayerDppがない)
    public static readonly ushort ERROR_1001 = 1001;   // クエストAPI用エラー②(sessionに対応するhash配列取得失敗)
    public static readonly ushort ERROR_1002 = 1002;   // クエストAPI用エラー③(undo処理呼び出しで不正なプレイヤーが呼び出している)
    public static readonly ushort ERROR_1003 = 1003;   // クエストAPI用エラー④(level_up処理呼び出しで不正なプレイヤーが呼び出している)
    public static readonly ushort ERROR_1004 = 1004;   // クエストAPI用エラー⑤(メンバー移動処理呼び出しで不正なプレイヤーが呼び出している)
    public static readonly ushort ERROR_1005 = 1005;   // クエストAPI用エラー⑥(charとenemy以外の移動処理をしようとした)
    public static readonly ushort ERROR_1006 = 1006;   // クエストAPI用エラー⑦(wave配列にそのjnlCdが存在しないため攻撃を実行しなかった)
    public static readonly ushort ERROR_1007 = 1007;   // クエストAPI用エラー⑧(継承animalが手持ちになく、かつスカウトしていない)
    public static readonly ushort ERROR_1008 = 1008;   // クエストAPI用エラー⑨(ui_hpで取得したsidキャラが見つからない)
    public static readonly ushort ERROR_1009 = 1009;   // クエストAPI用エラー⑩(味方テイマーが見つからなかった)
    public static readonly ushort ERROR_1010 = 1010;   // クエストAPI用エラー⑪(マスタに存在しないJobのサイコエフェクトを適用させようとした)
    public static readonly ushort ERROR_1011 = 1011;   // クエストAPI用エラー⑫(ダメージ計算でマスタにないSigneAttributeを参照しようとした)
    public static readonly ushort ERROR_1012 = 1012;   // クエストAPI用エラー⑬(伝心状態のテイマーが取得できなかった)
    public static readonly ushort ERROR_1013 = 1013;   // クエストAPI用エラー⑭(逃走の判定演算を誤った、逃走失敗判定が発生したが逃走していなかった)
    public static readonly ushort ERROR_1014 = 1014;   // クエストAPI用エラー⑮(BOSSのHPを持つメンバーを取得できなかった)
    public static readonly ushort ERROR_1015 = 1015;   // クエストAPI用エラー⑯(wave配列でジャンルが指定されていない)
    public static readonly ushort ERROR_1016 = 1016;   // クエストAPI用エラー⑰(取得したウィザードにユニークHPのキャラが存在しない)
    public static readonly ushort ERROR_1017 = 1017;   // クエストAPI用エラー⑱(取得したテイマーに対して継承を発動しようとしている、又は、継承ボーナス効果対象でないのに発動しようとしている)
    public static readonly ushort ERROR_1018 = 1018;   // クエストAPI用エラー⑲(マスタに追加したキャラが存在しない)
    public static readonly ushort ERROR_1019 = 1019;   // クエストAPI用エラー⑳(当たり判定にチームの敵の HP を渡してしまった)
    public static readonly ushort ERROR_1020 = 1020;   // クエストAPI用エラー㉑(バトルダンジョン演出での失敗エラー)
    /// <summary>
    /// 1100 stands alone after the quest-API band. Its description refers back to looking up the
    /// character for a jnlCd.
    /// </summary>
    public static readonly ushort ERROR_1100 = 1100;   // 上記のキャラクタ[jnlCdのsidキャラ]が取得できなかった
    /// <summary>
    /// 2001 to 2016 describe forbidden-art research states and book or potion capacity. 2017 and
    /// 2018, which follow in the same run, are general parse and result-set failures.
    /// </summary>
    public static readonly ushort ERROR_2001 = 2001;   // 禁術情報：まだ研究できません
    public static readonly ushort ERROR_2002 = 2002;   // 禁術情報：研究完了時間を過ぎています
    public static readonly ushort ERROR_2003 = 2003;   // 禁術情報：既に力を得られています
    public static readonly ushort ERROR_2004 = 2004;   // 禁術情報：素材があります
    public static readonly ushort ERROR_2005 = 2005;   // 禁術情報：参加者のArcana取得に失敗
    public static readonly ushort ERROR_2006 = 2006;   // 禁術情報：データが更新された
    public static readonly ushort ERROR_2007 = 2007;   // 禁術情報：studyIdが一致しないエラー
    public static readonly ushort ERROR_2008 = 2008;   // 禁術情報：研究中アイテムが存在しない
    public static readonly ushort ERROR_2009 = 2009;   // 禁術情報：解読済みフラグが立てられなかった
    public static readonly ushort ERROR_2010 = 2010;   // 禁術情報：研究をやり直してください
    public static readonly ushort ERROR_2011 = 2011;   // 禁術情報：魔術書に空きがありません
    public static readonly ushort ERROR_2012 = 2012;   // 禁術情報：解読薬に空きがありません
    public static readonly ushort ERROR_2013 = 2013;   // 禁術情報：魔術書は規定上限に達しています
    public static readonly ushort ERROR_2014 = 2014;   // 禁術情報：解読薬は規定上限に達しています
    public static readonly ushort ERROR_2015 = 2015;   // 禁術情報：魔術書の必要数が不足しています
    public static readonly ushort ERROR_2016 = 2016;   // 禁術情報：解読薬の必要数が不足しています
    public static readonly ushort ERROR_2017 = 2017;   // ParseException
    public static readonly ushort ERROR_2018 = 2018;   // ResultSetが取得できなかった
    /// <summary>
    /// Codes from 10000 up are the largest ushort values here. They still fit, since ushort holds
    /// up to 65535.
    /// </summary>
    public static readonly ushort ERROR_10000 = 10000;   // ログインユーザーの日本の実時刻取得に失敗
    public static readonly ushort ERROR_10001 = 10001;   // ガチャ演出画像の取得に失敗
    public static readonly ushort ERROR_10002 = 10002;   // OC交換アイテムの取得に失敗
    public static readonly ushort ERROR_10003 = 10003;   // querypath：覚えられた情報取得失敗
    /// <summary>
    /// The 10100 to 10110 descriptions share a viewform prefix, and 10201 to 10218 share a
    /// viewunlock prefix. 10200 is not defined.
    /// </summary>
    public static readonly ushort ERROR_10100 = 10100;   // viewform：Oneオブジェクト作成処理内でエラー
    public static readonly ushort ERROR_10101 = 10101;   // viewform：OneForm displaypicture まだ発見していない情報を発見しようとしている
    public static readonly ushort ERROR_10102 = 10102;   // viewform：フォーム情報取得失敗
    public static readonly ushort ERROR_10103 = 10103;   // viewform：フォーム情報登録失敗
    public static readonly ushort ERROR_10104 = 10104;   // viewform：ターニングポイント情報存在無し
    public static readonly ushort ERROR_10105 = 10105;   // viewform：既に強化している
    public static readonly ushort ERROR_10106 = 10106;   // viewform：ターニングポイント情報取得失敗
    public static readonly ushort ERROR_10107 = 10107;   // viewform：日本の実時刻取得失敗
    public static readonly ushort ERROR_10108 = 10108;   // viewform：サポートキャラ入力時の不正チェック
    public static readonly ushort ERROR_10109 = 10109;   // viewform：提出時の不正チェック
    public static readonly ushort ERROR_10110 = 10110;   // viewform：既に解除している
    public static readonly ushort ERROR_10201 = 10201;   // viewunlock：対応するマスタ情報を発見出来なかった
    public static readonly ushort ERROR_10202 = 10202;   // viewunlock：animal情報取得失敗
    public static readonly ushort ERROR_10203 = 10203;   // viewunlock：ユニーク装備情報取得失敗
    public static readonly ushort ERROR_10204 = 10204;   // viewunlock：ユニーク装備 取得済み
    public static readonly ushort ERROR_10205 = 10205;   // viewunlock：召喚スクロール情報取得失敗
    public static readonly ushort ERROR_10206 = 10206;   // viewunlock：召喚スクロール 取得済み
    public static readonly ushort ERROR_10207 = 10207;   // viewunlock：addcardset情報取得失敗
    public static readonly ushort ERROR_10208 = 10208;   // viewunlock：addcardset：音符の数が足りていない
    public static readonly ushort ERROR_10209 = 10209;   // viewunlock：addcardset：animalの数が足りていない
    public static readonly ushort ERROR_10210 = 10210;   // viewunlock：addcardset：取得済み
    public static readonly ushort ERROR_10211 = 10211;   // viewunlock：encounterinfo：取得済み
    public static readonly ushort ERROR_10212 = 10212;   // viewunlock：育成：上昇量上限値に達している
    public static readonly ushort ERROR_10213 = 10213;   // viewunlock：育成：上昇量上限値以上上昇
    public static readonly ushort ERROR_10214 = 10214;   // viewunlock：育成：注文書情報取得失敗
    public static readonly ushort ERROR_10215 = 10215;   // viewunlock：animal制作：レベルが足りていない
    public static readonly ushort ERROR_10216 = 10216;   // viewunlock：育成：遭遇情報取得失敗
    public static readonly ushort ERROR_10217 = 10217;   // viewunlock：育成：遭遇情報なし
    public static readonly ushort ERROR_10218 = 10218;   // viewunlock：スキルメタル商品失敗
    /// <summary>
    /// This code is int because 99999 does not fit in ushort. Comparing it with a ushort code still
    /// works through implicit widening to int, but a ushort variable cannot hold this value.
    /// </summary>
    public static readonly int ERROR_99999 = 99999;   // 未知の不正

    // ==================================================
    // ---- エラー定義 END
    // ==================================================
}
