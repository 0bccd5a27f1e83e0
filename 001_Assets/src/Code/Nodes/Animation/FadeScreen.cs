/*
 * Looks up a screen fader by name and runs a fade from `from` to `to` over `time` seconds. It
 * fires OnFinished when the fader reports completion. If no fader is found, the node ends at once
 * and still fires OnFinished, so the graph keeps moving.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.animation
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnFinished", AnchorType.Event)]
	[System.Serializable]
	public class FadeScreen : Node
	{
		public string faderName = "Image-Overlay-Scene";
		protected string faderTag;
		private FadeScreenAnimation fader;

		public float from;
		public float time = 1f;
		public float to = 1f;

		public void Sync()
		{
			start();
		}

		public override void start()
		{
			base.start();
			fader = FadeScreenAnimation.find(faderName);
			if(fader) {
				// The real-time stamp serves as the tag handed to the fader for this fade.
				faderTag = Time.realtimeSinceStartup.ToString();
				fader.startFadeFromTo(from, to, time, null, OnFinished, faderTag);
			} else {
				end();
				SyncVia("OnFinished");
			}
		}
		
		void OnFinished(string aTag)
		{
			// Ignores a completion that arrives after the node has already ended.
			if( isRunning )
			{
				end();
				SyncVia("OnFinished");
			}
		}

		public override void end()
		{
			if(fader) { fader.OnFinished -= OnFinished; }
			base.end();
		}

		public override float GetProgress()
		{
			if(isRunning && fader) {
				return Mathf.Clamp01(fader.timeElapsed / fader.timeTotal);
			}
			// Negative infinity means there is no progress to report.
			return float.NegativeInfinity;
		}
	}
}
