// Stand-in of Android.Support.V4.App.TaskStackBuilder: collects the intents of a back stack (the activity's declared parents first) into one PendingIntent.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public sealed class TaskStackBuilder : Java.Lang.Object
    {
        private readonly Context _context;
        private readonly List<Intent> _intents = new List<Intent>();

        private TaskStackBuilder(Context context)
        {
            _context = context;
        }

        public static TaskStackBuilder Create(Context context)
        {
            return new TaskStackBuilder(context);
        }

        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass)
        {
            int insertAt = _intents.Count;
            var type = sourceActivityClass.Type;
            var seen = new HashSet<Type>();
            // Parents are read from each type's ActivityAttribute.ParentActivity, not from the
            // manifest's parent metadata as in the library.
            while (type != null && seen.Add(type))
            {
                var attribute = (ActivityAttribute)Attribute.GetCustomAttribute(type, typeof(ActivityAttribute), false);
                var parent = attribute?.ParentActivity;
                if (parent == null)
                {
                    break;
                }
                _intents.Insert(insertAt, new Intent(_context, parent));
                type = parent;
            }
            return this;
        }

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            _intents.Add(nextIntent);
            return this;
        }

        public PendingIntent GetPendingIntent(int requestCode, int flags)
        {
            if (_intents.Count == 0)
            {
                throw new InvalidOperationException("No intents added to TaskStackBuilder; cannot getPendingIntent");
            }
            var intents = _intents.ToArray();
            intents[0] = new Intent(intents[0]);
            intents[0].AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask | ActivityFlags.TaskOnHome);
            return PendingIntent.GetActivities(_context, requestCode, intents, (PendingIntentFlags)flags);
        }
    }
}
