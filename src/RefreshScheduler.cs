/*
 * Runs a Windows Forms timer that periodically updates the download items the window manager lists
 * as pending. Each tick refreshes the painters of visible indicators. Once per counter cycle, a
 * tick also recomputes each transfer's total bytes and advances the indicators. Each tick then
 * stores the bytes received during that tick in a speed-history slot chosen by the static
 * TickCounter and zeroes the per-tick count. Nothing happens until StartTimer is called, and
 * RefreshState separately asks the list control to refresh its list.
 */
using System;
using System.Windows.Forms;

namespace App.Ui
{
    public class RefreshScheduler : IRefreshable
    {
        #region Static And Const Values
        
        /// <summary>
        /// Timer interval in milliseconds
        /// </summary>
        public const short DefaultInterval = 50;

        public const byte StepSize = 1;
        /// <summary>
        /// TickCounter wraps modulo this value, so it runs from 0 to 18 and each transfer's
        /// SpeedHistory needs at least 19 slots.
        /// </summary>
        public const byte PeriodCount = 19;
        /// <summary>
        /// Since TickCounter never reaches 20, TickCounter % ResetPeriod equals 1 only when the
        /// counter is 1, which happens once every 19 ticks.
        /// </summary>
        public const byte ResetPeriod = 20;
        /// <summary>
        /// 2^-10
        /// </summary>
        public const double Tolerance = 0.0009765625;
        #endregion

        #region Private Pieces

        /// <summary>
        /// Parent
        /// </summary>
        private ItemListControl listControl;
        /// <summary>
        /// Indicating timer
        /// </summary>
        private Timer timer;

        private WindowManager windowManager;

        #endregion

        #region ctor

        public RefreshScheduler(ItemListControl list, WindowManager manager)
        {
            listControl = list;
            windowManager = manager;

            // The timer is only created here, and ticks begin with StartTimer.
            InitializeTimer();
        }

        #endregion

        #region Methods

        private void InitializeTimer()
        {
            timer = new Timer();
            timer.Interval = DefaultInterval;

            timer.Tick += OnTimerTick;
        }
        #endregion

        #region tic power

        /// <summary>
        /// Delegate a single tic to indicator
        /// </summary>
        protected void OnTimerTick(object sender, EventArgs e)
        {
            try
            {
                UpdateIndicators();
                // For example, at 50 ms per tick this branch runs once every 19 ticks, about every
                // 950 ms.
                if (TickCounter % ResetPeriod == 1)
                {
                    UpdateTotalBytes();
                    AdvanceIndicators();
                }
                // Runs before the counter advances, so the slot written is the one the counter
                // pointed at during this tick.
                RecordTickBytes();

                // The sequence is 0, 1, ..., 18, 0, and the result is always below 19, so the byte
                // cast cannot overflow.
                TickCounter = (byte)((TickCounter + 1) % PeriodCount);
            }
            catch
            {
                // Any exception ends the tick quietly without advancing the counter, so the next
                // tick uses the same history slot.
                return;
            }
        }

        /// <summary>
        /// Indicate once
        /// </summary>
        protected void AdvanceIndicators()
        {
            foreach (DownloadItem item in windowManager.PendingItems)
            {
                if (item.Indicator != null && item.Indicator.Visible)
                {
                    item.Indicator.Painter.Advance();
                }
            }
        }

        protected void UpdateIndicators()
        {
            if (windowManager.PendingItems.Count == 0)
            {
                return;
            }
            foreach (DownloadItem item in windowManager.PendingItems)
            {
                if (item.Indicator != null)
                {
                    if (item.Indicator.Visible)
                    {
                        item.Indicator.Painter.UpdateState();
                    }
                }
            }
        }

        public void UpdateTotalBytes()
        {
            foreach (DownloadItem item in windowManager.PendingItems)
            {
                if (item.Transfer != null)
                {
                    // Caches the value from GetTotalBytes in TotalBytes, which is refreshed only
                    // on the once-per-cycle tick.
                    item.Transfer.TotalBytes = item.Transfer.GetTotalBytes();
                }
            }
        }

        /// <summary>
        /// Save the speed of private download buffer
        /// and clear it to 0 for next collecting
        /// </summary>
        public void RecordTickBytes()
        {
            foreach (DownloadItem item in windowManager.PendingItems)
            {
                if (item.Transfer != null)
                {
                    item.Transfer.SpeedHistory[TickCounter] = item.Transfer.BytesThisTick;
                    item.Transfer.BytesThisTick = 0;
                }
            }
        }

        public void RefreshState()
        {
            listControl.RefreshList();
        }

        /// <summary>
        /// Start indicating
        /// </summary>
        public void StartTimer()
        {
            timer.Start();
        }
        /// <summary>
        /// Stop indicating
        /// </summary>
        public void StopTimer()
        {
            timer.Stop();
        }
        #endregion

        #region Static Variable

        /// <summary>
        /// Static and volatile, so every scheduler instance shares one counter and therefore one
        /// slot index.
        /// </summary>
        public volatile static byte TickCounter = 0;

        #endregion
    }
}
