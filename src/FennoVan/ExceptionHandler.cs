namespace FennoVan
{
	/// <summary>
	/// Catches exceptions that no code handled (App.ExHandler) and passes them to
	/// App.HandleUncaughtException, which reports them and ends or resets the app.
	/// </summary>
	public class ExceptionHandler
	{
		public ExceptionHandler()
		{
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			var ex = e.ExceptionObject as Exception ?? new Exception(e.ExceptionObject?.ToString());
			// The process may end right after this, so the log is written at once.
			EventLog.LogMessage("ExceptionHandler - Unhandled AppDomain Exception", ex);
			EventLog.Flush();
			_ = App.HandleUncaughtException("AppDomain", ex);
		}

		private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
			e.SetObserved();
			_ = App.HandleUncaughtException("Task", e.Exception);
		}
	}
}
