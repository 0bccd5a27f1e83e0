/*
 * Waits for an invade push from the matchmaking dialog, then reports the invader and target names
 * and fires OnInvade. Sync starts listening and Stop ends it. Each start yields at most one
 * OnInvade, because the handler ends the node before firing.
 */
using System;
using Saga;
using UnityEngine;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;
using SimpleJSON;

namespace flowgraph.nodes.saga.battle.events {
	[System.Serializable]
	[FlowgraphOutput("invaderId", AnchorType.String)]
	[FlowgraphOutput("targetId", AnchorType.String)]
	[FlowgraphOutput("OnInvade", AnchorType.Event)]

	[FlowgraphInput("Stop", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]

	public class OnEventInvade : Node {

		public OnEventInvade () : base()
		{ 
		}
		
		public void Sync ()
		{
			start ();
		}

		public void Stop ()
		{
			end ();
		}
		
		/// <summary>
		/// base.start runs only if the dialog is found. Without the dialog, nothing is subscribed
		/// and the node is not started.
		/// </summary>
		public override void start ()
		{
			UnityEngine.Debug.LogError ("OnEventInvade START");
			UIPanelMatchMaking panelMatch = PanelManager.findAllDialogs ("popUpMatchMaking") as UIPanelMatchMaking;
			if (panelMatch) {
				UnityEngine.Debug.LogError ("OnEventInvade PANEL");
				panelMatch.OnPushedInvadeEvent += OnPushedInvade;
				base.start ();
			}

		}

		/// <summary>
		/// end comes first, so the handler is detached before the outputs are set and downstream
		/// nodes run.
		/// </summary>
		private void OnPushedInvade (string invaderUserName, string targetUserName) 
		{
			end ();

			UnityEngine.Debug.LogError ("OnPushedInvade "  + invaderUserName + " " + targetUserName);
			
			setValue("invaderId", invaderUserName);
			setValue("targetId", targetUserName);
			SyncVia("OnInvade");

		}

		/// <summary>
		/// The dialog is looked up again here. If it is gone, only base.end runs.
		/// </summary>
		public override void end ()
		{
			UIPanelMatchMaking panelMatch = PanelManager.findAllDialogs ("popUpMatchMaking") as UIPanelMatchMaking;
			if (panelMatch) {
				panelMatch.OnPushedInvadeEvent -= OnPushedInvade;
			}
			
			base.end ();
		}

	}
}
