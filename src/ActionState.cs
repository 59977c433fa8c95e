/*
 * Translates between client care actions, two-character selector names, numeric item ids and the
 * server's action codes, using static tables and if-chains with no per-instance state. The string
 * and integer tables order the soil additives differently: "02" gives IRON, while id 2 gives
 * REDCLAY.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ActionState
{
	 public delegate void ActionStateDelegate(GameObject go,State state);
	 private static Dictionary<string,State> Actions = new Dictionary<string, State>(){
		{"00",State.SEED},
		{"01",State.WATER},
		{"03",State.REDCLAY},
		{"04",State.MINERAL},
		{"02",State.IRON},
		{"05",State.HARVEST},
		{"06",State.WATCH},
		{"07",State.HAMMER}
	};
	 private static Dictionary<int,State> ActionsInt = new Dictionary<int, State>(){
		{0,State.SEED},
		{1,State.WATER},
		{2,State.REDCLAY},
		{3,State.MINERAL},
		{4,State.IRON},
		{5,State.HARVEST},
		{6,State.WATCH},
		{7,State.HAMMER}
	};
	/// <summary>
	/// Numeric values follow declaration order: SEED 0, WATER 1, IRON 2, REDCLAY 3, MINERAL 4,
	/// HARVEST 5, WATCH 6, HAMMER 7, COMPOST 8.
	/// </summary>
	public enum State : byte {SEED=0,WATER,IRON,REDCLAY,MINERAL,HARVEST,WATCH,HAMMER,COMPOST,NONE = 255};
	public enum ServerActionState:byte {WATER=0,COMPOST,WATCH,INIT,NONE = 255};

    /// <summary>
    /// SEED pairs with INIT and all three soil additives pair with COMPOST; HARVEST, HAMMER,
    /// COMPOST and NONE never match any server code.
    /// </summary>
    public static bool EqualState(State clineState, ServerActionState serverState)
    {
        if (clineState == State.SEED && serverState == ServerActionState.INIT)
        {
            return true;
        }
        else if (clineState == State.WATER && serverState == ServerActionState.WATER)
        {
            return true;
        }
        else if(clineState == State.WATCH && serverState == ServerActionState.WATCH)
        {
            return true;
        }
        else if(clineState == State.REDCLAY || clineState== State.MINERAL || clineState == State.IRON)
        {
            if (serverState == ServerActionState.COMPOST)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the three soil additives collapse to COMPOST; SEED returns NONE just like HARVEST,
    /// HAMMER and COMPOST.
    /// </summary>
    public static ServerActionState ActionStateToServerState(ActionState.State clineState)
    {
        if (clineState == State.SEED)
        {
            return ActionState.ServerActionState.NONE;
        }
        else if (clineState == State.WATER)
        {
            return ActionState.ServerActionState.WATER;
        }
        else if (clineState == State.WATCH)
        {
            return ActionState.ServerActionState.WATCH;
        }
        else if (clineState == State.REDCLAY || clineState == State.MINERAL || clineState == State.IRON)
        {
            return ActionState.ServerActionState.COMPOST;
        }
        return ActionState.ServerActionState.NONE;
    }
	
	/// <summary>
	/// Indexes the table directly, so a name outside "00" to "07" throws KeyNotFoundException.
	/// </summary>
	public static State SeleteNameToActionState(string name)
	{
		return Actions[name];
	}
	
	/// <summary>
	/// Linear scan of the string table; states with no entry, such as COMPOST or NONE, return an
	/// empty string.
	/// </summary>
	public static string ActionStateToSeleteName(State state)
	{
		string name = string.Empty;
		foreach(KeyValuePair<string,State> kv in Actions)
		{
			if(kv.Value.Equals(state))
			{
				name = kv.Key;
			}
		}
		return name;
	}
	
	/// <summary>
	/// A null id converts to 0 and gives SEED; a number outside 0 to 7 such as "8" throws
	/// KeyNotFoundException, and non-numeric text throws FormatException.
	/// </summary>
	public static State ItemIDToActionState(string id)
	{
		return ActionsInt[System.Convert.ToInt32(id)];
	}

    /// <summary>
    /// Stored values 0, 1 and 2 give WATER, COMPOST and WATCH; anything else, including 3, gives
    /// NONE, so INIT is never produced here.
    /// </summary>
    public static ServerActionState CurrentState(int actionState)
    {
        ServerActionState state = ServerActionState.NONE;        
        if(actionState == 0)
        {
            state = ServerActionState.WATER;
        }
        else if (actionState == 1)
        {
            state = ServerActionState.COMPOST;
        }
        else if (actionState == 2)
        {
            state = ServerActionState.WATCH;
        }
        return state;

    }

}
