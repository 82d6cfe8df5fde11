/*
 * Turns a unit's range value or a skill code into a hit shape, and tests whether a target falls
 * inside it on an integer grid. Each value is read digit by digit: the first digit picks the
 * shape, the second widens it sideways and the third sets its reach up or down. GetHitArea builds
 * a world-space box size and center from the unit's Range. CheckTargetArea rounds both positions
 * to grid cells with GetGridNumber, asks GetHitAreaPos for inclusive bounds and compares the
 * target cell against them in CheckOnHitArea. CheckHitLaneArea is a separate lane test for enemy
 * cancel skills.
 */
using UnityEngine;

public static class QuestHitAreaFactory {
        /// <summary>
        /// Box in world units: size and center offset of the area, plus pos, the world position it
        /// is placed at. pos comes from the target when one is given, otherwise from the unit.
        /// </summary>
        public struct HitAreaParam{
        public Vector3 size;
        
        public Vector3 center;

        public Vector3 pos;

        };
        /// <summary>
        /// Inclusive grid bounds of up to two boxes. The second box (the fields ending in 2) is
        /// checked only for codes 700 to 799, and fields left unset stay zero.
        /// </summary>
        public struct HitAreaPos{
        public float startX;
        public float startY;
        public float startX2;
        public float startY2;
        
        public float endX;
        public float endY;
        public float endX2;
        public float endY2;

        };

        /// <summary>
        /// Reads the digits of the unit's Range the same way GetHitAreaPos reads a code, then sizes
        /// a box from them. For Range 123: shape 1, width GetWidth(2) = 3, height GetHeight(3, 1) =
        /// 4 and center y = 4 / 2 - 0.5 = 1.5, so the box runs from 0.5 below the position to 3.5
        /// above it.
        /// </summary>
        public static  QuestHitAreaFactory.HitAreaParam GetHitArea(UnitBase unit,UnitBase target = null)
        {
            QuestHitAreaFactory.HitAreaParam param = new HitAreaParam();

            if(target == null)
                param.pos = unit.transform.position;
            else
                param.pos = target.transform.position;

            int part1Num, part2Num, part3Num;   //記号
            string strCode = unit.UnitData.Data.Range.ToString();
            // Missing digits count as 0, which GetWidth and GetHeight turn into their defaults.
            if (strCode.Length > 0)
            {
                part1Num = int.Parse(strCode.Substring(0, 1));  //判定形状  詳しくは定数へ
                if (strCode.Length > 1)
                {
                    part2Num = int.Parse(strCode.Substring(1, 1));  //横判定の広さ
                    if (strCode.Length > 2)
                    {
                        part3Num = int.Parse(strCode.Substring(2, 1));  //縦判定の広さ
                    }
                    else part3Num = 0;
                }
                else
                {
                    part2Num = 0;
                    part3Num = 0;
                }
            }
            else
            {
                part1Num = 0;
                part2Num = 0;
                part3Num = 0;
            }
            // Shapes 1 and 3 shift the center by half the height less half a cell, up for 1 and
            // down for 3, so the box begins at the unit's own cell. Shape 2 stays centered. Any
            // other first digit leaves size and center as zero vectors.
            switch (part1Num)
            {
                case 1:
                {//直進（十字）型範囲スキル 
                    param.size = new Vector3(GetWidth(part2Num), GetHeight(part3Num,part1Num), 1);
                    param.center = new Vector3(0, param.size.y / 2 - 0.5f, 0);
                }
                break;
                case 2:
                {
                    param.size = new Vector3(GetWidth(part2Num), GetHeight(part3Num, part1Num), 1);
                    param.center = new Vector3(0,  0, 0);
                }
                break;
                case 3:
                {
                    param.size = new Vector3(GetWidth(part2Num), GetHeight(part3Num, part1Num), 1);
                    param.center = new Vector3(0, (param.size.y / 2 - 0.5f) *-1, 0);
                }
                break;

                default:
                    break;

            }

        
            return param;
        }

