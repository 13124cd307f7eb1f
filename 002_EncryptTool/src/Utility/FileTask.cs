/*
 * Tracks a background job whose progress value the UI can poll. Every constructed instance joins
 * the static AllTasks collection and leaves it when its job ends. Start launches the job on the
 * thread pool along with a 30 ms DispatcherTimer that copies the private taskProgress into the
 * public Progress. Cancel signals the token that the job loop checks. Reset, run when the job
 * finishes, stops the timer and zeroes both values on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;

namespace EncryptTool.Utility
{
    public class FileTask : INotifyPropertyChanged
    {
        static FileTask()
        {
            AllTasks = new ObservableCollection<FileTask>();
        }

        public FileTask()
        {
            // Registration happens in the constructor, so merely creating a FileTask makes it
            // visible in AllTasks until Reset removes it.
            AllTasks.Add(this);
        }

        public string FileName { get; set; }

        public double Progress { get; set; }

        public static IList<FileTask> AllTasks { get; private set; }

        #region Run_Methods

        private double taskProgress;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsRunning
        {
            get { return isRunning; }
            private set { isRunning = value; }
        }

        public void Start()
        {
            if (_dispatcherTimer == null)
            {
                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += _dispatcherTimer_Tick;
                _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(30);
            }
            // Nothing clears the token source, so once Start has run, later calls return here and
            // an instance runs its job at most once.
            if (_cancellationTokenSource != null)
            {
                return;
            }

            if (_cancellationTokenSource == null)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }

            _dispatcherTimer.Start();

            Task.Run(() =>
            {
                IsRunning = true;

                try
                {
                    while (taskProgress < 100.0 && !_cancellationTokenSource.IsCancellationRequested)
                    {
                        taskProgress = 100.0;
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Reset runs in finally, so the timer stops and the task leaves AllTasks even
                    // when the loop throws.
                    Reset();
                }
            }, _cancellationTokenSource.Token);
        }

        private void Reset()
        {
            // Runs on the application dispatcher so the timer stop and the AllTasks change happen
            // on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsRunning = false;

                _dispatcherTimer.Stop(); Progress = 0; taskProgress = 0;
                AllTasks.Remove(this);
            });
        }

        public void Cancel()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
            }
        }

        #endregion Run_Methods

        #region UI_Methods

        private DispatcherTimer _dispatcherTimer;

        private CancellationTokenSource _cancellationTokenSource;

        private bool isRunning;

        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            Progress = taskProgress;
        }

        #endregion UI_Methods

    }
}
