/*
 * Holds one background effect entry read from a dictionary: an effect name and an x, y position,
 * each set once in the constructor and read-only to other classes.
 */
using System.Collections.Generic;

public class MypageBackgroundEffectData {

    //======================================================================
    // Variable.

    public string	effect_name{ get; private set; }
    public float	pos_x{ get; private set; }
    public float	pos_y{ get; private set; }

    //======================================================================
    // Function.

    public MypageBackgroundEffectData( Dictionary<string,object> dic )
    {
        effect_name = DataGetter.GetDictData<string>( dic, "effect_name" );
        pos_x		= DataGetter.GetDictData<float>( dic, "pos_x" );
        pos_y		= DataGetter.GetDictData<float>( dic, "pos_y" );
    }
}
