/// <summary>
/// The enemies' animation states. Only PlayerScript.enemyStates holds one, and none is read.
/// </summary>
public enum EnemyAnimationStates {
}
