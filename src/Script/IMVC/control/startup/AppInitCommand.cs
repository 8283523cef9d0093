/*
 * Startup command whose execution logs a message and dispatches SHOW_LOGIN_PANEL on the command's
 * event dispatcher.
 */
using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using UnityEngine;
public class AppInitCommand:EventCommand
{
	public AppInitCommand ()
	{
	}
	
	public override void Execute ()
	{
		Debug.Log("AppInitCommand -> Execute");
		this.dispatcher.Dispatch("SHOW_LOGIN_PANEL");
		
	}
}