        /// <summary>
        /// One cell by default, plus one cell per unit of the digit: 0 gives 1 and 2 gives 3.
        /// </summary>
        private static float GetWidth(int num)
        {
            float Width = 1;

            if (num != 0)
            {
                Width = 1 + num;	//横幅を1マス以上に設定
            }

            return Width;
        }


        /// <summary>
        /// A zero digit gives 11, the span from -0.5 to 10.5 that GetHitAreaPos gives shape 1 by
        /// default. Shape 2 extends both ways, so digit 3 gives 3 * 2 + 1 = 7. Other shapes extend
        /// one way, so digit 3 gives 4.
        /// </summary>
        private static float GetHeight(int num, int code)
        {
            float Height = 11;

            if (code == 2)
            {

                if (num != 0)
                {
                    Height = (num * 2) + 1;	//攻撃範囲の高さを1マス以上に設定
                }
            }
            else
            {
                if (num != 0)
                {
                    Height = (num + 1);	//攻撃範囲の高さを1マス以上に設定
                }
            }

            return Height;
        }


        /// <summary>
        /// Returns the owner's lane number when the target's active cancel skill both applies to
        /// dangan's unit type and has that lane selected, otherwise 0. The owner's x position picks
        /// the lane through QuestEnemyCancelSkill.GetRaneNumber.
        /// </summary>
        public static int CheckHitLaneArea(UnitBase dangan,UnitBase owner ,UnitEnemy  target)
        {
            int lane = QuestEnemyCancelSkill.GetRaneNumber(owner.transform.position.x);
            string[] str = target.ActiveEnemySkill.m_EnemySkill.enemy_cancel_elements.Split(',');
            bool isTarget = false;

            // An empty list, a single "0", or one or two empty entries means the skill applies to
            // every type. For example "," splits into two empty strings and lands here.
            if (str.Length == 0 || (str.Length == 1 && str[0] == "0") || (str.Length == 1 && str[0] == string.Empty) || 
                (str.Length == 1 && str[0] == null) || (str.Length == 2 && str[0] == null && str[1]== null) || (str.Length == 2 && str[0] == string.Empty&& str[1] == string.Empty))
            {
                isTarget = true;
            }
            else
            {
                // Otherwise each entry must parse as an integer, since int.Parse throws on
                // anything else. For "2,3", a dangan of type 3 matches on the second entry.
                for (int i = 0; i < str.Length; i++)
                {
                    if (dangan.UnitData.Type == int.Parse(str[i]))
                    {
                        isTarget = true;
                        break;
                    }
                }
            }

            if (isTarget == false)
            {
                return 0;
            }

            // The returned value equals lane, so a hit yields the lane number itself. With
            // selected lanes {1, 3} and an owner in lane 3, the result is 3.
            for (int i = 0; i < target.ActiveEnemySkill.m_enemy_cancel_select_lanes.Count; i++)
            {
                if(target.ActiveEnemySkill.m_enemy_cancel_select_lanes[i] == lane)
                {
                    return target.ActiveEnemySkill.m_enemy_cancel_select_lanes[i];
                }
            }


            return 0;
        }
        /// <summary>
        /// Rounds owner and target positions to grid cells, then tests the target cell against the
        /// area for code placed at the owner's cell.
        /// </summary>
        public static bool CheckTargetArea(int code, UnitBase owner,UnitBase target)
        {
            bool isTarget = false;

            //攻撃範囲の座標取得
            int[] ownerPos;
            ownerPos = QuestHitAreaFactory.GetGridNumber(owner.transform.position);

            //弾の座標取得
            int[] targetPos = QuestHitAreaFactory.GetGridNumber(target.transform.position);

            //ボッスだったら位置調整
            if (owner.MyStanding == UnitData.eKindStanding.BossEnemy)
            {
                // A boss enemy is measured 2.5 units below its transform before rounding, and this
                // cell replaces the one computed above.
                ownerPos = QuestHitAreaFactory.GetGridNumber(new Vector3(
                    owner.transform.position.x,
                    owner.transform.position.y - 2.5f,
                    owner.transform.position.z));
            }

            // A boss target gets the same 2.5-unit downward shift.
            if (target.MyStanding == UnitData.eKindStanding.BossEnemy)
            {
                targetPos = QuestHitAreaFactory.GetGridNumber(new Vector3(
                    target.transform.position.x,
                    target.transform.position.y - 2.5f,
                    target.transform.position.z));
            }


            //ヒット判定
            isTarget = QuestHitAreaFactory.CheckOnHitArea(code, ownerPos, targetPos);

            return isTarget;
        } 
        /// <summary>
        /// Returns true when the target cell lies inside the bounds from GetHitAreaPos, with every
        /// comparison inclusive.
        /// </summary>
        private static bool CheckOnHitArea(int code,int[] owner , int[] target 
            )
        {
            bool isTarget = false;
            QuestHitAreaFactory.HitAreaPos pos = QuestHitAreaFactory.GetHitAreaPos(code, owner, target);

            // Codes 905 and 906 pick even and odd columns. Because % keeps the sign, a negative odd
            // column gives -1, so 906 tests for a nonzero remainder. Codes 901 to 904 fall through to the fixed boxes
            // from GetSkillCode9Param; these are absolute cells, not relative to the owner.
            if (code >= 900)
            {
                // Code 901 hits everywhere and 907 hits only the owner's column. Other codes of
                // 900 or more use the first box from GetHitAreaPos.
                switch (code)
                {
                    case 901:
                        isTarget = true;
                        break;
                    case 905:
                        if(target[0] % 2 == 0)
                        {
                            isTarget = true;
                        }
                        break;
                    case 906:
                        if (target[0] % 2 != 0)
                        {
                            isTarget = true;
                        }
                        break;
                    case 907:
                        if (owner[0] == target[0])
                        {
                            isTarget = true;
                        }
                        break;
                    default:
                        if (pos.startX <= target[0] && pos.endX >= target[0] && pos.startY <= target[1] && pos.endY >= target[1])
                        {
                            isTarget = true;
                        }
                        break;
                }
                
            }
            else if(700 <= code && code < 800)
            {
                 // Codes 700 to 799 hit when the cell is in either box, giving a column band plus
                 // a row band.
                 if (pos.startX <= target[0] && pos.endX >= target[0] && pos.startY <= target[1] && pos.endY >= target[1])
                {
                    isTarget = true;
                }
                if (pos.startX2 <= target[0] && pos.endX2 >= target[0] && pos.startY2 <= target[1] && pos.endY2 >= target[1])
                {
                    isTarget = true;
                }
            }
            else
            {
                // Codes below 700 and from 800 to 899 use only the first box. For a first digit
                // without a case in GetHitAreaPos that box is all zero, so only cell (0, 0)
                // matches.
                if (pos.startX <= target[0] && pos.endX >= target[0] && pos.startY <= target[1] && pos.endY >= target[1])
                {
                    isTarget = true;
                }
            }

            return isTarget;
        }

