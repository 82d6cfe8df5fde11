/*
 * Static helpers for targeting and movement on the XY plane, with z ignored throughout. The two
 * finders scan a list once and keep the closest qualifying object by straight-line distance; they
 * differ in their filters and in what they return when nothing qualifies. FindWeakenedUnit ranks
 * units by their remaining-to-maximum HP ratio. WalkToNearEnemy turns a pair of positions into one
 * step vector of a given length.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UtilCalc
{
	// 一番近い対象を取得する
	public static GameObject FindNearEnemy( GameObject player, List<GameObject> enemys, bool area_flag=true )
	{
		// Starts as the player, so an empty list or a list with no active enemy returns the player
		// itself.
		GameObject nearEnemy  = player;
		bool       first_flag = true;
		
		for(int enemyCnt = 0; enemyCnt < enemys.Count; enemyCnt++)
		{
			GameObject enemyObj = enemys[enemyCnt];
			if(enemyObj.activeInHierarchy)
			{
				// The first active enemy becomes the nearest without any comparison.
				if( first_flag)
				{
					first_flag = false;
					nearEnemy = enemyObj;
					// Calculate distance
					float disX = player.transform.position.x - enemyObj.transform.position.x;
					float disY = player.transform.position.y - enemyObj.transform.position.y;
					// Fix Absolute value
					if( disX < 0 ) disX *= -1;
					if( disY < 0 ) disY *= -1;
					
					// Calculate distance
					float nearPow   = (disX*disX) + (disY*disY);
					double nearDiff = Math.Sqrt(nearPow);
						
				}
				else 
				{
					// Calculate distance
					float disX = player.transform.position.x - enemyObj.transform.position.x;
					float disY = player.transform.position.y - enemyObj.transform.position.y;
					
					float dis_nx = player.transform.position.x - nearEnemy.transform.position.x;
					float dis_ny = player.transform.position.y - nearEnemy.transform.position.y;
					
					// Fix Absolute value
					if( disX < 0 ) disX *= -1;
					if( disY < 0 ) disY *= -1;
					
					if( dis_nx < 0 ) dis_nx *= -1;
					if( dis_ny < 0 ) dis_ny *= -1;
					
					// Calculate distance
					float nowPow    = (disX*disX) + (disY*disY);
					float nextPow   = (dis_nx*dis_nx) + (dis_ny*dis_ny);
					
					double nowDiff  = Math.Sqrt(nowPow);
					double nextDiff = Math.Sqrt(nextPow);
					
					// The stored nearest's distance is recomputed on each pass, and because the
					// comparison is strict a tie keeps the earlier enemy, e.g. player (0,0),
					// stored (3,4) at 5 and candidate (0,5) also at 5 gives no update.
					if(nextDiff > nowDiff )
					{
						// true : Update
						nearEnemy = enemyObj;
					}
				}
			}
		}
		
		return nearEnemy;
	}
	
	public static UnitBase FindNearEnemyClassAtk( UnitBase player, List<UnitBase> enemys, bool area_flag=true )
	{
		UnitBase nearEnemy = player;
		bool first_flag = true;
		
		for(int enemyCnt = 0; enemyCnt < enemys.Count; enemyCnt++)
		{
			UnitBase enemyObj = enemys[enemyCnt];
			// Null entries are skipped and the scan continues.
			if( enemyObj != null )
			{
				// Enemy-standing units whose child object is inactive and whose move type is one
				// of these two are never chosen.
				if(enemyObj.MyStanding == UnitData.eKindStanding.Enemy && enemyObj.ChildObj.activeSelf == false &&
					(enemyObj.UnitData.MoveType == 15 || enemyObj.UnitData.MoveType == 16)){
					continue;
				}
				
				// Units that are down or playing the down animation are skipped.
				if(enemyObj.gameObject.activeInHierarchy && !enemyObj.CheckDownOrDownAnim(false))
				{
					if( first_flag )
					{
						first_flag = false;
						nearEnemy = enemyObj;
						// Calculate distance
						float disX = player.transform.position.x - enemyObj.transform.position.x;
						float disY = player.transform.position.y - enemyObj.transform.position.y;
						// Fix Absolute value
						if( disX < 0 ) disX *= -1;
						if( disY < 0 ) disY *= -1;
						
						// Calculate distance
						float nearPow   = (disX*disX) + (disY*disY);
						double nearDiff = Math.Sqrt(nearPow);
							
					} 
					else 
					{
						// Calculate distance
						float disX = player.transform.position.x - enemyObj.transform.position.x;
						float disY = player.transform.position.y - enemyObj.transform.position.y;
						
						float dis_nx = player.transform.position.x - nearEnemy.transform.position.x;
						float dis_ny = player.transform.position.y - nearEnemy.transform.position.y;
						
						// Fix Absolute value
						if( disX < 0 ) disX *= -1;
						if( disY < 0 ) disY *= -1;
						
						if( dis_nx < 0 ) dis_nx *= -1;
						if( dis_ny < 0 ) dis_ny *= -1;
						
						// Calculate distance
						float nowPow    = (disX*disX) + (disY*disY);
						float nextPow   = (dis_nx*dis_nx) + (dis_ny*dis_ny);
						
						double nowDiff  = Math.Sqrt(nowPow);
						double nextDiff = Math.Sqrt(nextPow);
						
						if(nextDiff > nowDiff )
						{
							// true : Update
							nearEnemy = enemyObj;
						}
					}
				}
			}
		}
		
		// Unlike FindNearEnemy, this returns null rather than the player when no unit qualifies.
		if(first_flag)
		{
			return null;
		}
		
		return nearEnemy;
	}
	
	//　一番ヤバいやつ取得
	public static UnitBase FindWeakenedUnit( List<UnitBase> targets )
	{
		if( targets.Count > 0 )
		{
			// Seeds with the first element even if its HpRest is zero or less; later units with
			// HpRest <= 0 are skipped, so such a seed stays only when no other unit has a strictly
			// higher ratio.
			UnitBase result = targets[ 0 ];
			float fDiff = ( targets[ 0 ].HpRest / targets[ 0 ].GetHp() );
			foreach( UnitBase target in targets )
			{
				if( target.HpRest <= 0 ) continue;
				float fCurDiff = ( target.HpRest / target.GetHp() );
				// Keeps the highest HpRest/GetHp ratio, e.g. 100/100 beats 50/100, and an equal
				// ratio keeps the earlier unit.
				if( fCurDiff > fDiff )
				{
					result = target;
					fDiff = fCurDiff;
				}
			}
			
			return result;
		}
		
		return null;
	}
	
	public static Vector3 WalkToNearEnemy( Vector3 myself, Vector3 target, float walk_speed )
	{
		float disX = myself.x - target.x;
		float disY = myself.y - target.y;
		
		// "+"の値一化
		if(disX < 0) disX *= -1;
		if(disY < 0) disY *= -1;
		
		// With absolute offsets the angle lies between 0 and 90 degrees, so cos and sin give
		// positive parts of a vector of length walk_speed; the branches below restore the signs.
		double rad = Math.Atan2( disY, disX );
		
		//"+"の値を取得
		float x = (float)(Math.Cos(rad) * walk_speed);
		float y = (float)(Math.Sin(rad) * walk_speed);
		
		// E.g. myself (0,0), target (3,4), speed 5 gives x 3 and y 4; the target is upper-right,
		// so the signs stay and the result is (3,4,0).
		if(target.x < myself.x && target.y > myself.y)
		{
			// 目標が左上にいる場合
			x *= -1;
		}
		else if(target.x > myself.x && target.y > myself.y)
		{
			// 目標が右上にいる場合
		}
		else if(target.x > myself.x && target.y < myself.y)
		{
			// 目標が右下にいる場合
			y *= -1;
		}
		else if(target.x < myself.x && target.y < myself.y)
		{
			// 目標が左下にいる場合
			x *= -1;
			y *= -1;
		}
		else if(target.x == myself.x && target.y > myself.y)
		{
			// 目標が真上にいる場合
			x = 0f;
		}
		else if(target.x == myself.x && target.y < myself.y)
		{
			// 目標が真下にいる場合
			x = 0f;
			y *= -1;
		}
		else if(target.y == myself.y && target.x < myself.x)
		{
			// 目標が真左にいる場合
			y = 0f;
			x *= -1;
		}
		else if(target.y == myself.y && target.x > myself.x)
		{
			// 目標が真右にいる場合
			y = 0f;
		}
		
		// Any axis within 0.04 is zeroed. A target at the same position matches no branch above
		// and so still yields (0,0,0), and zeroing one axis makes the step shorter than
		// walk_speed.
		if(disX <= 0.04)
			x = 0f;
		
		if(disY <= 0.04)
			y = 0f;
		
		return new Vector3(x, y, 0);
	}
	
}
