/*
 * Player control that is marked as non-leader before base Awake runs.
 */
using UnityEngine;

public class PartyControl : PlayerControl
{
	protected override void Awake()
	{
		IsLeader = false;
		base.Awake();
	}	
	
	protected override void Start()
	{		
		base.Start();
	}
}
