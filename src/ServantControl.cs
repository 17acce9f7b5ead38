/*
 * An EnemyControl with no extra behaviour, whose GameObject must also carry an Animator.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ServantControl : EnemyControl
{
}
