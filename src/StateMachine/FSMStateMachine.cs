/*
 * Runs a finite state machine for an owner of type T, with a base class for states that end after
 * a set time. Callers register an int key for each state type, call Change to switch, and forward
 * Update and FixedUpdate every frame to the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StateMachine {
	/// <summary>
	/// Fires OnTimeEnd once, on the first Update where elapsed time is strictly greater than
	/// GetDuration's value; a duration of 2 entered at time 10 fires on the first frame after 12.
	/// </summary>
	public abstract class BaseTimeState<T> : BaseState<T> {
		protected float duration;
		protected float startTime;
		private bool _end;

		protected abstract float GetDuration();

		protected abstract void OnTimeEnd();

		public override void DoBeforeEntering() {
			_end     = false;
			duration = GetDuration();
			startTime = Time.time;
		}

		protected void Reset() {
			this.DoBeforeEntering();
			this.Reenter();
		}

		public override void Update() {
			if (_end) {
				return;
			}
			if ((Time.time - startTime) > duration) {
				_end = true;
				OnTimeEnd();
			}
		}
	}

	public class FSMStateMachine<T> {
		private T _owner;
		public T Owner => _owner;

		private int       _currentStateType;
		private IState<T> _currentState;
		public IState<T> CurrentState => _currentState;

		private Dictionary<int, Type> _statesType = new Dictionary<int, Type>();

		public FSMStateMachine(T owner) {
			_owner = owner;
		}

		public void RegisterStateType<StateType>(int state) where StateType : IState<T> {
			RegisterStateType(state, typeof(StateType));
		}

		public void RegisterStateType(int state, Type stateType) {
			_statesType[state] = stateType;
		}

		/// <summary>
		/// Each switch builds a new instance, so a state type needs a parameterless constructor and
		/// keeps nothing from earlier visits; the old state leaves before CurrentState points at
		/// the new one.
		/// </summary>
		public void Change(int state) {
			if (_currentStateType == state && _currentState != null) {
				_currentState.Reenter();
				return;
			}
			if (!_statesType.ContainsKey(state)) {
				Debug.LogError("state with type [" + state + "] not exist!");
				return;
			}
			var newState = (IState<T>)Activator.CreateInstance(_statesType[state]);
			newState.SetStateMachine(this);

			if (_currentState != null) {
				_currentState.DoBeforeLeaving();
			}

			_currentState     = newState;
			_currentStateType = state;

			newState.DoBeforeEntering();
		}

		public void Update() {
			if (_currentState != null) {
				_currentState.Update();
			}
		}

		public void FixedUpdate() {
			if (_currentState != null) {
				_currentState.FixedUpdate();
			}
		}
	}
}