        /// <summary>
        /// 範囲を取得
        /// </summary>
        /// <returns></returns>
        /// 
        public static QuestHitAreaFactory.HitAreaPos GetHitAreaPos(int code, int[] owner , int[] target)
        {
            // Bounds sit half a cell outside the cells they cover, so with integer target cells
            // the inclusive tests count whole cells.
            HitAreaPos pos = new HitAreaPos();
            int part1Num, part2Num, part3Num;   //記号
            string strCode = code.ToString();
            if (strCode.Length > 0)
            {
                part1Num = int.Parse(strCode.Substring(0, 1));  //判定形状  詳しくは定数へ
                if (strCode.Length > 1)
                {
                    part2Num = int.Parse(strCode.Substring(1, 1));  //横判定の広さ
                    if (strCode.Length > 2)
                    {
                        part3Num = int.Parse(strCode.Substring(2, 1));  //縦判定の広さ
                    }
                    else part3Num = 0;
                }
                else
                {
                    part2Num = 0;
                    part3Num = 0;
                }
            }
            else
            {
                part1Num = 0;
                part2Num = 0;
                part3Num = 0;
            }
            switch (part1Num)
            {
                case 1:
                    {//直進（十字）型スキル 

                        // part2Num / 2 is integer division, so digits 0 and 1 both give a
                        // half-width of 0.5 (the owner column only). Digit 2 gives 1.0, covering
                        // columns owner - 1 to owner + 1.
                        pos.startX = owner[0] - (0.5f * (1 + part2Num / 2));
                        pos.endX = owner[0] + (0.5f * (1 + part2Num / 2));

                        pos.startY = owner[1] - 0.5f;

                        // Shape 1 reaches upward from the owner's row: with owner y 2 and digit 3,
                        // the bounds 1.5 to 5.5 cover rows 2 to 5. A zero digit reaches 10 rows.
                        if (part3Num != 0)
                        {
                            pos.endY = owner[1] + part3Num + (0.5f);
                        }
                        else
                        {
                            pos.endY = owner[1] + 10 + (0.5f);
                        }
                    }
                    break;
                case 2:
                {//直進（十字）型スキル 


                    pos.startX = owner[0] - (0.5f * (1 + part2Num / 2));
                    pos.endX = owner[0] + (0.5f * (1 + part2Num / 2));

                    // Shape 2 reaches part3Num rows both up and down, or 10 each way when the
                    // digit is 0.
                    if (part3Num != 0)
                    {
                        // Subtracting 0.5 here, mirroring the other side, puts the lower bound
                        // part3Num cells below the owner, so the box is symmetric.
                        pos.startY = owner[1] - part3Num- (0.5f);
                    }
                    else
                    {
                        pos.startY = owner[1] - 10 - (0.5f);
                    }

                    if (part3Num != 0)
                    {
                        pos.endY = owner[1] + part3Num + (0.5f);
                    }
                    else
                    {
                        pos.endY = owner[1] + 10 + (0.5f);
                    }
                }
                break;
                case 3:
                {//下方向直線型スキル

                    pos.startX = owner[0] - (0.5f * (1 + part2Num/2));
                    pos.endX = owner[0] + (0.5f * (1 + part2Num / 2));

                    // Shape 3 mirrors shape 1 downward: rows owner - part3Num to owner, or 10 rows
                    // down when the digit is 0.
                    if(part3Num != 0)
                    {
                        pos.startY = owner[1] - part3Num -(0.5f);
                    }
                    else
                    {
                        pos.startY = owner[1] - 10 - (0.5f);
                    }
                    pos.endY = owner[1] + (0.5f);
                }
                break;
                case 4:
                {//直線型スキル

                    pos.startX = owner[0] - (0.5f * (1 + part2Num/2));
                    pos.endX = owner[0] + (0.5f * (1 + part2Num / 2));

                    // Digit 3 gives bounds owner ± 3.5, rows owner - 3 to owner + 3. A zero digit
                    // uses ±5, whose inclusive bounds take the 11 rows owner - 5 to owner + 5.
                    if (part3Num != 0)
                    {
                        pos.startY = owner[1] - (0.5f * ( 1 + part3Num * 2));
                        pos.endY = owner[1] + (0.5f * ( 1 + part3Num * 2));
                    }
                    else if(part3Num == 0)
                    {
                        //全体
                        pos.startY = owner[1] - 5;
                        pos.endY = owner[1] + 5;

                    }
                }
                break;
            

                case 7:
                {//格子攻撃
                    // Shape 7 builds a cross. The first box is the owner's column band over every
                    // row. The second spans every column over rows owner - part3Num to owner +
                    // part3Num, and CheckOnHitArea hits on either.
                    pos.startX = owner[0] - (0.5f * (1 + part2Num / 2));
                    pos.endX = owner[0] + (0.5f * (1 + part2Num / 2));

                    pos.startY = -9999;
                    pos.endY = 9999;

                    //レーン
                    pos.startX2 = -9999;
                    pos.endX2 = 9999;

                    //自分のレーン
                    pos.startY2 = owner[1] - part3Num - (0.5f);
                    pos.endY2 = owner[1] + part3Num + (0.5f);


                }
                break;

                case 9:
                {//Wave
                    // Shape 9 ignores owner and target and takes fixed cell bounds for the full
                    // code.
                    pos = GetSkillCode9Param(code);
                }
                break;
                  
                default:
                    break;
            }
            return pos;
        }


