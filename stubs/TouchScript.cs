// A small working replacement for the TouchScript gesture library, written from its callers in src/:
// a touch, given by the screen points where it began and ended, is handed to a gesture, which
// recognizes or fails it and raises each change of state.
using System;
using UnityEngine;
using TouchScript.Events;

namespace TouchScript.Events {
	public class GestureStateChangeEventArgs : EventArgs {
		public Gestures.Gesture.GestureState State { get; private set; }

		public GestureStateChangeEventArgs(Gestures.Gesture.GestureState state) {
			State = state;
		}
	}
}

namespace TouchScript.Gestures {
	public abstract class Gesture : MonoBehaviour {
		public enum GestureState {
			Possible,
			Recognized,
			Failed
		}

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		/// <summary>Recognizes or fails one touch, then waits for the next one.</summary>
		public void HandleTouch(Vector2 begin, Vector2 end) {
			SetState(Recognizes(begin, end) ? GestureState.Recognized : GestureState.Failed);
			SetState(GestureState.Possible);
		}

		protected abstract bool Recognizes(Vector2 begin, Vector2 end);

		void SetState(GestureState state) {
			if (StateChanged != null) {
				StateChanged(this, new GestureStateChangeEventArgs(state));
			}
		}
	}

	/// <summary>A touch whose finger stays within DistanceLimit screen pixels.</summary>
	public class TapGesture : Gesture {
		public float DistanceLimit = 10;

		protected override bool Recognizes(Vector2 begin, Vector2 end) {
			return (end - begin).magnitude <= DistanceLimit;
		}
	}

	/// <summary>A touch that moves at least MinDistance screen pixels; ScreenFlickVector is the move.</summary>
	public class FlickGesture : Gesture {
		public float MinDistance = 30;
		public Vector2 ScreenFlickVector { get; private set; }

		protected override bool Recognizes(Vector2 begin, Vector2 end) {
			ScreenFlickVector = end - begin;
			return ScreenFlickVector.magnitude >= MinDistance;
		}
	}
}
