/*
 * Fills one party cell. Init unpacks a Hashtable holding the party and its tap handlers, passes
 * them to the assigned UnitPartyInitializer, and then tags that initializer with the party's
 * index.
 */
using System.Collections;

public class PartyCenterItem : ICenterItem
{
    private UserParty m_param;

    public UserParty param
    {
        get
        {
            return m_param;
        }
        set
        {
            m_param = value;
        }
    }

    public UnitPartyInitializer m_initialzer;

    public UnitPartyInitializer Initializer
    {
        get
        {
            return m_initialzer;
        }
        set
        {
            m_initialzer = value;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="index">CenterRootが渡す何番目に画面外に出たか</param>
    /// <param name="obj">挿入するときに渡したパラメータ</param>
    protected override IEnumerator Init(int index, object param)
    {
        System.Collections.Hashtable ht = param as System.Collections.Hashtable;
        this.param = ht["party"] as UserParty;
        var wallTap = ht["wall"] as System.Action<UserParty>;
        var bulletTap = ht["bullet"] as System.Action<UserParty>;
        var detailTap = ht["detail"] as System.Action<object>;
        var callback = ht["callback"] as System.Action<bool>;
        object isWallEnable = ht["wallEnable"];

        // The callback and wall flag are applied only when the initializer is a
        // UnitPartyPrepareInit and the entry is present; a "wallEnable" value that is not a bool
        // throws on the cast.
        UnitPartyPrepareInit init = m_initialzer as UnitPartyPrepareInit;
        if( callback != null && init != null )
        {
            init.SetCallback( callback);
        }
        if( isWallEnable != null && init != null )
        {
            init.SetWallEnable( (bool)isWallEnable );
        }

        m_initialzer.Init(wallTap, bulletTap, detailTap, this.param);
        // A missing or non-UserParty "party" entry leaves param null, and this line throws.
        m_initialzer.index = this.param.index;
        yield return null;
    }
}
