/*
 * Holds the player's saved progress and settings as a serializable class: currency, best score,
 * equipped gun, sound and coupon flags, six running statistics and the list of owned guns.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class basicInfo {

    int gold;
    int gem;
    int bestScore;
    int eqipGun;
    bool isSoundOn;
    bool isCouponUsed;

    double r_kill;
    double r_shot;
    double r_Accuracy;
    double r_Critical;
    double r_muderer;
    double r_head;

    List<int> myGunList = new List<int>();

	public bool IsCouponUsed
	{
		get; set;
	}
	public double R_kill
	{
		get; set;
	}
    public double R_head
    {
        get; set;
    }

	public double R_shot
	{
		get; set;
	}

	public double R_Accuracy
	{
		get; set;
	}
	
	public double R_Critical
	{
		get; set;
	}
	
	public double R_muderer
	{
		get; set;
	}
	
	public bool IsSoundOn
	{
		get; set;
	}
	
	public int Gold
	{
		get; set;
	}
	
	public int Gem
	{
		get; set;
	}
	public int BestScore
	{
		get; set;
	}
	
	public int EqipGun
	{
		get; set;
	}
	
	/// <summary>
	/// Hands out the list itself, so callers that add guns change this object's data; the setter
	/// replaces the list, even with null.
	/// </summary>
	public List<int> MyGunList
    {
        get
        {

            return myGunList;

        }
        set
        {
            myGunList = value;
        }
    }
    

    
    
}
