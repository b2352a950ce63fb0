/// <summary>
/// The human form's animation states. Only EnemyScript.humanStates holds one, and none is read.
/// </summary>
public enum HumanAnimationStates {
}
