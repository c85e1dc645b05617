/*
 * Broadcast receiver whose OnReceive reads the incoming intent's action string into a local
 * variable and then returns.
 */
using System;

namespace Warehouse.Library.BroadcastReceivers
{
    class ReadBroadcast : Android.Content.BroadcastReceiver
    {
        public ReadBroadcast() : base()
        {

        }

        public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
        {            
            String action = intent.Action;
        }
    }
}
