/*
 * Marks a PlayerControl as leader, setting IsLeader before base Awake runs and clearing
 * IsFirstInit after base Start.
 */
using UnityEngine;

public class LeaderControl : PlayerControl
{
    private static UILabel _timeLabel;
    private Vector3 movement;


    protected override void Awake()
    {
        IsLeader = true;
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        IsFirstInit = false;
    }
}
