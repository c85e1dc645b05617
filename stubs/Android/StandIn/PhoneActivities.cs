// Stand-in for Android's activity manager and broadcast delivery: starting activities (app classes or device apps
// registered for an action), finishing them, delivering results, and sending broadcasts to receivers.
using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace StandIn
{
    public partial class Phone
    {
        internal void StartActivity(Intent intent, Activity from, AndroidX.Fragment.App.Fragment fragment, int requestCode)
        {
            if (intent.ComponentType == null)
            {
                var handler = ExternalAction(intent.Action)
                    ?? throw new ActivityNotFoundException($"No Activity found to handle {intent}");
                Loop.Enqueue(() => RunExternal(intent, handler, from, fragment, requestCode));
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(intent.ComponentType))
                throw new ActivityNotFoundException($"Unable to find explicit activity class {intent.ComponentType.FullName}");
            Loop.Enqueue(() => Launch(intent, from, fragment, requestCode));
        }

        /// <summary>A device app (camera ...) answers the intent while the caller is paused, then the result comes back.</summary>
        void RunExternal(Intent intent, Func<Intent, (Result, Intent)> handler, Activity from, AndroidX.Fragment.App.Fragment fragment, int requestCode)
        {
            var top = CurrentActivity;
            top?.PerformPause();
            top?.PerformStop();
            (Result code, Intent data) result = (Result.Canceled, null);
            try
            {
                result = handler(intent);
            }
            finally
            {
                if (requestCode >= 0 && from != null)
                    Deliver(from, fragment, requestCode, result.code, result.data);
                if (top != null && CurrentActivity == top)
                {
                    top.PerformRestart();
                    top.PerformResume();
                }
            }
        }

        void Launch(Intent intent, Activity from, AndroidX.Fragment.App.Fragment fragment, int requestCode)
        {
            // Intent flags and launch modes are not consulted, so every launch creates and pushes
            // a new instance. Android can clear the task, bring back an existing instance or reuse
            // the top one.
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType, true);
            activity.Intent = intent;
            activity.Caller = from;
            activity.CallerFragment = fragment;
            activity.RequestCode = requestCode;
            var previous = CurrentActivity;
            previous?.PerformPause();
            lock (Activities)
                Activities.Add(activity);
            activity.PerformCreate();
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.OnPostCreate(null);
                activity.PerformResume();
            }
            previous?.PerformStop();
        }

        internal void FinishActivity(Activity activity)
        {
            bool wasTop;
            lock (Activities)
            {
                if (!Activities.Contains(activity))
                    return;
                wasTop = Activities[Activities.Count - 1] == activity;
            }
            activity.PerformPause();
            lock (Activities)
                Activities.Remove(activity);
            lock (Dialogs)
                Dialogs.RemoveAll(d => d.Context == activity);
            if (activity.RequestCode >= 0 && activity.Caller != null)
                Deliver(activity.Caller, activity.CallerFragment as AndroidX.Fragment.App.Fragment, activity.RequestCode, activity.ResultCode, activity.ResultData);
            var top = CurrentActivity;
            if (wasTop && top != null && top.LifeState != Activity.State.Resumed)
            {
                top.PerformRestart();
                top.PerformResume();
            }
            activity.PerformDestroy();
        }

        static void Deliver(Activity activity, AndroidX.Fragment.App.Fragment fragment, int requestCode, Result code, Intent data)
        {
            if (fragment != null)
                fragment.OnActivityResult(requestCode, (int)code, data);
            else
                activity.DeliverResult(requestCode, code, data);
        }

        /// <summary>Delivers the intent on the main thread to registered receivers whose filter has its action.</summary>
        internal void SendBroadcast(Intent intent)
        {
            (BroadcastReceiver Receiver, IntentFilter Filter, Context Context)[] targets;
            // Receivers are matched on the action alone. Android's filter matching also checks the
            // intent's categories, data and type.
            lock (Receivers)
                targets = Receivers.Where(r => r.Filter.HasAction(intent.Action)).ToArray();
            foreach (var target in targets)
                Loop.Enqueue(() => target.Receiver.OnReceive(target.Context, intent));
        }
    }
}
