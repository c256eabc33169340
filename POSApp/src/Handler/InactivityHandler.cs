/*
 * Tracks user idle time on the UI thread and runs registered callbacks after set numbers of idle
 * seconds. Input messages seen by the thread's dispatcher reset a counter. A one-second Windows
 * Forms timer, created lazily when the dispatcher first goes idle, increments that counter and
 * runs the callbacks stored under the matching second. Callbacks are registered with
 * AddActionAtSeconds or ResetActionAtSeconds, and input resets the count only once
 * InitializeInactivityTracking has hooked it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.Views;

namespace POSApp.Handler
{
	public class InactivityHandler
	{
		#region Public Properties
		// ReSharper disable once InconsistentNaming
		private static object m_lock = new object();
		/// <summary>
		/// Callbacks take no arguments and return nothing.
		/// </summary>
		public delegate void InactivityAction();
		#endregion

		#region Private Properties
		private Timer _timer;
		/// <summary>
		/// Whole seconds since the last input or reset, counted by ticks; this is the key looked up
		/// in InactivityActionList.
		/// </summary>
		private int _inactivityPeroid;
		private static InactivityHandler instance = null;
		/// <summary>
		/// Maps an idle second to the callbacks due at that second; ClearAction drops keys whose
		/// lists become empty.
		/// </summary>
		public Dictionary<int, List<InactivityAction>> InactivityActionList;
		#endregion


		#region Public Methods
		/// <summary>
		/// Lazy, with the null check repeated under the lock so concurrent first calls build only
		/// one instance. The constructor is public, so other instances can still be created.
		/// </summary>
		public static InactivityHandler Instance
		{
			get
			{
				if (instance == null)
				{
					lock (m_lock)
					{
						if (instance == null)
						{
							instance = new InactivityHandler();
						}
					}
				}
				return instance;
			}
		}

		public InactivityHandler()
		{
			InactivityActionList = new Dictionary<int, List<InactivityAction>>();
		}

		/// <summary>
		/// Only hooks the idle event, so without InitializeInactivityTracking no input resets the
		/// count. Each call subscribes the handler once more.
		/// </summary>
		public void StartInactivityTracking()
		{
			ComponentDispatcher.ThreadIdle += DispatcherQueueEmptyHandler;
		}

		/// <summary>
		/// The window argument is not read, since the hook covers the whole dispatcher thread. Each
		/// call adds a new lambda, and with it one more input hook.
		/// </summary>
		public void InitializeInactivityTracking(Window window)
		{
			// Removes actions from any earlier window before hooking the thread's input.
			ClearAllActions();
			// Input to any window of the thread, popups and the lock screen included, counts as
			// activity, not only input to the shell.
			ComponentDispatcher.ThreadPreprocessMessage += (ref MSG msg, ref bool handled) => WindowSpecificOSMessageCallback(msg.hwnd, msg.message, msg.wParam, msg.lParam, ref handled);
			ComponentDispatcher.ThreadIdle += DispatcherQueueEmptyHandler;
		}

		IntPtr WindowSpecificOSMessageCallback(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Any message in the two numeric ranges, or a mouse activation, counts as input and
			// restarts the count. The handled flag is left unchanged, so the message still reaches
			// its window.
			if (((msg >= WindowsMessages.WM_MOUSEMOVE && msg <= WindowsMessages.WM_MOUSEWHEEL) || (msg >= WindowsMessages.WM_NCMOUSEMOVE && msg <= WindowsMessages.WM_SYSCHAR || msg == WindowsMessages.WM_MOUSEACTIVATE)))
			{
				Console.WriteLine(msg);
				ResetLogoffTimer();
			}
			return IntPtr.Zero;
		}


		/// <summary>
		/// Tears down the timer and subscribes the idle handler again, so the next idle moment
		/// builds a new timer that starts from zero. Registered callbacks are kept.
		/// </summary>
		public void RestartInactivityTracking()
		{
			ComponentDispatcher.ThreadIdle -= DispatcherQueueEmptyHandler;
			if (_timer != null)
			{
				_timer.Stop();
				_timer.Tick -= _timer_Tick;
				_timer.Dispose();
			}
			_timer = null;
			_inactivityPeroid = 0;
			ComponentDispatcher.ThreadIdle += DispatcherQueueEmptyHandler;
		}
		#endregion

		#region Private Methods


		private void _timer_Tick(object sender, EventArgs e)
		{
			int inactivitymessageboxcount = 0;
			// Counts the main window's owned windows other than the admin PIN popup. While any
			// such dialog is open, the idle count is held at zero, so no callbacks fire behind a
			// dialog.
			foreach (Window currentWindow in System.Windows.Application.Current.MainWindow.OwnedWindows)
			{
				Console.WriteLine(currentWindow.GetType());
				if (currentWindow.GetType().ToString() != "POSApp.DialogWindows.AdminUserPinPopup")
				{
					inactivitymessageboxcount++;
				}
			}
			Console.WriteLine(_inactivityPeroid);
			Console.WriteLine(inactivitymessageboxcount);
			// A tick that arrives after RestartInactivityTracking has cleared the timer does
			// nothing.
			if (_timer != null)
			{
				if (inactivitymessageboxcount > 0)
				{
					_inactivityPeroid = 0;
					return;
				}
				else
				{
					// Example: with callbacks at 60 and 120, ticks 1 through 59 do nothing, tick
					// 60 runs the first set and tick 120 runs the second. Any input in between
					// resets the count to zero.
					_inactivityPeroid++;
				}

				if (InactivityActionList.ContainsKey(_inactivityPeroid))
				{
					foreach (InactivityAction intendedAction in InactivityActionList[_inactivityPeroid])
					{
						try
						{
							// Each callback runs on its own, and its exceptions are swallowed, so
							// one failing callback does not stop the rest.
							intendedAction.DynamicInvoke();
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs whenever the dispatcher queue empties, which is often. It acts only when there is
		/// no timer or the timer is off, and it leaves a running timer and its count alone.
		/// </summary>
		private void DispatcherQueueEmptyHandler(object sender, System.EventArgs e)
		{
			if (_timer == null)
			{
				_timer = new Timer();
				// With a one-second interval, the keys of InactivityActionList read as seconds of
				// idle time.
				_timer.Interval = 1000; // 1 sec
				_timer.Tick += _timer_Tick;
				_timer.Enabled = true;
				_inactivityPeroid = 0;
			}
			else
			{
				if (!_timer.Enabled)
				{
					_timer.Enabled = true;
					_inactivityPeroid = 0;
				}
			}
		}

		/// <summary>
		/// Switching Enabled off and back on restarts the interval, so the next tick comes a full
		/// second after the input.
		/// </summary>
		public void ResetLogoffTimer()
		{
			if (_timer != null)
			{
				_timer.Enabled = false;
				_timer.Enabled = true;
				_inactivityPeroid = 0;
			}
		}

		/// <summary>
		/// Several callbacks may share a second, and adding the same callback twice makes it run
		/// twice. The final assignment stores the list whether it was found or newly built.
		/// </summary>
		public void AddActionAtSeconds(int inactivitySecondsElapsed, InactivityAction intendedAction)
		{
			List<InactivityAction> intendedActions;
			if (InactivityActionList.ContainsKey(inactivitySecondsElapsed))
			{
				intendedActions = InactivityActionList[inactivitySecondsElapsed];
				intendedActions.Add(intendedAction);
			}
			else
			{
				intendedActions = new List<InactivityAction>();
				intendedActions.Add(intendedAction);
			}
			InactivityActionList[inactivitySecondsElapsed] = intendedActions;
		}

		/// <summary>
		/// Callbacks are matched by target method only. Removing one therefore also removes every
		/// delegate pointing to the same method, even on another object, from every second. Emptied
		/// keys are removed after the loop because the dictionary cannot change while its keys are
		/// being enumerated.
		/// </summary>
		public void ClearAction(InactivityAction intendedActionToBeRemoved)
		{
			List<int> intendedActionKeysToBeRemoved = new List<int>();
			foreach (int tickForAction in InactivityActionList.Keys)
			{
				List<InactivityAction> intendedActions = InactivityActionList[tickForAction];
				intendedActions.RemoveAll(intentedActoinInActivityActionList => intentedActoinInActivityActionList.Method == intendedActionToBeRemoved.Method);
				if (intendedActions.Count() == 0)
				{
					intendedActionKeysToBeRemoved.Add(tickForAction);
				}
			}
			foreach (int tickToRemove in intendedActionKeysToBeRemoved)
			{
				InactivityActionList.Remove(tickToRemove);
			}
		}

		/// <summary>
		/// Moves a callback: every entry with its method is removed before it is added at the new
		/// second, so it ends up registered exactly once.
		/// </summary>
		public void ResetActionAtSeconds(int inactivitySecondsElapsed, InactivityAction intendedAction)
		{
			ClearAction(intendedAction);
			AddActionAtSeconds(inactivitySecondsElapsed, intendedAction);
		}

		public void ClearAllActions()
		{
			InactivityActionList.Clear();
		}
		#endregion
	}
}
