/*
 * Turns a link, given either as a URL string or as a server dictionary, into a target screen
 * state, along with optional Key and Message values. Update splits a query string into Key and
 * Message and then calls SetupScreenState. The dictionary constructor instead reads the url/key
 * pair, or the url2/key2 pair when first is false. For application-layer links, the text after the
 * tag is looked up in a table of layer names. A link that misses the table falls back to any
 * eScreenState member of the same name, and otherwise to MyPageMenu; every non-application link
 * resolves to MyPageMenu. ScreenState is computed only during construction and Update, so
 * assigning Url or Key later does not refresh it.
 */
using System.Collections.Generic;
using System;

public class ApplicationLayerObject
{
	/// <summary>戻り先の画面番号</summary>
	int m_OldScreenNo = 0;

    /// <summary>
    /// Leaves the return screen number at 0, so GetBackScreen reports 2200 for objects built this
    /// way.
    /// </summary>
    public ApplicationLayerObject(string url)
    {
        Update(url);
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ApplicationLayerObject(string url, int oldScreenNo)
    {
        // Neither Update nor SetupScreenState reads this field, so it only affects GetBackScreen.
        m_OldScreenNo = oldScreenNo;
        Update(url);
    }

    /// <summary>
    /// Builds from a server dictionary. With first it uses the primary url/key pair; otherwise it
    /// uses the url2/key2 pair, where a missing entry becomes an empty string rather than staying
    /// null.
    /// </summary>
    public ApplicationLayerObject(Dictionary<string, object> data, bool first = true)
    {
        // message is read only when present, so without it Message keeps its default null. A later
        // Update call may still overwrite it from a query string.
        if (data.ContainsKey("message"))
        {
            Message = DataGetter.GetDictData<string>(data, "message");
        }

        if (first)
        {
            // The primary pair is read without a presence check, and whatever GetDictData returns
            // for it is used as is.
            Url = DataGetter.GetDictData<string>(data, "url");
            Key = DataGetter.GetDictData<string>(data, "key");
        }
        else
        {
            // url2 のみ対応(key2はあまり考えられないため)
            if (data.ContainsKey("url2"))
            {
                Url = DataGetter.GetDictData<string>(data, "url2");
            }
            else
            {
                Url = string.Empty;
            }

            if (data.ContainsKey("key2"))
            {
                Key = DataGetter.GetDictData<string>(data, "key2");
            }
            else
            {
                Key = string.Empty;
            }
        }

        // An empty link has no destination, so the state is forced to MyPageMenu and no protocol
        // lookup or parsing happens. Example: first is false and the dictionary has no url2, so
        // Url is "" and this branch returns.
        if (Url == string.Empty)
        {
            ScreenState = SceneManager.eScreenState.MyPageMenu;
            return;
        }

        // The protocol decides whether Url is re-parsed or kept whole.
        var protocol = ApplicationLayerManager.GetProtocol(Url);

		switch(protocol)
		{
		// An http/https Url is kept whole, query included, and Key stays as read from the
		// dictionary. SetupScreenState then resolves to MyPageMenu because the Url is not an
		// application layer.
		case ApplicationLayerManager.eProtocol.HttpOrHttps:
			SetupScreenState();
			break;
		default:
			// Any other protocol is re-parsed by Update, which cuts the query off Url. key= and
			// message= parameters in that query then replace the values read from the dictionary.
			Update(Url);
			break;
		}
    }

    /// <summary>
    /// Recomputed only by the constructors and Update.
    /// </summary>
    public SceneManager.eScreenState ScreenState { get; private set; }

    public string Message { get; set; }

    public string Url { get; set; }

    public string Key { get; set; }

    /// <summary>
    /// Splits at '?' and walks the '&amp;'-separated pairs only when there are exactly two parts. A
    /// pair is used only if it splits into exactly two pieces and its name is key or message, and
    /// its value is URL-unescaped. Example: "X?key=12&amp;message=a%20b&amp;x=1" gives Url "X", Key
    /// "12" and Message "a b", and x is ignored. With a second '?' there are three parts, so the
    /// whole query is dropped although Url still loses it. Key and Message absent from the query
    /// keep their earlier values.
    /// </summary>
    public void Update(string url)
    {
        var ary = url.Split('?');
        Url = (ary[0]);
        if (ary.Length == 2)
        {
            var args = ary[1].Split('&');
            foreach (var arg in args)
            {
                var param = arg.Split('=');
                if (param.Length == 2)
                {
                    if (param[0] == "key")
                    {
                        Key = UnityEngine.WWW.UnEscapeURL(param[1]);
                    }
                    else if (param[0] == "message")
                    {
                        Message = UnityEngine.WWW.UnEscapeURL(param[1]);
                    }
                }
            }
        }
        // Runs after Key is set because the QuestListMenu case reads Key.
        SetupScreenState();
    }

    /// <summary>
    /// Starts from MyPageMenu so that non-application links end there. For application links it
    /// resets to None, which marks "not yet matched" for the fallback below.
    /// </summary>
    private void SetupScreenState()
    {
        ScreenState = SceneManager.eScreenState.MyPageMenu;
        if (!IsApplicationLayer())
        {
            return;
        }

        // GetLayerString only removes as many characters as the tag is long and does not compare
        // them. The IsApplicationLayer test above is what makes that cut correct.
        var layer = GetLayerString();
        ScreenState = SceneManager.eScreenState.None;

        // Layer names are matched exactly and case-sensitively. Several map to a state of a
        // different name, for example "Gacha" to GachaMenu2 and "AchievementMenu" to
        // OtherProfileEditGradeMenu, and "QuestRaidMainManu" is matched exactly as written.
        switch (layer)
        {
            case "QuestListMenu":
                {
                    int data;
                    // Any Key that int.TryParse accepts selects QuestListMenu; a null, empty or
                    // non-integer Key goes to QuestWorldMenu. Example: Key "105" gives
                    // QuestListMenu and Key "abc" gives QuestWorldMenu.
                    if (int.TryParse(Key, out data))
                    {
                        ScreenState = SceneManager.eScreenState.QuestListMenu;
                    }
                    else
                    {
                        ScreenState = SceneManager.eScreenState.QuestWorldMenu;
                    }
                }
                break;
            case "QuestWorldMenu":
                {
                    ScreenState = SceneManager.eScreenState.QuestWorldMenu;
                }
                break;
            case "GuildMenu":
                ScreenState = SceneManager.eScreenState.GuildMenu;
                break;
            case "GuildMenuChat":
                ScreenState = SceneManager.eScreenState.GuildMenuChat;
                break;
            case "GuildBattle":
                ScreenState = SceneManager.eScreenState.GuildBattleMenu;
                break;
            case "GuildMenuIndependent":
                ScreenState = SceneManager.eScreenState.GuildMenuIndependent;
                break;
            case "GuildMenuGuildInformationOffice":
                ScreenState = SceneManager.eScreenState.GuildMenuGuildInformationOffice;
                break;
            case "GuildMenuGuildRecommend":
                ScreenState = SceneManager.eScreenState.GuildMenuGuildRecommend;
                break;
            case "GuildMenuScoutWaitEntry":
                ScreenState = SceneManager.eScreenState.GuildMenuScoutWaitEntry;
                break;
            case "GuildMenuMembershipBid":
                ScreenState = SceneManager.eScreenState.GuildMenuMembershipBid;
                break;
            case "GuildMenuScoutGuildList":
                ScreenState = SceneManager.eScreenState.GuildMenuScoutGuildList;
                break;
            case "Garden":
                ScreenState = SceneManager.eScreenState.GardenMenu;
                break;
            case "BiginerMissionMenu":
				ScreenState = SceneManager.eScreenState.MyPageBiginerMissionMenu;
				break;
            case "Gacha":
                ScreenState = SceneManager.eScreenState.GachaMenu2;
				break;
            case "QuestAreaMenu":
                ScreenState = SceneManager.eScreenState.QuestAreaMenu;
                break;
            case "MyPageMenu":
                ScreenState = SceneManager.eScreenState.MyPageMenu;
                break;
            case "WebViewMenu":
                ScreenState = SceneManager.eScreenState.WebViewMenu;
                break;
            case "UserProfileMenu":
                ScreenState = SceneManager.eScreenState.UserProfileMenu;
                break;
            case "GuildMenuGuildProfile":
                ScreenState = SceneManager.eScreenState.GuildMenuGuildProfile;
                break;
            case "UnitPartyEditMenu":
                ScreenState = SceneManager.eScreenState.UnitPartyEditMenu;
                break;
            case "GuildMenuCorpsOrganization":
                ScreenState = SceneManager.eScreenState.GuildMenuCorpsOrganization;
                break;
            case "GuildMenuGuildBattleSchedule":
                ScreenState = SceneManager.eScreenState.GuildMenuGuildBattleSchedule;
                break;
            case "GuildMenuGuildBattleResultAggregate":
                ScreenState = SceneManager.eScreenState.GuildMenuGuildBattleResultAggregate;
                break;
            case "ShopMainMenu":
                ScreenState = SceneManager.eScreenState.ShopMainMenu;
                break;
            case "ShopCoinMenu":
                ScreenState = SceneManager.eScreenState.ShopCoinMenu;
                break;
            case "ShopItemMenu":
                ScreenState = SceneManager.eScreenState.ShopItemMenu;
                break;
            case "ShopMoonMenu":
                ScreenState = SceneManager.eScreenState.ShopMoonMenu;
                break;
            case "WebFullScreen":
                ScreenState = SceneManager.eScreenState.WebFullScreen;
                break;
            // This case leaves None, and the fallback below then finds the member name "None" and
            // parses it back. So a "None" layer ends as None rather than MyPageMenu.
            case "None":
                ScreenState = SceneManager.eScreenState.None;
                break;
            case "AppDriver":
                ScreenState = SceneManager.eScreenState.AppDriver;
                break;
            case "QuestMenu":
                ScreenState = SceneManager.eScreenState.QuestMenu;
                break;
            case "LobiApp":
                ScreenState = SceneManager.eScreenState.LobiApp;
                break;
            case "UnitTradeInMenu":
                ScreenState = SceneManager.eScreenState.UnitTradeInMenu;
                break;
            case "UnitPowerUpMenu":
                ScreenState = SceneManager.eScreenState.UnitPowerUpMenu;
                break;
            case "UnitGradeUpMenu":
                ScreenState = SceneManager.eScreenState.UnitGradeUpMenu;
                break;
            case "DepotMenu":
                ScreenState = SceneManager.eScreenState.DepotMenu;
                break;
            case "DepotAccessoryCreateMenu":
                ScreenState = SceneManager.eScreenState.DepotAccessoryCreateMenu;
                break;
            case "QuestRaidMainManu":
                ScreenState = SceneManager.eScreenState.QuestRaidMainMenu;
                break;
            case "AchievementMenu":
                ScreenState = SceneManager.eScreenState.OtherProfileEditGradeMenu;
                break;
            case "IssuanceCodeMenu":
                ScreenState = SceneManager.eScreenState.OtherIssuanceCodeMenu;
                break;
            case "WildHuntMap":
				ScreenState = SceneManager.eScreenState.QuestWildHuntMapMenu;
                break;
			case "WantedScreenMenu":
				ScreenState = SceneManager.eScreenState.MyPageWantedScreenMenu;
				break;
			case "OtherProfileMenu":
				ScreenState = SceneManager.eScreenState.OtherProfileMenu;
				break;
			case "TournamentMenu":
				ScreenState = SceneManager.eScreenState.GuildMenuTournamentTable;
				break;
			case "FoodMaxAlert":
				ScreenState = SceneManager.eScreenState.FoodMaxAlert;
				break;
			case "GuildBattleLessonAlert":
				ScreenState = SceneManager.eScreenState.GuildBattleLessonAlert;
				break;
			case "WebViewDialog":
				ScreenState = SceneManager.eScreenState.WebViewDialog;
				break;
			case "webViewShopDialog":
				ScreenState = SceneManager.eScreenState.webViewShopDialog;
				break;
			case "FrontLineStart":
				ScreenState = SceneManager.eScreenState.FrontLineTutorial;
				break;
			case "SingleBattle":
				ScreenState = SceneManager.eScreenState.SingleBattleMenu;
				break;
			case "QuestFrontLineAreaMenu":
				ScreenState = SceneManager.eScreenState.QuestFrontLineAreaMenu;
				break;
			case "FriendListMenu":
				ScreenState = SceneManager.eScreenState.FriendListMenu;
				break;
			case "FriendCoinGetDialog":
				ScreenState = SceneManager.eScreenState.FriendCoinGetDialog;
				break;

            // Unknown names leave None so that the fallback can still try them.
            default:
                break;
        }
		// 上記以外のスクリーンステート
		if(ScreenState == SceneManager.eScreenState.None)
		{
			// Defaults to MyPageMenu, then accepts the layer if it is exactly the name of an
			// eScreenState member. Example: "GachaMenu2" has no case above but matches a member,
			// so it resolves to GachaMenu2; "gachamenu2" does not match and stays MyPageMenu.
			ScreenState = SceneManager.eScreenState.MyPageMenu;
			// 配列文字列化
			string[] enumArray = Enum.GetNames(typeof(SceneManager.eScreenState));
			// List<string>.Contains compares ordinally and case-sensitively, so Enum.Parse below
			// only receives exact member names.
			List<string> enumNameList = new List<string>(enumArray);
			// 存在するか問い合わせ
			if(enumNameList.Contains(layer))
			{
				// キャスト形変換で遷移
				ScreenState = (SceneManager.eScreenState)Enum.Parse(typeof(SceneManager.eScreenState), layer);
			}

		}
    }

    public bool IsApplicationLayer()
    {
        // Each call re-evaluates the protocol of the current Url rather than using ScreenState.
        return ApplicationLayerManager.GetProtocol(Url) == ApplicationLayerManager.eProtocol.ApplicationLayer;
    }

    public bool IsUrlLayer()
    {
        return ApplicationLayerManager.GetProtocol(Url) == ApplicationLayerManager.eProtocol.HttpOrHttps;
    }

    public bool IsOtherLayer()
    {
        // True for any link GetProtocol classifies as neither an application layer nor http/https.
        return !IsApplicationLayer() && !IsUrlLayer();
    }

    public string GetLayerString()
    {
        // Within this class it is called only after IsApplicationLayer is true. Substring throws
        // when Url is shorter than the tag.
        return Url.Substring(ApplicationLayerManager.CONST_APPLICATION_LAYER_TAG.Length);
    }

    /// <summary>
    /// 戻り先の画面No
    /// </summary>
    public int GetBackScreen()
    {
        // A stored 0 means no return screen, so 2200 is returned in its place; any other stored
        // number is returned unchanged.
        return (m_OldScreenNo == 0) ? 2200 : m_OldScreenNo;
    }
}
