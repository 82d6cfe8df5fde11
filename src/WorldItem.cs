/*
 * Builds one quest-world entry: Init picks a status icon, sets the world name, shows an event
 * badge from the first area's message, keeps the data and starts loading the button icon. The icon
 * loads in a coroutine, and its callback keeps the loaded resource until a later load replaces it
 * or the object is destroyed. OnClickItem needs Init to have run first, because it reads the
 * stored data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_worldName;
    [SerializeField]
    UISprite m_worldNameBg;
    [SerializeField]
    UITexture m_btnIcon;
    [SerializeField]
    UIWidget m_widget;

    [SerializeField]
    GameObject m_newIcon;
    [SerializeField]
    GameObject m_clearIcon;
    [SerializeField]
    GameObject m_completeIcon;

    [SerializeField]
    IconBadge m_badgeAreaEventMessage;

    QuestWorldData m_data;  // マスターデータとユーザーデータの結合データ
    ResourceObj m_ResourceObj;  // ロードしたアイコン画像のリソースデータ

    /// <summary>
    /// タッチ時に呼ばれるイベント.
    /// </summary>
    public Action<QuestWorldData> OnClickListener;

    void Start()
    {
    }

    /// <summary>
    /// Runs every frame, so the background follows any later change to the label; a label width of
    /// 120.7 truncates to 120, giving a background of 130.
    /// </summary>
    void Update()
    {
        // ボタン背景の右端をタイトル文字列の右端に合わせる.
        m_worldNameBg.width = (int)m_worldName.width + 10;
    }

    void OnDestroy()
    {
        OnReleaseObj();
    }

    /// <summary>
    /// Clearing the field after release means a second call releases nothing again.
    /// </summary>
    void OnReleaseObj()
    {
        if(m_ResourceObj != null) {
            m_ResourceObj.Release();
            m_ResourceObj = null;
        }
    }

    // 引数dataを元に内部データを設定する.
    public void Init(QuestWorldData data)
    {
        // アイコン(ステータス)設定
        if(data.IsComplete()) {
            // Only one icon is shown, in this order: complete first, then clear, then new.
            m_clearIcon.SetActive(false);
            m_newIcon.SetActive(false);
            m_completeIcon.SetActive(true);
        } else if(data.IsClear()) {
            m_clearIcon.SetActive(true);
            m_newIcon.SetActive(false);
            m_completeIcon.SetActive(false);
        } else if(data.HasNew()) {
            m_clearIcon.SetActive(false);
            m_newIcon.SetActive(true);
            m_completeIcon.SetActive(false);
        } else {
            m_clearIcon.SetActive(false);
            m_newIcon.SetActive(false);
            m_completeIcon.SetActive(false);
        }

        OokamiUtil.SetLabelS(m_worldName, data.MasterData.world_name);

        // イベントメッセージバッジの設定
        m_badgeAreaEventMessage.gameObject.SetActive(false);

        // Only the first area's message is used. The badge is hidden just before this, so an item
        // that is given new data without a message does not keep an old badge.
        if(data.m_areaList != null && data.m_areaList.Count > 0) {
            string eventMessage = data.m_areaList[0].AreaEventMessage;
            if(eventMessage != null && eventMessage != string.Empty) {
                m_badgeAreaEventMessage.gameObject.SetActive(true);
                m_badgeAreaEventMessage.GetLabel().text = eventMessage;
            }
        }

        // データ保持
        m_data = data;

        // リソース準備
        CreateResourceRequestData();
    }

    // 取得する画像リソースのリソースデータ(request)を準備する.
    void CreateResourceRequestData()
    {
        // The world id is used twice: as the request id, and formatted into the request's name
        // string.
        ResourceRequestData request = ResourceDetail.MakeQuestWorldRequestData(
            (uint)m_data.MstWorldId, string.Format(TextGetter.Get("Format_QuestWorldBtn"), m_data.MstWorldId)
            );
        List<ResourceRequestData>  requests = new List<ResourceRequestData>();
        requests.Add(request);

        // リソース登録リクエスト
        StartCoroutine(
            ResourceManager.LoadFormWWW(requests, (List<ResourceObj> obj) =>
            {
                // ロード失敗
                if(obj[0].IsError()) {
                    // A failed load is released at once, and the icon already shown stays as it
                    // is.
                    obj[0].Release();
                    return;
                }

                // リソースを登録.
                OnReleaseObj();
                // The old resource is released just before this, so a repeated Init does not leave
                // the earlier texture held.
                m_ResourceObj = obj[0];

                // 正常に取れたらUITextureに画像を貼り付け.
                m_btnIcon.mainTexture = m_ResourceObj.GetRes(0) as Texture;
            })
            );
    }

    // Panelの高さを設定する.
    public void SetPanelHeight(int height)
    {
        m_widget.height = height;
    }

    // Panelの高さを返す.
    public int GetPanelHeight()
    {
        return m_widget.height;
    }

    public void OnClickItem()
    {
        OokamiSoundManager.PlaySeOk ();

        // A non-empty message shows a popup and the listener is never called.
        if (false == string.IsNullOrEmpty(m_data.Message))
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, m_data.Message);
            return;
        }
        // If no listener has been assigned, this call throws NullReferenceException.
        OnClickListener.Invoke(m_data);
    }

}
