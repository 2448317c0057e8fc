/*
 * Serializable asset holding a fixed three-slot hero array, with indexed access and membership
 * checks.
 */
using UnityEngine;
using System.Linq;
using GridBasedRunner;

[System.Serializable]
public class Team : ScriptableObject
{
	[SerializeField]
	private Hero[] team = new Hero[3];

	public Team () {}

	/// <summary>
	/// Copies the first three entries, so t needs at least three elements.
	/// </summary>
	public Team(Hero[] t)
	{
		team[0] = t[0];
		team[1] = t[1];
		team[2] = t[2];
	}


	/// <summary>
	/// This returns the internal array itself, so writes through it change the team.
	/// </summary>
	public Hero[] Heros
	{
		get{
			return team;
		}
	}

	public Hero this [int key]
	{
		get{return team[key];}
		set{team[key] = value;}
	}

	public int Length
	{
		get{return team.Length;}
	}

	public bool Contains(Hero h)
	{
		return team.Contains(h);
	}

	public static explicit operator Team(Hero[] t)
	{	
		Team d = new Team(t);
		return d;
	}

}
