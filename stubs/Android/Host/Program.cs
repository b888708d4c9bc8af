// Does what Android does when the user opens the app: starts the activity marked MainLauncher.
// The stand-in prints what the app shows (pages, alerts, URIs opened). Runs until stopped.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;

Type launcher = Assembly.Load("PriviLor.Droid").GetTypes()
    .Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
Activity.Start(launcher);
Thread.Sleep(Timeout.Infinite);
