using UnityEngine;

/// <summary>
/// The hero's human form. EnemyScript.human refers to it.
/// </summary>
public class HumanScript : MonoBehaviour {
}
