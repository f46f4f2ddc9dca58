// Stand-in for the Wwise sound engine's event (AK.Wwise.Event): posting or stopping an event
// prints a line `sound: ...` to standard output instead of playing it.
using System;
using UnityEngine;

namespace AK.Wwise
{
    public class Event
    {
        public string name;

        public Event(string name) => this.name = name;

        public void Post(GameObject gameObject) => Console.WriteLine("sound: " + name + " on " + gameObject.name);
        public void Stop(GameObject gameObject) => Console.WriteLine("sound: stop " + name + " on " + gameObject.name);
    }
}
