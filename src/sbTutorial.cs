using UnityEngine;

/// <summary>
/// The in-level tutorial. Nothing builds one in this project; sbBubble only checks that none is
/// there.
/// </summary>
public class sbTutorial : SingletonMonoBehaviour<sbTutorial>
{
}
