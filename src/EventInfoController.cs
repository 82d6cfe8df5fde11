/*
 * Shows an event banner. Init maps the event type to an image category and asks ResourceDetail to
 * load the banner and an optional plus image. The load callback sizes the two UITextures and
 * places two labels from EventLabel data. Loaded resources are held in m_resList until a later
 * load completes or the object is disabled. OnEnable sets the horizontal position stored by the
 * last Init, and OnTapImage opens the stored application layer. Callers poll IsLoadComp to learn
 * when the banner is ready or was hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventInfoController : MonoBehaviour
{
	/// <summary>
	/// Holds one banner's image names, tap target and two label layouts. It is built either from a
	/// flat dictionary whose label entries are JSON strings, or from label dictionaries that are
	/// already parsed.
	/// </summary>
	public class EventInfoData
	{
		public EventInfoData()
		{
		}

		public EventInfoData(Dictionary<string, object> dict)
		{
			this.eventImg = DataGetter.GetDictData<string>(dict, "event_img");
			this.plusImg = DataGetter.GetDictData<string>(dict, "plus_img");
			this.applicationLayer = DataGetter.GetDictData<string>(dict, "application_layer");
			// point_data and title_data arrive here as JSON text, so they go through the string
			// constructor of EventLabel, which parses them with MiniJSON.
			this.labelParam = new EventLabel(DataGetter.GetDictData<string>(dict, "point_data"));
			this.labelTitleParam = new EventLabel(DataGetter.GetDictData<string>(dict, "title_data"));
		}
			
		public EventInfoData( string eventImg, string plusImg, string appLayer, Dictionary<string, object> point, Dictionary<string, object> title )
		{
			this.eventImg = eventImg;
			this.plusImg = plusImg;
			this.applicationLayer = appLayer;
			this.labelParam = new EventLabel(point);
			this.labelTitleParam = new EventLabel(title);
		}

		public EventLabel labelParam;
		public EventLabel labelTitleParam;
		public string eventImg;
		public string plusImg;
		public string applicationLayer;
	}

	/// <summary>
	/// Holds text, font size, an alignment code and a position for one label. GetTextAlignment maps
	/// the code: 0 is centre, 1 is left, 2 is right and any other value is justified.
	/// </summary>
	public class EventLabel
	{
		public EventLabel(Dictionary<string, object> dict)
		{
			this.SetData(dict, this);
		}

		public EventLabel(string str)
		{
            // If the text is not a JSON object, the cast gives null and that null dictionary is
            // passed on to SetData.
            var dict = MiniJSON.Json.Deserialize(str) as Dictionary<string, object>;
			this.SetData(dict, this);
		}

		private void SetData(Dictionary<string, object> dict, EventLabel labelData)
		{
			labelData.text = DataGetter.GetDictData<string>(dict, "text");
			labelData.fontSize = DataGetter.GetDictData<int>(dict, "font_size");
			labelData.fontAlign = DataGetter.GetDictData<int>(dict, "font_align");
			// The position is read as integers and copied into the Vector2 field. Because Vector2
			// is a struct, its components are written directly on the field.
			int x = DataGetter.GetDictData<int>(dict, "position_x");
			int y = DataGetter.GetDictData<int>(dict, "position_y");
			labelData.dispPos.x = x;
			labelData.dispPos.y = y;
		}

		public string text;
		public int fontSize;
		public int fontAlign;
		public Vector2 dispPos;
	}

	/// <summary>
	/// Each value is cast to uint and passed as the category of a resource request, so the loader
	/// sees these numbers and not the names.
	/// </summary>
	private enum eEventInfoImageCategory
	{
		EventImage = 0,
		PlusImage,
		EventImageGuild,
		PlusImageGuild,
		EventImageGarden,
		PlusImageGarden,
		EventImageFrontLine,
		PlusImageFrontLine,
	}

    public enum eEventInfoType
    {
        Quest = 0,
        Guild,
        Garden,
        FrontLine,
    }

    public enum eEventInfoPosition
    {
        Center=0,
        Left,
        Right,
    }

	/// <summary>
	/// Subtracted from the banner height when placing the plus image; for a banner 200 high, the
	/// plus image goes to y = 190.
	/// </summary>
	private const int PLUS_IMAGE_SUB = 10;
    /// <summary>
    /// Root x offsets applied in OnEnable: Center is 0, Left is -208, Right is 208.
    /// </summary>
    private const int CONST_POS_X = 0;
    private const int CONST_POS_X_LEFT = -208;
    private const int CONST_POS_X_RIGHT = 208;

	private const string CONDITIONAL_CL_DEVELOP = "CL_DEVELOP";
	
    private int m_rootPosX;

    [SerializeField]
    private GameObject m_goEventRoot;
	[SerializeField]
	private UITexture m_texEventBg;
	[SerializeField]
	private UITexture m_texPlusImg;
	[SerializeField]
	private UILabel m_lblPoint;
	[SerializeField]
	private UILabel m_lblPointName;

	private List<ResourceObj> m_resList = new List<ResourceObj>();

	private EventInfoData m_tmpEventInfo;
	private bool m_isLoadComp;
	private eEventInfoPosition m_position;

	/// <summary>
	/// Read only by GetPointLabel, which does nothing while this is null.
	/// </summary>
	public static EventInfoController m_instance;

	public EventInfoData tmpEventInfo
	{
		get { return this.m_tmpEventInfo; }
	}

    void OnEnable()
    {
        // The position comes from the last Init call. Before any Init, the field's default value
        // is Center, which gives x = 0.
        switch (m_position) {
        case EventInfoController.eEventInfoPosition.Center:
            m_rootPosX = CONST_POS_X;
            break;
        case EventInfoController.eEventInfoPosition.Left:
            m_rootPosX = CONST_POS_X_LEFT;
            break;
        case EventInfoController.eEventInfoPosition.Right:
            m_rootPosX = CONST_POS_X_RIGHT;
            break;
        default:
            m_rootPosX = CONST_POS_X;
            break;
        }
        // 縦ビューだと決め打ち
        transform.SetPosX(m_rootPosX);
    }
        
	/// <summary>
	/// position and eType are ints cast to the two enums. info is kept in m_tmpEventInfo for
	/// OnTapImage, while the images are applied in the load callback.
	/// </summary>
	public void Init(EventInfoData info, int position=(int)eEventInfoPosition.Center, int eType=(int)eEventInfoType.Quest)
	{
        m_position = (eEventInfoPosition)position;

		// Without a banner image, the object is hidden and loading is reported as done so that
		// IsLoadComp callers stop waiting. m_tmpEventInfo keeps its previous value in this case.
		if (info == null || string.IsNullOrEmpty(info.eventImg))
		{
			this.gameObject.SetActive(false);
			this.m_isLoadComp = true;
			return;
		}

		eEventInfoImageCategory eventIcon;
		eEventInfoImageCategory plusIcon;
		switch ((eEventInfoType)eType) {
        case EventInfoController.eEventInfoType.Quest:
            eventIcon = eEventInfoImageCategory.EventImage;
            plusIcon = eEventInfoImageCategory.PlusImage;
            break;
        case EventInfoController.eEventInfoType.Guild:
            eventIcon = eEventInfoImageCategory.EventImageGuild;
            plusIcon = eEventInfoImageCategory.PlusImageGuild;
            break;
        case EventInfoController.eEventInfoType.Garden:
            eventIcon = eEventInfoImageCategory.EventImageGarden;
            plusIcon = eEventInfoImageCategory.PlusImageGarden;
            break;
        case EventInfoController.eEventInfoType.FrontLine:
            eventIcon = eEventInfoImageCategory.EventImageFrontLine;
            plusIcon = eEventInfoImageCategory.PlusImageFrontLine;
                break;
        // An eType outside the four values returns without loading, without hiding the object and
        // without setting m_isLoadComp or m_tmpEventInfo.
        default:
            return;
		}

        List<ResourceRequestData> reqList = new List<ResourceRequestData>();
        // The banner request is always added first, so the callback reads it at index 0 and reads
        // the plus image, when requested, at index 1.
        reqList.Add(ResourceDetail.MakeEventInfoRequestData((uint)eventIcon, info.eventImg));
		
		if (string.IsNullOrEmpty(info.plusImg) == false)
            reqList.Add(ResourceDetail.MakeEventInfoRequestData((uint)plusIcon, info.plusImg));

        ResourceDetail.Load(
            reqList,
            resList =>
            {
                // Resources from any earlier load are released before the new ones are kept, so
                // repeated Init calls do not keep old textures.
                this.AllReleaseImg();
                this.m_resList.AddRange(resList);

                // イベント背景
                Texture2D eventImgTexture = resList[0].GetRes(0) as Texture2D;
				if (eventImgTexture == null)
				{
					this.gameObject.SetActive(false);
					this.m_isLoadComp = true;
					return;
				}

                gameObject.SetActive(true);

				// The aspect lock is set to Free while width and height take the texture's native
				// size, then set back to BasedOnWidth, so the new height is not recalculated from
				// the old ratio.
				m_texEventBg.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				this.m_texEventBg.mainTexture = eventImgTexture;
				this.m_texEventBg.width = eventImgTexture.width;
				this.m_texEventBg.height = eventImgTexture.height;
				this.m_texEventBg.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;

				// The count is above 1 only when a plus image was requested; otherwise the plus
				// texture is hidden.
				if (resList.Count > 1)
				{
					// プラスイメージ
					Texture2D plusImgTexture = resList[1].GetRes(0) as Texture2D;
					if (plusImgTexture == null)
					{
						this.m_texPlusImg.gameObject.SetActive(false);
					}
					else
					{
						this.m_texPlusImg.gameObject.SetActive(true);
						this.m_texPlusImg.mainTexture = plusImgTexture;
						this.m_texPlusImg.width = plusImgTexture.width;
						this.m_texPlusImg.height = plusImgTexture.height;
						// Places the plus image near the top of the banner, at y = banner height
						// minus PLUS_IMAGE_SUB.
						m_texPlusImg.transform.SetPosY(m_texEventBg.height - PLUS_IMAGE_SUB); //サムネイルのサイズに合わせる
					}		
				}
				else
				{
					this.m_texPlusImg.gameObject.SetActive(false);
				}

				this.SetLabelParam(this.m_lblPoint, info.labelParam);
				this.SetLabelParam(this.m_lblPointName, info.labelTitleParam);

				this.m_isLoadComp = true;
				return;
            });

		// Assigned once Load has been started, whatever the callback later finds.
		this.m_tmpEventInfo = info;
	}

	/// <summary>
	/// ラベルのパラメーターセット.
	/// </summary>
	private void SetLabelParam(UILabel label, EventLabel labelParam)
	{
		// 基準座標を左にする
		int basePosX = this.m_texEventBg.width / 2;
		label.alignment = this.GetTextAlignment(labelParam.fontAlign);
		// The data's x is measured from the banner's left edge, and subtracting half the width
		// converts it to centred local space. For example, width 400 and position_x 50 give a
		// local x of -150.
		Vector2 displayPosition = new Vector2(labelParam.dispPos.x - basePosX, labelParam.dispPos.y);
		label.transform.localPosition = displayPosition;
		label.text = labelParam.text;
		label.fontSize = labelParam.fontSize;
	}

	/// <summary>
	/// テキスト配置方向取得.
	/// </summary>
	private NGUIText.Alignment GetTextAlignment(int val)
	{
		switch (val)
		{
		case 0:
			return NGUIText.Alignment.Center;
		case 1:
			return NGUIText.Alignment.Left;
		case 2:
			return NGUIText.Alignment.Right;
		default:
			return NGUIText.Alignment.Justified;
		}
	}

	/// <summary>
	/// イベント情報タップ.
	/// </summary>
	public void OnTapImage()
	{
		// Does nothing until Init has stored info with a non-empty application layer.
		if (this.m_tmpEventInfo == null || string.IsNullOrEmpty(this.m_tmpEventInfo.applicationLayer)) return;

		// SE. ボタン用のSE
		OokamiSoundManager.PlaySeOk();

		ApplicationLayerObject applicationLayer = new ApplicationLayerObject(m_tmpEventInfo.applicationLayer);
		ApplicationLayerManager.Open(applicationLayer);
	}

	/// <summary>
	/// メインのイメージの高さを取得.
	/// </summary>
	/// <returns></returns>
	public int GetTextureHeight()
	{
		return this.m_texEventBg.height;
	}

	/// <summary>
	/// ロードが完了したか.
	/// </summary>
	public bool IsLoadComp()
	{
		return this.m_isLoadComp;
	}

	/// <summary>
	/// メインイメージがアクティブかどうか.
	/// </summary>
	public bool IsMainTextureActive()
	{
		// Checks only the main texture's own active flag, not whether its parents are active.
		return this.m_texEventBg.gameObject.activeSelf ? true : false;
	}

	/// <summary>
	/// すべての画像を解放.
	/// </summary>
	public void AllReleaseImg()
	{
		// Each held resource is released once and the list is emptied, so a second call has
		// nothing left to release.
		for (int i = 0; i < this.m_resList.Count; i++)
		{
			this.m_resList[i].Release();
		}

		this.m_resList.Clear();
	}

	/// <summary>
	/// Disabling frees the loaded textures. Re-enabling does not reload them, because OnEnable only
	/// sets the position.
	/// </summary>
	void OnDisable()
	{
		this.AllReleaseImg();
	}

	void Awake()
	{
	}

	/// <summary>
	/// Calls to this method are compiled only when the named conditional symbol is defined. It
	/// moves m_instance's point label to pos.
	/// </summary>
	[System.Diagnostics.Conditional("CONDITIONAL_CL_DEVELOP")]
	public static void GetPointLabel(Vector2 pos)
	{
		if (EventInfoController.m_instance != null)
		{
			EventInfoController.m_instance.m_lblPoint.transform.SetPos(pos.x, pos.y, 0);
		}
	}
}
