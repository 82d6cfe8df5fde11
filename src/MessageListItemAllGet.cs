/*
 * A bulk-receive row for a message list: Init only activates it, a click plays a sound and passes
 * the row to tapFunc, and SetButtonLabel sets the message or the gift wording according to the
 * list kind.
 */
using UnityEngine;

//一括受領
public class MessageListItemAllGet : BaseGridItem
{
    [SerializeField]
    public UILabel m_lblAllGet;

    //初期化処理
    public override void Init(int index, object param, bool reinit = false)
    {
        gameObject.SetActive(true);
    }

    public override void InitDefault()
    {
    }

    public override void OnLongTapItem()
    {
    }

    public override void OnTapItem()
    {
    }

    public override object GetParameter()
    {
        return null;
    }

    //ボタン押下処理
    public void OnClickButton()
    {
        OokamiSoundManager.PlaySeOk();
        if (null != tapFunc)
        {
            tapFunc(this);
        }
    }

    public void SetButtonLabel(NetworkAPI_MessageList.eMessageListCd cd)
    {
        var str = "一括";
        // Every list kind other than Message gets the gift wording.
        if( cd == NetworkAPI_MessageList.eMessageListCd.Message)
        {
            str = TextGetter.Get("Message_AllGetMessage");
        }
        else
        {
            str = TextGetter.Get("Message_AllGetGift");
        }
        m_lblAllGet.text = str;
    }
}
