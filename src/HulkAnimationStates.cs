/// <summary>
/// The hero's animation states, compared with PlayerScript.currentState. Idle comes first, so a new
/// hero starts idle.
/// </summary>
public enum HulkAnimationStates {
	Idle,
	Punch,
	Kick,
	Jump,
	Gothit
}