        /// <summary>
        /// 移動しない弾の当たり判定を特定化
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private static QuestHitAreaFactory.HitAreaPos GetSkillCode9Param(int code)
        {
            HitAreaPos pos = new HitAreaPos();
            switch (code)
            {
                #region レーンS付近

                case 901:
                    pos.startX = -2;
                    pos.endX = 2;
                    pos.startY = -10;
                    pos.endY = 6;
                    break;
                case 902:
                    pos.startX = -2;
                    pos.endX = 2;
                    pos.startY = -2;
                    pos.endY = 6;
                    break;
                case 903:
                    pos.startX = -2;
                    pos.endX = 2;
                    pos.startY = -10;
                    pos.endY = -2;
                    break;
                case 904:
                    pos.startX = -2;
                    pos.endX = 2;
                    pos.startY = -10;
                    pos.endY = -6;
                    break;
                #endregion

                // Any other code gets a box holding only cell (0, 0). Codes 905 to 907 land here,
                // but CheckOnHitArea decides them without this box.
                default:
                    pos.startX = 0;
                    pos.endX = 0;
                    pos.startY = 0;
                    pos.endY = 0;
                    break;
            
            }

            return pos;
        }


        #region マス座標求め
        /// <summary>
        /// Rounds x and y to the nearest whole cell, halves away from zero. It splits the formatted
        /// text at the decimal point and checks the first fractional digit. Examples: 2.46 gives 2,
        /// 2.5 gives 3, and -2.7 parses "-2" with digit 7, then steps down to -3.
        /// </summary>
        public static int[] GetGridNumber(Vector3 pos)
        {
            int[] target = new int[2];
            // The format keeps up to seven fractional digits and drops trailing zeros, so a whole
            // number has no decimal part and its digit defaults to "0".
            string s1 = pos.x.ToString("0.#######");
            string s2 = pos.y.ToString("0.#######");
            string[] ss1 = s1.Split('.');
            string[] ss2 = s2.Split('.');
            string k1, k2;
            if (ss1.Length > 1)
            {
                 k1= ss1[1].Substring(0, 1);
            }
            else
            {
                k1 = "0";
            }

            if (ss2.Length > 1)
            {
                 k2 = ss2[1].Substring(0, 1);
            }
            else
            {
                k2 = "0";
            }
        

            int sss1 = int.Parse(k1);
            int sss2 = int.Parse(k2);

            target[0] = int.Parse(ss1[0]);
            target[1] = int.Parse(ss2[0]);

            // Values strictly between -0.5 and 0.5 are forced to 0. An x of -0.5 or lower steps
            // down instead of up, so -0.5 gives -1.
            if (pos.x < 0.5 && pos.x > -0.5)
            {
                target[0] = 0;
            }
            else if (pos.x > -0.5)
            {
                if (sss1 >= 5)
                {
                    target[0]++;
                }
            }
            else
            {
                if (sss1 >= 5)
                {
                    target[0]--;
                }
            }
            // y needs no zero case, since "-0" already parses to 0: -0.3 stays 0, -0.5 goes to -1
            // and 0.5 to 1.
            if (pos.y > -0.5)
            {
                if (sss2 >= 5)
                {
                    target[1]++;
                }
            }
            else
            {
                if (sss2 >= 5)
                {
                    target[1]--;
                }
            }

            return target;
        }
        #endregion
}
