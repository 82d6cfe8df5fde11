/*
 * Loads front line tutorial step rows from master JSON and parses each row's comma-separated text
 * columns into Unity vectors and integer lists. The constructor first copies the raw columns and
 * turns the text "0" into empty strings in three of them. It then builds the angle list, the
 * navigation point list and the tap start and end points. GetTutorialClassDataList later gathers
 * every loaded step of one tutorial class, ordered by id.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class MasterFrontLineTutorial : MasterBase<MasterFrontLineTutorial, MasterFrontLineTutorial.MasterFrontLineTutorialData>
{   
    /// <summary>
    /// One tutorial step. The properties have private setters, so the raw columns and the parsed
    /// vectors and lists are fixed once the constructor finishes.
    /// </summary>
    public class MasterFrontLineTutorialData
    {
        public long mst_fl_tutorial_id { get; private set; }
        public long fl_tutorial_class { get; private set; }
        public int player_cd { get; private set; }
        public int message_type { get; private set; }
        public int message_unit_id { get; private set; }
        public int message_unit_point_x { get; private set; }
        public int message_unit_point_y { get; private set; }
        public string message_text { get; private set; }
        public int message_font_size { get; private set; }
        public int message_point { get; private set; }
        public int message_disp_count { get; private set; }
        public string desc_img { get; private set; }
        public int desc_img_point { get; private set; }
        public int desc_img_disp_count { get; private set; }
        public string tap_point_x { get; private set; }
        public string tap_point_y { get; private set; }
        public int tap_angle { get; private set; }
        public int tap_cd { get; private set; }
        public string navi_point_x { get; private set; }
        public string navi_point_y { get; private set; }
        public string navi_angle { get; private set; }
        public string effect_asset_name { get; private set; }
        public int effect_start_time { get; private set; }
        public int effect_finish_time { get; private set; }
        public int auto_action_id { get; private set; }
        public int next_tutorial_cd { get; private set; }
        public long next_mst_fl_tutorial_id { get; private set; }

        /// <summary>
        /// These members are computed from the raw text columns at the end of the constructor
        /// rather than read from JSON.
        /// </summary>
        public Vector2 tap_start_point { get; private set; }
        public Vector2 tap_end_point { get; private set; }
        public List<Vector2> navi_point_list { get; private set; }
        public List<int> navi_angle_list { get; private set; }
        
        public MasterFrontLineTutorialData(Dictionary<string, object> dic)
        {
            mst_fl_tutorial_id = DataGetter.GetDictData<long>(dic, "mst_fl_tutorial_id");
            fl_tutorial_class = DataGetter.GetDictData<long>(dic, "fl_tutorial_class");
            player_cd = DataGetter.GetDictData<int>(dic, "player_cd");
            message_type = DataGetter.GetDictData<int>(dic, "message_type");
            message_unit_id = DataGetter.GetDictData<int>(dic, "message_unit_id");
            message_unit_point_x = DataGetter.GetDictData<int>(dic, "message_unit_point_x");
            message_unit_point_y = DataGetter.GetDictData<int>(dic, "message_unit_point_y");
            message_text = DataGetter.GetDictData<string>(dic, "message_text");
            // A value of exactly "0" means no text, so it is stored as an empty string. The same
            // rule applies to desc_img and effect_asset_name below.
            message_text = (message_text == "0") ? string.Empty : message_text;
            message_font_size = DataGetter.GetDictData<int>(dic, "message_font_size");
            message_point = DataGetter.GetDictData<int>(dic, "message_point");
            message_disp_count = DataGetter.GetDictData<int>(dic, "message_disp_count");
            desc_img = DataGetter.GetDictData<string>(dic, "desc_img");
            desc_img = (desc_img == "0") ? string.Empty : desc_img;
            desc_img_point = DataGetter.GetDictData<int>(dic, "desc_img_point");
            desc_img_disp_count = DataGetter.GetDictData<int>(dic, "desc_img_disp_count");
            // Tap and navigation coordinates are kept as raw comma-separated text and parsed
            // further down into tap_start_point, tap_end_point and navi_point_list.
            tap_point_x = DataGetter.GetDictData<string>(dic, "tap_point_x");
            tap_point_y = DataGetter.GetDictData<string>(dic, "tap_point_y");
            tap_angle = DataGetter.GetDictData<int>(dic, "tap_angle");
            tap_cd = DataGetter.GetDictData<int>(dic, "tap_cd");
            navi_point_x = DataGetter.GetDictData<string>(dic, "navi_point_x");
            navi_point_y = DataGetter.GetDictData<string>(dic, "navi_point_y");
            navi_angle = DataGetter.GetDictData<string>(dic, "navi_angle");
            effect_asset_name = DataGetter.GetDictData<string>(dic, "effect_asset_name");
            effect_asset_name = (effect_asset_name == "0") ? string.Empty : effect_asset_name;
            effect_start_time = DataGetter.GetDictData<int>(dic, "effect_start_time");
            effect_finish_time = DataGetter.GetDictData<int>(dic, "effect_finish_time");
            auto_action_id = DataGetter.GetDictData<int>(dic, "auto_action_id");
            next_tutorial_cd = DataGetter.GetDictData<int>(dic, "next_tutorial_cd");
            // The next_ fields are stored as read, and nothing in this constructor follows them to
            // another row.
            next_mst_fl_tutorial_id = DataGetter.GetDictData<long>(dic, "next_mst_fl_tutorial_id");

            // 移動先リストに angle情報が入っていない場合は 0 を入れておく
            navi_angle_list = new List<int>();
            // Split always yields at least one piece, so the list gets one entry per piece:
            // "90,,45" gives 90, 0, 45, and "0" gives a single 0.
            var sp = navi_angle.Split(',');
            int tmp;
            for (int i = 0; i < sp.Length; ++i)
            {
                if (int.TryParse(sp[i], out tmp))
                {
                    navi_angle_list.Add(tmp);
                }
                else
                {
                    navi_angle_list.Add(0);
                }
            }
            
            // tap 移動矢印の座標にそれぞれ X Y 座標が設定されている場合 リストに格納する
            // ただし片方しか入力されていない場合は 0 を代入する
            navi_point_list = new List<Vector2>();
            // The list stays empty only when both columns are exactly "0". If just one of them is
            // "0", it still parses as a single 0 coordinate.
            if (navi_point_x == "0" && navi_point_y == "0")
            { /* リストには追加しない */ }
            else
            {
                int tmpX;
                int tmpY;
                List<int> x_points = new List<int>();
                List<int> y_points = new List<int>();
                // Each piece that fails int.TryParse, such as an empty piece or a decimal, is
                // stored as 0, which keeps positions aligned with the other axis.
                sp = navi_point_x.Split(',');
                for (int i = 0; i < sp.Length; ++i)
                {
                    if (int.TryParse(sp[i], out tmpX))
                    {
                        x_points.Add(tmpX);
                    }
                    else
                    {
                        x_points.Add(0);
                    }
                }
                // sp is reused for the y column, since the x pieces are already copied into
                // x_points.
                sp = navi_point_y.Split(',');
                for (int i = 0; i < sp.Length; ++i)
                {
                    if (int.TryParse(sp[i], out tmpY))
                    {
                        y_points.Add(tmpY);
                    }
                    else
                    {
                        y_points.Add(0);
                    }
                }

                // The shorter axis is padded with 0: x "10,20,30" and y "5,6" give (10,5), (20,6),
                // (30,0).
                int max_size = (x_points.Count > y_points.Count) ? x_points.Count : y_points.Count;
                for (int i = 0; i < max_size; ++i)
                {
                    int x, y;
                    if (x_points.Count > i)
                    {
                        x = x_points[i];
                    }
                    else
                    {
                        x = 0;
                    }

                    if (y_points.Count > i)
                    {
                        y = y_points[i];
                    }
                    else
                    {
                        y = 0;
                    }

                    var point = new Vector2(x, y);
                    navi_point_list.Add(point);
                }
            }

            // Tap 座標開始 終了座標が入力されていない場合は 0,0 に設定
            if (tap_point_x == "0" && tap_point_y == "0")
            {
                tap_start_point = Vector2.zero;
                tap_end_point = Vector2.zero;
            }
            else
            {
                // All four coordinates start at 0, so any axis skipped below contributes 0.
                int x1 = 0;
                int x2 = 0;
                int y1 = 0;
                int y2 = 0;
                int tmp_x1_x2;
                int tmp_y1_y2;

                // Each axis must hold "start,end". With fewer than two pieces, both values on that
                // axis stay 0, and pieces after the second are ignored.
                sp = tap_point_x.Split(',');
                if (sp.Length <= 1)
                {
                    x2 = 0;
                }
                else
                {
                    // A piece that fails int.TryParse leaves 0 for that coordinate, so "abc,200"
                    // gives start 0 and end 200.
                    if (int.TryParse(sp[0], out tmp_x1_x2))
                    {
                        x1 = tmp_x1_x2;
                    }
                    else
                    {
                        x1 = 0;
                    }

                    if (int.TryParse(sp[1], out tmp_x1_x2))
                    {
                        x2 = tmp_x1_x2;
                    }
                    else
                    {
                        x2 = 0;
                    }
                }

                sp = tap_point_y.Split(',');
                if (sp.Length <= 1)
                {
                    y2 = 0;
                }
                else
                {
                    if (int.TryParse(sp[0], out tmp_y1_y2))
                    {
                        y1 = tmp_y1_y2;
                    }
                    else
                    {
                        y1 = 0;
                    }

                    if (int.TryParse(sp[1], out tmp_y1_y2))
                    {
                        y2 = tmp_y1_y2;
                    }
                    else
                    {
                        y2 = 0;
                    }
                }

                // Example: tap_point_x "100,200" and tap_point_y "50" give start (100,0) and end
                // (200,0), because the y column has only one piece.
                tap_start_point = new Vector2(x1, y1);
                tap_end_point = new Vector2(x2, y2);
            }
        }
    }
        
    // チュートリアルクラス 毎に codeList を取得
    public static List<MasterFrontLineTutorialData> GetTutorialClassDataList(long tutorial_class)
    {
        // Copies every loaded row from ToArray into a new list, so filtering and sorting work on
        // new lists.
        var list = new List<MasterFrontLineTutorialData>(ToArray());
        var classList = list.FindAll(x => x.fl_tutorial_class == tutorial_class);

        // Returns null rather than an empty list when no row has this class, so callers must check
        // for null.
        if (classList.Count <= 0)
        {
            return null;
        }

        // Orders steps by ascending mst_fl_tutorial_id, so ids 305, 301 and 303 come back as 301,
        // 303, 305.
        classList.Sort((a, b) => (int)(a.mst_fl_tutorial_id - b.mst_fl_tutorial_id));

        return classList;
    }
    
    /// <summary>
    /// makeFullPath puts the master data path in front of the file name, as in the other master
    /// tables.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        return OokamiPathMaker.GetMasterDataPath() + fileName;
    }
    
    /// <summary>
    /// Each array element becomes one step stored under its mst_fl_tutorial_id as text. Steps of
    /// every class go into the same m_Dic, and GetTutorialClassDataList picks out one class.
    /// </summary>
    protected override bool onParse(string json)
    {
        var list = Json.Deserialize(json) as List<object>;

        for(int i = 0; i < list.Count; ++i)
        {
            var dic = list[i] as Dictionary<string, object>;
            var data = new MasterFrontLineTutorialData(dic);
            m_Dic.Add(data.mst_fl_tutorial_id.ToString(), data);
        }
        return true;
    }
}
