// Stand-in for the ex2D plug-in's exSpriteAnimClip: a blank clip asset with a name, a length and events (no frames).
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : Object
{
    // A method sent as a message to the animation's GameObject when the clip passes its time.
    public class EventInfo
    {
        public float time;
        public string methodName;
    }

    public float length = 0.5f;
    public bool loop;
    // In time order (AddEvent keeps it so).
    public List<EventInfo> events = new List<EventInfo>();

    public exSpriteAnimClip()
    {
    }

    public exSpriteAnimClip(string name, float length = 0.5f, bool loop = false)
    {
        this.name = name;
        this.length = length;
        this.loop = loop;
    }

    // Adds an event after those of the same or an earlier time; returns the clip for chaining.
    public exSpriteAnimClip AddEvent(float time, string methodName)
    {
        int i = 0;
        while (i < events.Count && events[i].time <= time)
        {
            i++;
        }
        events.Insert(i, new EventInfo { time = time, methodName = methodName });
        return this;
    }
}
