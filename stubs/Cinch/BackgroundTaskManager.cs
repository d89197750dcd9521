// Stand-in for Cinch's BackgroundTaskManager: runs a piece of work on a worker thread and hands its
// result to a completion action on the thread that started it (the UI thread), via BackgroundWorker.
using System;
using System.ComponentModel;

namespace Cinch
{
    public class BackgroundTaskManager<TArgument, TResult>
    {
        private readonly Func<TArgument, TResult> taskFunc;
        private readonly Action<TResult> completionAction;

        public BackgroundTaskManager(Func<TArgument, TResult> taskFunc, Action<TResult> completionAction)
        {
            this.taskFunc = taskFunc;
            this.completionAction = completionAction;
        }

        public void RunBackgroundTask()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) => e.Result = taskFunc((TArgument)e.Argument);
            // e.Result rethrows an exception the work let escape.
            worker.RunWorkerCompleted += (s, e) => completionAction((TResult)e.Result);
            worker.RunWorkerAsync(default(TArgument));
        }
    }
}
