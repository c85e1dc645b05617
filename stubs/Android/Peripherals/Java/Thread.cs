// Stand-in for Java's java.lang.Thread and Runnable (Mono.Android): Start runs Run on a background thread.
namespace Java.Lang
{
    public partial interface IRunnable
    {
        void Run();
    }

    public partial class Thread : Java.Lang.Object, IRunnable
    {
        readonly IRunnable target;
        global::System.Threading.Thread thread;

        public Thread()
        {
        }

        public Thread(IRunnable runnable)
        {
            target = runnable;
        }

        public virtual void Run()
        {
            target?.Run();
        }

        public void Start()
        {
            if (thread != null)
                throw new global::System.InvalidOperationException("Thread already started");
            thread = new global::System.Threading.Thread(RunGuarded) { IsBackground = true, Name = GetType().Name };
            thread.Start();
        }

        // An exception that escapes Run would end the app on Android; here it ends the thread and prints as "[error] ...".
        void RunGuarded()
        {
            try
            {
                Run();
            }
            catch (global::System.Exception e)
            {
                StandIn.Phone.Current?.ReportError(e);
            }
        }
    }
}
