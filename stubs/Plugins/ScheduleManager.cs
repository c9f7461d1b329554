// Stands in for the scheduling utility ScheduleManager: Schedule(action, delay, repeat, interval) runs the
// action after delay seconds, then every interval seconds when repeat is set, on the frame clock
// (a hidden DontDestroyOnLoad object whose Update adds up Time.deltaTime).
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScheduleManager : MonoBehaviour
{
    private class Job
    {
        public Action action;
        public double due;
        public bool repeat;
        public float interval;
    }

    private static ScheduleManager _instance;
    private List<Job> jobs = new List<Job>();
    private double clock;

    public static void Schedule(Action action, float delay, bool repeat, float interval)
    {
        if (_instance == null)
        {
            GameObject o = new GameObject("[ScheduleManager]");
            DontDestroyOnLoad(o);
            _instance = o.AddComponent<ScheduleManager>();
        }
        Job job = new Job();
        job.action = action;
        job.due = _instance.clock + delay;
        job.repeat = repeat;
        job.interval = interval;
        _instance.jobs.Add(job);
    }

    void Update()
    {
        clock += Time.deltaTime;
        foreach (Job job in jobs.ToArray())
        {
            if (clock < job.due)
            {
                continue;
            }
            if (job.repeat)
            {
                job.due += job.interval;
            }
            else
            {
                jobs.Remove(job);
            }
            job.action();
        }
    }
}
