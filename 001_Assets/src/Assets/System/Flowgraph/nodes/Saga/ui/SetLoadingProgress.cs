/*
 * A flowgraph node whose Sync input updates the current loading bar: it hides or shows the bar and
 * sets its ratio from the node's fields.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.ui {
	[System.Serializable, FlowgraphInput("Sync", AnchorType.Default)]
	public class SetLoadingProgress : Node {

		public float newRatio;
		public bool hide;
		public bool show;

		public SetLoadingProgress() {
		}

		public void Sync() {
			UILoadingBar bar = UILoadingBar.current;
			// Nothing happens when no bar is current.
			if (bar) {
				// hide takes precedence when both flags are set; every branch still applies
				// newRatio.
				if (hide) {
					bar.hide();
					bar.setValue(newRatio, true);
				} else if(show) {
					bar.show();
					bar.setValue(newRatio, false);
				} else {
					bar.setValue(newRatio, false);
				}
			}
		}
	}

}
