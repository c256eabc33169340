/*
 * Runs a periodic refresh of active events. A single shared instance owns a Windows Forms timer
 * that, every 30 minutes, asks the current order view model to reload its active events. Start and
 * Stop can each be called repeatedly, and the timer exists only between them.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.ViewModels;

namespace POSApp.Handler
{
	public class EventTrackingHandler
	{
		#region Properties
		private static object m_lock = new object();
		private Timer _timer;
		private static EventTrackingHandler instance = null;

		/// <summary>
		/// Created lazily under a lock, with the null check repeated inside so two threads cannot
		/// both construct an instance.
		/// </summary>
		public static EventTrackingHandler Instance
		{
			get
			{
				if (instance == null)
				{
					lock (m_lock)
					{
						if (instance == null)
						{
							instance = new EventTrackingHandler();
						}
					}
				}
				return instance;
			}
		}

		#endregion

		#region Public Methods

		public void Start()
		{
			if (_timer == null)
			{
				// A Windows Forms timer raises Tick through the message loop of the thread that
				// created it, so ticks run on the thread that called Start.
				_timer = new Timer();
				_timer.Interval = 1800000; // 30 min
				_timer.Tick += _timer_Tick;
				_timer.Enabled = true;
				_timer.Start();
			}
		}
		#endregion

		#region Private Methods

		private void _timer_Tick(object sender, EventArgs e)
		{
			OrderViewModel vm = ApplicationData.Instance.OrderViewModel;
			// If no order view model exists yet, the tick is skipped and the next try comes 30
			// minutes later.
			if (vm != null)
				vm.GetActiveEvents();
		}

		public void Stop()
		{
			if (_timer != null)
			{
				_timer.Stop();
				// Clearing the field lets a later Start build a fresh timer.
				_timer = null;
			}
		}
		#endregion
	}
}
