/*
 * Keeps one static game state, starting as Pause, with helpers to test it and change it.
 */
using UnityEngine;

public class GameStateManager: BroadcasterAndRecieverSingleton<GameStateManager> 
{

	
	public enum States { Running,Failed,Pause,Won }
	public static States state =States.Pause; // <----------------------------------------------------- IMPORTANT******
	//Is State
	public static bool IsState(States stateTo) { if(state == stateTo) { return true; } return false; }
	//Is Running
	public static  bool	IsRunning		{ get { return IsState(States.Running); } }
	//Is Paused
	public static  bool	IsPaused		{ get { return IsState(States.Pause); } }
    //get and set running
    public static bool Running //Is Paused
    {
        get { return IsState(States.Pause); }
        set
        {
            // Only true has an effect, switching the state to Running; assigning false leaves the
            // state unchanged.
            if(value)
            ChangeState(States.Running);
        }
    }
     // chang state
    public static void ChangeState(States stateTo)
    {
        // Setting the current state again does nothing.
        if(state == stateTo) { return; }
        state = stateTo;
    }
}
