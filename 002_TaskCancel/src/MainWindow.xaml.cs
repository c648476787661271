/*
 * Runs eighteen long summations in parallel on background tasks, using multipliers 2 through 19,
 * and shows each result or a cancellation note in a text block, then the total elapsed time in a
 * label. Each Start click creates a new cancellation source whose token every task of that run
 * shares, and Cancel cancels whichever source is current. Continuations run on the UI scheduler so
 * they can update controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

namespace TaskCancel
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Initialized here so that a Cancel click before any Start still has a source to cancel.
        /// </summary>
        CancellationTokenSource ts = new CancellationTokenSource();
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns 1 plus the sum of j times i for i from 1 to 99,999,999, checking for
        /// cancellation on each step.
        /// </summary>
        public double NumberAdd(int j, CancellationToken token)
        {
            double d = 1;
            for (int i = 1; i < 100000000; i++)
            {
                // Throwing with the token the task was started with makes it end as Canceled
                // instead of Faulted, so the "canceled" continuation runs rather than the result
                // one.
                token.ThrowIfCancellationRequested();
                d += j * i;
            }
            return d;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // A new source is needed for each run, because a source that has already been canceled
            // stays canceled.
            ts = new CancellationTokenSource();
            var token = ts.Token;
            textBlock1.Text = "";
            label1.Content = "Time: ";

            var watch = Stopwatch.StartNew();

            List<Task> Taskslist = new List<Task>();

            // Must be captured here on the UI thread so that the continuations later run on that
            // same thread.
            var UIScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            for (int n = 2; n < 20; n++)
            {
                // A for loop shares one variable across iterations, so each lambda needs its own
                // copy.
                int j = n;
                Task<double> compute = Task.Factory.StartNew(() => NumberAdd(j, token), token);

                Taskslist.Add(compute);

                Task<string> ShowTask = compute.ContinueWith(
                                                    resultTask =>
                                                    {
                                                        // Reading Result does not block here, since this
                                                        // continuation only runs after the task has
                                                        // completed.
                                                        return textBlock1.Text += j.ToString() + " - " + compute.Result.ToString() + Environment.NewLine;
                                                    },
                                              CancellationToken.None,
                                              TaskContinuationOptions.OnlyOnRanToCompletion,
                                              UIScheduler);

                Task<string> ShowCanceledTask = compute.ContinueWith(
                                                    resultTask => textBlock1.Text += j.ToString() + " canceled" + Environment.NewLine,
                                              CancellationToken.None,
                                              TaskContinuationOptions.OnlyOnCanceled,
                                              UIScheduler);

            }

            // Runs whether the tasks finished or were canceled, so the elapsed time is shown in
            // either case.
            Task.Factory.ContinueWhenAll(
               Taskslist.ToArray(),
               (result) => { 
               var elapsedMs = watch.ElapsedMilliseconds; 
               label1.Content += elapsedMs.ToString(); },
               CancellationToken.None,
               TaskContinuationOptions.None,
               UIScheduler
               );
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ts.Cancel();
            textBlock1.Text += "Cancel" + Environment.NewLine;
        }

    }
}
