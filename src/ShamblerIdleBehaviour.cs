using UnityEngine;

/// <summary>
/// Empty state behaviour, with no logic of its own.
/// </summary>
public class ShamblerIdleBehaviour : StateMachineBehaviour 
{
}
